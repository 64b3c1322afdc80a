using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using JaltaVan.Shared;
using UnityEngine;

/// <summary>
/// A caller of the public helpers that nothing in the game calls: the runtime's version and logo,
/// whether a file exists and, if it does, revealing it in the file browser, and the full-range
/// rotation from the origin to each diagonal.
/// </summary>
static class Helpers
{
    public static int Run(string file)
    {
        Texture2D logo = Behave.Runtime.Resources.Logo;
        Console.WriteLine("Behave runtime {0}, logo {1}x{2}", Behave.Runtime.Resources.Version, logo.width, logo.height);

        IIOHelper io = new IOHelper();
        if (io.FileExists(file))
        {
            Console.WriteLine("{0} exists; revealing it", file);
            TextWriter console = Console.Out;
            Console.SetOut(TextWriter.Null);
            try
            {
                OpenFactory.CreateOpen().OpenFolderToDisplayFile(Path.GetFullPath(file));
            }
            catch (Win32Exception e)
            {
                Debug.LogError("No file browser to start (is stubs/bin on PATH?): " + e.Message);
            }
            Console.SetOut(console);
            foreach (string logged in EngineHost.Log) Console.WriteLine("  log: " + logged);
        }
        else Console.WriteLine("{0} does not exist; nothing to reveal", file);

        foreach (Vector3 target in new[] { new Vector3(1, 1, 0), new Vector3(-1, 1, 0), new Vector3(-1, -1, 0), new Vector3(1, -1, 0) })
        {
            Vector3 direction;
            float rotation = MathUtilities.FullRangeRotationFromOriginToTarget(Vector3.zero, target, out direction);
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "rotation from the origin to {0}: {1:F1} degrees, direction {2}", target, rotation, direction));
        }
        return 0;
    }
}
