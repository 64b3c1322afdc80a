/*
 * Declares one check of whether a file exists at a given path.
 */
namespace JaltaVan.Shared
{
    public interface IIOHelper
    {
        bool FileExists(string file);
    }
}
