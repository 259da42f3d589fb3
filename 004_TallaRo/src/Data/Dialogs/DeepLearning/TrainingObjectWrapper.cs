/*
 * Presents a training object as a color and text pair for a colored list box: the color is the
 * object's class color, and the text is the class name, followed by a translated "(empty)" when
 * the object is a mask whose region has size zero.
 */
using System.Drawing;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    class TrainingObjectWrapper : ListBoxWithColors.ColorTextPair
    {
        public TrainingObject Object { get; set; }

        public TrainingObjectWrapper(TrainingObject @object)
        {
            Object = @object;
        }

        public override Color Color => Object.Class.AsColor;

        public override string Text
        {
            get
            {
                string suffix = "";
                // For example, a mask object of class "Defect" with a zero-size region reads as
                // "Defect (empty)".
                if (Object is ObjectMask mask && mask.Mask.Region.Size == 0)
                {
                    suffix = " " + Translator.Tr("(empty)");
                }
                return Object.Class.Name + suffix;
            }
        }

        /// <summary>
        /// Hit testing defers to the wrapped object; being virtual, it can be overridden by a
        /// subclass.
        /// </summary>
        internal virtual bool ContainsPoint(float x, float y)
        {
            return Object.ContainsPoint(x, y);
        }
    }
}
