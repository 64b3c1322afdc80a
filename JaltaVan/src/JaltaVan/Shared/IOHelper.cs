/*
 * Implements IIOHelper file-existence checks by delegating to System.IO.File.Exists.
 */
using System.IO;

namespace JaltaVan.Shared
{
    public class IOHelper : IIOHelper
    {
        public bool FileExists(string file)
        {
            return File.Exists(file);
        }
    }
}
