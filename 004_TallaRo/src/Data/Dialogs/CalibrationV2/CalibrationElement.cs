/*
 * Holds one image of a calibration project: its path, detected grid points, reprojection results,
 * the image set it belongs to and a thumbnail. Properties marked XmlIgnore are kept out of XML
 * serialization. LoadThumbnail fills FullFilePath, ThumbnailImage, Invalid and ErrorMessage
 * through the parent Model's thumbnail manager, so Parent must be set before it runs. Dispose
 * releases the thumbnail.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using BravaRex;
using Point2D = BravaRex.Point2D;
using Path = System.IO.Path;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{FilePath} {Set}")]
    public class CalibrationElement : IElement, IDisposable
    {
        /// <summary>
        /// Path as stored, possibly relative to a working directory; LoadThumbnail resolves it into
        /// FullFilePath.
        /// </summary>
        public string FilePath { get; set; }
        [XmlIgnore]
        public string FullFilePath { get; set; }

        public ImageFormat ImageFormat { get; set; }
        [XmlIgnore]
        public bool IsNew { get; set; }
        public Point2D[] ImagePoints { get; set; }
        public Point2D[] WorldPlanePoints { get; set; }
        public float? MaxReprojectionError { get; set; }
        public List<Segment2D> ReprojectionErrorSegments { get; set; }

        [XmlIgnore]
        public System.Drawing.Image ThumbnailImage { get; set; }

        [XmlIgnore]
        public string FriendlyFileName
        {
            get
            {
                return Path.GetFileName(this.FilePath);
            }
        }

        [XmlIgnore]
        public bool BoardFound
        {
            // A board counts as found only when at least one image point exists; null and empty
            // arrays both mean not found.
            get { return this.ImagePoints != null && this.ImagePoints.Length > 0; }
        }

        [XmlIgnore]
        public bool Invalid { get; set; }
        [XmlIgnore]
        public Model Parent { get; set; }
        /// <summary>
        /// Image set the element belongs to; the three In... properties below each compare it with
        /// one set.
        /// </summary>
        public ImageSetType Set { get; set; }
        [XmlIgnore]
        public String ErrorMessage { get; set; }

        public bool InCalibrationSet => this.Set == ImageSetType.Calibration;
        public bool InSpatialMapSet => this.Set == ImageSetType.SpatialMap;
        public bool InTransformSet => this.Set == ImageSetType.Transform;
        /// <summary>
        /// Parameterless constructor used by XML deserialization; it leaves Parent and the
        /// thumbnail unset.
        /// </summary>
        public CalibrationElement()
        {
        }

        /// <summary>
        /// Creates an element for a new file and loads its thumbnail at once, storing the format
        /// without comparing it to an earlier one.
        /// </summary>
        public CalibrationElement(string path, String workingDirectory, Model parent)
        {
            this.FilePath = path;
            this.Parent = parent;

            this.LoadThumbnail(workingDirectory, true);
        }

        /// <summary>
        /// Returns true only when the file exists and, on a reload, its format matches the stored
        /// one. A relative FilePath is combined with workingDirectory and normalized; a rooted
        /// path, or an empty directory, is used unchanged.
        /// </summary>
        internal bool LoadThumbnail(string workingDirectory, bool creatingNewElement)
        {
            string path = this.FilePath;
            if (!Path.IsPathRooted(path) && !String.IsNullOrEmpty(workingDirectory))
            {
                path = Path.GetFullPath(Path.Combine(workingDirectory, path));
            }
            this.FullFilePath = path;
            // For a missing file, the element gets the invalid bitmap, an error text and the
            // Invalid flag, while the stored format and grid stay untouched.
            if (!File.Exists(this.FullFilePath))
            {
                this.ThumbnailImage = this.Parent.ThumbsManager.GetInvalidBitmap();
                this.ErrorMessage = Translator.Tr("Image not found.");
                this.Invalid = true;
                return false;
            }

            ImageFormat format;
            this.ThumbnailImage = this.Parent.ThumbsManager.GetThumbnail(this.FullFilePath, Model.ThumbnailSize.Width, Model.ThumbnailSize.Height, out format).CreateBitmap();

            // On a reload, a changed image format clears the detected grid and stores the new
            // format; this path returns false and leaves Invalid unchanged.
            if (!creatingNewElement)
            {
                if (this.ImageFormat != format)
                {
                    this.ResetGrid();
                    this.ImageFormat = format;
                    return false;
                }
            }
            this.ImageFormat = format;
            this.Invalid = false;
            return true;
        }

        /// <summary>
        /// Builds multi-line tooltip text; the error line is added only for invalid elements, and
        /// the full path line shows FilePath rather than FullFilePath.
        /// </summary>
        public string GetTip()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Translator.Tr("Name") + ": " + this.FriendlyFileName);
            sb.AppendLine(Translator.Tr("Full path") + ": " + this.FilePath);
            sb.AppendLine();
            sb.AppendLine(Translator.Tr("Format") + String.Format(": {0}", this.ImageFormat));
            if (this.Invalid)
            {
                sb.AppendLine();
                sb.AppendLine(this.ErrorMessage);
            }
            return sb.ToString();
        }

        public void Dispose()
        {
            this.ThumbnailImage?.Dispose();
        }

        /// <summary>
        /// Clears all detection and reprojection results, so BoardFound becomes false.
        /// </summary>
        public void ResetGrid()
        {
            this.WorldPlanePoints = null;
            this.ImagePoints = null;
            this.ReprojectionErrorSegments = null;
            this.MaxReprojectionError = null;
        }
    }
}
