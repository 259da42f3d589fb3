/*
 * Wraps an editor decorator as an accessibility node. Create builds it with two delegates, so
 * Bounds and ToolTip are worked out again from the decorator and canvas on every read rather than
 * stored. It also copies the decorator's type name, its issue level and the node it decorates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
    internal class DecoratorAccessibleObject : AccessibleObject
    {
        private readonly Func<Rectangle> boundsGetter;
        private readonly Func<string> toolTipGetter;

        private string name;

        public override Rectangle Bounds => boundsGetter();

        public override string Name
        {
            get { return name; }
            set { name = value; }
        }

        public Program.ProgramProblemLevel ProblemLevel { get; set; }

        public string ToolTip => toolTipGetter();

        public Control OwnerControl { get; }

        public AccessibleObject DecoratedObject { get; set; }

        /// <summary>
        /// Private, so instances come only from Create. A null delegate throws
        /// ArgumentNullException here rather than failing on a later Bounds or ToolTip read.
        /// </summary>
        private DecoratorAccessibleObject(Func<Rectangle> boundsGetter, Func<string> toolTipGetter)
        {
            this.boundsGetter = boundsGetter ?? throw new ArgumentNullException(nameof(boundsGetter));
            this.toolTipGetter = toolTipGetter ?? throw new ArgumentNullException(nameof(toolTipGetter));
        }

        /// <summary>
        /// Only image tool-tip providers yield text, namely their image alternative, which is the
        /// plain text of the tip. Any other provider, or none, gives null.
        /// </summary>
        private static string GetDecoratorTip(IToolTipProvider provider, Point location)
        {
            if (provider is IImageToolTipProvider imageTipProvider)
            {
                imageTipProvider.GetTip(location, out string imageAlternative, out _);
                return imageAlternative;
            }
            return null;
        }

        public static DecoratorAccessibleObject Create<T>(IDecorator<T> decorator, IProgramCanvas canvas, AccessibleObject decoratedObject)
        {
            // Bounds go through the canvas to screen coordinates, while the tip is requested at
            // the decorator's own Bounds location. ProblemLevel is None unless the decorator is an
            // IssuesDecorator<T>.
            return new DecoratorAccessibleObject(boundsGetter: () => canvas.RectangleToScreen(decorator.Bounds, true), 
                    toolTipGetter: () => GetDecoratorTip(decorator as IToolTipProvider, decorator.Bounds.Location))
                {
                    Name = decorator.GetType().Name,
                    ProblemLevel = (decorator as IssuesDecorator<T>)?.IssueLevel ?? Program.ProgramProblemLevel.None,
                    DecoratedObject = decoratedObject
                };
        }

    }
}
