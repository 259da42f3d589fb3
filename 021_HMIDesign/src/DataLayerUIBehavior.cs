/*
 * Lets the user inspect and edit the data connections of the selected HMI control through the
 * ports drawn by data-layer glyphs in the designer. Mouse handlers hit-test a glyph's inputs and
 * outputs. Hovering starts a timer that later shows a port tooltip. A right press records the
 * port, and the right release builds a context menu for it. A left press followed by movement
 * beyond the system drag size starts a link drag-drop that carries the port. Drag handlers check
 * an incoming program Port against the control port under the cursor, mark the glyph's
 * ActivatedPort or BadlyActivatedPort, and show any refusal as a tooltip. A drop then creates the
 * connection. The hovered glyph and port, the toolTipActive flag and the timer are shared by the
 * hover, drag and hide paths.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Windows.Forms.Design.Behavior;
using System.Linq;

using WelreVio;
using WelreVio.Program;
using HMI.Design.Data;
using HMI.Design.Properties;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using ZENLEVIO.Common;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace HMI.Design
{
	/// <summary>
	/// Behavior for editing control's data connections from design time controls.
	/// </summary>
	class DataLayerUIBehavior : Behavior, IDisposable {
		
		/// <summary>
		/// Delay in milliseconds before a port tooltip is displayed.
		/// </summary>
		private const  int portToolTipDelay = 1200;	
		
		/// <summary>
		/// The menu, the tooltips and drag-drop are all shown over this control, and mouse
		/// positions are converted to its client coordinates.
		/// </summary>
		private Control designerViewControl;		
		private IMenuCommandService menuCommandService;
		/// <summary>
		/// Supplies the ProgramModel, which is used both to validate drags and to create
		/// connections for control inputs.
		/// </summary>
		private HMIControlsService controlsService;
		
		/// <summary>
		/// Ports hit by the last right press. Every press clears them, and so does every release
		/// that does not open the menu, so the menu always describes the port that was just
		/// pressed.
		/// </summary>
		private ControlInput lastRightMouseDownInput;
		private ControlOutput lastRightMouseDownOutput;

		
		#region Service members
		
		/// <summary>
		/// Rebuilt on every popup; the previous instance is disposed first.
		/// </summary>
		private ContextMenuStrip menu;
		
		/// <summary>
		/// The glyph and port the current or pending tooltip refers to. setToolTip compares against
		/// this port so it can ignore repeated moves over the same port.
		/// </summary>
		private DataLayerUIGlyph toolTipHoveredGlyph;
		private IControlPort toolTipHoveredPort;
		
		private AutoTabToolTip toolTip;
		private Timer toolTipTimer;		
		/// <summary>
		/// Set while a tooltip is scheduled or visible, so HideToolTip does work only when
		/// something needs cancelling.
		/// </summary>
		private bool toolTipActive;		
		/// <summary>
		/// Added to the computed tooltip point. For example, a mouse X of 200 and a port bottom of
		/// 120 give the point (145, 130).
		/// </summary>
		private readonly Size portToolTipPositionOffset = new Size(-55, 10);
		
		#endregion
		
		#region Core
		
		/// <summary>
		/// Initialize a new instance of DataLayerUIBehavior.
		/// </summary>
		/// <param name="serviceProvider">
		/// A System.IServiceProvider object which can be used to obtain services from 
		/// the designer hosting environment. 
		/// </param>
		/// <param name="viewControl">
		/// The System.Windows.Forms.Control that what appears in the designer surface.
		/// </param>
		public DataLayerUIBehavior(IServiceProvider serviceProvider, Control viewControl) {
			
			// A service the host does not provide comes back as null. popupContextMenu tolerates a
			// null menuCommandService.
			menuCommandService = (IMenuCommandService)serviceProvider.GetService(typeof(IMenuCommandService));
			controlsService = (HMIControlsService)serviceProvider.GetService(typeof(HMIControlsService));
			designerViewControl = viewControl;
		}
		
		/// <summary>
		/// Dispose all used resources.
		/// </summary>
		/// <remarks>Doesn't dispose reference fields like menuCommandService or designerViewControl.</remarks>
		public void Dispose() {
			
			toolTipHoveredGlyph = null;
			toolTipHoveredPort = null;
			
			// The timer, tooltip and menu are disposed and nulled. Because their users check for
			// null, a later call would create fresh ones.
			designerViewControl = null;
			
			if (toolTipTimer != null) {
				toolTipTimer.Dispose();
				toolTipTimer = null;
			}	
			if (toolTip != null) {
				toolTip.Dispose();
				toolTip = null;
			}
			if (menu != null) {
				menu.Dispose();
				menu = null;
			}
		}
		
		#endregion
		
		#region ToolTips
		
		/// <summary>
		/// Builds the menu for the port recorded at the right press. Returns false when no port was
		/// recorded, so OnMouseUp falls through to base. Otherwise it returns true, because the
		/// rename item always makes the menu non-empty.
		/// </summary>
		private bool popupContextMenu(DataLayerUIGlyph glyph) {
			// If there is menu - delete it
			if (menu != null) {
				menu.Dispose();
			}
			
			menu = new ContextMenuStrip();
			
			// An input has a single source connection, so it gets one remover and one navigator,
			// each followed by a separator.
			if (lastRightMouseDownInput != null) {
				menu.Items.Add(new MenuSetPortName(lastRightMouseDownInput));
				if (lastRightMouseDownInput.IsConnected) {
					menu.Items.Add(new ToolStripSeparator());
					
					MenuConnectionRemover remover = new MenuConnectionRemover(lastRightMouseDownInput.Connection);
					remover.Text = Translator.Tr("Remove connection from: ") + lastRightMouseDownInput.Connection.SourcePort.FullLocationDescription;
					menu.Items.Add(remover);
					
					menu.Items.Add(new ToolStripSeparator());
					
					MenuConnectionNavigator navigator = new MenuConnectionNavigator(lastRightMouseDownInput.Connection, lastRightMouseDownInput.Connection.SourcePort, glyph);
					menu.Items.Add(navigator);
				}
			}
			else if (lastRightMouseDownOutput != null) {
				// An output can feed several inputs. All removers are listed first, then all
				// navigators, in connection order. For example, two connections give: rename,
				// separator, two removers, separator, two navigators.
				menu.Items.Add(new MenuSetPortName(lastRightMouseDownOutput));
				if (lastRightMouseDownOutput.IsConnected) {
					menu.Items.Add(new ToolStripSeparator());
					
					foreach (Connection connection in lastRightMouseDownOutput.Connections) {
						MenuConnectionRemover remover = new MenuConnectionRemover(connection);
						remover.Text = Translator.Tr("Remove connection to: ") + connection.DestinationPort.FullLocationDescription;
						menu.Items.Add(remover);
					}
					
					menu.Items.Add(new ToolStripSeparator());
					
					foreach (Connection connection in lastRightMouseDownOutput.Connections) {
						MenuConnectionNavigator navigator = new MenuConnectionNavigator(connection, connection.DestinationPort, glyph);
						menu.Items.Add(navigator);
					}
				}
			}
			else {
				return false;
			}
			
			// The ports-visibility toggle is added only when the command service is available,
			// after a separator that splits it from the port items.
			if (menuCommandService != null) {
				if (menu.Items.Count > 0) {
					menu.Items.Add(new ToolStripSeparator());
				}
				
				menu.Items.Add(
					new GlobalCommandMenuItem(
						Translator.Tr("Hide Data Ports"),
						HMI.Design.CustomHMIMenuCommands.TogglePortsLayerVisibility,
						menuCommandService,
						null
					)
				);
			}			
						
			if (menu.Items.Count > 0) {
				// Opened at the current cursor position, converted to the view's client
				// coordinates.
				menu.Show(designerViewControl, designerViewControl.PointToClient(Control.MousePosition));
			}
			
			return true;
		}
		
		/// <summary>
		/// Returns null when no port is hovered. Otherwise it joins label, tab and value lines,
		/// separating the tip text and the connection lines with blank lines.
		/// </summary>
		private string getPortToolTipText() {
			if (toolTipHoveredGlyph == null || toolTipHoveredPort == null) {
				return null;
			}
			
			StringBuilder sb = new StringBuilder();
			
			ControlInput input = toolTipHoveredPort as ControlInput;
			ControlOutput output = toolTipHoveredPort as ControlOutput;
			
			#region ToolTip construction
			// The label reflects the port's kind; a port that is neither input nor output gets a
			// generic label.
			if (input != null) {
				sb.Append(Translator.Tr("Input name"));
			}
			else if (output != null) {
				sb.Append(Translator.Tr("Output name"));
			}
			else {
				sb.Append(Translator.Tr("Port name"));
			}
			sb.Append(":\t");
			sb.Append(toolTipHoveredPort.Name);
			
			// The program name line appears only when a user name has been assigned.
			if (!String.IsNullOrEmpty(toolTipHoveredPort.UserName)) {
				sb.AppendLine();
				sb.Append(Translator.Tr("Name in program"))
					.Append(":\t")
					.Append(toolTipHoveredPort.UserName);
			}
			
			sb.AppendLine();
			sb.Append(Translator.Tr("Data type"));
			sb.Append(":\t");
			sb.Append(toolTipHoveredPort.DataType.GetTypeName());
			
			string tip = toolTipHoveredPort.Tip;
			if (!String.IsNullOrEmpty(tip)) {
				sb.AppendLine();
				sb.AppendLine();
				sb.Append(tip);
			}
			
			// An input shows its single source. An output lists each destination, except
			// destinations whose ParentMacro is temporary; ports with no parent macro are listed.
			if (input != null && input.IsConnected) {
				sb.AppendLine();
				sb.AppendLine();
				sb.Append(Translator.Tr("Connected with"));
				sb.Append(":\t");
				sb.Append(input.Connection.SourcePort.FullLocationDescription);
			}
			else if (output != null && output.IsConnected) {
				// Only one line break here: each listed connection adds another, so the first
				// entry is preceded by a blank line, matching the input case.
				sb.AppendLine();			
				foreach (Connection connection in output.Connections) 
				{
					if (connection.DestinationPort.ParentMacro == null || !connection.DestinationPort.ParentMacro.IsTemporary) {
						sb.AppendLine();
						sb.Append(Translator.Tr("Connected with"));
						sb.Append(":\t");
						sb.Append(connection.DestinationPort.FullLocationDescription);
					}
				}
			}
			#endregion
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Schedules a tooltip for a newly hovered port. Hovering the same port again returns
		/// early, so continued movement does not restart the delay. Null arguments hide the tooltip
		/// instead.
		/// </summary>
		private void setToolTip(DataLayerUIGlyph glyph, IControlPort port) {
			if (toolTipHoveredPort == port) {
				return;
			}
			
			if (glyph == null || port == null) {
				HideToolTip();
				return;
			}
			
			toolTipHoveredGlyph = glyph;
			toolTipHoveredPort = port;
			
			if (toolTipTimer != null) {
				toolTipTimer.Stop();
			}
			
			if (toolTip != null) {
				toolTip.Hide();
			}
			
			// The timer is created once, with the delay and the tick handler, and then reused by
			// every later hover.
			if (toolTipTimer == null) {
				toolTipTimer = new Timer();
				toolTipTimer.Interval = portToolTipDelay;
				toolTipTimer.Tick += new EventHandler(toolTipTimer_Tick);
			}
			
			// Set before anything is visible, so a hide during the delay still stops the pending
			// timer.
			toolTipActive = true;
			toolTipTimer.Start();
		}	
		
		/// <summary>
		/// Stops any pending hover timer first. Otherwise a scheduled port tip could replace a
		/// message shown here, such as a drag error.
		/// </summary>
		private void showToolTip(Point location, string title, string text) {
			
			if (toolTipTimer != null) {
				toolTipTimer.Stop();
			}
			
			if (toolTip == null) {
				toolTip = new AutoTabToolTip();
			}
			else {
				toolTip.Hide();
			}

			toolTipActive = true;
            toolTip.Show(title, text, designerViewControl, location);
		}
		
		/// <summary>
		/// Clearing the hovered port lets the next setToolTip for the same port schedule a new tip
		/// instead of returning early.
		/// </summary>
		public void HideToolTip() {
			if (toolTipActive) {
				toolTipActive = false;
				toolTipHoveredGlyph = null;
				toolTipHoveredPort = null;
				
				if (toolTipTimer != null && toolTipTimer.Enabled) {
					toolTipTimer.Stop();
				}
				
				if (toolTip != null) {
					toolTip.Hide();
				}
			}
		}
		
		#region Events
		
		/// <summary>
		/// Stopping first makes the timer fire once per schedule. The state is re-checked because a
		/// hide may have cleared it before the tick.
		/// </summary>
		private void toolTipTimer_Tick(Object sender, EventArgs e) {
		
			toolTipTimer.Stop();
			
			if (toolTipHoveredGlyph == null || toolTipHoveredPort == null) {
				return;
			}

			string text = getPortToolTipText();
			
			if (text == null) {
				return;
			}
			
			// X follows the cursor. Y is snapped to the port's bottom edge when the glyph returns
			// a non-empty rectangle, and then the fixed offset is applied.
			Point tipLocation = designerViewControl.PointToClient(Control.MousePosition);
			Rectangle portRect = toolTipHoveredGlyph.GetPortRect(toolTipHoveredPort);
			
			if (!portRect.IsEmpty) {
				tipLocation.Y = portRect.Bottom;
			}

			tipLocation += portToolTipPositionOffset;
			
			string title = toolTipHoveredPort is ControlInput ? 
                Translator.Tr("HMI Control Input") : 
                Translator.Tr("HMI Control Output");
			showToolTip(tipLocation, title, text);
		}
		
		#endregion
		
		#endregion
		
		#region MouseEvents
		
		/// <summary>
		/// A right release over a glyph with a selected control opens the menu and returns true,
		/// which keeps the recorded ports. Any other release clears the pressed port and the
		/// recorded ports, then defers to base.
		/// </summary>
		public override bool OnMouseUp(Glyph g, MouseButtons button) {
			
			DataLayerUIGlyph glyph = g as DataLayerUIGlyph;
			
			if (glyph != null) {
				if (glyph.SelectedControl != null && button == MouseButtons.Right && popupContextMenu(glyph)) {
					return true;
				}
				
				glyph.MouseDownPort = null;
			}
			
			lastRightMouseDownInput = null;
			lastRightMouseDownOutput = null;
			
			return base.OnMouseUp(g, button);
		}
		
		/// <summary>
		/// Every press hides the tooltip and forgets the ports from the previous right press.
		/// </summary>
		public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc) {
			
			HideToolTip();
			
			lastRightMouseDownInput = null;
			lastRightMouseDownOutput = null;
			
			DataLayerUIGlyph glyph = g as DataLayerUIGlyph;
			
			if (glyph != null && glyph.SelectedControl != null) {
				
				glyph.MouseDownPort = null;
				
				// A right press over a selected control is always consumed, even when no port is
				// hit; popupContextMenu later decides whether a menu appears.
				if (button == MouseButtons.Right) {
					glyph.DeselectAllPorts();
					lastRightMouseDownInput = glyph.InputsHitTest(mouseLoc);
					lastRightMouseDownOutput = glyph.OutputsHitTest(mouseLoc);
					return true;
				}	
				else if (button == MouseButtons.Left) {
					// Outputs are tested first, so an output wins where both are hit. The press
					// point is kept as the centre of the drag threshold.
					glyph.MouseDownPort = glyph.OutputsHitTest(mouseLoc) ?? (IControlPort)glyph.InputsHitTest(mouseLoc);
					if (glyph.MouseDownPort != null) {
						glyph.SelectControlPort(glyph.MouseDownPort);
						glyph.MouseDownPortPoint = mouseLoc;
						return true;
					}
				}
				
				// Reached by a left press that misses every port, and by presses with other
				// buttons.
				glyph.DeselectAllPorts();
			}
			
			return base.OnMouseDown(g, button, mouseLoc);
		}
		
		public override bool OnMouseMove(Glyph g, MouseButtons button, Point mouseLoc) {
			
			DataLayerUIGlyph glyph = g as DataLayerUIGlyph;
			
			if (glyph != null) {
				
				if (button == MouseButtons.None) {
					
					// Hovering tests inputs first, the opposite order to a left press. A move that
					// hits no port falls to base without hiding the tooltip; leaving the glyph or
					// pressing a button hides it.
					IControlPort port = (IControlPort)glyph.InputsHitTest(mouseLoc) ?? glyph.OutputsHitTest(mouseLoc);
					
					if (port != null) {
						setToolTip(glyph, port);
						return true;
					}
				}
				else if (button == MouseButtons.Left && glyph.MouseDownPort != null) {
					
					// A rectangle of the system drag size centred on the press point. With a 4×4
					// size and a press at (50,50) it spans (48,48,4,4). Because Contains excludes
					// the right edge, a move to (52,50) starts the drag.
					Size dragSize = SystemInformation.DragSize;
					Rectangle dragRect = new Rectangle(
						glyph.MouseDownPortPoint.X - dragSize.Width / 2, 
						glyph.MouseDownPortPoint.Y - dragSize.Height / 2, 
						dragSize.Width, dragSize.Height
					);
					
					if (!dragRect.Contains(mouseLoc)) {
					
						// An output drag carries its connector under the IGlobalParameterConnector
						// type; an input drag carries the input under ExternalInputPort.
						// MouseDownPort is cleared before the blocking DoDragDrop so moves during
						// the drag cannot start another one. The highlight lasts only while the
						// drag runs.
						ControlOutput output = glyph.MouseDownPort as ControlOutput;
						if (output != null) {
							glyph.MouseDownPort = null;
							DataObject dataObject = new DataObject();
							dataObject.SetData(typeof(IGlobalParameterConnector), output.Connector);
							glyph.HighlightedPort = output;
							designerViewControl.DoDragDrop(dataObject, DragDropEffects.Link);
							glyph.HighlightedPort = null;
							glyph.DeselectAllPorts();
							return true;
						}
						
						ControlInput input = glyph.MouseDownPort as ControlInput;
						if (input != null) {
							glyph.MouseDownPort = null;
							DataObject dataObject = new DataObject();
							dataObject.SetData(typeof(ExternalInputPort), input);
							glyph.HighlightedPort = input;
							designerViewControl.DoDragDrop(dataObject, DragDropEffects.Link);
							glyph.HighlightedPort = null;
							glyph.DeselectAllPorts();
							return true;
						}
					}
				}
			}			

			return base.OnMouseMove(g, button, mouseLoc);
		}
		
		public override bool OnMouseLeave(Glyph g) {	
			HideToolTip();
			return base.OnMouseLeave(g);
		}
		
		public override bool OnMouseDoubleClick(Glyph g, MouseButtons button, Point mouseLoc) {
			
			if (button == MouseButtons.Left) {				
				DataLayerUIGlyph glyph = g as DataLayerUIGlyph;
				// A left double-click on the events icon runs the EditEvents designer command.
				if (glyph != null && glyph.EventsIconHitTest(mouseLoc)) {
					menuCommandService.GlobalInvoke(CustomHMIMenuCommands.EditEvents);
					return true;
				}
			}		
			
			return base.OnMouseDoubleClick(g, button, mouseLoc);
		}
		
		#endregion	
		
		#region Drag&Drop Events
		
		/// <summary>
		/// Shared by DragEnter and DragOver. Returns true when it has set the effect itself, and
		/// false to let base handle the event. Only data of type Port is considered.
		/// </summary>
		private bool dragTest(Glyph g, DragEventArgs e) {
			
			// Check whether there is information about the dragged port
			if (!e.Data.GetDataPresent(typeof(Port))) {
				return false;
			}			

			DataLayerUIGlyph glyph = g as DataLayerUIGlyph;
			
			if (glyph == null || glyph.SelectedControl == null) {
				return false;
			}
			
			// Find the control port under the mouse
			Point mouseLocation = glyph.Adorner.BehaviorService.ScreenToAdornerWindow(new Point(e.X, e.Y));
			IControlPort port = (IControlPort)glyph.InputsHitTest(mouseLocation) ?? glyph.OutputsHitTest(mouseLocation);
			
			// Leaving every port clears both marks and any error tooltip.
			if (port == null) {
				glyph.ActivatedPort = null;
				glyph.BadlyActivatedPort = null;
				HideToolTip();
				return false;
			}
			
			// The cached outcome for the port already judged saves repeating validation and
			// re-showing the error on every DragOver.
			if (glyph.ActivatedPort == port) {
				e.Effect = DragDropEffects.Link;
				return true;
			}

			if (glyph.BadlyActivatedPort == port) {
				e.Effect = DragDropEffects.None;
				return true;
			}
			
			Port tmp = (Port)e.Data.GetData(typeof(Port));
			
			if (tmp == null) {
				return false;
			}

			ControlInput dstInput;
			OutputPort srcOutput;
			
			// A control input needs a program OutputPort as its source, checked by the program
			// model, which also supplies a refusal message.
			if (port is ControlInput) {
				dstInput = (ControlInput)port;
				srcOutput = tmp as OutputPort;
				if (srcOutput == null) {		
					selectBadlyHoveredPort(glyph, dstInput, Translator.Tr("Connection requires filter output as source"));
					e.Effect = DragDropEffects.None;
					return true;
				}
				
				string message;
				if (controlsService.ProgramModel.CanConnectPorts(srcOutput, dstInput, out message)) {
					glyph.ActivatedPort = port;
					e.Effect = DragDropEffects.Link;
					HideToolTip();
				}
				else {
					selectBadlyHoveredPort(glyph, dstInput, message);
					e.Effect = DragDropEffects.None;					
				}
			}
			else {
				// Any other hit port is a control output, which needs a program InputPort and is
				// checked by its connector.
				ControlOutput srcOutputControl = (ControlOutput)port;
				InputPort dstInputFilter = tmp as InputPort;
				if (dstInputFilter == null) {		
					selectBadlyHoveredPort(glyph, srcOutputControl, Translator.Tr("Connection requires filter input as source"));
					e.Effect = DragDropEffects.None;
					return true;
				}
				
				string message;
				if (srcOutputControl.Connector.CanConnectWith(dstInputFilter, out message)) {
					glyph.ActivatedPort = port;
					e.Effect = DragDropEffects.Link;
					HideToolTip();
				}
				else {
					selectBadlyHoveredPort(glyph, srcOutputControl, message);
					e.Effect = DragDropEffects.None;					
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Shows the refusal just below the port's lower-right corner. For example, a right edge of
		/// 80 and a bottom of 40 give (75, 42). It records the hovered state so HideToolTip can
		/// clear the message, and marks the port as refused.
		/// </summary>
		private void selectBadlyHoveredPort(DataLayerUIGlyph glyph, IControlPort port, string errorMessage) {
			Rectangle portRectangle = glyph.GetPortRect(port);
			toolTipHoveredGlyph = glyph;
			toolTipHoveredPort = port;
			showToolTip(new Point(portRectangle.Right - 5, portRectangle.Bottom + 2), String.Empty, errorMessage);
			glyph.BadlyActivatedPort = port;			
		}
		
		public override void OnDragOver(Glyph g, DragEventArgs e) {
			
			if (dragTest(g, e)) {
				return;
			}
			
			base.OnDragOver(g, e);
		}
		
		public override void OnDragEnter(Glyph g, DragEventArgs e) {
			
			if (dragTest(g, e)) {
				return;
			}
			
			base.OnDragEnter(g, e);
		}
		
		/// <summary>
		/// Clears both marks and the tooltip, so the next DragEnter validates again from scratch.
		/// </summary>
		public override void OnDragLeave(Glyph g, EventArgs e) {
			
			DataLayerUIGlyph glyph = g as DataLayerUIGlyph;
			
			if (glyph != null) {
				glyph.ActivatedPort = null;
				glyph.BadlyActivatedPort = null;
				HideToolTip();
			}
			
			base.OnDragLeave(g, e);
		}
		
		/// <summary>
		/// Drops without Port data go to base. The effect defaults to None, so every early return
		/// reports that no link was made; it becomes Link only after connecting.
		/// </summary>
		public override void OnDragDrop(Glyph g, DragEventArgs e) {
			
			// Check whether there is information about the port
			if (!e.Data.GetDataPresent(typeof(Port))) {
				base.OnDragDrop(g, e);
				return;
			}			
			
			e.Effect = DragDropEffects.None;
						
			DataLayerUIGlyph glyph = g as DataLayerUIGlyph;
			
			if (glyph == null) {
				return;
			}
			
			// Marks are cleared before any check, so no highlight remains whatever the outcome.
			glyph.ActivatedPort = null;
			glyph.BadlyActivatedPort = null;
			
			if (glyph.SelectedControl == null) {
				return;
			}
			
			Point mouseLocation = glyph.Adorner.BehaviorService.ScreenToAdornerWindow(new Point(e.X, e.Y));

			// Both ports are hit-tested; the input branch is taken when both are hit.
			ControlInput dstInput = glyph.InputsHitTest(mouseLocation);
			ControlOutput srcOutput = glyph.OutputsHitTest(mouseLocation);
			
			if (dstInput == null && srcOutput == null) {
				return;
			}
			
			Port port = (Port)e.Data.GetData(typeof(Port));
			
			if (port == null) {
				return;
			}

			// Ports from a module other than the program's main module are refused with a warning.
			if (port.ParentModule !=  controlsService.ProgramModel.MainModule) {
				string edition = "OpenCV";
				
                MessageBox.Show(Translator.Tr("Not available in {0} edition", edition), Translator.Tr("Editing macrofilters in modules is disabled in {0} edition. \n" +
                                                                                                      "To use this feature, sign for TallaRo Studio Professional."
					, edition), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			
			if (dstInput != null) {
				OutputPort srcOutputFilter = port as OutputPort;
				if (srcOutputFilter == null) {
					return;
				}
				
				// Dropping the current source onto the input changes nothing. Validation is
				// repeated because the drop may differ from the last DragOver.
				if (dstInput.IsConnected && dstInput.Connection.SourcePort == srcOutputFilter) {
					return;
				}
				
				if (!controlsService.ProgramModel.CanConnectPorts(srcOutputFilter, dstInput)) {
					return;
				}
				
				// Confirmation of a reconnect is asked only while the setting allows it. Ticking
				// the checkbox turns the warning off whatever answer is given.
				if (dstInput.IsConnected && DRAMEVANSettings.Instance.Options.DisabledDialogsSettings.ShowReconnectingWarning) {
					MessageBoxParameters parameters = new MessageBoxParameters();
					parameters.Header = Translator.Tr("Do you want to reconnect the input?");
                    parameters.Message = String.Format(Translator.Tr("Selected control input is already connected to {0}."), dstInput.Connection.SourcePort.FullLocationDescription);
					parameters.CheckboxText = Translator.Tr("Do not show this warning again");
					parameters.Buttons = MessageBoxButtons.YesNo;
					parameters.Icon = MessageBoxIcon.Exclamation;
				
					DialogResult dialogResult = MessageBox.ShowCustom(parameters);
					
					if (parameters.CheckboxChecked) {
						DRAMEVANSettings.Instance.Options.DisabledDialogsSettings.ShowReconnectingWarning = false;
					}
					
					if (dialogResult != DialogResult.Yes) {
						return;
					}
				}
				
				controlsService.ProgramModel.ConnectPorts(srcOutputFilter, dstInput);
				e.Effect = DragDropEffects.Link;				
			}
			else if (srcOutput != null) {
				InputPort destPort = port as InputPort;
				if (destPort == null) {
					return;
				}
				
				// Skipped when this output already feeds the dropped input.
				if(srcOutput.IsConnected && srcOutput.Connections.Any(con => con.DestinationPort == destPort)) {
					return;
				}
				
				string message;
				
				if(!srcOutput.Connector.CanConnectWith(destPort, out message)) {
					return;
				}
				
				// For a filter input that is already connected, confirmation is always asked, with
				// no setting to turn it off.
				if (destPort.IsConnected) {
					string dialogMessage = 
						String.Format(Translator.Tr("Selected input is already connected to {0}."), 
										destPort.Connection.SourcePort.FullLocationDescription);
					if (MessageBox.Show(Translator.Tr("Do you want to reconnect the input?"), 
					                    dialogMessage, 
					                    MessageBoxButtons.YesNo, 
					                    MessageBoxIcon.Exclamation) != DialogResult.Yes)
					{
						return;
					}
				}
				
				srcOutput.Connector.ConnectWith(destPort);
				e.Effect = DragDropEffects.Link;				
			}
		}

		#endregion
		
		#region Nested Types

		/// <summary>
		/// Menu entry that allows removing given connection.
		/// </summary>
		private class MenuConnectionRemover : ToolStripMenuItem {
			
			/// <summary>
			/// On click, the connection is removed before base raises the Click event.
			/// </summary>
			private Connection connection;
			
			public MenuConnectionRemover(Connection connection) {
				this.connection = connection;
				Image = Resources.Delete;
			}

			protected override void OnClick(EventArgs e) {
				if (connection != null) {
					connection.Remove();
				}
				
				base.OnClick(e);
			}
		}
		
		/// <summary>
		/// Menu entry that allow navigating to given connection.
		/// </summary>
		private class MenuConnectionNavigator : ToolStripMenuItem {

			private Connection connection;
			private DataLayerUIGlyph parent;
			
			/// <summary>
			/// The label names the program-side port passed in: the source for an input's menu and
			/// the destination for an output's menu.
			/// </summary>
			public MenuConnectionNavigator(Connection connection, Port programPort, DataLayerUIGlyph parent) {
				this.connection = connection;
				this.parent = parent;
				Text = String.Format(Translator.Tr("Navigate to: {0}"), programPort.FullLocationDescription);
			}

			protected override void OnClick(EventArgs e) {
				parent.NavigateToConnection(connection);
				base.OnClick(e);
			}
		}
		
		/// <summary>
		/// The label is fixed when the menu is built, depending on whether a user name already
		/// exists. A click delegates editing to HMIRoutines.EditPortUserName.
		/// </summary>
		private class MenuSetPortName : ToolStripMenuItem {
			
			IControlPort port;
			
			public MenuSetPortName(IControlPort port) {
				
				this.port = port;
				this.Text = String.IsNullOrEmpty(port.UserName) ?
					Translator.Tr("Set Program Port Name...") :
					Translator.Tr("Change Program Port Name...");
			}
			
			protected override void OnClick(EventArgs e) {
				
				HMIRoutines.EditPortUserName(port);
			}
		}
		
		#endregion
	}
}
