/*
 * Sizes and paints the data source ports of program editor blocks. GetSize measures the text a
 * port shows, and can append execution mode markers when the canvas settings ask for them. Paint
 * widens the target rectangle by the decorator widths and takes its background from
 * GetConnectorBackgroundColor. It picks a border pen by issue level and connection state, hands
 * the drawing to PortPainter, and then draws temporary-highlight and selection frames over the
 * port. GetDecorators adds no decorators.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

namespace WelreVio.Controls.ProgramEditor
{
	using Controls;
	using TallaRo.Controls;
	using TallaRo.Controls.Drawing;
	using TallaRo.ProgramEditor.Drawing;
	using WelreVio.Program;
	using WelreVio.Expressions;

	internal class DataSourceVisualizer : IPortVisualizer
	{
		public IProgramCanvas Canvas { get; }
		
		/// <summary>
		/// Tells whether a port is being previewed; in Paint, an output that is previewed but not
		/// connected gets a dashed dim gray border.
		/// </summary>
		private readonly Func<Port, bool> isPortPreviewed;

		private const TextFormatFlags LabelFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping |
			TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping |
			TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;

		public DataSourceVisualizer(IProgramCanvas canvas, Func<Port, bool> isPortPreviewed)
		{
			Canvas = canvas;
			// Paint calls this callback without checking it, so a null callback is rejected here
			// at construction.
			this.isPortPreviewed = isPortPreviewed ?? throw new ArgumentNullException(nameof(isPortPreviewed));
		}
		
		public IEnumerable<IDecorator<BlockPortConnector>> GetDecorators(BlockPortConnector connector)
			=> Enumerable.Empty<IDecorator<BlockPortConnector>>();
		
		public Size GetSize(IPortConnector connector)
		{
			// The first matching arm wins: a labeled data source port shows its label, any other
			// block port its displayable name, and anything else its raw name.
			var text = connector switch
			{
				DataSourceBlockPort dataSourceBlockPort when dataSourceBlockPort.HasLabel => dataSourceBlockPort.Label,
				BlockPortConnector blockPortConnector => blockPortConnector.GetDisplayablePortName(false),
				_ => connector.Name
			};
			if (Canvas.Settings.ShowPortExecutionModeModifier)
				text += connector.Port.DataType.CoreModifierPattern.ToMarkersText();

			var size = TextRenderer.MeasureText(
				text, EditorFonts.BlockPort, Size.Empty,
				LabelFlags);
			
			// The measured text height is thrown away and the expression output font height used
			// instead; ports that are not diagnostic also add the vertical script padding.
			size.Height = EditorFonts.ExpressionOutput.Height;
			if (!connector.Port.IsDiagnostic)
				size.Height += ExpressionPresenter.DefaultScriptPadding.Vertical;

			return size;
		}

		/// <summary>
		/// A connector counts as valid only when the port and its data type are valid and, for
		/// filter instance outputs or inputs, that output or input type is valid too; ports of
		/// other kinds skip those last checks.
		/// </summary>
		private bool IsConnectorValid(BlockPortConnector connector)
		{
			if (connector.Port.IsValid && connector.Port.DataType.IsValid)
			{
				if (!(connector.Port is FilterInstanceOutput instanceOutput) || instanceOutput.OutputType.IsValid)
				{
					if (!(connector.Port is FilterInstanceInput instanceInput) || instanceInput.InputType.IsValid)
						return true;
				}
			}

			return false;
		}

		public Color GetConnectorBackgroundColor(BlockPortConnector connector)
		{
			// Warnings or worse come first, so a port with issues gets a transparent background
			// even when it has a label.
			if (connector.Port.HasIssues(ProgramProblemLevel.Warning.AndHigher()))
				return Color.Transparent;

			// Labeled ports use their label colour at alpha 120 of 255, roughly 47% opaque.
			if (connector is DataSourceBlockPort dataSourcePort && dataSourcePort.HasLabel)
				return Color.FromArgb(120, dataSourcePort.Color);

			switch (connector.BlockPortType)
			{
				case BlockPortType.InstanceInput:
				case BlockPortType.MacrofilterInput:
				case BlockPortType.MacrofilterRegisterStart:
				case BlockPortType.MacrofilterStartProperty:
					return Color.FromArgb(120, EditorColors.InputBackground);

				case BlockPortType.InstanceOutput:
				case BlockPortType.MacrofilterOutput:
				case BlockPortType.MacrofilterRegisterEnd:
				case BlockPortType.MacrofilterEndProperty:
					// Diagnostic outputs return their colour as it is, without the alpha 120
					// override used for other outputs.
					if (connector.Port.IsDiagnostic)
					{
						return EditorColors.DiagnosticOutputBackground;
					}
					return Color.FromArgb(120, EditorColors.OutputBackground);
					
				default:
					return Color.Transparent;
			}
		}

		public void Paint(BlockPortConnector connector, Rectangle targetRect, PaintEventArgs e)
		{
			// Decorator minimum widths are added to the rectangle; for example, decorators of
			// width 12 and 8 widen it by 20.
			if (connector.Decorators.Any())
			{
				var forkPortMinimalSize =
					connector.Decorators.Select(decorator => decorator.MinimumSize.Width).DefaultIfEmpty().Sum();
				targetRect.Width += forkPortMinimalSize;
			}

			var isConnected = connector.Port.IsConnected;
			var isPreviewed = isPortPreviewed(connector.Port);
			var backgroundColor = GetConnectorBackgroundColor(connector);

			// The border is chosen in order of priority. An error gives red and a warning gives a
			// dashed warning colour. An output that is connected gets black, 2 wide under
			// dependency highlight, and one only previewed gets dashed dim gray. Ports without a
			// label use the block lines colour, and labeled ports use the background colour.
			// Inputs skip the connection check.
			Pen GetBorderPen()
			{
				if (connector.Port.HasIssues(ProgramProblemLevel.Error.Single()))
					return new Pen(Color.Red);

				if (connector.Port.HasIssues(ProgramProblemLevel.Warning.AndHigher()))
					return new Pen(EditorColors.Warning) { DashStyle = DashStyle.Dash };
				
				if (!connector.IsInput && (isConnected || isPreviewed))
				{
					if (isConnected)
						return new Pen(Color.Black, connector.Highlight.HighlightType == HighlightType.Dependency ? 2 : 1);
					
					return new Pen(Color.DimGray) { DashStyle = DashStyle.Dash };
				}

				if (!(DataSourceHelper.GetLabelSource(connector.Port) is ILabelablePort labelablePort) || !labelablePort.HasLabel)
					return new Pen(EditorColors.BlockLines);
				
				return new Pen(backgroundColor);
			}

			// Each Paint builds a new pen, and it is disposed once PortPainter returns.
			using (var pen = GetBorderPen()) {
				// Text is forced to black when the connector is selected, is not a data source
				// port, or fails IsConnectorValid; otherwise null is passed and PortPainter picks
				// the colour.
				PortPainter.PaintPortDataSource(connector.Port, targetRect, backgroundColor, EditorFonts.BlockPort, e, pen, Canvas.Settings.ShowPortExecutionModeModifier,
					connector.Selected || !(connector is DataSourceBlockPort) || !IsConnectorValid(connector) ? Color.Black : null,
					connector.GetIssues());
			}
			// A temporary highlight draws a nearly transparent DodgerBlue frame (alpha 15) with a
			// width of 3 scaled for DPI.
			if (connector.Highlight.HighlightType == HighlightType.Temporary)
			{
				using (var tempHighlightPen = new Pen(Color.FromArgb(15, Color.DodgerBlue), HighDPIHelper.Rescale(3)))
					e.Graphics.DrawRectangle(tempHighlightPen, targetRect);
			}

			// The selection frame is left out for filter instance outputs whose output type is an
			// expression output.
			if (connector.Selected && !(connector.Port is FilterInstanceOutput instanceOutput &&
				instanceOutput.OutputType is ExpressionOutput))
			{
				using (var selectionPen = new Pen(EditorColors.BlockSelection, HighDPIHelper.Rescale(2)))
					e.Graphics.DrawRectangle(selectionPen, targetRect);
			}
		}
	}
}
