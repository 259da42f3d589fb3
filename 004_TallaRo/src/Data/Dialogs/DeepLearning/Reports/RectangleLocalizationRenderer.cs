/*
 * Draws every predicted rectangle for an element onto an image built from the supplied source and
 * saves it as a bitmap to path, inside the report flow inherited from PointLocalizationRenderer.
 */
using WelreVio.TemplateManager;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using BravaRex;
using BravaRexKit;
using System.Drawing;
using System.Linq;

namespace TallaRo.Data.Dialogs.DeepLearning.Reports {
  class RectangleLocalizationRenderer : PointLocalizationRenderer {

    public RectangleLocalizationRenderer(TrainingConfig config, Templates templates) : base(config, templates) { }
    override protected void RenderObjects(TrainingElement element, string path, BravaRex.Image source, float sw, float sh) {
      // Direct cast, so a config of any other type throws InvalidCastException here.
      RectangleLocalizationTrainingConfig trainingConfig = (RectangleLocalizationTrainingConfig)config;

        // A single factor from the element's original width to the loaded source width, e.g. a
        // 2000-pixel original loaded at 1000 gives 0.5. Each rectangle is rescaled about the
        // origin by this factor before it is drawn in its class color.
        float temp = (float)source.Width / element.ImageSize.Width;

        using (var resImage = new BravaRex.Image(source)) {
            foreach (TrainingElementObjects predictedObject in trainingConfig.PredictedObjects.Where(po => po.Element == element)) {
                foreach (RectangleObject @object in predictedObject.Objects.OfType<RectangleObject>()) {
                    Rectangle2D rect = new Rectangle2D();
                    AVL.RescaleRectangle(@object.Rectangle, new Point2D(0, 0), temp, false, out rect);
                    AVL.DrawRectangle(resImage, rect, null, @object.Class.Color);
                }
            }

            using (var bmp = resImage.CreateBitmap()) {
                bmp.Save(path);
            }
        }
    }
  }
}
