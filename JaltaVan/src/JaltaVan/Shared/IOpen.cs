namespace JaltaVan.Shared
{
    public interface IOpen
    {
        /// <summary>
        /// Opens a window and selects the file found at filePath.
        /// </summary>
        /// <param name="filePath">The full path to the file.</param>
        void OpenFolderToDisplayFile(string filePath);
    }
}
