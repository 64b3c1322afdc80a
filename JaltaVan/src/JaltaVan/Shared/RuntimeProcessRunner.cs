/*
 * Starts the program with both output streams redirected, reads each to the end, waits for exit,
 * and writes any text to the Unity console, with standard error logged as errors.
 */
using System.Diagnostics;

namespace JaltaVan.Shared
{
    /// <summary>
    /// Runs a program with its arguments as a process, waits for it, and logs what it printed.
    /// </summary>
    public class RuntimeProcessRunner
    {
        private readonly string program;
        private readonly string arguments;

        public RuntimeProcessRunner(string program, string arguments)
        {
            this.program = program;
            this.arguments = arguments;
        }

        public void Execute()
        {
            // Redirecting the streams requires UseShellExecute to be false.
            var startInfo = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                // An empty stream logs nothing, and TrimEnd drops the trailing newline before
                // logging.
                if (output.Length > 0) UnityEngine.Debug.Log(output.TrimEnd());
                if (errors.Length > 0) UnityEngine.Debug.LogError(errors.TrimEnd());
            }
        }
    }
}
