/*
 * Two-valued kind of a cache entry: Directory 0, File 1.
 */
namespace lanneren.Drive.CacheProvider
{
    public enum FileSystemElementType
    {
        Directory,
        File
    }
}
