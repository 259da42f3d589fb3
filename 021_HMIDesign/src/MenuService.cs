/*
 * Builds and shows the designer's context menus. MenuService overrides ShowContextMenu and, for
 * the container, selection and tray menu IDs, builds a new strip from the current selection. The
 * strip is filled with item classes that each wrap a MenuCommand. GlobalCommandMenuItem looks up a
 * command by CommandID once, CommandMenuItem wraps a given command such as a designer verb plus an
 * argument, and SelectionMenuItem selects one control. Each new menu replaces and disposes the
 * previous one, and any other menu ID goes to the base service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using HMI.Design.Properties;

namespace HMI.Design
{
    /// <summary>
    /// Copies Enabled and Checked from the command once, at construction, so the item does not
    /// follow later state changes. If no command is found it keeps the default state and clicking
    /// it does nothing.
    /// </summary>
    internal class GlobalCommandMenuItem : ToolStripMenuItem
    {
        public GlobalCommandMenuItem(String text, CommandID id, IMenuCommandService service, Image image)
            : base(text, image)
        {
            command = service.FindCommand(id);
            if (command != null)
            {
                Enabled = command.Enabled;
                Checked = command.Checked;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            // The command's live Enabled value is checked again at click time, so a command
            // disabled after the menu was built is not run.
            if (command != null && command.Enabled)
                command.Invoke();
        }

        MenuCommand command;
    }

    /// <summary>
    /// Unlike the menu item, this button keeps the service and ID and looks the command up again on
    /// each refresh and click, so it follows commands added or changed later. Its owner must call
    /// UpdateCommandState for the button to reflect new state.
    /// </summary>
    internal class GlobalCommandToolStripButton : ToolStripButton
    {
        public GlobalCommandToolStripButton(string tip, Image image,
                IMenuCommandService service, CommandID commandId)
            : base(image)
        {
            if (service == null)
                throw new ArgumentNullException("service");

            ToolTipText = tip;
            this.service = service;
            this.commandId = commandId;
            UpdateCommandState();
        }

        public void UpdateCommandState()
        {
            MenuCommand menuCommand = service.FindCommand(commandId);
            if (menuCommand != null)
            {
                Visible = menuCommand.Visible;
                // A command that is enabled but not supported still shows as disabled.
                Enabled = menuCommand.Enabled && menuCommand.Supported;
                Checked = menuCommand.Checked;
            }
            else
            {
                // An unknown command leaves the button visible but disabled and unchecked.
                Visible = true;
                Enabled = false;
                Checked = false;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // The command runs before base.OnClick raises the Click event, so Click subscribers
            // see the state after the command.
            MenuCommand command = service.FindCommand(commandId);
            if (command != null && command.Enabled)
                command.Invoke();

            base.OnClick(e);
        }

        private IMenuCommandService service;
        private CommandID commandId;
    }

    /// <summary>
    /// The command must not be null, since the constructor reads its state at once. On click the
    /// item uses its own Enabled snapshot, not the command's live state.
    /// </summary>
    internal class CommandMenuItem : WelreVio.Controls.ToolStripMenuItem
    {
        public CommandMenuItem(String text, String tip, MenuCommand command, Object arg)
        {
            this.Text = text;
            this.ToolTipText = tip;
            this.command = command;
            this.arg = arg;
            Visible = command.Visible;
            Enabled = command.Enabled;
            Checked = command.Checked;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            if (this.Enabled) {
                // A non-null argument is passed to the command; for designer verbs it is the
                // primary selected component.
                if (arg != null)
                    command.Invoke(arg);
                else
                    command.Invoke();
            }
        }

        MenuCommand command;
        Object arg;
    }

    internal class SelectionMenuItem : WelreVio.Controls.ToolStripMenuItem
    {
        public SelectionMenuItem(Control control, ISelectionService selectionService)
        {
            this.control = control;
            this.selectionService = selectionService;
            // The item reads "Select: " (translated) followed by the control name, shortened by
            // EllipsisString.
            this.Text = String.Format("{0}: {1}", ZENLEVIO.Common.Translator.Tr("Select"),
                    EllipsisString(control.Name));
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            if (selectionService != null)
                selectionService.SetSelectedComponents(new Control[] { control });
        }

        private String EllipsisString(string value)
        {
            // With a limit of 100, names of up to 103 characters are kept whole; a 104-character
            // name becomes its first 100 characters plus "...", so the text never exceeds 103
            // characters.
            if (value.Length > characterLimit + 3)        // To cut too long strings
                return value.Substring(0, characterLimit) + "...";

            return value;
        }

        private Control control;
        private ISelectionService selectionService;
        private int characterLimit = 100;
    }

    internal static class CustomHMIMenuCommands
    {
        /// <summary>
        /// All custom commands share this group GUID and are told apart by the numbers 0, 1 and 2.
        /// </summary>
        private static readonly Guid GUID = new Guid("EE3CAEB4-A933-4667-8AC6-4C84B6600AD8");

        public static readonly CommandID TogglePortsLayerVisibility = new CommandID(GUID, 0);
        public static readonly CommandID EditPortsVisibility = new CommandID(GUID, 1);
        public static readonly CommandID EditEvents = new CommandID(GUID, 2);
    }

    internal class MenuService : MenuCommandService
    {
        public MenuService(IServiceProvider serviceProvider, Control parent)
            : base(serviceProvider)
        {
            this.parentControl = parent;
            this.serviceProvider = serviceProvider;

            // Both services are fetched once here and later used without null checks, so the
            // provider must supply them before a menu is shown.
            this.selectionService = (ISelectionService)this.serviceProvider.GetService(typeof(ISelectionService));
            this.designerHost = (IDesignerHost)this.serviceProvider.GetService(typeof(IDesignerHost));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && contextMenu != null)
            {
                // The last menu shown is owned by this service and released with it.
                contextMenu.Dispose();
                contextMenu = null;
            }

            base.Dispose(disposing);
        }

        private ContextMenuStrip getComponentContextMenu(bool addControlLayoutItems)
        {
            // True when anything is selected, except when the only selected item is the root
            // component. For example, selecting only the root gives a Paste-only menu, while
            // selecting the root and a button gives the full menu.
            bool rootComponentSelected = selectionService.SelectionCount > 0;
            if ((selectionService.SelectionCount == 1) &&
                    (selectionService.PrimarySelection == designerHost.RootComponent))
            {
                rootComponentSelected = false;
            }

            WelreVio.Controls.ContextMenuStrip menu
                    = new WelreVio.Controls.ContextMenuStrip();

            if (rootComponentSelected)
            {
                menu.Items.Add(new GlobalCommandMenuItem(ZENLEVIO.Common.Translator.Tr("Remove"),
                        StandardCommands.Delete, this, Resources.Delete));

                // Z-order items are offered only for menus on the design surface, not for the
                // component tray.
                if (addControlLayoutItems)
                {
                    menu.Items.Add(new ToolStripSeparator());
                    menu.Items.Add(new GlobalCommandMenuItem(ZENLEVIO.Common.Translator.Tr("Bring to Front"),
                            StandardCommands.BringToFront, this, Resources.BringToFront));

                    menu.Items.Add(new GlobalCommandMenuItem(ZENLEVIO.Common.Translator.Tr("Send to Back"),
                            StandardCommands.SendToBack, this, Resources.SendToBack));
                }

                // Add primary component verbs
                IComponent primary = selectionService.PrimarySelection as IComponent;
                if (primary != null)
                {
                    // Each verb of the primary component's designer becomes an item that invokes
                    // the verb with that component as argument.
                    ComponentDesigner designer = designerHost.GetDesigner(primary) as ComponentDesigner;
                    if (designer.Verbs != null && designer.Verbs.Count > 0)
                    {
                        menu.Items.Add(new ToolStripSeparator());
                        foreach (DesignerVerb verb in designer.Verbs)
                            menu.Items.Add(new CommandMenuItem(verb.Text, verb.Description, verb, primary));
                    }
                }

                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(new GlobalCommandMenuItem(ZENLEVIO.Common.Translator.Tr("Hide Data Ports"),
                        CustomHMIMenuCommands.TogglePortsLayerVisibility,
                        this, null));

                GlobalCommandMenuItem portsVisibilityButton
                        = new GlobalCommandMenuItem(ZENLEVIO.Common.Translator.Tr("Edit Ports and Events Visibility..."),
                        CustomHMIMenuCommands.EditPortsVisibility, this, null);
                menu.Items.Add(portsVisibilityButton);
                // Editing port visibility needs exactly one selected component, so the item is
                // disabled for multiple selections.
                portsVisibilityButton.Enabled = selectionService.SelectionCount == 1;

                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(new GlobalCommandMenuItem(ZENLEVIO.Common.Translator.Tr("Cut"),
                        StandardCommands.Cut, this, Resources.Cut));

                menu.Items.Add(new GlobalCommandMenuItem(ZENLEVIO.Common.Translator.Tr("Copy"),
                        StandardCommands.Copy, this, Resources.Copy));

                menu.Items.Add(new GlobalCommandMenuItem(ZENLEVIO.Common.Translator.Tr("Paste"),
                        StandardCommands.Paste, this, Resources.Paste));
            }
            else
            {
                // With nothing selected, or only the root, the menu offers just Paste.
                menu.Items.Add(new GlobalCommandMenuItem(ZENLEVIO.Common.Translator.Tr("Paste"),
                        StandardCommands.Paste, this, Resources.Paste));
            }

            if (addControlLayoutItems) 
            {
                // Hit-tests each visible control by converting the screen cursor into the
                // control's client coordinates; ClientRectangle starts at 0,0, so Contains tells
                // whether the cursor lies inside it.
                Point cursorPosition = Control.MousePosition;
                List<Control> componentsUnderMouse = new List<Control>();

                // Overlapping controls, including a parent and its nested child, all match, in
                // container order.
                foreach (object o in designerHost.Container.Components) {
                    Control c = o as Control;
                    if (c != null && c.Visible) {
                        Rectangle r = c.ClientRectangle;
                        if (r.Contains(c.PointToClient(cursorPosition))) {
                            componentsUnderMouse.Add(c);
                        }
                    }
                }

                // Selection items appear only when more than one control lies under the cursor, so
                // overlapped controls can still be picked.
                if (componentsUnderMouse.Count > 1) {
                    menu.Items.Add(new ToolStripSeparator());
                    foreach (Control c in componentsUnderMouse) {
                        menu.Items.Add(new SelectionMenuItem(c, selectionService));
                    }
                }
            }

            return menu;
        }

        public override void ShowContextMenu(CommandID menuID, int x, int y)
        {
            // The previous menu is disposed before a new one is built, so at most one strip is
            // held.
            if (contextMenu != null)
            {
                contextMenu.Dispose();
                contextMenu = null;
            }

            // Surface menus get the layout and hit-test items; tray menus get the same items
            // without them.
            if (menuID == MenuCommands.ContainerMenu ||
                    menuID == MenuCommands.SelectionMenu)
            {
                contextMenu = getComponentContextMenu(true);
            }
            else if (menuID == MenuCommands.TraySelectionMenu ||
                    menuID == MenuCommands.ComponentTrayMenu)
            {
                contextMenu = getComponentContextMenu(false);
            }

            if (contextMenu != null)
            {
                // x and y arrive in screen coordinates and are converted to the parent control's
                // client coordinates for Show.
                contextMenu.Show(parentControl, parentControl.PointToClient(new Point(x, y)));
            }
            else
            {
                // Any other menu ID leaves contextMenu null and falls back to the base service.
                base.ShowContextMenu(menuID, x, y);
            }
        }

        private Control parentControl;
        private ContextMenuStrip contextMenu;
        private IServiceProvider serviceProvider;
        private ISelectionService selectionService;
        private IDesignerHost designerHost;
    }
}
