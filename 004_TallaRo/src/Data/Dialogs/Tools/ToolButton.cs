/*
 * Toggle button that ties one tool's activation to its checked state and shows the tool's
 * description in an optional label while the pointer hovers over it.
 */
using System;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.RegionEditor;

namespace TallaRo.Data.Dialogs.Tools
{
    public class ToolButton : RadioButton
    {
        /// <summary>
        /// Owned by the button: Dispose also disposes it.
        /// </summary>
        private ITool tool;

        private Label tipLabel;

        internal ToolsManager Manager
        {
            get;
            set;
        }

        public ITool Tool
        {
            get
            {
                return tool;
            }
            set
            {
                tool = value;
            }
        }

        public Label TipLabel
        {
            get
            {
                return tipLabel;
            }
            set
            {
                tipLabel = value;
            }
        }


        public ToolButton()
        {
            // Keeps radio-button grouping with a push-button look, so checking one button in a
            // container unchecks its siblings.
            this.Appearance = Appearance.Button;
            this.tipLabel = null;
        }

        /// <summary>
        /// Without a manager the tool is activated or deactivated directly; with one, the manager
        /// receives the request even when no tool is set.
        /// </summary>
        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (Manager == null)
            {
                if (tool != null)
                {
                    if (Checked)
                        tool.Activate();
                    else
                        tool.Deactivate();
                }
            }
            else if (Checked)
                Manager.ActivateTool(tool);
            else
                Manager.DeactivateTool(tool);
        }

        protected override void OnMouseEnter(EventArgs eventargs)
        {
            base.OnMouseEnter(eventargs);
            if (tipLabel != null && tool != null)
            {
                tipLabel.Text = tool.Description;
            }
        }

        /// <summary>
        /// Clears the label whether or not a tool is set.
        /// </summary>
        protected override void OnMouseLeave(EventArgs eventargs)
        {
            base.OnMouseLeave(eventargs);
            if (tipLabel != null)
            {
                tipLabel.Text = "";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (tool != null)
                tool.Dispose();
            base.Dispose(disposing);
        }
    }
}
