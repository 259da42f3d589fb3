/*
 * Represents one training image: a serializable path and format, plus runtime-only state (resolved
 * full path, thumbnail, owning model and validity). LoadThumbnail rebuilds that state, and both
 * the constructor and Model.RestoreDataAfterDeserialization call it. GetTip formats the tooltip
 * text and Dispose frees the thumbnail.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using BravaRex;
using BravaRexKit;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.GoldenTemplateV2
{
    [Serializable]
    public class GoldenTemplateV2Element : IElement, IDisposable
    {
        /// <summary>
        /// Stored as given, usually relative to the model's working directory; only this and
        /// ImageFormat are written to XML, and the rest are marked XmlIgnore.
        /// </summary>
        public string FilePath { get; set; }
        [XmlIgnore]
        public string FullFilePath { get; set; }
        public ImageFormat ImageFormat { get; set; }
        [XmlIgnore]
        public System.Drawing.Image ThumbnailImage { get; set; }
        [XmlIgnore]
        public Model Parent { get; set; }
        [XmlIgnore]
        public string FriendlyFileName => Path.GetFileName(this.FilePath);
        [XmlIgnore]
        public bool Invalid { get; private set; }

        public GoldenTemplateV2Element()
        {
        }

        public GoldenTemplateV2Element(string path, string workingDirectory, Model parent)
        {
            this.FilePath = path;
            this.Parent = parent;

            this.LoadThumbnail(workingDirectory);
        }

        /// <summary>
        /// Resolves FilePath and refreshes the thumbnail. A relative path is combined with a
        /// non-empty working directory, e.g. "img\a.png" in "C:\proj" becomes "C:\proj\img\a.png",
        /// while a rooted path is kept as is. A missing file gets the manager's invalid bitmap,
        /// sets Invalid and returns false without touching ImageFormat. Parent and its
        /// ThumbsManager must be set first.
        /// </summary>
        internal bool LoadThumbnail(string workingDirectory)
        {
            string fullPath = this.FilePath;
            if(!Path.IsPathRooted(fullPath) && !String.IsNullOrEmpty(workingDirectory))
                fullPath = Path.GetFullPath(Path.Combine(workingDirectory, fullPath));
            this.FullFilePath = fullPath;

            if(!File.Exists(this.FullFilePath))
            {
                this.ThumbnailImage = this.Parent.ThumbsManager.GetInvalidBitmap();
                this.Invalid = true;
                return false;
            }

            BravaRex.ImageFormat format;
            this.ThumbnailImage = this.Parent.ThumbsManager.GetThumbnail(this.FullFilePath,
                    (int)Model.ThumbnailSize.Width,
                    (int)Model.ThumbnailSize.Height,
                    out format)
                .CreateBitmap();
            this.ImageFormat = format;
            Invalid = false;
            return true;
        }

        public string GetTip()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Translator.Tr("Name") + ": " + this.FriendlyFileName);
            sb.AppendLine(Translator.Tr("Path") + ": " + this.FilePath);
            sb.AppendLine();
            sb.AppendLine(Translator.Tr("Format") + $": {this.ImageFormat}");
            if(Invalid)
            {
                sb.AppendLine();
                sb.AppendLine(Translator.Tr("Image not found."));
            }
            return sb.ToString();
        }

        public void Dispose()
        {
            this.ThumbnailImage?.Dispose();
        }
    }
}
