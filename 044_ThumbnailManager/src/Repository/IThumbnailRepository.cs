/*
 * Contract for a path-keyed thumbnail cache that checks freshness against the file on disk and
 * persists itself to a directory.
 */
using BravaRex;

namespace ThumbnailManager.Repository
{
    internal interface IThumbnailRepository
    {
        string DirectoryPath { get; }
        long Count { get; }
        bool IsCurrentAndExists(string path);
        void Add(string path, Image image, ImageFormat originalImgFormat);
        void SaveToFile();
        Image Get(string path, out ImageFormat originalImgFormat);
        void Dispose();
    }
}
