/*
 * Keeps thumbnails in memory in a dictionary keyed by file path, loaded from and saved to one
 * binary file in a cache directory. An entry counts only while the file's length and last write
 * time still match the values stored when it was added. LoadFromFile runs once from the
 * constructor, SaveToFile writes at most the newest 5000 entries, and deserialization goes through
 * a binder that admits only a fixed set of types.
 */
using BravaRex;
using BravaRexKit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using IOException = System.IO.IOException;
using Path = System.IO.Path;

namespace ThumbnailManager.Repository
{
    internal class ThumbnailRepository : IThumbnailRepository, IDisposable
    {
        /// <summary>
        /// Used when the caller passes a null or empty directory; the last folder name comes from
        /// VersionInformation.
        /// </summary>
        private readonly string defaultDirectoryPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "TallaRo",
            VersionInformation.ProductProfessional);

        private readonly BinaryFormatter binaryFormatter;
        /// <summary>
        /// Dispose sets this to null; LoadFromFile and Add recreate it when it is missing.
        /// </summary>
        private Dictionary<string, BravaRexThumb> thumbs;

        private const string ThumbFileName = "thumbs.data";
        private const int MaxThumbsNumber = 5000;

        public string DirectoryPath { get; }
        public long Count { get => thumbs.Count; }

        public ThumbnailRepository(string userDirectoryPath)
        {
            DirectoryPath = String.IsNullOrEmpty(userDirectoryPath) ? defaultDirectoryPath : userDirectoryPath;
            binaryFormatter = new BinaryFormatter { Binder = new ThumbsBinder() };
            LoadFromFile();
        }

        private void LoadFromFile()
        {
            try
            {
                // Releases any entries already held first, so a reload replaces them rather than
                // merging.
                Dispose();
                if (File.Exists(Path.Combine(DirectoryPath, ThumbFileName)))
                    using (var fileStream = File.OpenRead(Path.Combine(DirectoryPath, ThumbFileName)))
                    {
                        thumbs = (Dictionary<string, BravaRexThumb>)binaryFormatter.Deserialize(fileStream);
                    }
            }
            catch (IOException)//file locked
            {
            }
            catch (Exception)//invalid file format
            {
            }
            finally
            {
                // A missing, locked or unreadable file leaves thumbs null, and this falls back to
                // an empty cache instead of failing construction.
                if (thumbs == null)
                    thumbs = new Dictionary<string, BravaRexThumb>();
            }
        }

        public bool IsCurrentAndExists(string path)
        {
            if (thumbs.ContainsKey(path) && File.Exists(path))
            {
                FileInfo info = new FileInfo(path);
                // Both length and last write time must match exactly; any edit to the file makes
                // the entry stale without removing it.
                if (info.Length == thumbs[path].Size && info.LastWriteTime == thumbs[path].LastModification)
                    return true;
            }
            return false;
        }

        public void Add(string path, Image image, ImageFormat originalImgFormat)
        {
            if (thumbs == null)
                thumbs = new Dictionary<string, BravaRexThumb>();

            if (string.IsNullOrEmpty(path))
                return;

            FileInfo info = new FileInfo(path);
            // Size and time are read from disk at this moment, so a later change to the file
            // invalidates the entry.
            var thumb = new BravaRexThumb(image, originalImgFormat, info.LastWriteTime, info.Length);

            if (thumbs.ContainsKey(path))
            {
                thumbs[path] = thumb;
            }
            else
            {
                thumbs.Add(path, thumb);
            }
        }

        public Image Get(string path, out ImageFormat originalImgFormat)
        {
            // The out value is a fresh ImageFormat whenever null is returned.
            originalImgFormat = new ImageFormat();

            if (!File.Exists(path))
                return null;

            FileInfo info = new FileInfo(path);

            if (thumbs != null &&
                path != null &&
                thumbs.ContainsKey(path) &&
                info.Length == thumbs[path].Size &&
                info.LastWriteTime == thumbs[path].LastModification)
            {
                originalImgFormat = thumbs[path].GetOriginalImgFormat();
                // Returns the Image instance held by the entry, not a copy.
                return thumbs[path].GetImage();
            }

            return null;
        }

        public void SaveToFile()
        {
            // Creates the directory if needed, even when there is nothing to save.
            var directoryInfo = Directory.CreateDirectory(DirectoryPath);

            if (thumbs == null)
                return;

            using (var fileStream = File.Open(Path.Combine(directoryInfo.FullName, ThumbFileName), FileMode.Create))
            {
                if (thumbs.Count <= MaxThumbsNumber)
                {
                    binaryFormatter.Serialize(fileStream, thumbs);
                }
                else if (thumbs.Count > MaxThumbsNumber)
                {
                    // Keeps the newest entries by CreationDate; e.g. with 5003 entries the 3
                    // oldest are left out of the file but stay in memory until the next load.
                    var sortedThumbsList = thumbs
                        .OrderBy(element => element.Value.CreationDate)
                        .Reverse()
                        .Take(MaxThumbsNumber);

                    var sortedThumbs = sortedThumbsList.ToDictionary(x => x.Key, x => x.Value);
                    binaryFormatter.Serialize(fileStream, sortedThumbs);
                }
            }
        }

        public void Dispose()
        {
            if (thumbs != null)
            {
                foreach (var element in thumbs)
                    element.Value?.Dispose();
                thumbs = null;
            }
        }

        /// <summary>
        /// Restricts deserialization to primitives, strings, DateTime, BravaRexThumb, arrays of these
        /// and generic System collections over them; any other type throws.
        /// </summary>
        private sealed class ThumbsBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolves the assembly-qualified name without throwing, so unknown and disallowed
                // types both end in the SerializationException below.
                var type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Unexpected type in thumbnail cache: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(BravaRexThumb))
                    return true;
                // Generic collections are accepted only from the core library's
                // System.Collections.Generic namespace, and only when every type argument also
                // passes, e.g. Dictionary<string, BravaRexThumb>.
                if (type.IsGenericType && type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic")
                    return type.GetGenericArguments().All(IsAllowed);
                return false;
            }
        }
    }
}
