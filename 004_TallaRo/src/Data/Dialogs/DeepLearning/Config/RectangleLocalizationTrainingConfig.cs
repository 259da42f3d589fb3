/*
 * Configures training that locates rotated rectangles. It writes the XML training request from the
 * training-set annotations and parses predicted rectangles back into per-element objects. It
 * scores predictions with RectangleLocalizationStatsUtils, checks that the data can be trained,
 * converts annotations to and from imported shapes, and draws thumbnails. Elements, ActualObjects
 * and PredictedObjects are addressed by the same element index. LastTrainedObjects is searched by
 * element reference, and the per-image and overall average precision are read from what it holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using TallaRo.Data.Dialogs.DeepLearning;
using static TallaRo.Data.Dialogs.DeepLearning.Config.ObjectDetectionStatsUtils<TallaRo.Data.Dialogs.DeepLearning.Config.RectangleObject>;
using TallaRo.Data.Dialogs.DeepLearning.Importers;
using BravaRex;
using BravaRexKit;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;
using Common;
using Image = System.Drawing.Image;
using Region = BravaRex.Region;
using Box = BravaRex.Box;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
  [XmlRoot("Configuration")]
  public class RectangleLocalizationTrainingConfig : TrainingConfigWithObjects
  {
    /// <summary>
    /// Written into the training request under its own name.
    /// </summary>
    public int DetailLevel { get; set; } = 3;

    public RectangleLocalizationTrainingConfig()
    {
      // The default augmentation for this kind of training allows rotation up to 180.
      Augmentations.RotationAngle = 180;
    }

    public override string EditorName => Translator.Tr("Locate Objects");

    public override bool DifferentImageSizesAllowed => true;

    public override bool UsesHeatmaps => false;

    public override ScoreType ScoreType => TallaRo.Data.Dialogs.DeepLearning.ScoreType.Error;

    public override PropertyFacade GetPropertiesFacade()
    {
      return new RectangleLocalizationConfigFacade(this);
    }

    public override void ShowObjectInEditor(TrainingElement element, TrainingObject currentObject)
    {
    }

    public override void UpdateObject(TrainingElement element, TrainingObject @object, TrainingObjectData newData)
    {
      @object.InitFromTrainingObjectData(newData);
    }

    protected override TrainingObject CreateNewObject()
    {
      return new RectangleObject();
    }

    protected override void DeployElement(TrainingElement element)
    {
      // The ROI file gets the same name that SerializeTrainingRequest writes into each sample's
      // Roi node.
      ImageHelpers.SaveSelectedRoi(element.Roi, element.ImageSize, 0, 1f, 1, GenerateRoiFileName(element));

      ImageHelpers.SavePreprocessedImage(element, Preprocessing, CustomParameters, 1f);
    }

    protected override void InitTrainingElement(TrainingElement element)
    {
      element.Statistics = new RectangleLocalizationElementConfigStatistics();
    }

    protected override void PrepareDeploy()
    {
      // Directory.CreateDirectory does nothing if RoisDir already exists.
      System.IO.Directory.CreateDirectory(RoisDir);
    }

    protected override XmlDocument SerializeTrainingRequest()
    {
      XmlDocument document = new XmlDocument();
      XmlElement config = document.CreateElement("Configuration");
      XmlElement imageAugmentations = document.CreateElement(nameof(Augmentations));
      XmlElement imagePreprocessing = document.CreateElement(nameof(Preprocessing));

      document.AppendChild(config);
      config.AppendChild(imageAugmentations);
      config.AppendChild(imagePreprocessing);

      // With no maximum iteration count set, Epochs falls back to LARGE_NUMBER_OF_ITERATIONS.
      config.AddNode("Epochs", StoppingConditions.MaximumIterationCount ?? StoppingConditions.LARGE_NUMBER_OF_ITERATIONS);
      config.AddNode("NetworkType", "LocateRectangles");
      config.AddNode(nameof(DetailLevel), DetailLevel);
      config.AddNode(nameof(ImageWidth), ImageWidth);
      config.AddNode(nameof(ImageHeight), ImageHeight);
      Augmentations.Serialize(imageAugmentations);
      Preprocessing.Serialize(imagePreprocessing);

      var classes = config.AddNode("Classes");
      foreach (var @class in Classes)
      {
        var xClass = classes.AddNode("Class");
        xClass.AddNode("Name", @class.Name);
      }
      config.AppendChild(classes);

      var samples = config.AddNode("Samples");
      // This counter goes up once for every element on both branches, so it always equals the
      // element's position and can index ActualObjects. For example, with elements [Validation,
      // Training], the training sample reads ActualObjects[1].
      int onlyTrainingSetIndex = 0;
      foreach (var el in Elements)
      {
        if (el.TypeOfSet != TypeOfSet.Training)
        {
          ++onlyTrainingSetIndex;
          continue;
        }

        var sample = samples.AddNode("Sample");
        sample.AddNode("Image", el.PreprocessedPath);
        sample.AddNode("Roi", GenerateRoiFileName(el));
        
        var rectangles = document.CreateElement("Rectangles");
        sample.AppendChild(rectangles);

        foreach (var o in ActualObjects[onlyTrainingSetIndex].Objects)
        {
          var rectangle = rectangles.AddNode("Rectangle");
          Rectangle2D r = ((RectangleObject)o).Rectangle;
          // Each rectangle is written as "X;Y;Angle;Width;Height;ClassName" with two decimals in
          // invariant culture, for example "12.50;8.00;30.00;40.00;20.00;bolt".
          // ParseSolvingResults reads the same five geometry fields back, followed by a class name
          // and a score.
          rectangle.InnerText = FormattableString.Invariant($"{r.X:F2};{r.Y:F2};{r.Angle:F2};{r.Width:F2};{r.Height:F2};{o.Class.Name}");
        }

        onlyTrainingSetIndex++;
      }

      return document;
    }

    internal override void ParseSolvingResults(TrainingElement element, SolutionRequestAnswer requestAnswer, SolutionResultData solutionResult)
    {
      // The element is found by reference. An element that is not in Elements is ignored.
      int index = Elements.FindIndex(p => p == element);
      if (index == -1)
        return;

      // The new results replace any earlier predictions for this element.
      PredictedObjects[index].Objects.Clear();

      // Predicted coordinates are relative to the ROI's bounding box, so the box offset is added
      // back later. For example, with the ROI box at (100,50), a predicted X of 10 becomes 110.
      Box box = default;
      using (var roiImage = new Region())
      {
        element.Roi.Render(element.ImageSize.Width, element.ImageSize.Height, roiImage);
        AVL.RegionBoundingBox(roiImage, out box);
      }

      foreach (var r in solutionResult.Answer.Rectangles)
      {
        try
        {
          // Expected fields are the five geometry values, the class name at index 5 and the score
          // at index 6. Too few fields or an unparsable number throws, and the throw lands in the
          // catch below.
          string[] rSplit = r.Split(';');
          float[] geometryParams = rSplit.
            Take(5).
            Select(p => float.Parse(p, CultureInfo.InvariantCulture)).
            ToArray();
          Rectangle2D rectangle = new Rectangle2D(geometryParams[0], geometryParams[1], geometryParams[2], geometryParams[3], geometryParams[4]);

          // A class name that matches no trained class gets TrainingClass.None.
          TrainingClass objectClass = FindTrainedClassByName(rSplit[5]) ?? TrainingClass.None;

          float score = float.Parse(rSplit[6], CultureInfo.InvariantCulture);

          PredictedObjects[index].Objects.Add(new RectangleObject()
          {
            Score = score,
            Class = objectClass,
            Rectangle = new Rectangle2D(new Point2D(rectangle.X + box.X, rectangle.Y + box.Y), rectangle.Angle, rectangle.Width, rectangle.Height)
          });
        }
        catch (Exception e)
        {
          // A rectangle that fails to parse is skipped silently. On trunk builds the error is
          // shown instead and rethrown, which stops the loop over the remaining rectangles.
          if (VersionInformation.IsTrunk)
          {
            ShowMessageBox("Error", e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            throw;
          }
        }
      }
    }

    public override ElementStatistics GetElementStatistics(TrainingElement element)
    {
      var stats = new RectangleLocalizationElementStatistics();
      int index = Elements.IndexOf(element);
      if (index == -1)
        return stats;

      var lastResults = LastTrainedObjects.FirstOrDefault(to => to.Element == element);
      if (lastResults != null)
      {
        // This is the per-image value that ComputeMeanAveragePrecision stored on the last-trained
        // record.
        stats.AveragePrecisionResults = lastResults.MeanAveragePrecision;
      }

      stats.OverallAveragePrecisionResults = AveragePrecision;

      stats.Masks = ActualObjects[index].Objects.ToList();
      stats.Results = PredictedObjects[index].Objects.ToList();
      stats.Classes = TrainedClasses;

      var lastTrainedObjectsPair = LastTrainedObjects.FirstOrDefault(lto => lto.Element == element);
      if (lastTrainedObjectsPair != null)
      {
        stats.Trained = lastTrainedObjectsPair.Objects.OfType<RectangleObject>().ToList();
      }

      return stats;
    }

    protected override AveragePrecisionResults ComputeOverallMeanAveragePrecision(IEnumerable<TrainingElement> elements)
    {
      // Elements with no last-trained record or not in Elements are dropped. Ground truth is taken
      // from the objects recorded at the last training, not from the current annotations.
      RectangleLocalizationStatsUtils statsUtils = new RectangleLocalizationStatsUtils(TrainedClasses.Select(c => c.Name).ToList());

      var imagesGtPred = elements.
        Select(el => new { Trained = LastTrainedObjects.FirstOrDefault(o => o.Element == el), Index = Elements.IndexOf(el) }).
        Where(p => p.Trained != null && p.Index > -1).
        Select(p =>
        {
          var gt = p.Trained.Objects.Cast<RectangleObject>().ToList();
          var pred = PredictedObjects[p.Index].Objects.Cast<RectangleObject>().ToList();

          return new ImageObjects()
          {
            GroundTruthObjects = gt,
            PredictedObjects = pred
          };
        }).
        ToList();

      return statsUtils.ComputeMeanAveragePrecision(imagesGtPred);
    }

    protected override void ComputeMeanAveragePrecision(TrainingElement element)
    {
      if (element == null)
        return;

      int index = Elements.IndexOf(element);
      if (index == -1)
        return;

      // No per-image score is computed if the element has no objects recorded in the last
      // training.
      var lastTrained = LastTrainedObjects.FirstOrDefault(o => o.Element == element);
      if (lastTrained == null)
        return;

      // Cast throws if any object is not a RectangleObject.
      var gt = lastTrained.Objects.Cast<RectangleObject>().ToList();
      var pred = PredictedObjects[index].Objects.Cast<RectangleObject>().ToList();

      RectangleLocalizationStatsUtils statsUtils = new RectangleLocalizationStatsUtils(TrainedClasses.Select(c => c.Name).ToList());

      var imagesGtPred = new List<ImageObjects>()
      {
        new ImageObjects()
        {
          GroundTruthObjects = gt,
          PredictedObjects = pred
        }
      };

        // The value is stored on the last-trained record, where GetElementStatistics reads it.
        lastTrained.MeanAveragePrecision = statsUtils.ComputeMeanAveragePrecision(imagesGtPred);
    }

    internal override bool IsShapeCompatible(IImportedShape s)
    {
      return s.IsCompatible(ShapeCompatibility.Rectangle);
    }

    internal override void ExportAnnotations(TrainingElement element, List<IAnnotation> zillinAnnotations)
    {
      // The list is cleared first, so an element with no recorded objects leaves it empty.
      zillinAnnotations.Clear();

      ZillinAnnotation zillinAnnotation = new ZillinAnnotation();

      var elementObjects = ActualObjects.FirstOrDefault(o => o.Element == element);
      if (elementObjects == null)
        return;

      foreach (var rObj in elementObjects.Objects.OfType<RectangleObject>())
      {
        var segmentation = new ZillinSegmentation();
        segmentation.ClassName = rObj.Class.Name;

        segmentation.Selection = ShapesFactory.SerializeToString(rObj.Rectangle);

        zillinAnnotation.Segmentation.Add(segmentation);
      }

      zillinAnnotations.Add(zillinAnnotation);
    }

    internal override IImageWithElementData[] ImportAnnotations(List<IShapesSet> shapesSets, string fileName)
    {
      ImageWithRectangles rc = new ImageWithRectangles(fileName);

      foreach (var iShapesSet in shapesSets)
      {
        var cls = FindClassByName(iShapesSet.ClassName);

        foreach (var shape in iShapesSet.Shapes)
        {
          RectangleObjectData rData = new RectangleObjectData();
          // Shapes that are not rectangle-compatible are still added, with Rectangle2D.Default as
          // their geometry.
          Rectangle2D r = Rectangle2D.Default;
          if (shape.IsCompatible(ShapeCompatibility.Rectangle))
          {
            r = shape.GetRectangle();
          }
          rData.Rectangle = r;

          rc.AddObject(rData, cls);
        }
      }

      return new IImageWithElementData[] {rc};
    }

    public override bool ImportElementData(TrainingElement element, IImageWithElementData associatedData,
      bool alreadyLoaded, ref List<string> errors, ref List<string> warnings, ref bool anyElementChanged)
    {
      // The base result is not used. The return value depends only on whether rectangles were
      // added.
      base.ImportElementData(element, associatedData, alreadyLoaded, ref errors, ref warnings,
        ref anyElementChanged);

      if(!(associatedData is ImageWithRectangles data))
        return false;

      bool anyObjectImported = false;
      foreach (var pair in data.ObjectsList)
      {
        AddNewObject(element, pair.Class, pair.Data);
        anyObjectImported = true;
      }

      if (anyObjectImported)
      {
        // The thumbnail is redrawn only when at least one object was added.
        UpdateThumbnail(element);
      }

      return anyObjectImported;
    }

    public static Image DrawRectangles(TrainingElement element, Image thumbnail, Region roi,
      IEnumerable<RectangleObject> objects)
    {
      // When there are no objects, or every object has zero width or height, and the ROI is empty,
      // an unchanged clone of the thumbnail is returned.
      if ((objects == null || objects.All(o => o.Rectangle.Width == 0 || o.Rectangle.Height == 0)) &&
          roi.Empty)
      {
        return (Image)thumbnail.Clone();
      }

      var drawingStyle = new DrawingStyle()
      {
        Filled = false,
        Thickness = 1
      };

      using (var outImage = new BravaRex.Image((Bitmap)thumbnail))
      {
        if (!roi.Empty)
        {
          using (Region scaledRegion = new Region())
          {
            // The ROI is resized to the thumbnail's size before it is drawn.
            AVL.ResizeRegion(roi, thumbnail.Width, thumbnail.Height, scaledRegion);
            AVL.DrawRegion(outImage, scaledRegion, Pixel.Black, 0.25f);

            using (var contour = new SafeList<Path>())
            {
              AVL.RegionContours(scaledRegion, RegionContourMode.PixelCenters, RegionConnectivity.FourDirections, contour);
              foreach (var path in contour)
              {
                // Each contour is drawn as a 2-pixel black line, then a 1-pixel white line over
                // it.
                AVL.DrawPath(outImage, path, Pixel.Black, new DrawingStyle() {Filled = false, Thickness = 2});
                AVL.DrawPath(outImage, path, Pixel.White, drawingStyle);
              }
            }
          }
        }

        if (objects != null && objects.Any())
        {
        
          // The scale comes from the width ratio alone and is applied to both axes, about the
          // origin. For example, a 1000-pixel-wide image with a 200-pixel thumbnail gives 0.2, so
          // a rectangle 50 wide is drawn 10 wide.
          var scale = (float)thumbnail.Width / element.ImageSize.Width;

          Rectangle2D rectangle = default;
          foreach (var o in objects)
          {
            AVL.RescaleRectangle(o.Rectangle, new Point2D(), scale, false, out rectangle);
            AVL.DrawRectangle(outImage, rectangle, null, new BravaRex.Pixel(o.Class.AsColor), drawingStyle);
          }
        
        }

        return outImage.CreateBitmap();
      }
    }

    public override Image RenderThumbnail(TrainingElement element, Region roi)
    {
      var objects = ActualObjects.FirstOrDefault(o => o.Element == element);
      if (objects == null)
        return null;

      return DrawRectangles(element, element.ThumbnailImageBase, roi, objects.Objects.OfType<RectangleObject>());
    }

    public override bool CheckTrainingPreconditions(ref TrainingElement problematicElement)
    {
      if (!base.CheckTrainingPreconditions(ref problematicElement))
        return false;

      // Each element adds each of its classes only once. The count per class is therefore the
      // number of images it appears on, and at least two images are required. A class with three
      // objects on a single image fails.
      List<TrainingClass> classesChecker = new List<TrainingClass>();

      foreach (var trainingElementObjects in ActualObjects)
      {
        var elementClasses = trainingElementObjects.Objects.Select(o => o.Class).Distinct().ToArray();
        classesChecker.AddRange(elementClasses);
      }

      foreach (var @class in Classes)
      {
        if (classesChecker.Count(c => c == @class) < 2)
        {
          Controller.ReportPreconditionProblem(Translator.Tr("Not enough instances of class"),
            Translator.Tr("Class '{0}' instances must be marked on at least two images.", @class.Name));
          return false;
        }
      }

      foreach (var el in ActualObjects)
      {
        var imageSize = el.Element.ImageSize;
        // Only the rectangle's center must fall inside the image bounds, so a rectangle may still
        // extend past an edge.
        Rectangle2D imageRect = new Rectangle2D(0, 0, 0, imageSize.Width, imageSize.Height);

        foreach (var o in el.Objects.OfType<RectangleObject>())
        {
          Point2D rectCenter;
          AVL.RectangleCharacteristicPoint(o.Rectangle, Anchor2D.MiddleCenter, out rectCenter);

          AVL.TestPointInRectangle(rectCenter, imageRect, out bool contains);

          if (!contains)
          {
            Controller.ReportPreconditionProblem(Translator.Tr("Rectangle center is not contained by image"),
              Translator.Tr("Each annotated rectangle center must be contained in training image dimensions."));
            return false;
          }
        }
      }

      return true;
    }

    public override void ExportElement(string destinationDirectory, TrainingElement element, bool removeHash)
    {
      // File.Copy without overwrite throws if the destination file already exists.
      System.IO.File.Copy(element.FullPath, System.IO.Path.Combine(destinationDirectory, element.GetExportedName(removeHash)));
    }

    public void GetTemplateEdges(TrainingElement element, PathsSizePair pair)
    {
      if (element == null)
        return;

      var objects = ActualObjects.FirstOrDefault(ao => ao.Element == element);

      if (objects == null)
        return;

      if (!objects.Objects.Any())
        return;

      // Takes the first object in this element whose class name matches the pair's rectangle. The
      // method returns early if that object is the pair's own rectangle or if there is none.
      RectangleObject ro = objects.Objects.Where(o => o.Class.Name == pair.RectangleObject.Class.Name).FirstOrDefault() as RectangleObject;

      if (ro == pair.RectangleObject)
        return;

      if (ro == null)
        return;

      using (var image = Controller.LoadImage(element.FullPath))
      using (var croppedImage = new BravaRex.Image())
      {
        // The image is cropped to that rectangle and its edges are written into pair.Paths; the
        // third edge parameter is a tenth of the crop's width. pair.Size records the rectangle's
        // unscaled size.
        AVL.CropImageToRectangle(image, ro.Rectangle, CropScaleMode.AlignedScale, InterpolationMethod.Bilinear, 0, Pixel.Black, croppedImage);
        AVL.FindEdges_Simple_Internal(croppedImage, 1, 15, croppedImage.Width / 10, pair.Paths);

        pair.Size = new SizeF(ro.Rectangle.Width, ro.Rectangle.Height);

        return;
      }
    }

    internal override bool IsParameterApplicable(string name)
    {
      // Downsample does not apply to this training. Every other name is left to the base class.
      if (name == "Downsample")
        return false;

      return base.IsParameterApplicable(name);
    }
  }
}
