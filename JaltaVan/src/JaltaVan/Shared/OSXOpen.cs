namespace JaltaVan.Shared
{
    public class OSXOpen : IOpen
    {
        /// <summary>
        /// Opens a window and selects the file found at filePath.
        /// If the path doesn't exist, errors will be thrown.
        /// </summary>
        /// <param name="filePath">The full path to the file.</param>
        public void OpenFolderToDisplayFile(string filePath)
        {
            filePath = "\"" + filePath + "\"";
            // -R reveals the file in Finder instead of opening it, and -n starts a new instance.
            RuntimeProcessRunner runner = new RuntimeProcessRunner("open", string.Format("-n -R {0}", filePath));
            runner.Execute();
        }
   }
}
