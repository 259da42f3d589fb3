/*
 * Groups the connection lines leaving one output port into a single view element that the editor
 * handles as one link. AddConectionLine admits a line only if it shares the bunch's source or is a
 * portal from it, then wires back-references on both ports. Painting, hit tests, cursor, highlight
 * and visibility fan out over the lines. The tool tip is built as a document for the lines under
 * the pointer, and that same content is measured, drawn and flattened to text for accessibility.
 * Name and the tool-tip code assume at least one line.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using TallaRo.ProgramEditor.Drawing;
using WelreVio.Controls.ProgramEditor.Accessibility;
using WelreVio.Program;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
	public class ConnectionLinesBunch : IProgramViewElement, ILink, IProgramElementsContainer, IHighlightable, IAccessibleHost, IImageToolTipProvider, IToolTipProvider
	{
		/// <summary>
		/// Kept in insertion order; ConnectionLines, the indexer and Elements see it sorted by
		/// ZIndex instead.
		/// </summary>
		private List<ConnectionLine> connectionLines;

		private IProgramView view;

		/// <summary>
		/// If the first line is a portal, the bunch's source is the portal's origin port, so
		/// CanConnectionBeAdded compares later lines against that origin. Returns null when the
		/// bunch is empty.
		/// </summary>
		public IOutputConnector SourcePortConnector
		{
			get
			{
				if (Count == 0)
				{
					return null;
				}
				if (connectionLines[0] is PortalConnection)
				{
					return (connectionLines[0] as PortalConnection).OriginPort;
				}
				return connectionLines[0].SourcePortConnector;
			}
		}

		internal IEnumerable<IPortConnector> DestinationPortConnectors => from line in ConnectionLines
																		  select line.DestinationPortConnector;

		/// <summary>
		/// Highest ZIndex comes first, and Elements reverses this to lowest first. For example,
		/// ZIndex 1, 3, 2 gives 3, 2, 1 here and 1, 2, 3 in Elements.
		/// </summary>
		public IEnumerable<ConnectionLine> ConnectionLines => connectionLines.OrderByDescending((ConnectionLine line) => line.ZIndex);

		IEnumerable<IProgramViewElement> IProgramElementsContainer.Elements => ConnectionLines.Reverse();

		/// <summary>
		/// Reads the first inserted line's highlight, or Empty when there are no lines. Setting
		/// pushes the value to every line.
		/// </summary>
		public HighlightDescription Highlight
		{
			get
			{
				return connectionLines.FirstOrDefault()?.Highlight ?? HighlightDescription.Empty;
			}
			set
			{
				connectionLines.ForEach(delegate (ConnectionLine cl)
				{
					cl.Highlight = value;
				});
			}
		}

		public IProgramView View => view;

		public AccessibleObject AccessibleObject
		{
			get;
			internal set;
		}

		/// <summary>
		/// The index is into the ZIndex order, not insertion order, and each access sorts again.
		/// </summary>
		internal ConnectionLine this[int index] => ConnectionLines.ElementAt(index);

		internal int Count => connectionLines.Count;

		/// <summary>
		/// Location is the first line's. Assignments to Location and Size are ignored, because both
		/// are derived from the lines.
		/// </summary>
		public Point Location
		{
			get
			{
				if (Count > 0)
				{
					return connectionLines[0].Location;
				}
				return Point.Empty;
			}
			set
			{
			}
		}

		public Size Size
		{
			// Size is that of the union of every line's bounding rectangle. For example,
			// (0,0,10,5) and (20,0,10,5) give (0,0,30,5), a size of 30×5. While the running
			// rectangle has an empty size, the next rectangle replaces it instead of being joined
			// to it.
			get
			{
				Rectangle rectangle = Rectangle.Empty;
				foreach (ConnectionLine connectionLine in connectionLines)
				{
					if (rectangle.Size.IsEmpty)
					{
						rectangle = connectionLine.BoundingRectangle;
					}
					else
					{
						rectangle = Rectangle.Union(rectangle, connectionLine.BoundingRectangle);
					}
				}
				return rectangle.Size;
			}
			set
			{
			}
		}

		public bool IsHot
		{
			get
			{
				return ConnectionLines.Any((ConnectionLine cl) => cl.IsHot);
			}
		}

		/// <summary>
		/// Throws on an empty bunch, since it indexes the first line.
		/// </summary>
		public string Name => connectionLines[0].Name;

		/// <summary>
		/// True when any line is visible; setting applies to all lines.
		/// </summary>
		internal bool Visible
		{
			get
			{
				return connectionLines.Any((ConnectionLine line) => line.Visible);
			}
			set
			{
				connectionLines.ForEach(delegate (ConnectionLine line)
				{
					line.Visible = value;
				});
			}
		}

		/// <summary>
		/// Point where the hover dot is drawn; Point.Empty means no dot.
		/// </summary>
		internal Point ProlongingIndicator
		{
			get;
			set;
		}

		internal ConnectionLinesBunch(IProgramView view)
		{
			connectionLines = new List<ConnectionLine>();
			this.view = view;
		}

		internal void Align(int gridUnit)
		{
			foreach (ConnectionLine connectionLine in connectionLines)
			{
				connectionLine.Align(gridUnit);
			}
		}

		/// <summary>
		/// Only a portal whose origin is this bunch's source port qualifies.
		/// </summary>
		internal bool isValidPortalConnection(ConnectionLine connectionLine)
		{
			if (connectionLine is PortalConnection)
			{
				return SourcePortConnector == (connectionLine as PortalConnection).OriginPort;
			}
			return false;
		}

		/// <summary>
		/// An empty bunch accepts any line; otherwise the source connector must match or the line
		/// must be a valid portal.
		/// </summary>
		internal bool CanConnectionBeAdded(ConnectionLine connectionLine)
		{
			if (Count == 0 || SourcePortConnector == connectionLine.SourcePortConnector)
			{
				return true;
			}
			return isValidPortalConnection(connectionLine);
		}

		/// <summary>
		/// Returns false and changes nothing if the line is rejected. On success the destination
		/// connector points to the line and the source connector points to this bunch, so both ends
		/// can find it.
		/// </summary>
		internal bool AddConectionLine(ConnectionLine connectionLine)
		{
			if (CanConnectionBeAdded(connectionLine))
			{
				connectionLines.Add(connectionLine);
				connectionLine.DestinationPortConnector.ConnectionLine = connectionLine;
				connectionLine.SourcePortConnector.ConnectionLinesBunch = this;
				// Walks every line, old and new, so fiche connector sizes are reset on each
				// addition.
				for (int i = 0; i < Count; i++)
				{
					if (connectionLines[i].DestinationPortConnector is FicheConnector)
					{
						(connectionLines[i].DestinationPortConnector as FicheConnector).ResetSize();
					}
					// Once a bunch has more than one line, each short line is switched to
					// Complex. Lines ending at an external inputs hub keep their Short flag.
					// For example, a Short line with a second line added becomes Complex.
					if (connectionLines.Count > 1 && !(connectionLines[i].DestinationPortConnector is ExternalInputsHub) && (connectionLines[i].Type & ConnectionEdgeType.Short) != 0)
					{
						ConnectionLine connectionLine2 = connectionLines[i];
						connectionLine2.Type = (connectionLine2.Type & ~ConnectionEdgeType.Short) | ConnectionEdgeType.Complex;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// The first line in insertion order that contains the point wins, not the topmost one;
		/// returns null if none does.
		/// </summary>
		public IProgramViewElement GetElementInLocation(Point point, bool snap)
		{
			foreach (ConnectionLine connectionLine in connectionLines)
			{
				if (connectionLine.ContainsPoint(point))
				{
					return connectionLine;
				}
			}
			return null;
		}

		public bool ContainsPoint(Point point)
		{
			return connectionLines.Any((ConnectionLine line) =>  line.ContainsPoint(point));
		}

		/// <summary>
		/// Paints in three passes: shadows of all visible lines, then plain lines, then selected,
		/// highlighted or hot ones. This order draws emphasized lines over the rest.
		/// </summary>
		public void Paint(PaintEventArgs e)
		{
			foreach (ConnectionLine connectionLine2 in from l in connectionLines
				where l.Visible
				select l)
			{
				connectionLine2.DrawShadow(e, EditorPens.ConnectionLineShadow);
			}
			foreach (ConnectionLine connectionLine in connectionLines)
			{
				if (connectionLine.Visible && !connectionLine.Selected && connectionLine.Highlight.IsEmpty && !connectionLine.IsHot)
				{
					connectionLine.Paint(e);
				}
			}
			foreach (ConnectionLine connectionLine3 in connectionLines)
			{
				if (connectionLine3.Visible && (connectionLine3.Selected || !connectionLine3.Highlight.IsEmpty || connectionLine3.IsHot))
				{
					connectionLine3.Paint(e);
				}
			}
			// The smoothing mode is saved and restored, so the high-quality setting used for the
			// dot does not carry into later painting.
			if (!View.Readonly)
			{
				SmoothingMode smoothingMode = e.Graphics.SmoothingMode;
				e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
				if (!ProlongingIndicator.IsEmpty && IsHot)
				{
					using (Brush hoverBrush = new SolidBrush(EditorColors.ConnectionHover))
					{
						using (Brush antialiasBrush = new SolidBrush(EditorColors.ConnectionAntialias))
						{
							// Radius is 2.25 times the configured line width. With width 2, num is
							// 4.5, giving a 9-pixel outer circle and a 4.5-pixel inner circle,
							// both centered on the indicator.
							float num = 2.25f * (float)AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorConnectionLineWidth;
							e.Graphics.FillEllipse(hoverBrush, ProlongingIndicator.X - num, ProlongingIndicator.Y - num, num + num, num + num);
							e.Graphics.FillEllipse(antialiasBrush, ProlongingIndicator.X - num / 2f, ProlongingIndicator.Y - num / 2f, num, num);
						}
					}
				}
				e.Graphics.SmoothingMode = smoothingMode;
			}
		}

		/// <summary>
		/// As in hit testing, the first line in insertion order that contains the point supplies
		/// the cursor.
		/// </summary>
		public Cursor GetCursor(Point location, MouseButtons buttons)
		{
			foreach (ConnectionLine connectionLine in connectionLines)
			{
				if (connectionLine.ContainsPoint(location))
				{
					return connectionLine.GetCursor(location, buttons);
				}
			}
			return Cursors.Default;
		}

        AccessibleObject IAccessibleHost.CreateAccessibleObject()
        {
            // The owner control comes from the view's program canvas.
            return new ConnectionLinesBunchAccessibleObject(this, view.ViewController.ProgramCanvas.GetControl());
        }

        List<AccessibleObject> IAccessibleHost.GetChildren()
        {
            // Builds a fresh ConnectionLineAccessibleObject for each line, in insertion order, on
            // every call.
            return (from line in connectionLines
                select new ConnectionLineAccessibleObject(line, view.ViewController.ProgramCanvas.GetControl())
                into acc
                select acc as AccessibleObject)
                .ToList();
        }

        /// <summary>
        /// This explicit interface property has its own storage, separate from the public
        /// AccessibleObject property.
        /// </summary>
        AccessibleObject IAccessibleHost.AccessibleObject { get; set; }

		private string GetConnectionTipTitle(ConnectionLine connectionLine)
		{
			// A broken connection gets a translated "Invalid Connection" title and any other gets
			// its formatted mode. A named connection adds its name, e.g. " (Speed)".
			string text = (!connectionLine.Connection.IsBroken) ? ConnectionMode.FormatFlagMode(connectionLine.Mode) : Translator.Tr("Invalid Connection");
			if (!string.IsNullOrEmpty(connectionLine.Connection.Name))
			{
				text += string.Format(" ({0})", connectionLine.Connection.Name);
			}
			return text;
		}

		/// <summary>
		/// False because the tip content depends on the pointer location.
		/// </summary>
		bool IToolTipProvider.IsToolTipStatic => false;

		/// <summary>
		/// The heading is an arrow plus title for one line under the point, "Multiple Connections"
		/// for several, and nothing for none. Then come the source port and one block per line
		/// under the point, ordered by destination hot-point Y.
		/// </summary>
		private ToolTipDocument GetTipDocument(Point location)
		{
			ToolTipDocument toolTipDocument = new ToolTipDocument();
			List<ConnectionLine> list = (from l in ConnectionLines
				where l.ContainsPoint(location)
				select l).ToList();
			if (list.Count > 1)
			{
				toolTipDocument.AddText(Translator.Tr("Multiple Connections"), FontStyle.Bold);
			}
			else if (list.Any())
			{
				toolTipDocument.AddImage(ToolTipRenderer.GetArrowResourceName(list.First().Connection));
				toolTipDocument.AddText(" " + GetConnectionTipTitle(list.First()), FontStyle.Bold);
			}
			toolTipDocument.FeedLine();
			toolTipDocument.AddText("  ", FontStyle.Regular);
			toolTipDocument.AddPortIcon(SourcePortConnector.Port);
			ILabelablePort labelablePort = DataSourceHelper.GetLabelSource(SourcePortConnector.Port);
			if (labelablePort != null && labelablePort.HasLabel)
			{
				toolTipDocument.AddText(" ", FontStyle.Regular);
				toolTipDocument.AddImage(labelablePort.DataSourceLabel, null, labelablePort);
			}
			else
			{
				toolTipDocument.AddText(" " + SourcePortConnector.Port.ShortLocationDescription, FontStyle.Regular);
			}
			foreach (ConnectionLine current in from line in list
				orderby line.DestinationPortConnector.HotPoint.Y
				select line)
			{
				// Only with several lines does each block get its own blank lines, arrow and
				// title, because a single line's title is already the heading.
				if (list.Count > 1)
				{
					toolTipDocument.FeedLine();
					toolTipDocument.FeedLine();
					toolTipDocument.AddImage(ToolTipRenderer.GetArrowResourceName(current.Connection));
					toolTipDocument.AddText(" " + GetConnectionTipTitle(current), FontStyle.Regular);
				}
				if (!current.Connection.IsBroken)
				{
					if (current.Connection.SourcePort is DroppedNullabilityInputPort || current.Connection.SourcePort is DroppedNullabilityPropertyPort)
					{
						toolTipDocument.FeedLine();
						toolTipDocument.AddText(Translator.Tr("Nullability dropped due to variant label value."), FontStyle.Italic);
					}
					foreach (IProgramProblem problem in current.Connection.GetIssues())
					{
						toolTipDocument.FeedLine();
						toolTipDocument.AddText("  ", FontStyle.Regular);
						toolTipDocument.AddProgramProblem(problem);
					}
					toolTipDocument.FeedLine();
					toolTipDocument.AddText("  ", FontStyle.Regular);
					toolTipDocument.AddPortIcon(current.Connection.DestinationPort);
					// For an external inputs hub, the description comes from the hub input whose
					// connection is this one, not from the hub's port.
					if (current.DestinationPortConnector is ExternalInputsHub)
					{
						InputPort inputPort = (current.DestinationPortConnector as ExternalInputsHub).Inputs.FirstOrDefault((ExternalInputPort input) => input.Connection == current.Connection);
						toolTipDocument.AddText(" " + inputPort.ShortLocationDescription, FontStyle.Regular);
					}
					else
					{
						toolTipDocument.AddText(" " + current.DestinationPortConnector.Port.ShortLocationDescription, FontStyle.Regular);
					}
				}
				else
				{
					// A broken connection shows an error image with its reason, or a generic
					// message when no reason is given.
					toolTipDocument.FeedLine();
					toolTipDocument.AddText("  ", FontStyle.Regular);
					toolTipDocument.AddImage("error_16px");
					if (!string.IsNullOrEmpty(current.Connection.BrokenReason))
					{
						toolTipDocument.AddText(" " + current.Connection.BrokenReason, FontStyle.Regular);
					}
					else
					{
						toolTipDocument.AddText(" " + Translator.Tr("This connection is invalid."), FontStyle.Regular);
					}
				}
			}
			return toolTipDocument;
		}

		Size IImageToolTipProvider.GetSize(Point location)
		{
			// Measures on a screen graphics with a DPI-scaled maximum width of 800. It uses the
			// same arrow and label resources as Draw, so the measured size fits the drawn tip.
			using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
			{
				return ToolTipRenderer.Measure(graphics, GetTipDocument(location), EditorFonts.ToolTip, HighDPIHelper.Rescale(800), true, ToolTipRenderer.GetArrowResources(ConnectionLines.Select((ConnectionLine line) => line.Connection).ToArray()).Concat(GetLabelResources()).ToArray());
			}
		}

		/// <summary>
		/// Yields at most one entry: the label image of the source port's label source, when that
		/// source has a label.
		/// </summary>
		private IEnumerable<KeyValuePair<string, ToolTipRenderer.DrawImageSpan>> GetLabelResources()
		{
			ILabelablePort obj = DataSourceHelper.GetLabelSource(SourcePortConnector.Port);
			if (obj is ILabelablePort source && source.HasLabel)
			{
				yield return PortPainter.GetLabelResource(source, View.DataSourceColorProvider);
			}
		}

		void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args)
		{
			ToolTipRenderer.DrawDocument(args, GetTipDocument(location), ToolTipRenderer.GetArrowResources(ConnectionLines.Select((ConnectionLine line) => line.Connection).ToArray()).Concat(GetLabelResources()));
		}

		/// <summary>
		/// The accessible text is the span texts joined without separators, and the tip is placed 5
		/// pixels right of and below the pointer.
		/// </summary>
		void IImageToolTipProvider.GetTip(Point location, out string imageAlternative, out Point tipLocation)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (ToolTipDocument.Span span in GetTipDocument(location).Spans)
			{
				stringBuilder.Append(span.Text);
			}
			tipLocation = new Point(location.X + 5, location.Y + 5);
			imageAlternative = stringBuilder.ToString();
		}

		/// <summary>
		/// A tip exists whenever any line contains the point, which matches the lines
		/// GetTipDocument lists.
		/// </summary>
		bool IToolTipProvider.HasTip(Point location)
		{
			return connectionLines.Any((ConnectionLine line) => line.ContainsPoint(location));
		}
	}
}
