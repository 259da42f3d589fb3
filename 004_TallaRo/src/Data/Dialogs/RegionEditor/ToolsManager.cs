/*
 * Keeps the registered tools and the current tool, and relays tool events to its own subscribers
 * through the On handlers. A counter suppresses relaying: while DisableToolChange calls outnumber
 * EnableToolChange calls, each On handler returns without raising anything. ActivateTool and
 * DeactivateTool set CurrentTool directly.
 */
using System;
using System.Collections.Generic;
using TallaRo.Data.Dialogs.Tools;

namespace TallaRo.Data.Dialogs.RegionEditor
{
    internal class ToolsManager
    {
        private readonly List<ITool> tools = new List<ITool>();
        /// <summary>
        /// Nesting depth of disable calls; two DisableToolChange calls and one EnableToolChange
        /// leave it at 1, so events stay suppressed until another enable.
        /// </summary>
        private int disablingCounter;

        public IEnumerable<ITool> Tools
        {
            get { return tools; }
        }

        public ITool CurrentTool { get; private set; }

        private bool IsChangeDisabled
        {
            get { return disablingCounter > 0; }
        }

        public void DisableToolChange()
        {
            disablingCounter++;
        }

        public void EnableToolChange()
        {
            disablingCounter--;
        }

        public void RegisterTool(ITool tool)
        {
            tools.Add(tool);
        }

        /// <summary>
        /// Raises ToolDeactivated itself, bypassing the counter check, so it fires even while
        /// relaying is disabled; the tool is passed as sender.
        /// </summary>
        public void DeactivateTool(ITool tool)
        {
            CurrentTool = null;
            if (ToolDeactivated != null)
                ToolDeactivated(tool, EventArgs.Empty);
        }

        /// <summary>
        /// Raises no event itself; CurrentTool is set before Activate runs, so code reached from
        /// Activate that reads CurrentTool sees the new tool.
        /// </summary>
        public void ActivateTool(ITool tool)
        {
            CurrentTool = tool;
            tool.Activate();
        }

        public event EventHandler<EventArgs> ToolActivated;

        public event EventHandler<EventArgs> ToolDeactivated;

        public event EventHandler<EventArgs> ToolStatusChanged;

        public event EventHandler<EventArgs> ToolCursorChanged;

        public event EventHandler<EventArgs> ToolButtonCheckedChanged;

        /// <summary>
        /// Passes the original sender and arguments through, so subscribers see the tool that
        /// raised the event rather than the manager.
        /// </summary>
        public void OnActivated(object sender, EventArgs e)
        {
            if (IsChangeDisabled)
                return;
            if (ToolActivated != null)
                ToolActivated(sender, e);
        }

        public void OnDeactivated(object sender, EventArgs e)
        {
            if (IsChangeDisabled)
                return;
            if (ToolDeactivated != null)
                ToolDeactivated(sender, e);
        }

        public void OnStatusChanged(object sender, EventArgs e)
        {
            if (IsChangeDisabled)
                return;
            if (ToolStatusChanged != null)
                ToolStatusChanged(sender, e);
        }

        public void OnCursorChanged(object sender, EventArgs e)
        {
            if (IsChangeDisabled)
                return;
            if (ToolCursorChanged != null)
                ToolCursorChanged(sender, e);
        }

        public void OnButtonCheckedChanged(object sender, EventArgs e)
        {
            if (IsChangeDisabled)
                return;
            if (ToolButtonCheckedChanged != null)
                ToolButtonCheckedChanged(sender, e);
        }
    }
}
