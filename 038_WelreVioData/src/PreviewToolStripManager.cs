using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using WelreVio.Data;
using WelreVio.Data.ImageViewTools;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;

namespace WelreVio.Data
{
    /// <summary>
    /// Manages creation of preview tool strips. All the data views that accept auxiliary tools can register a
    /// data view tool strip in order to be shown in the program editor.
    /// </summary>
    public static class PreviewToolStripManager
    {
        #region Interface

        /// <summary>
        /// Registers a specified preview tool strip.
        /// </summary>
        /// <param name="toolStrip">
        /// Preview tool strip to register.
        /// </param>
        /// <exception cref="ArgumentNullException">Thrown if the preview tool strip is null.</exception>
        public static void RegisterToolStrip(ToolStrip toolStrip)
        {
            if (toolStrip == null) {
                throw new ArgumentNullException("toolStrip");
            }
            // Duplicates are not checked, so registering the same strip twice makes
            // UpdateAllToolStrips refresh it twice and needs two unregister calls to remove it.
            strips.Add(toolStrip);
        }

        /// <summary>
        /// Unregisters a specified preview tool strip.
        /// </summary>
        /// <param name="toolStrip">
        /// Preview tool strip to unregister.
        /// </param>
        /// <exception cref="ArgumentNullException">Thrown if the preview tool strip is null.</exception>
        public static void UnregisterToolStrip(ToolStrip toolStrip)
        {
            if (toolStrip == null) {
                throw new ArgumentNullException("toolStrip");
            }
            strips.Remove(toolStrip);
        }

        /// <summary>
        /// Gets an enumeration of all registered tool strips that currently show tools for a specified data view type.
        /// </summary>
        /// <param name="viewType">
        /// Type of data view to get tool strips for.
        /// </param>       
        public static IEnumerable<ToolStrip> GetViewToolStrips(Type viewType)
        {
            // Matches the exact runtime type of the view held in Tag; strips showing a subclass of
            // viewType are not returned, and hidden strips (Tag null) are skipped.
            return strips.Where(s => s.Tag != null && s.Tag.GetType() == viewType);
        }

        /// <summary>
        /// Finds a preview tool strip owned by a specified parent form.
        /// </summary>
        /// <returns>
        /// Preview tool strip that is parent of a specified owner; null if there is no such tool strip.
        /// </returns>
        public static ToolStrip FindStrip(Form parentForm)
        {
            // Returns the first match only; if several registered strips share a form, the later
            // ones are never found here.
            return strips.Find(strip => strip.FindForm() == parentForm);
        }

        /// <summary>
        /// Finds the preview tool strip that represents tools of a specified data view object.
        /// </summary>
        /// <returns>
        /// Preview tool strip that displays tools for a specified view; null if there is no such tool strip.
        /// </returns>
        public static ToolStrip FindStrip(IDataView view)
        {
            return strips.Find(strip => strip.Tag == view);
        }

        /// <summary>
        /// Removes all the tools from a specified preview tool strip.
        /// </summary>
        /// <param name="toolStrip">
        /// Preview tool strip to remove tools from.
        /// </param>
        public static void RemoveToolStripItems(ToolStrip toolStrip)
        {
            // Iterates backwards so that RemoveAt does not shift the indexes of items not yet
            // visited; each removed item is disposed, so callers must not reuse items taken from
            // the strip.
            for (var i = toolStrip.Items.Count - 1; i >= 0; i--) {
                var item = toolStrip.Items[i];
                toolStrip.Items.RemoveAt(i);
                item.Dispose();
            }
        }

        /// <summary>
        /// Removes all the tools from a specified preview tool strip and hides it. 
        /// </summary>
        /// <param name="toolStrip"> 
        /// Preview tool strip to remove.
        /// </param>
        public static void HideToolStrip(ToolStrip toolStrip)
        {
            if (toolStrip == null) {
                return;
            }
            // Clearing Tag detaches the strip from its view, so FindStrip(IDataView),
            // GetViewToolStrips and UpdateAllToolStrips no longer match it until CreateToolStrip
            // sets Tag again.
            toolStrip.Visible = false;
            toolStrip.Tag = null;
            RemoveToolStripItems(toolStrip);
        }

        /// <summary>
        /// Finds the preview tool strip with parent form equal to a specified form and hides it.
        /// </summary>
        /// <param name="parentForm">
        /// Form containing the preview tool strip to hide.
        /// </param>
        public static void HideToolStrip(Form parentForm)
        {
            HideToolStrip(FindStrip(parentForm));
        }

        #endregion

        #region Private methods

