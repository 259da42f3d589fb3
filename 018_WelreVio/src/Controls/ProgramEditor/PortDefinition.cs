/*
 * Block component that lays out and paints a port definition as three parts side by side: an icon
 * area, the port name drawn by the port visualizer, and a BlockLabel built from the port and its
 * issues. Align must run before Paint, because it sets the icon, name and label bounds that Paint
 * draws into. The icon area is as wide as the first BlockIndex found in the view's instance
 * blocks, or 10 if there is none. Hot elements and tool tips come from the label, and the
 * definition reports no connection lines, no default value, and is never disabled or diagnostic.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace WelreVio.Controls.ProgramEditor
{
	using TallaRo.Controls;
	using TallaRo.Controls.Drawing;
	using WelreVio.Program;
	using WelreVio.Controls.ProgramEditor.ConnectionLines;

	internal class PortDefinition : BlockPortConnector, IBlockComponent, IHotElementContainer, IImageToolTipProvider
	{
		/// <summary>
		/// Gap between the icon, the name and the label: 2, scaled for DPI.
		/// </summary>
		private int ElementMargin => (int)HighDPIHelper.Rescale(2f);

		public Rectangle PortNameBounds { get; set; }

		public Rectangle IconRect { get; private set; }

		public BlockLabel PortLabel { get; }

		public PortDefinition(Port port, IBlock parentBlock, IProgramView view, ArraySyncGroupVisualization arraySync)
			: base(port, parentBlock, view, arraySync)
		{
			// Issues are read once, when the label is created.
			PortLabel = BlockLabel.Factory.CreatePortDefinitionLabel(port, view, port.GetIssues());
		}

		public IEnumerable<IHotElement> HotElements => PortLabel.HotElements;

		bool IToolTipProvider.IsToolTipStatic => false;

		internal sealed override bool IsExecutedInDiagnosticMode => false;

		internal sealed override bool IsDisabled => false;

		internal sealed override string FormattedDefaultValue => string.Empty;

		internal sealed override bool ShowsDefaultValue => false;

		/// <summary>
		/// Yields nothing, so a port definition never has connection lines.
		/// </summary>
		public override IEnumerable<ConnectionLine> ConnectionLines
		{
			get { yield break; }
		}
		
		private int GetIconAreaWidth()
		{
			// Every instance block in the view is scanned on each call; Align and GetSize(Size)
			// both call this method.
			return View.VisitElements<InstanceBlock>().SelectMany(block => block.Components).OfType<BlockIndex>()
								.Select(index => index.GetSize(BlockCompression.None).Width).DefaultIfEmpty(10).First();
		}

		public void Align(Rectangle rectangle)
		{
			Bounds = rectangle;

			IconRect = new Rectangle(rectangle.X, rectangle.Y, GetIconAreaWidth(), rectangle.Height);
			
			// The name and the label are each centred vertically in the row; for example, a row
			// height of 24 and a name height of 16 place the name 4 below the top.
			var portNameSize = base.GetSize(BlockCompression.None);
			var portLabelSize = ((IBlockComponent)PortLabel).GetSize(BlockCompression.None);

			PortNameBounds = new Rectangle(IconRect.Right + ElementMargin, rectangle.Y + ((rectangle.Height - portNameSize.Height) / 2),
				portNameSize.Width, portNameSize.Height);
			PortLabel.Bounds = new Rectangle(PortNameBounds.Right + ElementMargin, rectangle.Y + ((rectangle.Height - portLabelSize.Height) / 2),
				portLabelSize.Width, portLabelSize.Height);

			// The label arranges its own contents only after it has been given its bounds.
			PortLabel.Layout();
		}
		
		public override int GetHeight(int width)
		{
			return Math.Max(base.GetHeight(width), ((IBlockComponent)PortLabel).GetHeight(width));
		}

		public IHotElement GetHotElement(Point location) => HotElements.FirstOrDefault(e => e.ContainsPoint(location));
		
		/// <summary>
		/// This overload leaves out the icon area and uses one margin; the preferred-size overload
		/// below adds the icon width and two margins on each axis.
		/// </summary>
		public override Size GetSize(BlockCompression compression)
		{
			var portSize = base.GetSize(compression);
			var labelSize = ((IBlockComponent)PortLabel).GetSize(compression);

			return new Size(portSize.Width + labelSize.Width + ElementMargin, Math.Max(portSize.Height, labelSize.Height));
		}
		
		public override Size GetSize(Size preferredSize)
		{
			var portSize = base.GetSize(preferredSize);

			var remainingSize = preferredSize;
			// A preferred width of zero or less is passed on unchanged; otherwise the label gets
			// what the name leaves, never below 0. For example, preferred 100 with a name of 60
			// gives the label 40.
			if (remainingSize.Width > 0)
				remainingSize.Width = Math.Max(0, preferredSize.Width - portSize.Width);

			var labelSize = ((IBlockComponent)PortLabel).GetSize(remainingSize);
			return new Size(
				portSize.Width + GetIconAreaWidth() + labelSize.Width + ElementMargin * 2,
				Math.Max(portSize.Height, labelSize.Height) + ElementMargin * 2);
		}
		
		/// <summary>
		/// Paint relies on the order of this array, choosing the later icon when more than one
		/// fits.
		/// </summary>
		private static readonly Image[] Icons = new[] { Resources.ProgramEditor.port_16px, Resources.ProgramEditor.port_24px };
		
		public override void Paint(PaintEventArgs args)
		{
			args.Graphics.FillRectangle(EditorBrushes.BlockBackground, Bounds);

			args.Graphics.FillRectangle(Brushes.LightGray, IconRect);
			// Picks the last icon shorter than 75% of the icon area height, or the first icon if
			// none qualify; for example, an area height of 40 gives a limit of 30.
			var icon = Icons.Where(i => i.Height < IconRect.Height * 0.75).DefaultIfEmpty(Icons.First()).Last();
			
			args.Graphics.DrawImage(icon, new Rectangle(IconRect.Left + (IconRect.Width - icon.Width) / 2 + 1,
				IconRect.Top + (IconRect.Height - icon.Height) / 2, icon.Width, icon.Height));
			args.Graphics.DrawRectangle(EditorPens.BlockLines, IconRect);

			// Drawing order matters: first the name, then the fork decorators, then the label, and
			// last the outer gray frame on top.
			PortVisualizer.Paint(this, PortNameBounds, args);
			
			foreach (var decorator in Decorators.OfType<ForkPortDecorator>())
				decorator.Draw(args);
			
			PortLabel.Paint(args);
			
			args.Graphics.DrawRectangle(Pens.Gray, Bounds);
		}

		Size IImageToolTipProvider.GetSize(Point location) => GetTipProvider(location)?.GetSize(location) ?? Size.Empty;

		void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args) => GetTipProvider(location)?.Draw(location, args);

		void IImageToolTipProvider.GetTip(Point location, out string imageAlternative, out Point tipLocation)
		{
			if (GetTipProvider(location) is IImageToolTipProvider labelTipProvider)
			{
				labelTipProvider.GetTip(location, out imageAlternative, out tipLocation);
			}
			else 
			{
				imageAlternative = string.Empty;
				tipLocation = Point.Empty;
			}
		}

		bool IToolTipProvider.HasTip(Point location) => (GetTipProvider(location) != null);
		
		/// <summary>
		/// Only the label can supply tips, and only where its HasTip is true. A null result makes
		/// HasTip false, GetSize empty and GetTip return empty values.
		/// </summary>
		private IImageToolTipProvider GetTipProvider(Point location)
		{
			if (PortLabel is IImageToolTipProvider labelTipProvider && labelTipProvider.HasTip(location))
				return labelTipProvider;
			
			return null;
		}
	}
}
