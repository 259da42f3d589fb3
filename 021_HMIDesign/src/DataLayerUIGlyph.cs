/*
 * Draws port boxes on the design surface next to the selected HMI control: its visible inputs in a
 * box on the left, its outputs in a box on the right, and an events icon in the control's top-left
 * corner when it has event handlers. Setting SelectedControl or Hidden runs
 * OnSelectedControlChanged. That method resets all port state, collects the non-hidden ports,
 * sizes the boxes from their names and calls MeasureSelectedControl to lay out cached rectangles
 * in adorner-window coordinates. Paint, the hit tests, GetPortRect and GetHitTest all read those
 * rectangles. Size, scroll and mouse-wheel events from the view trigger re-layout and repaint, and
 * Dispose detaches them. The highlighted, activated, badly activated and selected port states
 * choose the gradient colors used for each row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using TallaRo.Studio;
using HMI.Design.Data;
using HMI.Design.Properties;
using WelreVio.Program;
using TallaRo.Controls;

namespace HMI.Design
{
	/// <summary>
	/// Implements IDisposable because it subscribes to the view's events and creates the plug
	/// bitmap that Dispose releases.
	/// </summary>
	internal class DataLayerUIGlyph : Glyph, IDisposable
	{
		/// <summary>
		/// Raised by OnSelectedPortsChanged with the ports that the new selection maps to.
		/// </summary>
		public event PortsEventHandler SelectedPortsChanged;
		/// <summary>
		/// Raised only through NavigateToConnection.
		/// </summary>
		public event ConnectionEventHandler NavigateToConnectionRequested;

		/// <summary>
		/// These sizes are rescaled once through HighDPIHelper and then feed the box widths and
		/// placement.
		/// </summary>
		private static readonly int portBoxPadding = HighDPIHelper.Rescale(3);
		private static readonly int portBoxMargin = HighDPIHelper.Rescale(7);
		private static readonly int portMinWidth = HighDPIHelper.Rescale(45);
		private static readonly int portMaxWidth = HighDPIHelper.Rescale(150);
		private static readonly int portVerticalPadding = HighDPIHelper.Rescale(5);
		private static readonly int plugImageMargin = HighDPIHelper.Rescale(2);

		private readonly Adorner parent;
		private ScrollableControl view;
		private IServiceProvider serviceProvider;
		private HMIControl selectedControl;
		private List<ControlInput> selectedControlInputs = new List<ControlInput>();
		private List<ControlOutput> selectedControlOutputs = new List<ControlOutput>();
		private int inputsWidth;
		private int outputsWidth;
		private bool selectedTrayComponent;
		private bool hasEvents;
		private bool isHidden;
		private List<IControlPort> selectedPorts = new List<IControlPort>();
		private Rectangle inputsRectangle;
		private Rectangle outputsRectangle;
		private Rectangle eventsIconRectangle;
		private Rectangle glyphBounds;
		/// <summary>
		/// Visual states of single ports. The ActivatedPort and BadlyActivatedPort setters clear
		/// each other, so at most one of the last two is set at a time.
		/// </summary>
		private IControlPort highlightedPort;
		private IControlPort activatedPort;
		private IControlPort badlyActivatedPort;
		/// <summary>
		/// Set from outside the class. While it is non-null and the pointer is outside both boxes,
		/// GetHitTest returns the arrow cursor.
		/// </summary>
		internal IControlPort MouseDownPort;
		internal Point MouseDownPortPoint;
		private readonly Font textFont;
		private readonly Pen bordersPen;
		private readonly Brush textBrush;
		private readonly Image plugImage;
		private readonly Image eventImage;
		/// <summary>
		/// Row height of every port. Hit tests divide a y offset by it to find the row index.
		/// </summary>
		private readonly int portHeight;
		/// <summary>
		/// Horizontal room reserved in a row for the plug image plus its margin.
		/// </summary>
		private readonly int plugImageSpace;
		private readonly Color portBackgroundColor1;
		private readonly Color portBackgroundColor2;
		private readonly Color portSelectedBackgroundColor1;
		private readonly Color portSelectedBackgroundColor2;
		private readonly Color portActivatedBackgroundColor1;
		private readonly Color portActivatedBackgroundColor2;
		private readonly Color portErrorBackgroundColor1;
		private readonly Color portErrorBackgroundColor2;

		public DataLayerUIGlyph(Adorner parent, IServiceProvider serviceProvider, Control viewControl) : base(new DataLayerUIBehavior(serviceProvider, viewControl))
		{
			this.parent = parent;
			this.serviceProvider = serviceProvider;

			// Takes the first ScrollableControl child that is not the ComponentTray as the view.
			// Layout clamps against this view, and the constructor throws when there is none.
			this.view = viewControl.Controls.OfType<ScrollableControl>().FirstOrDefault(c => !(c is ComponentTray));
			if (view == null)
				throw new InvalidOperationException("Unable to access designer view host control.");
			view.SizeChanged += view_SizeChanged;
			view.Scroll += view_Scroll;
			view.MouseWheel += view_MouseWheel;

			textFont = SystemFonts.DialogFont;
			bordersPen = Pens.DarkGray;
			textBrush = Brushes.Black;
			// Row height is the font height plus vertical padding, so names never touch the row
			// borders.
			portHeight = textFont.Height + portVerticalPadding;
			portBackgroundColor1 = Color.FromArgb(210, 245, 255);
			portBackgroundColor2 = Color.LightBlue;
			portSelectedBackgroundColor1 = Color.FromArgb(137, 152, 245);
			portSelectedBackgroundColor2 = Color.FromArgb(125, 140, 224);
			portActivatedBackgroundColor1 = Color.FromArgb(137, 242, 155);
			portActivatedBackgroundColor2 = Color.FromArgb(137, 242, 155);
			portErrorBackgroundColor1 = Color.FromArgb(245, 157, 162);
			portErrorBackgroundColor2 = Color.FromArgb(245, 157, 162);

			// The plug is half the font height tall and 1.4 times as wide. For a font height of 13
			// this gives ceil(6.5) = 7 high and ceil(9.8) = 10 wide, so plugImageSpace = 10 +
			// plugImageMargin.
			int plugHeight = (int)Math.Ceiling(textFont.GetHeight() * 0.5f);
			int plugWidth = (int)Math.Ceiling(plugHeight * 1.4f);
			plugImage = DrawPlugImage(plugWidth, plugHeight);
			plugImageSpace = plugWidth + plugImageMargin;

			eventImage = Resources.eventIcon;
		}

		/// <summary>
		/// Clears all port state and unhooks the view handlers. After this, view is null and layout
		/// falls back to a fixed area. Only the generated plug bitmap is disposed here.
		/// </summary>
		public void Dispose()
		{
			selectedControl = null;
			selectedControlInputs.Clear();
			selectedControlOutputs.Clear();
			selectedPorts.Clear();
			highlightedPort = null;
			activatedPort = null;
			badlyActivatedPort = null;
			MouseDownPort = null;

			if (view != null)
			{
				view.SizeChanged -= view_SizeChanged;
				view.Scroll -= view_Scroll;
				view.MouseWheel -= view_MouseWheel;
				view = null;
			}

			if (plugImage != null)
				plugImage.Dispose();
		}

		public Adorner Adorner => parent;

		public bool Hidden
		{
			get
			{
				return isHidden;
			}
			set
			{
				if (isHidden != value)
				{
					isHidden = value;
					// Rebuilds only when the new state disagrees with what is collected. Hiding
					// while ports are listed clears them, and showing while none are listed
					// collects them; any other change keeps the current lists.
					if (isHidden == (selectedControlInputs.Count > 0 || selectedControlOutputs.Count > 0))
					{
						OnSelectedControlChanged();
						parent.Invalidate();
					}
				}
			}
		}

		public bool HasEvents => hasEvents;

		public HMIControl SelectedControl
		{
			get
			{
				return selectedControl;
			}
			set
			{
				// A control whose Component is not a System.ComponentModel.Component is treated as
				// no selection, so nothing is drawn.
				if (value != null && (!(value.Component is System.ComponentModel.Component)))
					value = null;
				// Assigning the same control again does not rebuild; call OnSelectedControlChanged
				// directly to refresh.
				if (selectedControl != value)
				{
					selectedControl = value;
					OnSelectedControlChanged();
				}
			}
		}

		/// <summary>
		/// Places the boxes just outside the control's left and right edges, centered vertically on
		/// it. For a control at top 100 with height 40 and three inputs of height 18, h = 54 and
		/// the box top is 100 + (40 - 54) / 2 = 93.
		/// </summary>
		private void MeasureSelectedControl_ControlImpl(Control control)
		{
			Rectangle controlRect = parent.BehaviorService.ControlRectInAdornerWindow(control);
			if (selectedControlInputs.Count > 0)
			{
				int h = selectedControlInputs.Count * portHeight;
				inputsRectangle = new Rectangle(controlRect.Left - inputsWidth - portBoxMargin, controlRect.Top + (controlRect.Height - h) / 2, inputsWidth, h);
			}
			else
				inputsRectangle = Rectangle.Empty;

			if (selectedControlOutputs.Count > 0)
			{
				int h = selectedControlOutputs.Count * portHeight;
				outputsRectangle = new Rectangle(controlRect.Right + portBoxMargin, controlRect.Top + (controlRect.Height - h) / 2, outputsWidth, h);
			}
			else
				outputsRectangle = Rectangle.Empty;

			// The events icon is shown only when the control is wider than twice the icon and
			// taller than the icon plus 8 pixels.
			if (hasEvents && controlRect.Width > HighDPIHelper.Rescale(eventImage.Width) * 2 && controlRect.Height > HighDPIHelper.Rescale(eventImage.Height) + 8)
				eventsIconRectangle = new Rectangle(controlRect.Left + 1, controlRect.Top + 1, HighDPIHelper.Rescale(eventImage.Width), HighDPIHelper.Rescale(eventImage.Height));
			else
				eventsIconRectangle = Rectangle.Empty;

			// The clamping area is the view's client origin with the size of its display
			// rectangle, or 2000x2000 when there is no view. It is widened by half a margin on
			// each side so that a box may overhang slightly.
			Rectangle clientCoordinates;
			if (view != null)
				clientCoordinates = new Rectangle(view.ClientRectangle.Location, view.DisplayRectangle.Size);
			else
				clientCoordinates = new Rectangle(0, 0, 2000, 2000);
			clientCoordinates.Inflate(portBoxMargin / 2, 0);

			// When the inputs box starts more than 5 pixels left of the area, it first moves
			// inside the control's left edge, if the control is wide and tall enough to hold it.
			// Otherwise it moves to the right of the control, and the outputs box shifts to 2
			// pixels past it.
			if (!inputsRectangle.IsEmpty)
			{
				if (inputsRectangle.Left < clientCoordinates.Left - 5)
				{
					int x = Math.Max(controlRect.Left, clientCoordinates.Left);
					if (controlRect.Right - x > inputsRectangle.Width + 2 * portBoxMargin + 15 && controlRect.Height > inputsRectangle.Height + 2 * portBoxMargin)
						inputsRectangle.X = x + portBoxMargin;
					else
					{
						inputsRectangle.X = controlRect.Right + portBoxMargin;
						if (inputsRectangle.X < clientCoordinates.Left)
							inputsRectangle.X = clientCoordinates.Left;
						if (!outputsRectangle.IsEmpty)
							outputsRectangle.X = inputsRectangle.Right + 2;
					}
				}

				// Vertical clamp. The top edge wins, so a box taller than the area stays aligned
				// to the top.
				if (inputsRectangle.Y < clientCoordinates.Top)
					inputsRectangle.Y = clientCoordinates.Top;
				else if (inputsRectangle.Bottom >= clientCoordinates.Bottom)
					inputsRectangle.Y = clientCoordinates.Bottom - inputsRectangle.Height - 1;
			}
			// When the outputs box overflows right, it moves inside the control's right edge
			// without overlapping the inputs box, if there is room. Failing that, it moves to the
			// control's left side, but only when there are no inputs, or the inputs still sit at
			// or left of the control's left edge with more than an outputs-box width of space to
			// their left; the inputs then move left of it. Otherwise its horizontal position is
			// kept.
			if (!outputsRectangle.IsEmpty)
			{
				if (outputsRectangle.Right > clientCoordinates.Right + 5)
				{
					int xMin = Math.Max(clientCoordinates.Left, controlRect.Left);
					int xMax = Math.Min(clientCoordinates.Right, controlRect.Right);
					if (!inputsRectangle.IsEmpty)
						xMin = Math.Max(xMin, inputsRectangle.Right + portBoxMargin);

					if (xMax - xMin > outputsRectangle.Width + 2 * portBoxMargin + 15 && controlRect.Height > outputsRectangle.Height + 2 * portBoxMargin)
						outputsRectangle.X = xMax - portBoxMargin - outputsRectangle.Width;
					else if (inputsRectangle.IsEmpty || (inputsRectangle.Left <= controlRect.Left && inputsRectangle.Left > clientCoordinates.Left + outputsRectangle.Width))
					{
						outputsRectangle.X = controlRect.Left - portBoxMargin - outputsRectangle.Width;
						if (outputsRectangle.Right > clientCoordinates.Right)
							outputsRectangle.X = clientCoordinates.Right - outputsRectangle.Width;
						if (!inputsRectangle.IsEmpty)
							inputsRectangle.X = outputsRectangle.Left - inputsRectangle.Width - 2;
					}
				}

				if (outputsRectangle.Y < clientCoordinates.Top)
					outputsRectangle.Y = clientCoordinates.Top;
				else if (outputsRectangle.Bottom >= clientCoordinates.Bottom)
					outputsRectangle.Y = clientCoordinates.Bottom - outputsRectangle.Height - 1;
			}
		}

		/// <summary>
		/// Tray components have no rectangle on the surface, so one combined box is built. Its
		/// width is inputsWidth + outputsWidth, plus 4 when both lists are present (for example 60
		/// + 80 + 4 = 144), and its height fits the longer list.
		/// </summary>
		private void MeasureSelectedControl_TrayComponentImpl(IComponent component)
		{
			Rectangle componentRect = new Rectangle(0, 0, inputsWidth + outputsWidth, Math.Max(selectedControlInputs.Count, selectedControlOutputs.Count) * portHeight);
			if (selectedControlInputs.Count > 0 && selectedControlOutputs.Count > 0)
				componentRect.Width += 4;
			if (view != null)
			{
				// AutoScrollPosition is negative when scrolled, so negating it gives the visible
				// area's offset in scrolled coordinates.
				Rectangle clientRect = new Rectangle(new Point(-view.AutoScrollPosition.X, -view.AutoScrollPosition.Y), view.ClientSize);

				ComponentTray tray = (ComponentTray)serviceProvider.GetService(typeof(ComponentTray));
				if (tray != null)
				{
					Point traySubPos = parent.BehaviorService.ControlToAdornerWindow(tray);
					Point point = tray.GetLocation(selectedControl.Component);
					// Centers the box on a point 20 pixels right of the component's location in
					// the tray. It then sits 2 pixels above whichever is higher: the tray's top or
					// the bottom of the client area.
					componentRect.X = traySubPos.X + point.X + tray.AutoScrollPosition.X + 20 - componentRect.Width / 2;
					componentRect.Y = Math.Min(traySubPos.Y - 2, clientRect.Bottom) - componentRect.Height - 2;
				}
				else
					componentRect.Y = clientRect.Bottom - componentRect.Height - 1;

				// Keeps the box at least 1 pixel inside the visible area horizontally, with the
				// left edge winning if it is too wide.
				if (componentRect.Right >= clientRect.Right)
					componentRect.X = clientRect.Right - componentRect.Width - 1;
				if (componentRect.Left <= clientRect.Left)
					componentRect.X = clientRect.Left + 1;
			}
			// Both rows are bottom-aligned, so the shorter list sits flush with the bottom of the
			// combined box.
			if (selectedControlInputs.Count > 0)
			{
				int h = selectedControlInputs.Count * portHeight;
				inputsRectangle = new Rectangle(componentRect.Left, componentRect.Bottom - h, inputsWidth, h);
			}
			else
				inputsRectangle = Rectangle.Empty;

			if (selectedControlOutputs.Count > 0)
			{
				int h = selectedControlOutputs.Count * portHeight;
				outputsRectangle = new Rectangle(componentRect.Right - outputsWidth, componentRect.Bottom - h, outputsWidth, h);
			}
			else
				outputsRectangle = Rectangle.Empty;

			eventsIconRectangle = Rectangle.Empty;
		}

		/// <summary>
		/// Chooses the layout by whether the component is a Control, and records
		/// selectedTrayComponent for the scroll handlers. It then sets Bounds to the union of the
		/// non-empty rectangles, for example inputs (10,93,60,54) and outputs (200,93,80,54) give
		/// (10,93,270,54).
		/// </summary>
		public void MeasureSelectedControl()
		{
			if (selectedControl == null)
				return;
			if (selectedControl.Component is Control)
			{
				selectedTrayComponent = false;
				MeasureSelectedControl_ControlImpl((Control)selectedControl.Component);
			}
			else
			{
				selectedTrayComponent = true;
				MeasureSelectedControl_TrayComponentImpl(selectedControl.Component);
			}

			if (selectedControlInputs.Count > 0)
				glyphBounds = inputsRectangle;
			else
				glyphBounds = Rectangle.Empty;

			if (selectedControlOutputs.Count > 0)
				glyphBounds = (glyphBounds.IsEmpty) ? outputsRectangle : Rectangle.Union(glyphBounds, outputsRectangle);

			if (hasEvents && !eventsIconRectangle.IsEmpty)
				glyphBounds = (glyphBounds.IsEmpty) ? eventsIconRectangle : Rectangle.Union(glyphBounds, eventsIconRectangle);
		}

		/// <summary>
		/// Re-lays out on resize only when there are ports to show.
		/// </summary>
		private void view_SizeChanged(object sender, EventArgs e)
		{
			if (selectedControl != null && (selectedControlInputs.Count > 0 || selectedControlOutputs.Count > 0))
			{
				MeasureSelectedControl();
				parent.Invalidate();
			}
		}

		/// <summary>
		/// Scrolling re-measures only the tray layout. For controls, the boxes are repainted with
		/// their current rectangles.
		/// </summary>
		private void view_Scroll(object sender, ScrollEventArgs e)
		{
			if (!inputsRectangle.IsEmpty || !outputsRectangle.IsEmpty || !eventsIconRectangle.IsEmpty)
			{
				if (selectedTrayComponent)
					MeasureSelectedControl();
				parent.Invalidate();
			}
		}

		/// <summary>
		/// The wheel triggers a tray re-layout only when the view has a visible scrollbar and
		/// something is shown.
		/// </summary>
		private void view_MouseWheel(object sender, MouseEventArgs e)
		{
			if (selectedTrayComponent && (view.HorizontalScroll.Visible || view.VerticalScroll.Visible))
			{
				if (!inputsRectangle.IsEmpty || !outputsRectangle.IsEmpty || !eventsIconRectangle.IsEmpty)
				{
					MeasureSelectedControl();
					parent.Invalidate();
				}
			}
		}

		/// <summary>
		/// Measures with the adorner window's graphics, disposing them after each call, and rounds
		/// the width up.
		/// </summary>
		private int measurePortName(string portName)
		{
			using (Graphics g = parent.BehaviorService.AdornerWindowGraphics)
				return (int)Math.Ceiling(g.MeasureString(portName, textFont).Width);
		}

		/// <summary>
		/// Resets every state and rectangle before rebuilding. DeselectAllPorts raises
		/// SelectedPortsChanged with an empty array if ports were selected. Returns early, leaving
		/// everything empty, when there is no control or the glyph is hidden.
		/// </summary>
		public void OnSelectedControlChanged()
		{
			highlightedPort = null;
			activatedPort = null;
			badlyActivatedPort = null;
			MouseDownPort = null;
			DeselectAllPorts();
			selectedControlInputs.Clear();
			selectedControlOutputs.Clear();
			inputsWidth = 0;
			outputsWidth = 0;
			selectedTrayComponent = false;
			hasEvents = false;
			inputsRectangle = Rectangle.Empty;
			outputsRectangle = Rectangle.Empty;
			eventsIconRectangle = Rectangle.Empty;
			glyphBounds = Rectangle.Empty;
			if (selectedControl == null || isHidden)
				return;

			foreach (ControlInput input in selectedControl.Inputs)
				if (!input.IsHidden)
				{
					selectedControlInputs.Add(input);
					int width = measurePortName(input.Name);
					if (width > inputsWidth)
						inputsWidth = width;
				}
			// Width = longest name + padding on both sides + plug space, clamped between
			// portMinWidth and portMaxWidth. With padding 3 and plugImageSpace 12, a 30-pixel name
			// gives 48. Longer names are capped and trimmed with an ellipsis when painted. The
			// width stays 0 when no input is visible.
			if (inputsWidth > 0)
				inputsWidth = Math.Min(portMaxWidth, Math.Max(portMinWidth, inputsWidth + portBoxPadding * 2 + plugImageSpace));

			foreach (ControlOutput output in selectedControl.Outputs)
				if (!output.IsHidden)
				{
					selectedControlOutputs.Add(output);
					int width = measurePortName(output.Name);
					if (width > outputsWidth)
						outputsWidth = width;
				}
			if (outputsWidth > 0)
				outputsWidth = Math.Min(portMaxWidth, Math.Max(portMinWidth, outputsWidth + portBoxPadding * 2 + plugImageSpace));

			// hasEvents must be set before measuring, because the layout reads it for the events
			// icon.
			hasEvents = selectedControl.HasEventHandlers;
			MeasureSelectedControl();
		}

		/// <summary>
		/// Row index is (y - top) / portHeight. With top 93 and portHeight 18, y = 130 gives 37 /
		/// 18 = 2, the third visible input.
		/// </summary>
		public ControlInput InputsHitTest(Point location)
		{
			if (selectedControl == null || selectedControlInputs.Count == 0)
				return null;
			if (!inputsRectangle.Contains(location))
				return null;
			int portIndex = (location.Y - inputsRectangle.Top) / portHeight;
			if (portIndex < 0 || portIndex >= selectedControlInputs.Count)
				return null;

			return selectedControlInputs[portIndex];
		}

		/// <summary>
		/// Returns one row's rectangle, or Empty when the port is not among the visible inputs or
		/// outputs.
		/// </summary>
		public Rectangle GetPortRect(IControlPort port)
		{
			if (selectedControl == null || (selectedControlInputs.Count == 0 && selectedControlOutputs.Count == 0))
				return Rectangle.Empty;

			ControlInput portIn = port as ControlInput;
			if (portIn != null)
			{
				int portIndex = selectedControlInputs.IndexOf(portIn);
				if (portIndex == -1)
					return Rectangle.Empty;
				return new Rectangle(inputsRectangle.X, inputsRectangle.Y + (portIndex * portHeight), inputsRectangle.Width, portHeight);
			}
			ControlOutput portOut = port as ControlOutput;
			if (portOut != null)
			{
				int portIndex = selectedControlOutputs.IndexOf(portOut);
				if (portIndex == -1)
					return Rectangle.Empty;
				return new Rectangle(outputsRectangle.X, outputsRectangle.Y + (portIndex * portHeight), outputsRectangle.Width, portHeight);
			}
			return Rectangle.Empty;
		}

		/// <summary>
		/// Same row arithmetic as InputsHitTest, on the outputs box.
		/// </summary>
		public ControlOutput OutputsHitTest(Point location)
		{
			if (selectedControl == null || selectedControlOutputs.Count == 0)
				return null;
			if (!outputsRectangle.Contains(location))
				return null;
			int portIndex = (location.Y - outputsRectangle.Top) / portHeight;
			if (portIndex < 0 || portIndex >= selectedControlOutputs.Count)
				return null;

			return selectedControlOutputs[portIndex];
		}

		public bool EventsIconHitTest(Point location)
		{
			return hasEvents && eventsIconRectangle.Contains(location);
		}

		/// <summary>
		/// Each of these setters repaints only when the value changes and some ports are shown.
		/// </summary>
		public IControlPort HighlightedPort
		{
			get
			{
				return highlightedPort;
			}
			set
			{
				if (value != highlightedPort)
				{
					highlightedPort = value;
					if (selectedControlOutputs.Count > 0 || selectedControlInputs.Count > 0)
						parent.Invalidate();
				}
			}
		}

		public IControlPort ActivatedPort
		{
			get
			{
				return activatedPort;
			}
			// Setting a non-null port clears BadlyActivatedPort, so a row shows only one of the
			// two states.
			set
			{
				if (value != activatedPort)
				{
					activatedPort = value;
					if (activatedPort != null)
						badlyActivatedPort = null;
					if (selectedControlInputs.Count > 0 || selectedControlOutputs.Count > 0)
						parent.Invalidate();
				}
			}
		}

		public IControlPort BadlyActivatedPort
		{
			get
			{
				return badlyActivatedPort;
			}
			// Mirror of ActivatedPort: a non-null value clears the activated port.
			set
			{
				if (value != badlyActivatedPort)
				{
					badlyActivatedPort = value;
					if (badlyActivatedPort != null)
						activatedPort = null;
					if (selectedControlInputs.Count > 0 || selectedControlOutputs.Count > 0)
						parent.Invalidate();
				}
			}
		}

		internal void NavigateToConnection(Connection connection)
		{
			if (NavigateToConnectionRequested != null)
				NavigateToConnectionRequested(this, new ConnectionEventArgs(connection));
		}

		/// <summary>
		/// An output maps to the ports in its Ports list, and null maps to an empty array. Any
		/// other port is cast to Port, so it must be one. Nothing is built when there are no
		/// subscribers.
		/// </summary>
		protected void OnSelectedPortsChanged(IControlPort port)
		{
			if (SelectedPortsChanged == null)
				return;
			Port[] connectedPorts;
			if (port != null)
			{
				ControlOutput output = port as ControlOutput;
				if (output != null)
				{
					connectedPorts = new Port[output.Ports.Count];
					for (int i = 0; i < connectedPorts.Length; i++)
						connectedPorts[i] = output.Ports[i];
				}
				else
					connectedPorts = new Port[] { (Port)port };
			}
			else
				connectedPorts = new Port[0];
			SelectedPortsChanged(this, new PortsEventArgs(connectedPorts));
		}

		/// <summary>
		/// Makes the port the single selection. It returns early if the port is already the sole
		/// selection, and raises the event before the list changes.
		/// </summary>
		internal void SelectControlPort(IControlPort port)
		{
			if (selectedControl == null)
				return;
			if (selectedPorts.Count == 1 && selectedPorts[0] == port)
				return;
			OnSelectedPortsChanged(port);
			selectedPorts.Clear();
			selectedPorts.Add(port);
			if (selectedControlInputs.Count > 0 || selectedControlOutputs.Count > 0)
				parent.Invalidate();
		}

		/// <summary>
		/// Replaces the selection with those given ports that are visible on this control, skipping
		/// duplicates. Returns true when anything was selected before or after, and does not raise
		/// SelectedPortsChanged. For example, an empty selection given only ports of another
		/// control returns false.
		/// </summary>
		public bool SelectPorts(IEnumerable<IControlPort> ports)
		{
			bool selectionChanged = selectedPorts.Count > 0;
			selectedPorts.Clear();
			foreach (IControlPort port in ports)
			{
				if (port is ControlInput)
				{
					ControlInput input = (ControlInput)port;
					if (selectedControlInputs.Contains(input) && !selectedPorts.Contains(input))
					{
						selectedPorts.Add(input);
						selectionChanged = true;
					}
				}
				else if (port is ControlOutput)
				{
					ControlOutput output = (ControlOutput)port;
					if (selectedControlOutputs.Contains(output) && !selectedPorts.Contains(output))
					{
						selectedPorts.Add(output);
						selectionChanged = true;
					}
				}
			}
			if (selectionChanged)
				parent.Invalidate();
			return selectionChanged;
		}

		/// <summary>
		/// Clears the selection and raises SelectedPortsChanged with an empty array. Returns false
		/// when nothing was selected.
		/// </summary>
		public bool DeselectAllPorts()
		{
			if (selectedPorts.Count == 0)
				return false;
			selectedPorts.Clear();
			OnSelectedPortsChanged(null);
			if (selectedControlInputs.Count > 0 || selectedControlOutputs.Count > 0)
				parent.Invalidate();
			return true;
		}

		/// <summary>
		/// Same as DeselectAllPorts but raises no event.
		/// </summary>
		public void ClearPortSelection()
		{
			if (selectedPorts.Count > 0)
			{
				selectedPorts.Clear();
				if (selectedControlInputs.Count > 0 || selectedControlOutputs.Count > 0)
					parent.Invalidate();
			}
		}

		public override Rectangle Bounds => glyphBounds;

		/// <summary>
		/// Order matters: an activated or badly activated port forces the arrow even over the
		/// boxes. Returning null lets the point pass to other glyphs.
		/// </summary>
		public override Cursor GetHitTest(Point p)
		{
			if (activatedPort != null || badlyActivatedPort != null)
				return System.Windows.Forms.Cursors.Arrow;

			if (selectedControlInputs.Count > 0 && inputsRectangle.Contains(p))
				return TallaRo.Studio.Cursors.Hand;

			if (selectedControlOutputs.Count > 0 && outputsRectangle.Contains(p))
				return TallaRo.Studio.Cursors.Hand;

			if (MouseDownPort != null)
				return System.Windows.Forms.Cursors.Arrow;

			if (hasEvents && eventsIconRectangle.Contains(p))
				return System.Windows.Forms.Cursors.Arrow;

			return null;
		}

		/// <summary>
		/// Draws a white frame 1 pixel outside the box, then one gradient row per port, then the
		/// border on top. Row color precedence is highlighted, then activated, then badly
		/// activated, then selected, then normal.
		/// </summary>
		private void paintPortsBox<T>(Graphics g, Rectangle rect, StringAlignment alignment, IList<T> ports) where T : IControlPort
		{
			Rectangle outerRect = rect;
			outerRect.Inflate(1, 1);
			g.DrawRectangle(Pens.White, outerRect);

			StringFormat stringFormat = new StringFormat
			{
				Alignment = alignment,
				LineAlignment = StringAlignment.Center,
				FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit,
				Trimming = StringTrimming.EllipsisCharacter,
			};
			Rectangle portNameRect = new Rectangle(rect.Location, new Size(rect.Width, portHeight));
			for (int portIndex = 0; portIndex < ports.Count; portIndex++)
			{
				IControlPort port = ports[portIndex];

				Color color1, color2;
				if (port == highlightedPort)
				{
					color1 = portSelectedBackgroundColor1;
					color2 = portSelectedBackgroundColor2;
				}
				else if (port == activatedPort)
				{
					color1 = portActivatedBackgroundColor1;
					color2 = portActivatedBackgroundColor2;
				}
				else if (port == badlyActivatedPort)
				{
					color1 = portErrorBackgroundColor1;
					color2 = portErrorBackgroundColor2;
				}
				else if (selectedPorts.Contains(port))
				{
					color1 = portSelectedBackgroundColor1;
					color2 = portSelectedBackgroundColor2;
				}
				else
				{
					color1 = portBackgroundColor1;
					color2 = portBackgroundColor2;
				}
				// Swaps the gradient ends for the inputs box so it mirrors the outputs box.
				if (alignment == StringAlignment.Near)
				{
					Color tmp = color2;
					color2 = color1;
					color1 = tmp;
				}

				using (Brush contentBackgroundBrush = new LinearGradientBrush(portNameRect, color1, color2, LinearGradientMode.Horizontal))
					g.FillRectangle(contentBackgroundBrush, portNameRect);

				// Separator lines go between rows only, never above the first row.
				if (portIndex > 0)
					g.DrawLine(bordersPen, portNameRect.Left, portNameRect.Top, portNameRect.Right, portNameRect.Top);

				Rectangle textRect = portNameRect;
				// A connected port shows the plug on the right edge of the inputs box or the left
				// edge of the outputs box, and the text area shrinks by plugImageSpace.
				if (port.IsConnected)
				{
					g.DrawImage(plugImage, (alignment == StringAlignment.Far) ? (portNameRect.Left + plugImageMargin) : (portNameRect.Right - plugImageSpace), portNameRect.Top + (portNameRect.Height - plugImage.Height) / 2);
					textRect.Width -= plugImageSpace;
					if (alignment == StringAlignment.Far)
						textRect.X += plugImageSpace;
				}
				textRect.Inflate(-portBoxPadding, 0);
				g.DrawString(ports[portIndex].Name, textFont, textBrush, textRect, stringFormat);
				portNameRect.Y += portHeight;
			}

			g.DrawRectangle(bordersPen, rect);
			stringFormat.Dispose();
		}

		/// <summary>
		/// Paints only the boxes that intersect the clip rectangle.
		/// </summary>
		public override void Paint(PaintEventArgs pe)
		{
			if (selectedControl == null)
				return;

			if (selectedControlInputs.Count > 0)
			{
				if (pe.ClipRectangle.IntersectsWith(inputsRectangle))
					paintPortsBox(pe.Graphics, inputsRectangle, StringAlignment.Near, selectedControlInputs);
			}

			if (selectedControlOutputs.Count > 0)
			{
				if (pe.ClipRectangle.IntersectsWith(outputsRectangle))
					paintPortsBox(pe.Graphics, outputsRectangle, StringAlignment.Far, selectedControlOutputs);
			}

			if (hasEvents && !eventsIconRectangle.IsEmpty)
				pe.Graphics.DrawImage(eventImage, eventsIconRectangle);
		}

		/// <summary>
		/// Draws the polygon in a unit square scaled to the bitmap, so any size works. The outline
		/// has two prongs on the left (x 0 to 0.3), a body, and a taper to the right edge, filled
		/// with black at alpha 140.
		/// </summary>
		private static Image DrawPlugImage(int width, int height)
		{
			Bitmap result = new Bitmap(width, height);
			using (var gPlug = Graphics.FromImage(result))
			{
				gPlug.Clear(Color.Transparent);
				gPlug.ScaleTransform(width, height);
				gPlug.PixelOffsetMode = PixelOffsetMode.Half;

				PointF[] pointsPlug =
				{
					new PointF(0.3f, 0), new PointF(0.65f, 0), new PointF(1, 0.45f), new PointF(1, 0.55f),
					new PointF(0.65f, 1), new PointF(0.3f, 1), new PointF(0.3f, 0.8f), new PointF(0, 0.8f),
					new PointF(0, 0.65f), new PointF(0.3f, 0.65f), new PointF(0.3f, 0.35f), new PointF(0, 0.35f),
					new PointF(0, 0.2f), new PointF(0.3f, 0.2f),
				};
				using (var br = new SolidBrush(Color.FromArgb(140, Color.Black)))
					gPlug.FillPolygon(br, pointsPlug);
			}

			return result;
		}
	}

	/// <summary>
	/// Carries the array exactly as passed in; Ports returns that same array.
	/// </summary>
	public class PortsEventArgs : EventArgs
	{
		private Port[] ports;

		internal PortsEventArgs(Port[] ports)
		{
			this.ports = ports;
		}

		public Port[] Ports => ports;
	}
}