        public interface IUpdatableViewTool
        {
            /// <summary>
            /// Refreshes the tool state from its parent data view.
            /// </summary>
            void UpdateToolState();
        }

        /// <summary>
        /// Common base for buttons bound to a single tool; the view they act on is always read from
        /// the owning strip's Tag, not stored in the button.
        /// </summary>
        private class BaseToolStripButton : ToolStripButton, IUpdatableViewTool, ITranslatableControl
        {
            private readonly IDataViewTool tool;

            public BaseToolStripButton(IDataViewTool tool) : base(tool.Icon)
            {
                DisplayStyle = ToolStripItemDisplayStyle.Image;
                Text = String.Empty;
                this.tool = tool;
                Retranslate();
                // Registered so the tooltip follows language changes through Retranslate.
                Translator.RegisterTranslation(this);
            }

            public void Retranslate()
            {
                ToolTipText = tool.Tip;
            }

            public IDataView ParentDataView
            {
                get {
                    // Throws rather than returning null, so click handlers that reach this on a
                    // strip without a view fail loudly instead of acting on nothing.
                    var view = Owner != null ? Owner.Tag as IDataView : null;
                    if (view == null) {
                        throw new InvalidOperationException("Data view tool strip used without parent data view control.");
                    }
                    return view;
                }
            }

            public virtual void UpdateToolState()
            {
            }
        }

        /// <summary>
        /// Represents a tool strip button connected to a data view option tool.
        /// </summary>
        private sealed class OptionToolStripButton : BaseToolStripButton
        {
            private readonly IDataViewOptionTool tool;

            public OptionToolStripButton(IDataViewOptionTool tool, IDataView dataView) : base(tool)
            {
                this.tool = tool;
                CheckOnClick = true;
                // Uses the view passed in because Owner and its Tag are not set yet while the
                // strip is being built.
                Checked = tool.GetValue(dataView);
            }

            protected override void OnClick(EventArgs e)
            {
                // The base click toggles Checked first (CheckOnClick), so the value written to the
                // tool is the new state.
                base.OnClick(e);
                tool.SetValue(Checked, ParentDataView);
            }

            public override void UpdateToolState()
            {
                Checked = tool.GetValue(ParentDataView);
            }
        }

        /// <summary>
        /// Represents a tool strip button connected to a command tool.
        /// </summary>
        private sealed class CommandToolStripButton : BaseToolStripButton
        {
            private readonly IDataViewCommandTool tool;

            public CommandToolStripButton(IDataViewCommandTool tool) : base(tool)
            {
                this.tool = tool;
            }

            protected override void OnClick(EventArgs e)
            {
                tool.Command(ParentDataView);
                base.OnClick(e);
            }
        }

        /// <summary>
        /// Represents a tool strip button connected to a selectable tool.
        /// </summary>
        private sealed class SelectableToolStripButton : BaseToolStripButton
        {
            private readonly IDataViewToolset toolset;
            private readonly IDataViewSelectableTool tool;

            public SelectableToolStripButton(IDataViewSelectableTool tool, IDataViewToolset toolset) : base(tool)
            {
                this.toolset = toolset;
                this.tool = tool;
                Checked = tool == toolset.CurrentTool;
            }

            public IDataViewSelectableTool Tool
            {
                get { return tool; }
            }

            protected override void OnClick(EventArgs e)
            {
                // Changing the current tool does not uncheck sibling buttons here; they only
                // follow after their UpdateToolState runs.
                toolset.CurrentTool = tool;
                base.OnClick(e);
            }

            public override void UpdateToolState()
            {
                Checked = tool == toolset.CurrentTool;
            }
        }

        /// <summary>
        /// Represents a tool strip split button connected to a multiple command tool.
        /// </summary>
        private sealed class CommandSelectorToolStrip : ToolStripSplitButton, IUpdatableViewTool
        {
            private readonly IDataViewMultipleCommandTool commandTool;

            private void SetCurrentOption(int selectedTool)
            {
                // Out-of-range or negative-free guard: an index at or above the item count, or an
                // empty menu, leaves the image and checks unchanged; a negative index is not
                // guarded.
                if (DropDownItems.Count > 0 && selectedTool < DropDownItems.Count) {
                    Image = DropDownItems[selectedTool].Image;
                    foreach (var item in DropDownItems.OfType<ToolStripMenuItem>()) {
                        item.Checked = false;
                    }
                    var menuItem = DropDownItems[selectedTool] as ToolStripMenuItem;
                    if (menuItem != null) {
                        menuItem.Checked = true;
                    }
                }
            }

