/*
 * Holds the golden-template editor's data: the training image list, the object mask, the
 * configuration and the trained model, and converts it to and from XML bytes. Properties marked
 * XmlIgnore are runtime-only, so after Deserialize the caller must set the working directory and
 * call RestoreDataAfterDeserialization to reattach elements and reload thumbnails. ImportElements
 * adds images all-or-nothing under a shared format rule. PerformTraining builds a new trained
 * model from every element's image, and GetResultData hands that model out as the dialog's result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using TallaRo.Data.Dialogs.TrainingEditorBase;
using Garmetra;
using BravaRex;
using BravaRexKit;
using Path = System.IO.Path;
using ZENLEVIO.Common;
using ThumbnailManager;

namespace TallaRo.Data.Dialogs.GoldenTemplateV2
{

    public class Model : IModel, ITrainingEditorBaseModel, IDisposable, IElementsProvider
    {
        /// <summary>
        /// Built once and reused by Serialize and Deserialize.
        /// </summary>
        private static readonly XmlSerializer Serializer =
            new XmlSerializer(typeof(Model), new XmlAttributeOverrides());

        public List<GoldenTemplateV2Element> Elements { get; } = new List<GoldenTemplateV2Element>();
        public RegionTextSerializer ObjectMaskData { get; set; } = new RegionTextSerializer();

        private Controller controller;

        /// <summary>
        /// The current layout version: Controller.ApplyBackwardCompatibility rewrites stored XML to
        /// it, and the constructor stamps it on new models.
        /// </summary>
        public static readonly int VERSION = 1;
        public int Version { get; set; }
        [XmlIgnore]
        public GoldenTemplate2Model TrainedModel { get; set; }
        [XmlIgnore]
        public string WorkingDirectory { get; set; }

        public GoldenTemplateV2Configuration Properties { get; set; } = new GoldenTemplateV2Configuration();
        [XmlIgnore]
        public ThumbsManager ThumbsManager { get; set; }

        /// <summary>
        /// Pixel size requested for each list thumbnail; LoadThumbnail casts it to int.
        /// </summary>
        internal static readonly System.Drawing.SizeF ThumbnailSize = new SizeF(140, 120);

        public Model()
        {
            Version = VERSION;
        }

        /// <summary>
        /// Releases every element thumbnail, the mask data, any trained model and the thumbnail
        /// cache, and leaves the element list empty.
        /// </summary>
        public void Dispose()
        {
            foreach(var e in Elements)
            {
                e.Dispose();
            }
            Elements.Clear();
            ObjectMaskData?.Dispose();
            TrainedModel?.Dispose();
            this.ThumbsManager?.Dispose();
        }

        public List<IElement> GetElements()
        {
            return Elements.OfType<IElement>().ToList();
        }

        public byte[] Serialize()
        {
            using(MemoryStream ms = new MemoryStream())
            {
                Serializer.Serialize(ms, this);
                return ms.ToArray();
            }
        }

        public ParametersSet GetParameters()
        {
            return new ParametersSet {
                ObjectMask = this.ObjectMaskData.Value,
                Properties = this.Properties,
            };
        }

        /// <summary>
        /// Removes by equality against the given list; this method does not dispose the removed
        /// elements.
        /// </summary>
        public void RemoveElements(List<IElement> elements)
        {
            Elements.RemoveAll(e => elements.Contains(e));
        }

        /// <summary>
        /// Stores the set's values as given; Properties becomes the same instance the caller
        /// passed.
        /// </summary>
        public void SetParameters(ParametersSet set)
        {
            this.ObjectMaskData.Value = set.ObjectMask;
            this.Properties = set.Properties;
        }

        internal static Model Deserialize(byte[] data)
        {
            using(MemoryStream ms = new MemoryStream(data))
            {
                return (Model)Serializer.Deserialize(ms);
            }
        }

        internal void SetData(Garmetra.Data data)
        {
        }

        internal void SetController(Controller controller)
        {
            this.controller = controller;
        }

        internal void SetWorkingDirectory(string p)
        {
            this.WorkingDirectory = p;
        }

        /// <summary>
        /// Returns null until a model has been trained; otherwise the conversion library converts
        /// the trained model.
        /// </summary>
        internal Garmetra.Data GetResultData()
        {
            if(this.TrainedModel != null)
            {
                return BravaRex.Garmetra.Convert.ToGarmetra(this.TrainedModel, true);
            }
            return null;
        }

        /// <summary>
        /// Adds all paths or none. Every file must exist and load as a valid image with UInt8
        /// pixels. Each must also share the format of the first element already in the list, or of
        /// the first imported file if the list is empty. On the first failure the elements built so
        /// far are disposed, errorMessage is set and false is returned with Elements unchanged. For
        /// example, importing three files where the second differs in format from the first returns
        /// false and adds nothing.
        /// </summary>
        public bool ImportElements(string[] paths, out string errorMessage)
        {
            errorMessage = string.Empty;
            var elements = new List<GoldenTemplateV2Element>();
            ImageFormat? imageFormatToMatch = null;
            if(this.Elements.Any())
            {
                var firstElement = this.Elements.First();
                imageFormatToMatch = firstElement.ImageFormat;
            }

            // Created on demand because new elements need it to build their thumbnails.
            if(this.ThumbsManager == null)
            {
                this.ThumbsManager = new ThumbsManager(null);
            }

            foreach(var path in paths)
            {
                GoldenTemplateV2Element el = null;
                bool error = false;
                try
                {
                    if(File.Exists(path))
                    {
                        string relativePath = path;
                        // With a working directory, the stored path is made relative to it;
                        // LoadThumbnail later resolves it back against the same directory.
                        if(this.WorkingDirectory != null)
                            relativePath = PathUtility.ToRelative(path, this.WorkingDirectory);

                        el = new GoldenTemplateV2Element(relativePath, this.WorkingDirectory, this);

                        if(el.Invalid)
                        {
                            error = true;
                            errorMessage = Translator.Tr("Invalid image file.", path);
                        }
                        else if(el.ImageFormat.Type != PlainType.UInt8)
                        {
                            error = true;
                            errorMessage = Translator.Tr("Unsupported image pixel type {1} in file {0}.", path, el.ImageFormat.Type);
                        }
                    }
                    else
                    {
                        error = true;
                        errorMessage = Translator.Tr("File not found: {0}", path);
                    }
                }
                catch(Exception ex)
                {
                    errorMessage = ex.Message;
                    error = true;
                }

                if(error)
                {
                    foreach(var el2 in elements)
                        el2.Dispose();
                    return false;
                }

                var imageFormat = el.ImageFormat;
                if(!imageFormatToMatch.HasValue)
                {
                    imageFormatToMatch = imageFormat;
                }
                else
                {
                    if(imageFormatToMatch != imageFormat)
                    {
                        string fileName = Path.GetFileName(path);
                        errorMessage = Translator.Tr(
                            "Image {0} has format ({1}) and it is different from rest of loaded images ({2}). No images were loaded.",
                            fileName, el.ImageFormat, imageFormatToMatch);
                        foreach(var el2 in elements)
                            el2.Dispose();
                        return false;
                    }
                }

                elements.Add(el);
            }
            // The thumbnail cache is written and the elements appended only after every path has
            // passed.
            this.ThumbsManager?.SaveThumbnails();
            this.Elements.AddRange(elements);
            return true;
        }

        /// <summary>
        /// Reconnects deserialized elements to this model, since XmlIgnore dropped Parent, and
        /// reloads each thumbnail. Every element is processed even after a failure, and the result
        /// is false if any file was missing.
        /// </summary>
        public bool RestoreDataAfterDeserialization()
        {
            bool result = true;
            if(this.ThumbsManager == null)
            {
                this.ThumbsManager = new ThumbsManager(null);
            }
            foreach(var e in Elements)
            {
                e.Parent = this;
                var loaded = e.LoadThumbnail(this.WorkingDirectory);
                result &= loaded;
            }
            this.ThumbsManager?.SaveThumbnails();
            return result;
        }

        /// <summary>
        /// Loads the full image of every element, not only the filtered or valid ones, and trains a
        /// new model with the mask and configuration. cancelEvent is checked before starting, after
        /// each image and after training, and returns false whenever it is set. The previous
        /// trained model is disposed before the new one is created. The loaded images are released
        /// once creation ends, whether it succeeded or threw.
        /// </summary>
        public bool PerformTraining(ManualResetEventSlim cancelEvent)
        {
            if(cancelEvent.IsSet)
                return false;

            var images = new List<BravaRex.Image>();
            foreach(var thumb in GetElements().OfType<GoldenTemplateV2Element>())
            {
                var image = new BravaRex.Image();
                BravaRexKit.AVL.LoadImage(thumb.FullFilePath, false, image);
                images.Add(image);

                if(cancelEvent.IsSet)
                {
                    foreach(var im in images)
                        im.Dispose();
                    return false;
                }
            }

            this.TrainedModel?.Dispose();
            this.TrainedModel = new GoldenTemplate2Model();
            try
            {
                BravaRexKit.AVL.CreateGoldenTemplate2(images, this.ObjectMaskData.Value, this.Properties.Downscale,
                    this.Properties.MaxDisplacement,
                    this.Properties.LargeDefectSize, this.Properties.BrightnessAugmentation,
                    this.Properties.NoiseAugmentation,
                    this.Properties.SmoothingAugmentationStdDev, this.TrainedModel);
            }
            finally
            {
                foreach(var im in images)
                    im.Dispose();
            }

            if(cancelEvent.IsSet)
                return false;

            return true;
        }
    }


}
