namespace JaltaVan.Shared
{
    public static class OpenFactory
    {
        public static bool PlatformCanOpen()
        {
            return true;
        }

        /// <summary>
        /// Always returns a WinOpen, and PlatformCanOpen always reports true, whatever the
        /// platform.
        /// </summary>
        public static IOpen CreateOpen()
        {
            return new WinOpen();
        }
    }
}
