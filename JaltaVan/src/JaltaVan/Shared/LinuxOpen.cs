namespace JaltaVan.Shared
{
    public class LinuxOpen : IOpen
    {
        /// <summary>
        /// Opens a window and selects the file found at filePath.
        /// If the path doesn't exist, errors will be thrown.
        /// </summary>
        /// <param name="filePath">The full path to the file.</param>
        public void OpenFolderToDisplayFile(string filePath)
        {
            // Quoting keeps a path with spaces as a single argument to nautilus.
            filePath = "\"" + filePath + "\"";
            RuntimeProcessRunner runner = new RuntimeProcessRunner("nautilus", string.Format("{0}", filePath));
            runner.Execute();
        }
   }
}
