/*
 * Runs one image through a classification model on the server and collects the results.
 * SolutionData.Run loads the image either whole (optionally rescaled by the patch scale) or
 * cropped to a requested rectangle, then builds the ROI and sends a Classify XML request. It reads
 * the answer and, for common-ROI configurations, a mask image. It then sends the preprocessed
 * image and receives the result XML plus a counted series of heatmaps, answering each chunk with
 * OK. The order matters: CreateSolutionRequest reads the roi and box set by BuildRoi, and
 * RunSolution relies on the answer and on the roi that SendSolutionRequest may replace.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.Sockets;
using System.Threading;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using BravaRex;
using Size = System.Drawing.Size;
using Common;
using Image = BravaRex.Image;
using Region = BravaRex.Region;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class SolutionResultData
    {
        public SolutionResult Answer;
        public BravaRex.Image SentImage;
        public List<BravaRex.Image> HeatMaps;
    }

    public class SolutionRequestAnswer
    {
        public RequestAnswer Answer { get; set; }
        public BravaRex.Region RoiRegion { get; set; }
        public BravaRex.Box RoiBoundingBox { get; set; }

        public SolutionRequestAnswer(RequestAnswer answer, Region roiRegion, Box roiBoundingBox)
        {
            Answer = answer;
            RoiRegion = roiRegion;
            RoiBoundingBox = roiBoundingBox;
        }
    }

    public class SolutionData : IDisposable
    {
        /// <summary>
        /// Null when the ROI shape is default; CreateSolutionRequest then leaves out the Roi node,
        /// even if a common ROI is received afterwards.
        /// </summary>
        private Region roi;
        private readonly TrainingElement element;
        private readonly TrainingConfig config;
        private RoiShape roiShape;
        private String imagePath;
        private Rectangle2D? cropRequest;
        /// <summary>
        /// Box shared with the config's heatmap post-processing; BuildRoi sets it first and
        /// SendSolutionRequest may overwrite it.
        /// </summary>
        private CommonRoi commonRoi = new CommonRoi();

        public SolutionData(TrainingConfig config, TrainingElement element, String imagePath, RoiShape roiShape)
        {
            this.element = element;
            this.config = config;
            this.imagePath = imagePath;
            // Cloned, so Dispose releases a shape that belongs to this instance only.
            this.roiShape = (RoiShape)roiShape.Clone();
        }

        public SolutionData(TrainingConfig config, TrainingElement element, String imagePath, Rectangle2D cropRequest)
        {
            this.element = element;
            this.config = config;
            this.imagePath = imagePath;
            this.roiShape = new RoiShape();
            this.cropRequest = cropRequest;
        }

        void BuildRoi (Size originalSize, BravaRex.Image image)
        {
            if (!roiShape.Default)
            {
                roi = new Region();
                // Rendered at the original image size, before any patch rescale.
                roiShape.Render(originalSize.Width, originalSize.Height, roi);

                if (config.HasPatchRescale)
                {
                    using (Region extraRoi = new Region())
                    {
                        // Scales the ROI frame by the same factor as the image, truncating; e.g. a
                        // 1001 by 800 frame with scale 0.5 becomes 500 by 400.
                        BravaRexKit.AVL.ResizeRegion(roi, (Int32)(roi.FrameWidth * config.ImagePatchScale), (Int32)(roi.FrameHeight * config.ImagePatchScale), extraRoi);
                        roi.Reset(extraRoi);
                    }
                }
            }

            Box bb = default(Box);
            // With an ROI and cropping enabled, the box is the ROI's bounding box, or a zero-sized
            // box for an empty ROI; otherwise it covers the whole working image.
            if (roi != null && config.CropImageToRoiOnSolution)
            {
                if (roi.Size != 0)
                    BravaRexKit.AVL.RegionBoundingBox(roi, out bb);
                else
                    bb = new Box(0, 0, 0, 0);
                commonRoi.Box = bb;
            }
            else
            {
                commonRoi.Box = new Box(0, 0, image.Width, image.Height);
            }
        }

        public ElementHeatmaps Run(Socket client)
        {
            // Size.Empty marks the cropped path; CreateSolutionRequest then reports the working
            // image's own size.
            Size originalSize = Size.Empty;
            using (Image image = new Image())
            {
                if (!cropRequest.HasValue)
                {
                    BravaRexKit.AVL.LoadImage(imagePath, false, image);
                    originalSize = new Size(image.Width, image.Height);
                    if (config.HasPatchRescale)
                    {
                        using (Image extraImage = new Image())
                        {
                            BravaRexKit.AVL.DL_PreprocessTrainingImage_Internal(image, false, 0, config.ImagePatchScale, extraImage);
                            // The rescaled image replaces the loaded one, while originalSize keeps
                            // the size from before rescaling.
                            image.Reset(extraImage);
                        }
                    }
                }
                else
                {
                    using (Image original = new Image())
                    {
                        BravaRexKit.AVL.LoadImage(imagePath, false, original);
                        // The crop result becomes the working image; the full original is released
                        // once the crop is done.
                        BravaRexKit.AVL.CropImageToRectangle(original, cropRequest.Value, CropScaleMode.AlignedScale, InterpolationMethod.Bilinear, 0.0f, new Pixel(0f, 0f, 0f, 0f), image);
                    }
                }

                BuildRoi(originalSize, image);

                String request = CreateSolutionRequest(image, originalSize);
                SolutionRequestAnswer sra = SendSolutionRequest(client, request);

                SolutionResultData rd = RunSolution(client, sra, image);
                // The sent image is released here, but the heatmaps move into the returned
                // ElementHeatmaps, which the caller must dispose.
                config.ParseSolvingResults(element, sra, rd);
                rd.SentImage.Dispose();
                rd.SentImage = null;
                return new ElementHeatmaps { Element = element, Heatmaps = rd.HeatMaps };
            }
        }

        /// <summary>
        /// Owns the heatmap images; both solution requests dispose it right after raising
        /// OnElementSolved.
        /// </summary>
        public class ElementHeatmaps : IDisposable
        {
            public TrainingElement Element;
            public List<Image> Heatmaps;

            public void Dispose()
            {
                if (Heatmaps != null)
                    foreach (Image rdHeatMap in Heatmaps)
                        rdHeatMap.Dispose();
            }
        }

        string CreateSolutionRequest(Image image, Size originalSize)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement root = doc.CreateElement("Classify");
            root.AddNode("Url", config.ModelFile);
            root.AddNode("KeepAlive", true);

            System.Xml.XmlElement imageNode = doc.CreateElement("Image");
            // The size from before rescaling is reported when known, so with scale 0.5 a 1000 by
            // 800 image is described as 1000 by 800 although the working image is 500 by 400.
            if (originalSize == Size.Empty)
            {
                imageNode.AddNode("Width", image.Width);
                imageNode.AddNode("Height", image.Height);
            }
            else
            {
                imageNode.AddNode("Width", originalSize.Width);
                imageNode.AddNode("Height", originalSize.Height);
            }
            root.AppendChild(imageNode);

            if (roi != null)
            {
                System.Xml.XmlElement roiNode = doc.CreateElement("Roi");
                roiNode.AddNode("X", commonRoi.Box.X);
                roiNode.AddNode("Y", commonRoi.Box.Y);
                roiNode.AddNode("Width", commonRoi.Box.Width);
                roiNode.AddNode("Height", commonRoi.Box.Height);
                root.AppendChild(roiNode);
            }

            // Configuration-specific settings go in after the standard Url, KeepAlive, Image and
            // Roi nodes.
            config.AppendSolutionRequest(root);

            doc.AppendChild(root);

            return doc.OuterXml;
        }

        SolutionResultData RunSolution (Socket client, SolutionRequestAnswer request, Image image)
        {
            try
            {
                // Needs the answer from SendSolutionRequest, whose preprocessing XML and model
                // version shape the image that is sent.
                String preprocessSettings = request.Answer.Parameters.Preprocessing.OuterXml;
                ImageHelpers.CustomParameters_Preprocess(image, config.CustomParameters);
                var sentImage = config.CreateSolutionPreprocessedImage(image, roi, preprocessSettings, element, request.Answer.ModelVersion);
                SocketHelpers.SendImage(client, sentImage);

                string clsSolution = SocketHelpers.ReadString(client, 3600, "\r\n\r\n");

                System.Configuration.ConfigXmlDocument doc = new System.Configuration.ConfigXmlDocument();
                doc.LoadXml(clsSolution);

                // An Error node under either Result or Status aborts the solution with the
                // server's text.
                System.Xml.XmlNode rs = doc.SelectSingleNode("/Result/Error");
                if (rs != null)
                    throw new Exception(rs.InnerText);
                rs = doc.SelectSingleNode("/Status/Error");
                if (rs != null)
                    throw new Exception(rs.InnerText);

                System.Xml.XmlNode n = doc.SelectSingleNode("/Result/Count");
                if (n == null)
                    throw new Exception("Invalid service answer.");

                // Int32.Parse throws on a count that is not a number, and that failure is wrapped
                // below like every other one.
                Int32 imagesCount = Int32.Parse(n.InnerText);
                List<Image> resultImages = new List<Image>();
                for (Int32 heatMapIdx = 0; heatMapIdx < imagesCount; heatMapIdx++)
                {
                    // Each heatmap arrives as its own chunk; the raw chunk is disposed, only the
                    // post-processed copy is kept, and OK is sent after each chunk in turn.
                    using (Image img = SocketHelpers.ReceiveChunk(client))
                    {
                        var finHeatMap = config.PreprocessHeatMap(img, image, roi, commonRoi, element);
                        resultImages.Add(finHeatMap);
                    }
                    SocketHelpers.SendText(client, "OK", "\r\n\r\n");
                }

                return new SolutionResultData
                {
                    SentImage = sentImage,
                    Answer = SolutionResult.Deserialize(doc),
                    HeatMaps = resultImages,
                };
            }
            catch (Exception e)
            {
                // Only the message survives this wrap; the original exception is not kept as an
                // inner exception.
                throw new Exception("Error occurred during solution: " + e.Message);
            }
        }

        SolutionRequestAnswer SendSolutionRequest(Socket client, string request)
        {
            // The request and the answer are both blank-line-terminated text; a null answer or a
            // non-empty Error aborts before any image is sent.
            SocketHelpers.SendText(client, request, "\r\n\r\n");
            RequestAnswer answer = RequestAnswer.Deserialize(SocketHelpers.ReadString(client, 3600, "\r\n\r\n"));

            if (answer == null)
                throw new Exception("Invalid service answer. Malformed answer.");
            if (!String.IsNullOrEmpty(answer.Error))
                throw new Exception(answer.Error);

            if (config.UsesCommonRoi)
            {
                using (Image img = SocketHelpers.ReceiveChunk(client))
                using (Image img2 = new Image(img))
                using (Region region = new Region())
                {
                    // The mask chunk is thresholded at 1 into a region; its frame size gives the
                    // common box's width and height, placed at the answer's Roi X and Y.
                    BravaRexKit.AVL.ThresholdToRegion(img2, null, 1f, null, 0.0f, region);
                    commonRoi.Box = new Box(answer.Roi.X, answer.Roi.Y, region.FrameWidth, region.FrameHeight);

                    // A new region is created when BuildRoi produced none; otherwise the existing
                    // region is overwritten by the shifted mask.
                    if (roi == null || roi.IsDisposed)
                        roi = new Region();

                    // Shifts the mask by the answer's X and Y into a frame of the answer's Roi
                    // frame size.
                    BravaRexKit.AVL.TranslateRegion(region, answer.Roi.X, answer.Roi.Y, false, answer.Roi.FrameWidth, answer.Roi.FrameHeight, roi);
                }
                // The mask chunk is acknowledged before RunSolution sends the image.
                SocketHelpers.SendText(client, "OK", "\r\n\r\n");
            }

            return new SolutionRequestAnswer(answer, roi, commonRoi.Box);
        }

        /// <summary>
        /// Releases the ROI and the cloned shape; SolutionRequest calls this in its finally block,
        /// so each SolutionData serves a single Run there.
        /// </summary>
        public void Dispose()
        {
            roi?.Dispose();
            roiShape?.Dispose();
        }
    }

    /// <summary>
    /// Queued request that solves one element outside the post-training loop and, through Reset,
    /// lets a waiting thread know when it has finished.
    /// </summary>
    public class SolutionRequest : IRequest
    {
        private readonly IServerCommunication serverProxy;
        private readonly SolutionData solutionData;

        /// <summary>
        /// Starts unset and is set in the finally block whether the run succeeded or failed; check
        /// ErrorMessage after waiting.
        /// </summary>
        public ManualResetEventSlim Reset { get; }
        public string ErrorMessage { get; private set; }

        public SolutionRequest(IServerCommunication serverProxy, SolutionData solutionData)
        {
            this.serverProxy = serverProxy;
            this.solutionData = solutionData;
            Reset = new ManualResetEventSlim(false);
        }

        public void Process(Socket client)
        {
            try
            {
                serverProxy.RestartPingCounter();
                using (var heatMaps = solutionData.Run(client))
                    serverProxy.OnElementSolved(new ElementSolvedEventArgs(heatMaps.Element, heatMaps.Heatmaps, false));
            }
            catch (Exception e)
            {
                // ErrorMessage stays null on success; on failure the socket is shut down in both
                // directions.
                ErrorMessage = e.Message;
                client.Shutdown(SocketShutdown.Both);
            }
            finally
            {
                solutionData.Dispose();
                Reset.Set();
            }
        }
    }
}
