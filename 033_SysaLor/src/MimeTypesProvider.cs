/*
 * Maps a file name to a MIME type by its extension. It checks a per-instance cache, then a
 * built-in table, then the Content Type value in the Windows registry, and falls back to
 * application/octet-stream. Every answer, including the fallback, is cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace SysaLor
{
    class MimeTypesProvider
    {
        Dictionary<string, string> cache = new Dictionary<string,string>();

        /// <summary>
        /// Expects a lowercase extension that includes its dot; returns null for any extension not
        /// listed.
        /// </summary>
        string GetKnownExtensionMimeType(string ext)
        {
            switch (ext)
            {
                case ".bmp": return "image/bmp";
                case ".css": return "text/css";
                case ".gif": return "image/gif";
                case ".htm": case ".html": return "text/html";
                case ".ico": return "image/x-icon";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".js": return "application/javascript";
                case ".pdf": return "application/pdf";
                case ".png": return "image/png";
                case ".svg": return "image/svg+xml";
                case ".swf": return "application/x-shockwave-flash";
                case ".txt": return "text/plain";
                case ".woff": return "application/font-woff";
                case ".otf": case ".ttf": return "application/font-sfnt";
				case ".xml": return "application/xml";
				case ".zip": return "application/zip";
			}
            return null;
        }

        public string GetMimeTypeOfFile(string fileName)
        {
            // Lowercasing lets ".HTM" and ".htm" share one cache entry and match the same table
            // case.
            var ext = Path.GetExtension(fileName).Trim().ToLowerInvariant();
            string type;
            // search in cache first:
            if (cache.TryGetValue(ext, out type))
                return type;
            // get known extension type
            type = GetKnownExtensionMimeType(ext);
            // try to get mime type from registry:
            if (type == null)
            {
                try
                {
                    // Any failure while reading the registry is treated as an unknown type.
                    type = Registry.GetValue(@"HKEY_CLASSES_ROOT\" + ext, "Content Type", null) as string;
                }
                catch
                {
                    type = null;
                }
            }
            if (type == null)
                type = "application/octet-stream";
            // save for next time:
            cache.Add(ext, type);
            return type;
        }
    }
}
