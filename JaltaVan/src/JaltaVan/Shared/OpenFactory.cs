using System.Runtime.InteropServices;

namespace JaltaVan.Shared
{
    public static class OpenFactory
    {
        public static bool PlatformCanOpen()
        {
            return true;
        }

        /// <summary>
        /// Returns the opener of the platform it runs on: OSXOpen on macOS, LinuxOpen on Linux,
        /// else WinOpen. PlatformCanOpen always reports true, whatever the platform.
        /// </summary>
        public static IOpen CreateOpen()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return new OSXOpen();
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) return new LinuxOpen();
            return new WinOpen();
        }
    }
}
