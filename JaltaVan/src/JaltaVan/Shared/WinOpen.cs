namespace JaltaVan.Shared
{
    public class WinOpen : IOpen
    {
        /// <summary>
        /// Opens a window and selects the file found at filePath.
        /// If the path doesn't exist, errors will be thrown.
        /// </summary>
        /// <param name="filePath">The full path to the file.</param>
        public void OpenFolderToDisplayFile(string filePath)
        {
            filePath = "\"" + filePath + "\"";
            // /select, opens the folder with the file highlighted. No space may follow the comma.
            RuntimeProcessRunner runner = new RuntimeProcessRunner("explorer.exe", string.Format("/select,{0}", filePath));
            runner.Execute();
        }
    }
}