            public CommandSelectorToolStrip(IDataViewMultipleCommandTool commandTool, IDataView view)
            {
                Text = commandTool.Tip;
                DisplayStyle = ToolStripItemDisplayStyle.Image;
                this.commandTool = commandTool;
                Click += (sender, args) => 
                {
                    // A click on the arrow part only opens the menu; only the main button part
                    // cycles to the next command.
                    if (DropDownButtonPressed) {
                        return;
                    }
                    var menuItem = DropDownItems.OfType<ToolStripMenuItem>().FirstOrDefault(p => p.Checked);
                    if (menuItem == null) {
                        return;
                    }
                    menuItem.Checked = false;
                    // Wraps around: with 3 commands and the third checked, nextIndex becomes 3,
                    // equal to Count, and resets to 0.
                    var nextIndex = DropDownItems.IndexOf(menuItem) + 1;
                    if (nextIndex == DropDownItems.Count) {
                        nextIndex = 0;
                    }
                    var nextItem = DropDownItems[nextIndex] as ToolStripMenuItem;
                    if (nextItem != null) {
                        nextItem.Checked = true;
                        // PerformClick runs the item's handler, which executes the command and
                        // resets all checks, so the checking above is redone there.
                        nextItem.PerformClick();
                        Image = nextItem.Image;
                    }
                };
                for (var id = 0; id < commandTool.CommandCount; id++) {
                    var menuElement = new ToolStripMenuItem()
                    {
                        Image = commandTool.CommandIcon(id),
                        Text = commandTool.CommandName(id),
                        Tag = id,
                        Checked = id == 0
                    };
                    menuElement.Click += (sender, args) => 
                    {
                        // Tag holds the command index set at creation; Owner.Tag is only a view
                        // once CreateToolStrip has assigned it.
                        commandTool.Command((int)menuElement.Tag, this.Owner.Tag as IDataView);
                        foreach (var item in DropDownItems.OfType<ToolStripMenuItem>()) {
                            item.Checked = false;
                        }
                        menuElement.Checked = true;
                        Image = menuElement.Image;
                    };
                    DropDownItems.Add(menuElement);
                }
                SetCurrentOption(commandTool.CurrentSelection(view));
            }

            public void UpdateToolState()
            {
                var view = Owner.Tag as IDataView;
                if (view == null) {
                    return;
                }
                SetCurrentOption(commandTool.CurrentSelection(view));
            }

            protected override void OnDropDownShow(EventArgs e)
            {
                if (commandTool != null) {
                    commandTool.Retranslate();
                    // Menu texts are refreshed each time the menu opens, since these items are not
                    // registered with the translator.
                    for (var commandId = 0; commandId < DropDownItems.Count; commandId++) {
                        var item = DropDownItems[commandId] as ToolStripMenuItem;
                        if (item != null) {
                            item.Text = commandTool.CommandName(commandId);
                        }
                    }
                }
                base.OnDropDownShow(e);
            }
        }

        /// <summary>
        /// Represents a tool strip split button connected to a multiple command tool and a post processing method.
        /// </summary>
        private sealed class PostProcessingCommandSelectorToolStrip : PostProcessingMethodSelectorToolStripButton, IUpdatableViewTool
        {
            private readonly IDataViewMultipleCommandTool commandTool;

            public PostProcessingCommandSelectorToolStrip(IDataViewMultipleCommandTool commandTool, IDataView view)
            {
                this.commandTool = commandTool;
                SelectedMethodChanged += () => {
                    // Skips the command when the selection changes before the strip has a view,
                    // such as during construction below.
                    if (Owner?.Tag != null) {
                        commandTool.Command((int) SelectedMethod, Owner.Tag as IDataView);
                    }
                };
                // The tool's current selection index is cast straight to PostProcessingMethod, so
                // both must use the same numbering.
                SetCurrentMethod((PostProcessingMethod)commandTool.CurrentSelection(view));
            }

            public void UpdateToolState()
            {
                var view = Owner.Tag as IDataView;
                if (view == null) {
                    return;
                }
                SetCurrentMethod((PostProcessingMethod)commandTool.CurrentSelection(view));
            }
        }

        private static readonly List<ToolStrip> strips = new List<ToolStrip>();

