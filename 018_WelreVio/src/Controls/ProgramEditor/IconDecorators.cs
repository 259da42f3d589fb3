/*
 * Paints small overlays on program-editor elements: problem icons on blocks, port connectors and
 * connection lines, a translucent cover on disabled blocks, breakpoint bands, half-circle
 * array-synchronization markers and fork icons. IconDecorator reads one shared base icon size from
 * a resource and leaves the choice of image and its placement to subclasses. IssuesDecorator
 * builds on it. It asks a subclass for problems, orders them to pick the icon, and builds the
 * tooltip from the same problems. Nothing is cached. Every Bounds, Draw or tooltip call re-reads
 * the parent element's current geometry and re-queries its problems.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using WelreVio.ProgramAnalysis;
using static ZENLEVIO.Common.Translator;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using WelreVio.Program.Linq;
using WelreVio.Program.Problems;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
    internal abstract class IconDecorator<T> : IDecorator<T>
    {
        /// <summary>
        /// Rescaled size of the warning bitmap. It is measured once per closed generic type in the
        /// static constructor and then used as the base size for every icon.
        /// </summary>
        private static readonly Size ImageSize;

        private readonly IconProvider iconProvider;

        static IconDecorator()
        {
            // The bitmap is disposed right after its size is read, so only the Size value is kept.
            using (var bmp = Resources.ProgramEditor.warning_16px)
            {
                ImageSize = bmp.Size.Rescale();
            }
        }

        public IconDecorator(T parentElement, IconProvider iconProvider)
        {
            this.iconProvider = iconProvider;
            ParentElement = parentElement;
        }

        public T ParentElement { get; }


        protected abstract Image GetIcon();
        protected abstract Rectangle GetIconRect();

        public Rectangle Bounds => GetIconRect();

        /// <summary>
        /// When the canvas draws block icons at SmallIconSize or larger, this is the resource size;
        /// otherwise it is a rescaled 16x16.
        /// </summary>
        public virtual Size MinimumSize => iconProvider.BlockIconSize.Width >= IconProvider.SmallIconSize ? ImageSize : new Size(16, 16).Rescale();

        protected virtual Size GetIconSize()
        {
            var foundImageSize = ImageSize;
            // Returns a square sized to fit the larger of the icon width and the port font height.
            // For example, a 16-pixel-wide icon with a 20-pixel font gives 20x20.
            var size = Math.Max(foundImageSize.Width, EditorFonts.BlockPort.Height);
            return new Size(size, size);
        }

        /// <summary>
        /// The icon is disposed after drawing. A null icon, such as an unmapped issue level, paints
        /// nothing.
        /// </summary>
        public virtual void Draw(PaintEventArgs e)
        {
            using (var icon = GetIcon())
            {
                if (icon != null)
                    e.Graphics.DrawImage(icon, GetIconRect());
            }
        }
    }

    internal class HiddenPortsWarningDecorator : IssuesDecorator<IBlock>
    {
        public HiddenPortsWarningDecorator(Block parentBlock)
            : base(parentBlock, parentBlock.Canvas.IconProvider)
        {
        }

        protected override Size GetIconSize()
        {
            // The side is half the block icon width, but at least 16 rescaled pixels and never
            // wider than the icon itself. Icon widths of 48, 20 and 12 give 24, 16 and 12 (at
            // scale 1).
            int size = Math.Min(ParentElement.Icon.Bounds.Width,
                Math.Max(16.Rescale(null, 0), ParentElement.Icon.Bounds.Width / 2));
            return new Size(size, size);
        }

        protected override Rectangle GetIconRect()
        {
            var size = GetIconSize();
            // Anchors the square inside the bottom-right corner of the block icon.
            return new Rectangle(ParentElement.Icon.Bounds.Right - size.Width,
                ParentElement.Icon.Bounds.Bottom - size.Height, size.Width, size.Height);
        }

        protected override System.Collections.Generic.IEnumerable<IProgramProblem> GetIssues()
        {
            // In Full view every port contributes its issues; in other views only ports that are
            // IHideablePort and currently hidden contribute.
            var portProblems =
                ParentElement.Ports.Where(p => ParentElement.Canvas.Settings.EditorViewType ==  EditorViewType.Full || (p as IHideablePort)?.IsHidden == true)
                    .SelectMany(p => p.GetIssues());
            if (ParentElement.Canvas.Settings.EditorViewType == EditorViewType.Full)
            {
                // Full view also adds descriptions of broken connections on connected input ports.
                portProblems = portProblems.Concat(
                    ParentElement.Ports
                        .OfType<InputPort>().Where(input => input.IsConnected)
                        .Select(input => input.Connection)
                        .Where(con => con.IsBroken)
                        .Select(con => con.GetProblemDescription()));
            }
            // Materialized once so that the OfType pass and the later Except do not re-run the
            // port queries.
            portProblems = portProblems.ToList();
            //Just show the hidden ports warning if there are some problems which couldn't be discussed on the canvas directly (they are hidden!)
            var nonEditableProblems = portProblems.OfType<PortProblem>().ToList();
            // Keeps only the unused-output and unused-label problems whose port the view reports
            // as previewed. These are the ones subtracted below.
            var displayedProblems = nonEditableProblems
                .Where(problem =>
                    (problem as ExpressionOutputNotUsed) != null || (problem as PropertyOutputNotUsed) != null ||
                    (problem as DataSourceLabelNotUsed) != null)
                .Where(problem => ParentElement.View.RequestIsPortPreviewed(problem.Port)).ToList();
            // Except is a set operation: besides removing the displayed problems, it also
            // collapses duplicate problems left in the list.
            portProblems = portProblems.Except(displayedProblems);
            return portProblems;
        }
    }

    /// <summary>
    /// Shows a connector's own issues beside the connector: to the right of a Primary connector and
    /// to the left of any other.
    /// </summary>
    internal class BlockPortWarningDecorator : IssuesDecorator<BlockPortConnector>
    {
        private readonly BlockPortConnector connector;

        public BlockPortWarningDecorator(BlockPortConnector connector)
            : base(connector, connector.ParentContainer.Canvas.IconProvider)
        {
            this.connector = connector;
        }

        protected override System.Collections.Generic.IEnumerable<IProgramProblem> GetIssues()
        {
            return connector.GetIssues();
        }

        protected override Rectangle GetIconRect()
        {
            var foundIconSize = GetIconSize();
            if (connector.Port.GetPortType() == PortConnectorType.Primary)
            {
                // Vertically centered on the connector. A connector at Y=100 with height 20 and a
                // 16-pixel icon gives Y=102.
                return new Rectangle(connector.Location.X + connector.Size.Width,
                    connector.Location.Y + (connector.Size.Height - foundIconSize.Height) / 2,
                    foundIconSize.Width, foundIconSize.Height);
            }
            else
                return new Rectangle(connector.Location.X - foundIconSize.Width,
                    connector.Location.Y + (connector.Size.Height - foundIconSize.Height) / 2, foundIconSize.Width,
                    foundIconSize.Height);
        }

        protected override Image GetIcon()
        {
            // Ordering puts non-ignored issues first, so the first issue is ignored only when
            // every issue is ignored. In that case an ignored array-synchronization root cause
            // gets the ticked warning icon.
            if (GetOrderedIssues().FirstOrDefault() is InputsArraySynchronization rootCause && rootCause.IsIgnored)
                return Resources.ProgramEditor.warning_ticked_16px;
            else
                return base.GetIcon();
        }
    }

    /// <summary>
    /// Turns a list of problems into one level icon plus a static tooltip listing all of them.
    /// Subclasses supply the problems and the icon rectangle.
    /// </summary>
    internal abstract class IssuesDecorator<T> : IconDecorator<T>, IImageToolTipProvider, IToolTipProvider
    {
        protected abstract System.Collections.Generic.IEnumerable<IProgramProblem> GetIssues();

        public IssuesDecorator(T parentElement, IconProvider iconProvider)
            : base(parentElement, iconProvider)
        {
        }

        bool IToolTipProvider.IsToolTipStatic => true;

        /// <summary>
        /// Non-ignored problems come first (false sorts before true), and within each group the
        /// highest level comes first.
        /// </summary>
        protected System.Collections.Generic.IEnumerable<IProgramProblem> GetOrderedIssues()
        {
            return GetIssues()
                .OrderBy(i => i.IsIgnored)
                .ThenByDescending(i => i.Level);
        }

        /// <summary>
        /// Level of the top-ranked problem. A non-ignored Info therefore outranks an ignored Error.
        /// With no problems this is the enum's default value.
        /// </summary>
        public ProgramProblemLevel IssueLevel => GetOrderedIssues()
            .Select(i => i.Level)
            .FirstOrDefault();

        /// <summary>
        /// Maps the level to its resource image. Any other value returns null, which the base Draw
        /// treats as nothing to paint.
        /// </summary>
        protected override Image GetIcon()
        {
            switch (IssueLevel)
            {
                case ProgramProblemLevel.Info:
                    return Resources.ProgramEditor.info_16px;
                case ProgramProblemLevel.Question:
                    return Resources.ProgramEditor.question_16px;
                case ProgramProblemLevel.Warning:
                    return Resources.ProgramEditor.warning_16px;
                case ProgramProblemLevel.Error:
                    return Resources.ProgramEditor.error_16px;
                default:
                    return null;
            }
        }

        private ToolTipDocument GetTipDocument()
        {
            // Built from the unordered problem list, so the tooltip order follows GetIssues rather
            // than the icon ranking.
            return ToolTipDocumentFactory.CreateIssuesDocument(GetIssues());
        }

        Size IImageToolTipProvider.GetSize(Point location)
        {
            // Measures against a screen graphics context with wrapping at 600 rescaled pixels, so
            // no control handle is needed.
            using (var g = Graphics.FromHwnd(IntPtr.Zero))
            {
                return ToolTipRenderer.Measure(g, GetTipDocument(), EditorFonts.ToolTip, 600.Rescale(null, 0));

            }
        }

        void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args)
        {
            ToolTipRenderer.DrawDocument(args, GetTipDocument());
        }

        void IImageToolTipProvider.GetTip(Point location, out string imageAlternative, out Point tipLocation)
        {
            // Plain-text alternative: span texts concatenated with no separators. The tip is
            // placed just under the icon, 2 pixels in from its left edge.
            var sb = new System.Text.StringBuilder();
            foreach (var span in GetTipDocument().Spans)
            {
                sb.Append(span.Text);
            }

            imageAlternative = sb.ToString();
            tipLocation = new Point(Bounds.Left + 2, Bounds.Bottom);
        }

        bool IToolTipProvider.HasTip(Point location)
        {
            // A tip exists only over the icon and only while there is at least one problem, which
            // matches the null icon drawn when there are none.
            return Bounds.Contains(location) && GetIssues().Any();
        }
    }

    internal class FilterInstanceIssueDecorator : IssuesDecorator<IFilterInstanceBlock>
    {
        public FilterInstanceIssueDecorator(IFilterInstanceBlock parentBlock)
            : base(parentBlock, parentBlock.Canvas.IconProvider)
        {
        }

        protected override Rectangle GetIconRect()
        {
            // The view type comes from the global settings instance, not the canvas settings. In
            // Full view the icon sits inside the icon's bottom-right corner; otherwise it is
            // centered on the top-right corner, one pixel lower. A 16-pixel size gives X=Right-8
            // and Y=Top-7.
            Size size = MinimumSize;
            if (AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType == EditorViewType.Full)
                return new Rectangle(new Point(ParentElement.Icon.Bounds.Right - size.Width,
                    ParentElement.Icon.Bounds.Bottom - size.Height), size);
            else
                return new Rectangle(new Point(ParentElement.Icon.Bounds.Right - size.Width / 2,
                    ParentElement.Icon.Bounds.Top - size.Height / 2 + 1), size);
        }

        protected override System.Collections.Generic.IEnumerable<IProgramProblem> GetIssues()
        {
            // Requests problems of all levels but keeps only FilterProblem entries.
            return
                ParentElement.FilterInstance.GetIssues(ProgramProblemLevelCollection.All)
                    .OfType<FilterProblem>();
        }
    }

    /// <summary>
    /// Covers a block's active area with translucent workspace color and, when the block is
    /// disabled for a known reason, centers an explanatory image over it.
    /// </summary>
    internal class DisabledBlockDecorator : IDecorator<InstanceBlock>
    {
        public InstanceBlock ParentElement { get; }

        public DisabledBlockDecorator(InstanceBlock instanceBlock)
        {
            ParentElement = instanceBlock;
        }

        public Size MinimumSize => ParentElement.Size;

        public Rectangle Bounds => ParentElement.ActiveRect;

        public void Draw(PaintEventArgs e)
        {
            var rect = ParentElement.ActiveRect;
            // The filled rectangle is moved down one pixel and made one pixel wider than
            // ActiveRect.
            rect.Y++;
            rect.Width++;
            // Alpha 150 of 255 lets the block show through dimmed.
            using (var brush = new SolidBrush(Color.FromArgb(150, EditorColors.Workspace)))
            {
                e.Graphics.FillRectangle(brush, rect);
            }
            Image image;
            // A manual disable takes precedence; the version check is consulted only when the
            // block is not manually disabled.
            if (ParentElement.FilterInstance.IsManuallyDisabled == true)
            {
                image = Resources.ProgramEditor.disabled_filter_instance;
            }
            else if (ParentElement.FilterInstance.IsDisabledByStudioVersion())
            {
                image = Resources.ProgramEditor.filter_not_in_lite;
            }
            else image = null;
            if (image != null)
            {
                var imgSize = image.Size.Rescale();
                // Shrinks only when the rescaled image exceeds the active area in height or width.
                if (imgSize.Height > ParentElement.ActiveRect.Height || imgSize.Width > ParentElement.ActiveRect.Width)
                {
                    float scale = 1;
                    // The dimension with the larger pixel overflow sets the scale, which becomes
                    // active size divided by image size in that dimension. A 64x64 image in a
                    // 100x40 area overflows by 24 in height and -36 in width, so scale = 1 - 24/64
                    // = 0.625, giving 40x40.
                    if (imgSize.Height - ParentElement.ActiveRect.Height > imgSize.Width - ParentElement.ActiveRect.Width)
                    {
                        scale -= ((float)(imgSize.Height - ParentElement.ActiveRect.Height)) / imgSize.Height;
                    }
                    else
                    {
                        scale -= ((float)(imgSize.Width - ParentElement.ActiveRect.Width)) / imgSize.Width;
                    }
                    imgSize.Width = (int)(imgSize.Width * scale);
                    imgSize.Height = (int)(imgSize.Height * scale);
                }
                // Centered in ActiveRect using integer halves of the leftover space.
                e.Graphics.DrawImage(image,
                    new Rectangle(ParentElement.ActiveRect.X + (ParentElement.ActiveRect.Width - imgSize.Width) / 2,
                    ParentElement.ActiveRect.Y + (ParentElement.ActiveRect.Height - imgSize.Height) / 2,
                    imgSize.Width, imgSize.Height));
            }
        }
    }

    public class ProgramBreakPointDecorator : IDecorator<IBlock>
    {
        /// <summary>
        /// Selects whether the band is drawn on the block's bottom edge (AfterBlock) or its top
        /// edge.
        /// </summary>
        private readonly BreakPointDecoratorPosition position;

        public IBlock ParentElement { get; }

        public Size MinimumSize => new Size(ParentElement.View.Size.Width, 2);

        /// <summary>
        /// Nothing assigns this get-only property, so it stays the default empty Rectangle.
        /// </summary>
        Rectangle IDecorator<IBlock>.Bounds { get; }

        public ProgramBreakPointDecorator(IBlock block, BreakPointDecoratorPosition position)
        {
            ParentElement = block;
            this.position = position;
        }

        private int GetMarkerHeight()
        {
            // 10 rescaled pixels multiplied by the editor zoom and truncated; a zoom of 1.5 gives
            // 15.
            return (int)(10.Rescale(null, 0) * ParentElement.View.Canvas.Settings.ProgramEditorScale);
        }

        void IDecorator<IBlock>.Draw(PaintEventArgs e)
        {
            // Bottom edge for AfterBlock and top edge for any other position.
            var markerY = position == BreakPointDecoratorPosition.AfterBlock
                ? ParentElement.BoundingRect.Bottom
                : ParentElement.BoundingRect.Top;
            // The band is half the marker height and straddles the edge. A height of 10 gives a
            // 5-pixel band starting 2 pixels above the edge, stretched across the whole clip
            // width.
            var markerHeight = GetMarkerHeight() / 2;
            var markerRect = new Rectangle(e.ClipRectangle.Left, markerY - markerHeight / 2, e.ClipRectangle.Width,
                markerHeight);
            // Skips filling when the band lies outside the region being repainted.
            if (e.Graphics.ClipBounds.IntersectsWith(markerRect))
            {
                using (var markerBrush = new SolidBrush(Color.FromArgb(60, Color.Maroon)))
                {
                    e.Graphics.FillRectangle(markerBrush, markerRect);
                }
            }
        }
    }

    internal class ConnectionIssuesDecorator : IssuesDecorator<ConnectionLine>
    {
        public ConnectionIssuesDecorator(ConnectionLine parentElement)
            : base(parentElement, parentElement.Parent.View.Canvas.IconProvider)
        {
        }

        protected override System.Collections.Generic.IEnumerable<IProgramProblem> GetIssues()
        {
            return ParentElement.Connection.GetIssues();
        }

        protected override Rectangle GetIconRect()
        {
            // Places the icon just beyond the arrow head. For Up it sits above the arrow, centered
            // horizontally; for Left it sits to the left, centered vertically; for any other
            // direction it sits to the right.
            var size = GetIconSize();
            Point location;
            if (ParentElement.ArrowSegment.Direction == ConnectionLines.ArrowDirection.Up)
            {
                location = new Point(
                    ParentElement.ArrowSegment.Location.X - size.Width / 2,
                    ParentElement.ArrowSegment.Location.Y - ParentElement.ArrowSegment.Size.Height - size.Height);
            }
            else if (ParentElement.ArrowSegment.Direction == ConnectionLines.ArrowDirection.Left)
            {
                location = new Point(ParentElement.ArrowSegment.Location.X - ParentElement.ArrowSegment.Size.Width - size.Width,
                    ParentElement.ArrowSegment.Location.Y - size.Height / 2);
            }
            else
                location = new Point(ParentElement.ArrowSegment.Location.X + ParentElement.ArrowSegment.Size.Width, ParentElement.ArrowSegment.Location.Y - size.Height / 2);
            return new Rectangle(location, size);
        }
    }

    internal class ArraySyncDecorator : IDecorator<BlockPortConnector>, IImageToolTipProvider, IToolTipProvider
    {
        private readonly ArraySyncGroupVisualization arraySyncVisualization;
        private readonly PortConnectorType connectorType;
        /// <summary>
        /// Computed once when the type is initialized, so later scale changes do not affect it.
        /// </summary>
        private static readonly int ArraySyncIconSize = 6.Rescale(null, 0);

        public BlockPortConnector ParentElement { get; }

        public ArraySyncDecorator(BlockPortConnector parentElement, ArraySyncGroupVisualization arraySyncVisualization)
        {
            if (arraySyncVisualization == null)
                throw new System.ArgumentNullException(nameof(arraySyncVisualization));
            this.arraySyncVisualization = arraySyncVisualization;

            ParentElement = parentElement;
            // The connector type is captured at construction. Bounds and the horizontal shift in
            // Draw use this copy, while the arc angles in Draw read the live value.
            this.connectorType = ParentElement.ConnectorType;
        }

        public Rectangle Bounds
        {
            get
            {
                // Width S and height 2S, centered on the connector's vertical midpoint, flush with
                // the right edge for Primary and the left edge otherwise. With S=6, top 100 and
                // height 20 this gives Y=104 and height 12.
                if (this.connectorType == PortConnectorType.Primary)
                {
                    return new Rectangle(
                        ParentElement.Bounds.Right - ArraySyncIconSize, 
                        ParentElement.Bounds.Top + ParentElement.Bounds.Height / 2 - ArraySyncIconSize,
                        ArraySyncIconSize, ArraySyncIconSize
                        + ArraySyncIconSize);
                }
                else
                {
                    return new Rectangle(
                        ParentElement.Bounds.Left, 
                        ParentElement.Bounds.Top + ParentElement.Bounds.Height / 2 - ArraySyncIconSize,
                        ArraySyncIconSize, ArraySyncIconSize 
                        + ArraySyncIconSize);
                }
            }
        }

        public Size MinimumSize => new Size(ArraySyncIconSize, ArraySyncIconSize);

        public void Draw(PaintEventArgs e)
        {
            var mode = e.Graphics.SmoothingMode;
            try
            {
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                var rect = Bounds;
                // For Secondary the box is first shifted left by S. After doubling, both cases
                // become a 2S square centered on the connector edge; Inflate then trims 2 pixels
                // on every side.
                if (this.connectorType == PortConnectorType.Secondary)
                    rect.X -= rect.Width;
                rect.Width += rect.Width;

                rect.Inflate(-2, -2);

                // The group color is used while there is no problem or the state is Synchronized
                // or Unknown. Any other state draws a red gradient with a black outline.
                if (arraySyncVisualization.Problem == null ||
                    arraySyncVisualization.Problem.SynchronizationState == ArraysSynchronization.Synchronized ||
                    arraySyncVisualization.Problem.SynchronizationState == ArraysSynchronization.Unknown)
                {
                    using (Pen pen = new Pen(arraySyncVisualization.Color))
                    {
                        using (Brush brush = new LinearGradientBrush(rect,
                            arraySyncVisualization.Color, Color.White, LinearGradientMode.Vertical))
                        {
                            // GDI+ angles run clockwise from the X axis. Starting at 90 sweeps
                            // bottom-left-top (the left half, inside a Primary connector);
                            // starting at 270 draws the right half, inside the other connector
                            // type.
                            e.Graphics.FillPie(brush, rect, (ParentElement.ConnectorType == PortConnectorType.Primary) 
                                ? 90 : 270, 180);
                            e.Graphics.DrawArc(pen, rect, (ParentElement.ConnectorType == PortConnectorType.Primary) 
                                ? 90 : 270, 180);
                        }
                    }
                }
                else
                {
                    using (Brush brush = new LinearGradientBrush(rect, Color.Red, Color.White, LinearGradientMode.Vertical))
                    {
                        e.Graphics.FillPie(brush, rect, (ParentElement.ConnectorType == PortConnectorType.Primary) ? 90 : 270, 180);
                    }

                    e.Graphics.DrawArc(Pens.Black, rect, (ParentElement.ConnectorType == PortConnectorType.Primary) ? 90 : 270, 180);

                }
            }
            finally
            {
                // Restores the caller's smoothing mode even if drawing throws.
                e.Graphics.SmoothingMode = mode;
            }
        }

        bool IToolTipProvider.HasTip(Point location)
        {
            return Bounds.Contains(location);
        }

        private ToolTipDocument GetTipDocument()
        {
            var document = new ToolTipDocument();
            // The tooltip has a bold heading, an introductory line, then one bulleted line per
            // port in the group.
            document.AddText(Tr("Array Synchronization"), FontStyle.Bold).FeedLine()
                .AddText(Tr("Port belongs to the group containing the following ports with synchronized arrays:"), FontStyle.Regular);
            for (int i = 0; i < this.arraySyncVisualization.Ports.Length; i++)
            {
                var port = arraySyncVisualization.Ports[i];
                document.FeedLine().AddText("  • " + port.Name, FontStyle.Regular);
            }
            // The equal-size rule is added only when this connector's port is an input and the
            // group has more than one input.
            if (ParentElement.Port is InputPort &&
                arraySyncVisualization.Ports.OfType<InputPort>().Count() > 1)
            {
                document.FeedLine().AddText(Tr("All inputs listed above require arrays of equal size."), FontStyle.Regular);
            }
            return document;
        }

        Size IImageToolTipProvider.GetSize(Point location)
        {
            using (var g = Graphics.FromHwnd(IntPtr.Zero))
            {
                // Measured the same way as the issue tooltips: screen graphics with wrapping at
                // 600 rescaled pixels.
                return ToolTipRenderer.Measure(g, GetTipDocument(), EditorFonts.ToolTip, 600.Rescale(null, 0));
            }
        }

        void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args)
        {
            ToolTipRenderer.DrawDocument(args, GetTipDocument());
        }

        void IImageToolTipProvider.GetTip(Point location, out string imageAlternative, out Point tipLocation)
        {
            // The text alternative concatenates span texts, and the tip is placed under the
            // marker's Bounds.
            var sb = new System.Text.StringBuilder();
            foreach (var span in GetTipDocument().Spans)
            {
                sb.Append(span.Text);
            }
            imageAlternative = sb.ToString();
            tipLocation = new Point(Bounds.Left + 2, Bounds.Bottom);
        }

        bool IToolTipProvider.IsToolTipStatic => true;
    }

    internal class ForkPortDecorator : IconDecorator<BlockPortConnector>
    {
        public ForkPortDecorator(BlockPortConnector parentElement)
            : base(parentElement, parentElement.ParentContainer.Canvas.IconProvider)
        {
        }

        protected override Image GetIcon()
        {
            return Resources.ProgramEditor.fork;
        }

        protected override Rectangle GetIconRect()
        {
            Size resourceIconSize;
            // The fork bitmap is loaded only to read its rescaled size and is disposed
            // immediately.
            using (var forkIcon = Resources.ProgramEditor.fork)
            {
                resourceIconSize = forkIcon.Size.Rescale();
            }
            // Outside Full view the icon sits beyond the connector: to the right of a Primary
            // connector, to the left of any other, vertically centered.
            if (ParentElement.View.Canvas.Settings.EditorViewType != EditorViewType.Full)
            {
                if (ParentElement.ConnectorType == PortConnectorType.Primary)
                {
                    return new Rectangle(ParentElement.Bounds.Right, ParentElement.Bounds.Top + (ParentElement.Bounds.Height - resourceIconSize.Height) / 2, resourceIconSize.Width, resourceIconSize.Height);
                }
                return new Rectangle(ParentElement.Bounds.Left - resourceIconSize.Width, ParentElement.Bounds.Top + (ParentElement.Bounds.Height - resourceIconSize.Height) / 2, resourceIconSize.Width, resourceIconSize.Height);
            }
            // In Full view the icon sits inside the connector, one pixel in from its left edge and
            // one pixel lower than centered.
            return new Rectangle(ParentElement.Bounds.Left + 1, ParentElement.Bounds.Top + 1 + (ParentElement.Bounds.Height - resourceIconSize.Height) / 2, resourceIconSize.Width, resourceIconSize.Height);
        }

        public override void Draw(PaintEventArgs e)
        {
            // Draws at Bounds, which is GetIconRect, and disposes the loaded image afterwards.
            using (var icon = GetIcon())
            {
                e.Graphics.DrawImage(icon, Bounds);
            }
        }
    }
}
