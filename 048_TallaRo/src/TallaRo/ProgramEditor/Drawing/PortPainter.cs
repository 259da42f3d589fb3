/*
 * Paints the ports of program-editor blocks: background, label, highlight overlay, border, an
 * underline for problems, and data-source label badges. GetPortDescription folds a port's state
 * (disabled, invalid, direction, diagnostic) into PortDescription bits, and both the text colour
 * and the background brush are chosen from those bits. PaintBlockPort draws in a fixed order, so
 * the translucent highlight lies over the text and the border is drawn last. The
 * diagnostic-execution option is read from DRAMEVANSettings on every call, so a change to it shows
 * on the next paint. GetLabelResource wraps a port's data-source label in a DrawImageSpan that
 * measures the badge and, given a Graphics, paints it through PaintPortDataSource.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using static TallaRo.Drawing.ToolTipRenderer;
using WelreVio;
using WelreVio.Drawing.Linq;
using WelreVio.Program;
using WelreVio.Program.Linq;
using WelreVio.Controls.ProgramEditor;

namespace TallaRo.ProgramEditor.Drawing
{
	public static class PortPainter
	{
		const TextFormatFlags LabelFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;

		/// <summary>
		/// For a filter instance input this is true only when the parent's instance mode is both
		/// valid and diagnostic. For an output port it follows the parent's diagnostic flag, and
		/// any other kind of port gives false.
		/// </summary>
		static bool IsPortExecutedInDiagnosticMode(Port port)
		{
			var input = port as FilterInstanceInput;
			if (input != null)
			{
				var inputMode = input.ParentFilter.InstanceMode;
				return inputMode.IsValid && inputMode.IsDiagnostic;
			}
			var output = port as OutputPort;
			return output != null && output.IsParentInDiagnosticMode;
		}

		static bool IsPortDisabled(Port port)
		{
			// When diagnostic execution is switched off, diagnostic ports are painted as inactive.
			// An expanded GarmetraTypedInput also counts as inactive, whatever its parent's mode is.
			if (!DRAMEVANSettings.Instance.Options.ExecutionInDiagnosticsMode && (IsPortExecutedInDiagnosticMode(port) || port.IsDiagnostic) || port is GarmetraTypedInput && (port as GarmetraTypedInput).IsExpanded)
				return true;
			// If the diagnostic rule above does not apply, a filter input takes its disabled state
			// from its parent's mode and an output port from its parent. Any other kind of port is
			// never treated as disabled here.
			var input = port as FilterInstanceInput;
			if (input != null)
			{
				var inputMode = input.ParentFilter.InstanceMode;
				return inputMode.IsValid && inputMode.IsDisabled;
			}
			var output = port as OutputPort;
			return output != null && output.IsParentDisabled;
		}

		/// <summary>
		/// The values are single bits that GetPortDescription ORs together, and Normal is the empty
		/// set.
		/// </summary>
		[System.Flags]
		enum PortDescription
		{
			Normal = 0,
			Inactive = 0x1,
			Invalid = 0x2,
			Input = 0x4,
			Output = 0x8,
			Diagnostic = 0x10,
			Internal = 0x20,
		}

		/// <summary>
		/// Every description gets exactly one of Input or Output, because any port that is not an
		/// InputPort counts as an output. Diagnostic is set only while diagnostic execution is on;
		/// while it is off, those ports are marked Inactive by IsPortDisabled instead.
		/// </summary>
		static PortDescription GetPortDescription(Port port)
		{
			var description = PortDescription.Normal;
			if (IsPortDisabled(port))
				description |= PortDescription.Inactive;
			if (!port.IsValid)
				description |= PortDescription.Invalid;
			if (port is InputPort)
				description |= PortDescription.Input;
			else
				description |= PortDescription.Output;
			if (DRAMEVANSettings.Instance.Options.ExecutionInDiagnosticsMode)
			{
				if (port is VariantEndPort && (port as VariantEndPort).IsDiagnostic || port is OutputPort && ((port as OutputPort).IsDiagnostic || (port as OutputPort).IsParentInDiagnosticMode))
					description |= PortDescription.Diagnostic;
			}
			return description;
		}

		/// <summary>
		/// Inactive ports get dark grey text and all other ports get black.
		/// </summary>
		static Color GetPortTextColor(Port port)
		{
			PortDescription description = GetPortDescription(port);
			if ((description & PortDescription.Internal) == PortDescription.Internal)
				return Color.Blue;
			if ((description & PortDescription.Inactive) == PortDescription.Inactive)
				return Color.DarkGray;
			return Color.Black;
		}

		/// <summary>
		/// The branch order sets priority: Invalid wins over everything else. The exact-equality
		/// test matches only Inactive|Input (0x5) with no other bit, which gives OutputBackground,
		/// while Input alone (0x4) gives InputBackground. Inactive|Output (0x9) falls through to
		/// OutputBackground as well.
		/// </summary>
		static Brush GetPortBackgroundBrush(Port port)
		{
			PortDescription description = GetPortDescription(port);
			if ((description & PortDescription.Invalid) == PortDescription.Invalid)
				return EditorBrushes.ErroneousBlockSelection;
			if (description == (PortDescription.Inactive | PortDescription.Input))
				return EditorBrushes.OutputBackground;
			if ((description & PortDescription.Diagnostic) == PortDescription.Diagnostic)
			{
				if ((description & PortDescription.Inactive) == PortDescription.Inactive)
					return EditorBrushes.InactiveDiagnosticOutputBackground;
				else
					return EditorBrushes.DiagnosticOutputBackground;
			}
			else if ((description & PortDescription.Input) == PortDescription.Input)
				return EditorBrushes.InputBackground;
			else if ((description & PortDescription.Output) == PortDescription.Output)
				return EditorBrushes.OutputBackground;
			return Brushes.Transparent;
		}

		public static void PaintPortBackground(Port port, Rectangle rect, PaintEventArgs args)
		{
			// The brushes come from the shared EditorBrushes, so they are not disposed here.
			args.Graphics.FillRectangle(GetPortBackgroundBrush(port), rect);
		}

		private static TextFormatFlags GetTextFormatFlags(Port port)
		{
			// NoPrefix keeps '&' in port names as a literal character, and WordEllipsis shortens
			// names that are too long for the rectangle.
			TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
			// Primary labels keep left alignment, because TextFormatFlags.Default adds no bits.
			// Other ports are right-aligned so their text sits next to the connector side.
			if (port.GetPortType() == PortConnectorType.Primary)
				flags |= TextFormatFlags.Default;
			else
				flags |= TextFormatFlags.Right;
			return flags;
		}

		public static void PaintText(Port port, string text, Rectangle rect, PaintEventArgs args)
		{
			TextRenderer.DrawText(args.Graphics, text, EditorFonts.BlockPort, rect, GetPortTextColor(port), Color.Transparent, GetTextFormatFlags(port));
		}

		/// <summary>
		/// Every call makes a new brush that the caller owns and must dispose, as PaintHighlight
		/// does. An alpha of 90 out of 255 leaves the label readable underneath, and Undo uses 150
		/// for a stronger tint. Expose and any unlisted type share the default DodgerBlue.
		/// </summary>
		private static Brush GetHighlightBrush(HighlightDescription highlight)
		{
			switch (highlight.HighlightType)
			{
				case HighlightType.ContextMenu:
					return new SolidBrush(Color.FromArgb(90, Color.Lime));
				case HighlightType.Source:
					return new SolidBrush(Color.FromArgb(90, Color.Blue));
				case HighlightType.Valid:
					return new SolidBrush(Color.FromArgb(90, Color.Lime));
				case HighlightType.Invalid:
					return new SolidBrush(Color.FromArgb(90, Color.Red));
				case HighlightType.Undo:
					return new SolidBrush(Color.FromArgb(150, Color.DodgerBlue));
				case HighlightType.Expose:	// fall down
				default:
					return new SolidBrush(Color.FromArgb(90, Color.DodgerBlue));
			}
		}

		public static void PaintHighlight(Rectangle rect, HighlightDescription highlight, PaintEventArgs args)
		{
			// An empty highlight or an empty rectangle draws nothing and allocates no brush.
			if (highlight.IsEmpty || rect.IsEmpty)
				return;
			using (Brush highlightBrush = GetHighlightBrush(highlight))
				args.Graphics.FillRectangle(highlightBrush, rect);
		}

		public static void PaintBlockPort(Port port, Rectangle rect, string text, Rectangle textRect, HighlightDescription highlight, PaintEventArgs args, IEnumerable<IProgramProblem> issues = null)
		{
			// At 100% scaling, a text rectangle with X 0 and width 100 becomes X 3 and width 94,
			// so the label keeps clear of both edges.
			int margin = TallaRo.Controls.HighDPIHelper.Rescale(3);
			textRect.X += margin;
			textRect.Width -= margin + margin;
			PaintPortBackground(port, rect, args);
			PaintText(port, text, textRect, args);
			PaintHighlight(rect, highlight, args);
			// The border is drawn after the highlight so the translucent fill never tints the
			// outline.
			args.Graphics.DrawRectangle(EditorPens.BlockLines, rect);
			if (issues != null)
			{
				var issuesLineRect = textRect;
				// The underline spans the measured label but never more than the text rectangle.
				// For example, a 60-pixel label in a 94-pixel rectangle gets 60 pixels, placed at
				// the left edge for primary ports. For other ports it ends at Right, matching the
				// alignment that GetTextFormatFlags gives the text.
				int labelWidth = TextRenderer.MeasureText(args.Graphics, text, EditorFonts.BlockPort).Width;
				issuesLineRect.Width = Math.Min(labelWidth, issuesLineRect.Width);
				HorizontalAlignment lineAlignment;
				if (port.GetPortType() == PortConnectorType.Primary)
				{
					issuesLineRect.X = textRect.Left;
					lineAlignment = HorizontalAlignment.Left;
				}
				else
				{
					issuesLineRect.X = textRect.Right - issuesLineRect.Width;
					lineAlignment = HorizontalAlignment.Right;
				}
				PaintIssuesUnderline(issues, text, issuesLineRect, EditorFonts.BlockPort, args, lineAlignment);
			}
		}

		/// <summary>
		/// Uses the whole port rectangle as the text area, passes no issues, and still applies the
		/// 3-pixel margin.
		/// </summary>
		public static void PaintBlockPort(Port port, Rectangle rect, string text, HighlightDescription highlight, PaintEventArgs args)
		{
			PaintBlockPort(port, rect, text, rect, highlight, args, null);
		}

		/// <summary>
		/// Draws a diagonal stroke from bottom-left to top-right with a triangular end cap. The pen
		/// width is rescaled for DPI, and the pen is disposed after the stroke.
		/// </summary>
		public static void PaintDataSourceIcon(ILabelablePort port, Rectangle rect, Graphics graphics, Color color, int width = 10)
		{
			Pen pen = new Pen(color, width.Rescale())
			{
				EndCap = LineCap.Triangle
			};

			using (pen)
				graphics.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Top);
		}

		/// <summary>
		/// The span's key is the label text. Its callback reads the label from the port each time
		/// it runs, so it shows the label current at drawing time. With a null Graphics it only
		/// measures, adding 2 rescaled pixels each way for the border. With a Graphics it centres
		/// the badge vertically and paints it: height 20 and badge height 16 move it down 2. One
		/// colour at alpha 120 serves for both border and fill.
		/// </summary>
		public static KeyValuePair<string, DrawImageSpan> GetLabelResource(ILabelablePort labelablePort, DataSourceColorProvider dataSourceColorProvider)
		{
			if (labelablePort == null)
				throw new ArgumentNullException(nameof(labelablePort));
			return new KeyValuePair<string, DrawImageSpan>(labelablePort.DataSourceLabel, new DrawImageSpan(
				 (graphics, iconLocation, height, tag) =>
				 {
					 Size s;
					 if (graphics != null)
					 {
						 s = TextRenderer.MeasureText(graphics, labelablePort.DataSourceLabel, EditorFonts.BlockPort, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding);
						 s.Width += 2.Rescale();
						 s.Height += 2.Rescale();
						 iconLocation.Y += (height - s.Height) / 2;
						 Rectangle rect = new Rectangle(iconLocation, s);
						 Color c = Color.FromArgb(120, dataSourceColorProvider.GetLabelColor(labelablePort));
						 using (Pen borderPen = new Pen(c))
							 PaintPortDataSource(graphics, labelablePort.DataSourceLabel, EditorFonts.BlockPort, rect, borderPen, Color.Black, c);
					 }
					 else
					 {
						 s = TextRenderer.MeasureText(labelablePort.DataSourceLabel, EditorFonts.BlockPort, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding);
						 s.Width += 2.Rescale();
						 s.Height += 2.Rescale();
					 }
					 return s;
				 }));
		}

		public static void PaintPortDataSource(Graphics graphics, string text, Font font, Rectangle rect, Pen borderPen, Color textColor, Color? backgroundColor = default(Color?))
		{
			if (borderPen != null)
			{
				// The container saves and restores the caller's smoothing and pixel-offset modes,
				// so the changes stay inside this border drawing. Half-pixel offset is used only
				// for pens wider than one pixel.
				var container = graphics.BeginContainer();
				graphics.SmoothingMode = SmoothingMode.HighQuality;
				if (borderPen.Width > 1f)
					graphics.PixelOffsetMode = PixelOffsetMode.Half;
				// The eight points trace the rectangle with each corner cut by one pixel, giving a
				// slightly rounded badge outline.
				graphics.DrawPolygon(borderPen, new[] {
					new Point(rect.Left + 1, rect.Top),
					new Point(rect.Right - 2, rect.Top),
					new Point(rect.Right - 1, rect.Top + 1),
					new Point(rect.Right - 1, rect.Bottom - 2),
					new Point(rect.Right - 2, rect.Bottom - 1),
					new Point(rect.Left + 1, rect.Bottom - 1),
					new Point(rect.Left, rect.Bottom - 2),
					new Point(rect.Left, rect.Top + 1),
				});
				graphics.EndContainer(container);
			}

			// The fill is inset by one pixel on every side, so the border stays visible around it.
			// A null colour leaves the badge unfilled.
			if (backgroundColor.HasValue)
				using (var brush = new SolidBrush(backgroundColor.Value))
					graphics.FillRectangle(brush, Rectangle.FromLTRB(rect.Left + 1, rect.Top + 1, rect.Right - 1, rect.Bottom - 1));

			// This moves the text up one pixel. Rectangle is a struct, so the caller's rectangle
			// is not changed.
			rect.Y--;
			TextRenderer.DrawText(graphics, text, font, rect, textColor, Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);
		}

		private static void PaintIssuesUnderline(IEnumerable<IProgramProblem> issues, string label, Rectangle rect, Font font, PaintEventArgs pargs, HorizontalAlignment alignment)
		{
			if (issues == null)
				return;
			// Ignored problems are dropped. ToList stores the result, so the checks below do not
			// run the filter again. Null input, or input where every problem is ignored, draws
			// nothing.
			issues = issues.Where(i => !i.IsIgnored).ToList();

			if (issues.Any())
			{
				var labelTextSize = TextRenderer.MeasureText(pargs.Graphics, label, font, rect.Size, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding);
				var lineSpacing = font.FontFamily.GetLineSpacing(font.Style);
				var symbolWidthFromBaselineToTop = font.FontFamily.GetCellAscent(font.Style);
				// Pixel height times ascent over line spacing gives the baseline's distance from
				// the top of the text. For a 16-pixel font whose ascent is 0.75 of its line
				// spacing that is 12, and a 20-pixel rectangle adds ceil((20-16)/2) = 2, giving
				// 14. Fonts under 14 pixels get one more pixel.
				var topOffset = (int)(font.GetHeight(pargs.Graphics) * symbolWidthFromBaselineToTop / lineSpacing);
				var symbolHeight = font.GetHeight(pargs.Graphics);
				topOffset += (int)Math.Ceiling((rect.Height - symbolHeight) / 2);
				if (symbolHeight < 14)
					topOffset++;
				// The measured width, already shortened by ellipsis to fit the rectangle, becomes
				// the underline's length.
				int left = labelTextSize.Width;
				// The line sits 2 pixels below the baseline but is clamped to at most Bottom - 3,
				// so it stays inside the rectangle.
				int actualLineTop = rect.Top + topOffset + 2;
				if (actualLineTop > rect.Bottom - 1 - 2)
					actualLineTop = rect.Bottom - 1 - 2;
				int actualLineLeft;
				int actualLineRight;
				switch (alignment)
				{
					case HorizontalAlignment.Left:
						actualLineLeft = rect.Left;
						actualLineRight = actualLineLeft + left;
						break;
					case HorizontalAlignment.Right:
						actualLineLeft = rect.Right - left;
						actualLineRight = rect.Right;
						break;
					default:    // center
						actualLineLeft = rect.Left + (rect.Width - left) / 2;
						actualLineRight = actualLineLeft + left;
						break;
				}

				// Any problem above level 1 gives a squiggle: red if any problem is an Error,
				// otherwise the warning colour. If only lower levels remain, a blue dotted
				// straight line is drawn instead.
				if (issues.Where(i => (int)i.Level > 1).Any())
				{
					//draw a wavy line
					using (var pen = new Pen(issues.Where(i => i.Level == ProgramProblemLevel.Error).Any() ? Color.Red : EditorColors.Warning))
					{
						// The squiggle fills a 2-pixel-high band, so it starts one pixel higher to
						// stay centred on the line position.
						actualLineTop--;
						pargs.Graphics.DrawSquiggleLine(pen, new Rectangle(actualLineLeft, actualLineTop, left, 2));
					}
				}
				else
				{
					//draw a blue dotted line
					using (var pen = new Pen(Color.Blue) { DashStyle = DashStyle.Dot })
						pargs.Graphics.DrawLine(pen, actualLineLeft, actualLineTop, actualLineRight, actualLineTop);
				}
			}
		}

		/// <summary>
		/// A port with a data-source label shows that label, in the given colour or black.
		/// Otherwise it shows its own name, and the text is forced to grey (69,69,69) when the port
		/// is diagnostic or no colour was given. Type markers are added to the end of the text
		/// before drawing. The underline is centred because the badge text is drawn horizontally
		/// centred.
		/// </summary>
		public static void PaintPortDataSource(Port port, Rectangle rect, Color? datasourceColor, Font font, PaintEventArgs pargs, Pen borderPen, bool addTypeMarkers, Color? textColor = null, IEnumerable<IProgramProblem> issues = null)
		{
			var labelSource = DataSourceHelper.GetLabelSource(port);
			string text;
			if (labelSource != null && labelSource.HasLabel)
			{
				text = labelSource.DataSourceLabel;
				textColor = textColor ?? Color.Black;
			}
			else
			{
				text = port.Name;
				textColor = (port.IsDiagnostic || textColor == null) ? Color.FromArgb(69, 69, 69) : textColor;
			}
			var dataTypeMarker = addTypeMarkers ? port.DataType.CoreModifierPattern.ToMarkersText() : string.Empty;
			text += dataTypeMarker;

			PaintPortDataSource(pargs.Graphics, text, font, rect, borderPen, textColor.Value, datasourceColor);

			PaintIssuesUnderline(issues, text, rect, font, pargs, HorizontalAlignment.Center);
		}
	}
}