        /// <summary>
        /// Creates an empty preview tool strip that can be later associated with preview controls.
        /// </summary>
        /// <param name="toolStrip">
        /// Preview tool strip to fill with buttons.
        /// </param>
        /// <param name="dataView">
        /// Data view control that will display the image.
        /// </param>
        /// <exception cref="ArgumentNullException">Thrown if toolStrip or dataView is null.</exception>
        private static void CreateToolStrip(ToolStrip toolStrip, IDataView dataView)
        {
            if (toolStrip == null || dataView == null) {
                throw new ArgumentNullException();
            }
            var toolset = DataViewToolsetProvider.GetDataViewToolset(dataView.GetType());
            // A view type with no toolset or no tools gets a hidden, emptied strip instead of an
            // empty bar.
            if (toolset == null || !toolset.Tools.Any()) {
                HideToolStrip(toolStrip);
                return;
            }
            // Layout is suspended so adding many items causes one layout pass at the end.
            toolStrip.SuspendLayout();
            RemoveToolStripItems(toolStrip);

            Type lastType = null;
            foreach (var tool in toolset.Tools) {
                ToolStripItem button;
                if (tool is IDataViewCommandTool) {
                    button = new CommandToolStripButton((IDataViewCommandTool) tool);
                }
                else if (tool is IDataViewOptionTool) {
                    button = new OptionToolStripButton((IDataViewOptionTool) tool, dataView);
                }
                else if (tool is IDataViewSelectableTool) {
                    button = new SelectableToolStripButton((IDataViewSelectableTool) tool, toolset);
                }
                else if (tool is IDataViewMultipleCommandTool) {
                    // Checked before the general multiple-command case because
                    // PostProcessingSelector needs its own selector control.
                    if (tool is PostProcessingSelector) {
                        button = new PostProcessingCommandSelectorToolStrip((IDataViewMultipleCommandTool) tool, dataView);
                    }
                    else {
                        button = new CommandSelectorToolStrip((IDataViewMultipleCommandTool) tool, dataView);
                    }
                }
                else {
                    // Tools of other kinds get no item and do not affect separator placement.
                    continue;
                }
                // A separator is inserted each time the item class changes, grouping consecutive
                // tools of the same kind; tool order in the toolset decides how many separators
                // appear.
                if (lastType != null && lastType != (button.GetType())) {
                    toolStrip.Items.Add(new ToolStripSeparator());
                }
                toolStrip.Items.Add(button);
                lastType = button.GetType();
            }
            toolStrip.Visible = true;
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
            // Tag is set last; items created above must not rely on Owner.Tag during construction,
            // which is why they take the view as a parameter.
            toolStrip.Tag = dataView;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Refreshes the state of all tools displayed on the specified tool strip.
        /// </summary>
        /// <param name="toolStrip">
        /// Tool strip to update.
        /// </param>
        public static void UpdateToolStrip(ToolStrip toolStrip)
        {
            if (toolStrip == null) {
                return;
            }
            foreach (var item in toolStrip.Items.OfType<IUpdatableViewTool>()) {
                item.UpdateToolState();
            }
        }

        /// <summary>
        /// Updates the specified tool strip, so it displays tools from a specified dataView.
        /// </summary>
        /// <param name="toolStrip">
        /// Tool strip to update.
        /// </param>
        /// <param name="dataView">
        /// Data view object to display tools for.
        /// </param>
        public static void UpdateToolStrip(ToolStrip toolStrip, IDataView dataView)
        {
            if (toolStrip == null) {
                return;
            }

            if (dataView == null) {
                HideToolStrip(toolStrip);
                return;
            }
            var currentView = toolStrip.Tag as IDataView;
            // Same view: only item states are refreshed; the items are kept.
            if (currentView == dataView) {
                UpdateToolStrip(toolStrip);
                return;
            }
            // A different view of the same type reuses the existing items and just rebinds Tag,
            // since the toolset depends only on the view type.
            if ((currentView != null) && (currentView.GetType() == dataView.GetType())) {
                toolStrip.Tag = dataView;
                UpdateToolStrip(toolStrip);
                return;
            }
            CreateToolStrip(toolStrip, dataView);
        }

        /// <summary>
        /// Updates the tool strip associated with a specified data view.
        /// </summary>
        public static void UpdateToolStrip(IDataView dataView)
        {
            // Does nothing when no strip shows this view, because the overload ignores null.
            UpdateToolStrip(FindStrip(dataView));
        }

        /// <summary>
        /// Updates all tool strips that display tools for the data view type of a specified toolset.
        /// </summary>
        public static void UpdateAllToolStrips(IDataViewToolset toolset)
        {
            if (toolset == null) {
                return;
            }
            var type = toolset.ViewType;
            foreach (var toolStrip in strips) {
                var dataView = toolStrip.Tag as IDataView;
                // Exact type match, consistent with GetViewToolStrips; strips for derived view
                // types are not refreshed.
                if (dataView != null && dataView.GetType() == type) {
                    UpdateToolStrip(toolStrip);
                }
            }
        }

        #endregion
    }
}
