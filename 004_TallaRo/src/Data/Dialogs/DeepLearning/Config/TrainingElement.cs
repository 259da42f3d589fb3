/*
 * Describes one image in a training configuration. It holds how the file is identified (name,
 * optional external path, size, write time, hash), its actual and trained class, ROI and regions,
 * and statistics and thumbnails. Paths, the training score, the current region, tips and
 * thumbnails are all resolved through Parent, which XML serialization does not restore. Dispose
 * releases the thumbnails and both ROI shapes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    [DebuggerDisplay("{FileName}")]
    public class TrainingElement :IElement, IDisposable
    {
        /// <summary>
        /// Not serialized, so it has to be set before reading FullPath, PreprocessedPath,
        /// TrainingScore, CurrentMarkedRegion or the tip, or before loading a thumbnail.
        /// </summary>
        [XmlIgnore]
        public TrainingConfig Parent;

        [XmlIgnore]
        public TrainingClass ActualClass { get; set; } = TrainingClass.None;

        [XmlIgnore]
        public TrainingClass TrainedClass { get; set; } = TrainingClass.None;

        public List<Confidence> Confidences { get; set; } = new List<Confidence>();

        public List<MarkedRegion> Regions = new List<MarkedRegion>();
        public List<MarkedRegion> TrainedRegions = new List<MarkedRegion>();

        public TrainingElement ()
        {
            // Starting with an ROI of type None and non-null statistics lets Score and Dispose run
            // without null checks.
            Roi = new RoiShape(RoiShape.Type.None);
            Statistics = new ElementConfigStatistics();
        }

        public string FileName { get; set; }
        /// <summary>
        /// An element counts as external whenever OriginalImagePath is non-empty.
        /// </summary>
        public bool HasExternalImage => !string.IsNullOrEmpty(OriginalImagePath);
        public string OriginalImagePath { get; set; }
        public string UniqueName
        {
            get
            {
                if (!HasExternalImage)
                    return FileName;

                var name = System.IO.Path.GetFileNameWithoutExtension(FileName);
                // For external images FileHash must be set. Each of the first five bytes is
                // written with "X" and no padding, so hash bytes 1F 0A 03 C4 07 and FileName
                // "cat.jpg" give "cat1FA3C47.png"; the extension is always .png.
                var nameInHex = string.Join("", FileHash.Take(5).Select(c => c.ToString("X")));

                return name + nameInHex + ".png";
            }
        }

        public bool IsOriginalPathRooted => Path.IsPathRooted(OriginalImagePath);

        [XmlIgnore]
        public string FriendlyFileName
        {
            get
            {
                if (!HasExternalImage)
                {
                    // Strips two extensions and restores the last one, so "cat.ab12.png" becomes
                    // "cat.png".
                    var name = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(FileName));
                    var ext = Path.GetExtension(FileName);
                    return name + ext;
                }

                return Path.GetFileName(OriginalImagePath);
            }
        }
        public DateTime? ModificationTime { get; set; }
        public long? FileSize { get; set; }
        public byte[] FileHash { get; set; }
        [XmlIgnore]
        public Image ThumbnailImageBase { get; set; }
        [XmlIgnore]
        public Image ThumbnailImage { get; set; }
        public Size ImageSize { get; set; }
        public int ImageDepth { get; set; }
        /// <summary>
        /// Checks the disk again on every read.
        /// </summary>
        public bool Valid => System.IO.File.Exists(FullPath);
        [XmlIgnore]
        public bool WasStoredInConfig { get; set; }

        [XmlIgnore]
        public float? Score
        {
            // Score is stored in Statistics, so it is serialized with it.
            get { return Statistics.Score; }
            set { Statistics.Score = value; }
        }

        [XmlIgnore]
        public float? TrainingScore => Parent.GetElementTrainingScore(this);

        public ElementConfigStatistics Statistics { get; set; }

        [XmlIgnore]
        public bool? IsConfident { get; set; }

        [XmlElement("SelectedClassName")]
        public string ActualClassName { get; set; }
        public string TrainedClassName { get; set; }

        [XmlIgnore]
        public TrainingClass Predicted {get;set;}

        [XmlElement("ClassifiedClassName")]
        public string PredictedClassName { get; set; }

        public TypeOfSet TypeOfSet { get; set; }
        public TypeOfSet? TrainedTypeOfSet { get; set; }

        public RoiShape Roi { get; set; }
        public RoiShape TrainedRoi { get; set; }
        public float? Entropy { get; set; }
        public string PhonyId { get; set; }

        /// <summary>
        /// Null when no region has Parent's current class.
        /// </summary>
        public MarkedRegion CurrentMarkedRegion => this.Regions.FirstOrDefault(mr => mr.Class == Parent.CurrentClass);

        [XmlIgnore]
        public string FilePath => this.FileName;

        public string FullPath
        {
            get
            {
                // Resolution order: the copied file in the config's source folder, then a rooted
                // original path, then a path relative to the config location.
                if (Parent.CopyImagesToConfigDir)
                    return Path.Combine(Parent.SourceImagesDir, FileName);
                else if (Path.IsPathRooted(OriginalImagePath)) //old conf files has rooted path
                    return OriginalImagePath;
                else
                    return System.IO.Path.Combine(Parent.FullLocationDir, OriginalImagePath);
            }
        }

        public string PreprocessedPath
        {
            get
            {
                // UniqueName without extension, plus PhonyId, plus ".bmp"; "cat.png" with PhonyId
                // "_2" gives "cat_2.bmp", and a null PhonyId adds nothing.
                var name = Path.GetFileNameWithoutExtension(this.UniqueName) + this.PhonyId;
                return Path.Combine(Parent.PreprocessedImagesDir, name+".bmp");
            }
        }

        public string ZillinDataSetName
        {
            get;
            set;
        }

        public string ZillinFileName
        {
            get;
            set;
        }

        public string ZillinFileId
        {
            get;
            set;
        }


        public bool HasNoIntersectionsWithRoi()
        {
            // Renders the element's ROI as a region of the image's size and intersects it with the
            // full image rectangle.
            var roi = Parent.GetRoi(this);

            var imageRect = new BravaRex.Rectangle2D(0f, 0f, 0f, this.ImageSize.Width, this.ImageSize.Height);

            using (var imageRegion = new BravaRex.Region())
            using (var roiRegion = new BravaRex.Region())
            using (var intersection = new BravaRex.Region())
            {
                BravaRexKit.AVL.CreateRectangleRegion(imageRect, this.ImageSize.Width, this.ImageSize.Height, imageRegion);
                roi.Render(this.ImageSize.Width, this.ImageSize.Height, roiRegion);

                BravaRexKit.AVL.RegionIntersection(imageRegion, roiRegion, intersection);

                //since we clamped ROI to image rectangle there are only two possibilities: empty intersection or non empty intersection
                return intersection.Size == 0;
            }
        }

        public string GetTip()
        {
            var sb = new StringBuilder();

            sb.AppendLine(Translator.Tr("File name: {0}", FileName));
            if (this.HasExternalImage)
                sb.AppendLine(Translator.Tr("Path: {0}", System.IO.Path.GetDirectoryName(this.OriginalImagePath)));

            sb.AppendLine();
            sb.AppendLine(Translator.Tr("Width: {0}", ImageSize.Width));
            sb.AppendLine(Translator.Tr("Height: {0}", ImageSize.Height));

            // A depth of 0 is left out of the tip.
            if (this.ImageDepth != 0)
                sb.AppendLine(Translator.Tr("Depth: {0}", this.ImageDepth));

            string class_str = "?";
            // Any other set type leaves "?".
            switch (TypeOfSet)
            {
                case TypeOfSet.Training:
                    class_str = "Train";
                    break;
                case TypeOfSet.Test:
                    class_str = "Test";
                    break;
                case TypeOfSet.NotSet:
                    class_str = "Ignore";
                    break;
            }

            sb.AppendLine(Translator.Tr("Image set: {0}", class_str));
            sb.Append(Parent.GetElementTipDetails(this));
            // Lines are reduced to a width of 120 before the tip is returned.
            return StringHelpers.ReduceLinesWidth(sb.ToString(),120);
        }

        internal void LoadThumbnail()
        {
            // The old thumbnail is released before it is replaced, including when the file is
            // missing.
            ThumbnailImageBase?.Dispose();

            lock (this)
            {
                // A missing file gets the manager's invalid bitmap, and no conversion is done.
                if (!File.Exists(this.FullPath))
                {
                    // invalid thumbnail, make some sign
                    ThumbnailImageBase = Parent.ThumbsManager.GetInvalidBitmap();
                    return;
                }

                BravaRex.ImageFormat unused = default(BravaRex.ImageFormat);
                var img = Parent.ThumbsManager.GetThumbnail(this.FullPath, Parent.ThumbnailSize.Width, Parent.ThumbnailSize.Height, out unused);
                ThumbnailImageBase = img.CreateBitmap(); //convert
            }
        }

        /// <summary>
        /// When names are unique the shorter name is used (the friendly name for internal images,
        /// FileName for external ones); otherwise the name that carries the hash is used (FileName,
        /// or UniqueName for external images).
        /// </summary>
        public string GetExportedName(bool elementNamesAreUnique)
        {
            if (!this.HasExternalImage)
            {
                if (!elementNamesAreUnique) return FileName;
                return FriendlyFileName;
            }
            else
            {
                if (!elementNamesAreUnique) return UniqueName;
                return FileName;
            }
        }

        public bool IsThisSameImage(string path)
        {
            var pathFileInfo = new FileInfo(path);
            if (!pathFileInfo.Exists)
                return false;

            // Quick path: a different size means a different file, and the same size with the same
            // write time means the same file, with no hashing.
            if (FileSize != null && ModificationTime != null)
            {
                if (pathFileInfo.Length != FileSize)
                    return false;

                if (pathFileInfo.LastWriteTime == ModificationTime)
                    return true;
            }

            // Otherwise the hash decides; with no stored hash the file counts as the same.
            if (FileHash != null
                // if hashes are not equal, file has been changed
                && !FileHelpers.CompareHashes(FileHelpers.ComputeFileHash(path), FileHash))
            {
                return false;
            }
            return true;
        }

        public void Dispose()
        {
            ThumbnailImageBase?.Dispose();
            ThumbnailImage?.Dispose();
            Roi?.Dispose();
            TrainedRoi?.Dispose();
        }

        /// <summary>
        /// Without the hash, internal "cat.ab12.png" gives "cat" and external "cat.jpg" also gives
        /// "cat"; with the hash, the external name comes from UniqueName, for example "cat1FA3C47".
        /// </summary>
        public string GetImageBaseFileName(bool removeHash)
        {
            if (!HasExternalImage)
            {
                var n = Path.GetFileNameWithoutExtension(FileName);

                if (removeHash)
                    n = Path.GetFileNameWithoutExtension(n);

                return n;
            }
            else
            {
                if (removeHash)
                    return Path.GetFileNameWithoutExtension(FileName); //remove extension
                else
                    return Path.GetFileNameWithoutExtension(UniqueName);  //remove extension
            }
        }
    }
}
