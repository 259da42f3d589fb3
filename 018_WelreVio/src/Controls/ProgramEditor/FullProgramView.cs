/*
 * Extends the compact program view with previews of input default values, kept by a DefaultsWatch
 * that is created when the layout manager is built and shared with that manager. The view paints
 * these previews and redraws only the affected strip when a default changes.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	internal class FullProgramView : CompactProgramView
	{
		#region Fields

		DefaultsWatch defaultsWatch;

		#endregion

		#region Properties
		
		public DefaultsWatch DefaultsWatch
		{
			get
			{
				return defaultsWatch;
			}
		}
		
		#endregion

		#region Constructors

		public FullProgramView( IProgramCanvas canvas, IProgramHighlightService highlightService, IProgramSelectionService selectionService, DataSourceColorProvider dataSourceColorProvider )
			: base(canvas, highlightService, selectionService, dataSourceColorProvider)
		{
		}

		#endregion

		#region Methods

		protected override IViewLayoutManager CreateLayoutManager()
		{
			// Created once and reused, so a rebuilt layout manager gets the same watch.
			if(defaultsWatch == null)
				defaultsWatch = new DefaultsWatch(this);
			return new BlocksViewLayoutManager(Canvas, defaultsWatch, this);
		}

		public override void InvalidateDefaultValue( GarmetraTypedInput input )
		{
			// Connected inputs and inputs of macrofilter variants not being viewed show no default
			// preview, so nothing to redraw.
			if(input.IsConnected || input.ParentMacroVariant != ViewSource.MacrofilterVariant)
				return;
			
			Point start;
			int height;
			// Redraws a strip from the preview's start to the view's right edge, as tall as the
			// preview.
			if(defaultsWatch != null && defaultsWatch.GetInputPreviewPosition(input as FilterInstanceInput, out start, out height))
				this.Invalidate(new Rectangle(start.X, start.Y, Size.Width - start.X, height));
		}
		
		public override void Paint( PaintEventArgs args )
		{
			// The previews are drawn first, so the base drawing lands on top of them.
			defaultsWatch.Paint(args);
			base.Paint(args);
		}

		#endregion
	}
}
