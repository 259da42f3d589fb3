using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs;

namespace ElementsPresenterControl
{
    public enum ViewModeType
    {
        Small,
        List,
        Details
    }

    /// <summary>
    /// One entry of the filter combo box: a name and the test an element must pass to be listed.
    /// </summary>
    public class FilterComboBoxItem
    {
        public string Name { get; }

        public Func<IElement, bool> Filter { get; }

        public FilterComboBoxItem(string name, Func<IElement, bool> filter)
        {
            Name = name;
            Filter = filter;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Builds the list entries, so each dialog can show its own kind of entry.
    /// </summary>
    public abstract class ViewElementAbstractFactory
    {
        public abstract ViewElement Create(ElementsPresenter parent, ViewModeType viewMode);
    }

    internal class DefaultViewElementFactory : ViewElementAbstractFactory
    {
        public override ViewElement Create(ElementsPresenter parent, ViewModeType viewMode)
        {
            return new ViewElement(parent, viewMode);
        }
    }

    /// <summary>
    /// One list entry: the element's thumbnail and its file name. Small entries are tiles with the
    /// name under the thumbnail; List and Details entries are rows with the name beside it.
    /// </summary>
    public class ViewElement : UserControl
    {
        protected readonly ElementsPresenter parentPresenter;
        protected readonly ViewModeType viewMode;
        protected IElement element;
        protected readonly LinkLabel linkLabel = new LinkLabel();
        protected readonly PictureBox thumbnailPictureBox = new PictureBox();
        private readonly ToolTip elementTip = new ToolTip();
        private bool selected;

        public ViewElement(ElementsPresenter parentPresenter, ViewModeType viewMode)
        {
            this.parentPresenter = parentPresenter;
            this.viewMode = viewMode;
            Size = viewMode == ViewModeType.Small ? HighDPIHelper.Rescale(new Size(110, 100)) : HighDPIHelper.Rescale(new Size(220, 50));
            Margin = new Padding(2);
            thumbnailPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            thumbnailPictureBox.Location = new Point(HighDPIHelper.Rescale(2), HighDPIHelper.Rescale(2));
            linkLabel.AutoEllipsis = true;
            linkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            Controls.Add(thumbnailPictureBox);
            Controls.Add(linkLabel);
            MouseDown += OnEntryMouseDown;
            thumbnailPictureBox.MouseDown += OnEntryMouseDown;
        }

        public IElement Element
        {
            get { return element; }
            set
            {
                element = value;
                UpdateContents();
            }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                BackColor = value ? SystemColors.Highlight : SystemColors.ControlLightLight;
                linkLabel.LinkColor = value ? SystemColors.HighlightText : Color.RoyalBlue;
            }
        }

        private void OnEntryMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && element != null)
                parentPresenter.OnElementClicked(element, ModifierKeys);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (element != null)
                UpdateContents();
        }

        protected virtual void UpdateContents()
        {
            if (element == null)
                return;
            thumbnailPictureBox.Image = element.ThumbnailImage;
            linkLabel.Text = element.FriendlyFileName;
            elementTip.SetToolTip(thumbnailPictureBox, element.GetTip());
            if (viewMode == ViewModeType.Small)
            {
                thumbnailPictureBox.Size = new Size(Width - HighDPIHelper.Rescale(4), Height - HighDPIHelper.Rescale(25));
                linkLabel.Location = new Point(HighDPIHelper.Rescale(2), thumbnailPictureBox.Bottom + HighDPIHelper.Rescale(2));
                linkLabel.Size = new Size(Width - HighDPIHelper.Rescale(4), HighDPIHelper.Rescale(21));
            }
            else
            {
                thumbnailPictureBox.Size = HighDPIHelper.Rescale(new Size(56, 46));
                linkLabel.Location = new Point(thumbnailPictureBox.Right + HighDPIHelper.Rescale(4), (Height - HighDPIHelper.Rescale(21)) / 2);
                linkLabel.Size = new Size(Width - thumbnailPictureBox.Right - HighDPIHelper.Rescale(8), HighDPIHelper.Rescale(21));
            }
        }
    }

    /// <summary>
    /// An entry whose name link asks for a new image path.
    /// </summary>
    public class ViewElement_ChangePath : ViewElement
    {
        public ViewElement_ChangePath(ElementsPresenter parentPresenter, ViewModeType viewMode)
            : base(parentPresenter, viewMode)
        {
            linkLabel.LinkClicked += (sender, args) =>
            {
                if (element != null)
                    parentPresenter.parent.OnChangeImagePathRequested(element);
            };
        }
    }

    /// <summary>
    /// The scrolling list of entries of the filtered elements, marking the selected ones.
    /// </summary>
    public class ElementsPresenter : FlowLayoutPanel
    {
        public readonly ElementsPresenterControl parent;
        private readonly List<ViewElement> views = new List<ViewElement>();

        public ElementsPresenter(ElementsPresenterControl parent)
        {
            this.parent = parent;
            AutoScroll = true;
            BackColor = SystemColors.ControlLightLight;
        }

        internal void UpdateContents()
        {
            SuspendLayout();
            foreach (var view in views)
            {
                Controls.Remove(view);
                view.Dispose();
            }
            views.Clear();
            var selection = parent.SelectionManager;
            if (selection != null)
            {
                FlowDirection = parent.ViewMode == ViewModeType.Small ? FlowDirection.LeftToRight : FlowDirection.TopDown;
                WrapContents = parent.ViewMode == ViewModeType.Small;
                var selected = new HashSet<IElement>(selection.SelectedElements);
                foreach (var element in selection.FilteredElements)
                {
                    var view = parent.ViewElementFactory.Create(this, parent.ViewMode);
                    if (parent.ViewMode != ViewModeType.Small)
                        view.Width = ClientSize.Width - SystemInformation.VerticalScrollBarWidth - view.Margin.Horizontal;
                    view.Element = element;
                    view.Selected = selected.Contains(element);
                    views.Add(view);
                    Controls.Add(view);
                }
            }
            ResumeLayout();
        }

        internal void UpdateSelection()
        {
            var selection = parent.SelectionManager;
            if (selection == null)
                return;
            var selected = new HashSet<IElement>(selection.SelectedElements);
            foreach (var view in views)
                view.Selected = selected.Contains(view.Element);
        }

        /// <summary>
        /// A plain click selects the element alone, Ctrl toggles it, Shift selects the run from
        /// the last selected element to it.
        /// </summary>
        internal void OnElementClicked(IElement element, Keys modifiers)
        {
            var selection = parent.SelectionManager;
            if (selection == null)
                return;
            if ((modifiers & Keys.Control) == Keys.Control)
            {
                parent.OnSelectElementRequested(element, !selection.SelectedElements.Contains(element));
            }
            else if ((modifiers & Keys.Shift) == Keys.Shift && selection.IsElementSelected)
            {
                var filtered = selection.FilteredElements.ToList();
                int from = filtered.IndexOf(selection.LastSelectedElement());
                int to = filtered.IndexOf(element);
                var run = new HashSet<IElement>(filtered.Skip(Math.Min(from, to)).Take(Math.Abs(to - from) + 1));
                parent.OnSelectMultipleElementsRequested(run);
            }
            else
            {
                parent.OnSelectMultipleElementsRequested(new HashSet<IElement> { element });
            }
            UpdateSelection();
        }
    }

    /// <summary>
    /// Image list of the data dialogs: a toolbar (add, remove, filter, view mode), the entries
    /// and an element count. It changes nothing itself: it asks its owner through the *Requested
    /// events and shows the owner's selection manager.
    /// </summary>
    public class ElementsPresenterControl : UserControl
    {
        protected readonly ToolStrip toolStrip = new ToolStrip();
        protected readonly ToolStrip toolStrip2 = new ToolStrip();
        protected readonly ToolStripLabel countLabel = new ToolStripLabel();
        protected readonly ElementsPresenter elementsPresenter;
        private readonly ToolStripComboBox filterComboBox = new ToolStripComboBox();
        private readonly ToolStripButton viewModeButton = new ToolStripButton();
        private ISelectionManagerReadOnly selectionManager;
        private ViewElementAbstractFactory viewElementFactory = new DefaultViewElementFactory();

        public event Action<List<IElement>> RemoveElementsRequested;
        public event Action<IElement, bool> SelectElementRequested;
        public event Action<HashSet<IElement>> SelectMultipleElementsRequested;
        public event Action OpenAddImageDialogRequested;
        public event Action<IElement> ChangeImagePathRequested;
        public event Action<List<string>> AddImagesDragAndDropRequested;
        public event Action<Func<IElement, bool>> ChangeFilterRequested;

        public ElementsPresenterControl()
        {
            elementsPresenter = new ElementsPresenter(this) { Dock = DockStyle.Fill };
            var addButton = new ToolStripButton(Translator.Tr("Add images")) { DisplayStyle = ToolStripItemDisplayStyle.Text };
            addButton.Click += (sender, args) => OpenAddImageDialogRequested?.Invoke();
            var removeButton = new ToolStripButton(Translator.Tr("Remove")) { DisplayStyle = ToolStripItemDisplayStyle.Text };
            removeButton.Click += (sender, args) => RemoveSelected();
            viewModeButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            viewModeButton.Click += (sender, args) => SetViewMode(ViewMode == ViewModeType.Small ? ViewModeType.Details : ViewModeType.Small);
            filterComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            filterComboBox.SelectedIndexChanged += (sender, args) =>
            {
                var item = filterComboBox.SelectedItem as FilterComboBoxItem;
                ChangeFilterRequested?.Invoke(item?.Filter);
                UpdateContents();
            };
            toolStrip.Items.AddRange(new ToolStripItem[] { addButton, removeButton, filterComboBox, viewModeButton });
            toolStrip2.Items.Add(countLabel);
            toolStrip2.Dock = DockStyle.Bottom;
            Controls.Add(elementsPresenter);
            Controls.Add(toolStrip2);
            Controls.Add(toolStrip);
            AllowDrop = true;
            SetViewMode(ViewModeType.Small);
        }

        public ViewModeType ViewMode { get; private set; }

        public ViewElementAbstractFactory ViewElementFactory
        {
            get { return viewElementFactory; }
            set
            {
                viewElementFactory = value ?? new DefaultViewElementFactory();
                UpdateContents();
            }
        }

        public ISelectionManagerReadOnly SelectionManager
        {
            get { return selectionManager; }
            set
            {
                if (selectionManager != null)
                    selectionManager.CurrentElementChanged -= OnCurrentElementChanged;
                selectionManager = value;
                if (selectionManager != null)
                    selectionManager.CurrentElementChanged += OnCurrentElementChanged;
                UpdateContents();
            }
        }

        private void OnCurrentElementChanged(IElement element)
        {
            elementsPresenter.UpdateSelection();
        }

        public void SetViewMode(ViewModeType viewMode)
        {
            ViewMode = viewMode;
            viewModeButton.Text = viewMode == ViewModeType.Small ? Translator.Tr("Details") : Translator.Tr("Thumbnails");
            UpdateContents();
        }

        /// <summary>
        /// Replaces the filters; the first one is selected. With none the combo box is hidden
        /// and every element is listed.
        /// </summary>
        public void SetFilters(IEnumerable<FilterComboBoxItem> filters)
        {
            filterComboBox.Items.Clear();
            filterComboBox.Items.AddRange(filters.Cast<object>().ToArray());
            filterComboBox.Visible = filterComboBox.Items.Count > 0;
            if (filterComboBox.Items.Count > 0)
                filterComboBox.SelectedIndex = 0;
        }

        public void SelectFilter(FilterComboBoxItem filter)
        {
            filterComboBox.SelectedItem = filter;
        }

        public void UpdateContents()
        {
            elementsPresenter.UpdateContents();
            countLabel.Text = selectionManager == null ? string.Empty
                : Translator.Tr("Images") + ": " + selectionManager.FilteredElements.Count() + "/" + selectionManager.AllElementsCount;
        }

        private void RemoveSelected()
        {
            if (selectionManager == null || !selectionManager.IsElementSelected)
                return;
            RemoveElementsRequested?.Invoke(selectionManager.SelectedElements.ToList());
            UpdateContents();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Delete)
            {
                RemoveSelected();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            base.OnDragEnter(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
            {
                AddImagesDragAndDropRequested?.Invoke(files.Where(File.Exists).ToList());
                UpdateContents();
            }
            base.OnDragDrop(e);
        }

        internal void OnChangeImagePathRequested(IElement element)
        {
            ChangeImagePathRequested?.Invoke(element);
        }

        internal void OnSelectElementRequested(IElement element, bool selected)
        {
            SelectElementRequested?.Invoke(element, selected);
        }

        internal void OnSelectMultipleElementsRequested(HashSet<IElement> elements)
        {
            SelectMultipleElementsRequested?.Invoke(elements);
        }
    }

    /// <summary>
    /// A three-state mark drawn as a glyph: a green tick when checked, a red cross when not, a
    /// grey question mark when unknown (null). Clicking leaves the state to the owner.
    /// </summary>
    public class ImageCheckBox : Control
    {
        private bool? isChecked;

        public ImageCheckBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public bool? Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            var box = new Rectangle(2, 2, Width - 5, Height - 5);
            float w = box.Width, h = box.Height;
            using (var pen = new Pen(isChecked == true ? Color.LimeGreen : isChecked == false ? Color.Red : Color.Gray, Math.Max(2f, w / 8)))
            {
                g.DrawEllipse(pen, box);
                if (isChecked == true)
                {
                    g.DrawLines(pen, new[] { new PointF(box.X + w * 0.25f, box.Y + h * 0.5f), new PointF(box.X + w * 0.45f, box.Y + h * 0.7f), new PointF(box.X + w * 0.75f, box.Y + h * 0.3f) });
                }
                else if (isChecked == false)
                {
                    g.DrawLine(pen, box.X + w * 0.3f, box.Y + h * 0.3f, box.X + w * 0.7f, box.Y + h * 0.7f);
                    g.DrawLine(pen, box.X + w * 0.7f, box.Y + h * 0.3f, box.X + w * 0.3f, box.Y + h * 0.7f);
                }
                else
                {
                    using (var font = new Font(Font.FontFamily, Math.Max(6f, h / 2.5f), FontStyle.Bold))
                    using (var brush = new SolidBrush(pen.Color))
                    {
                        var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                        g.DrawString("?", font, brush, box, format);
                    }
                }
            }
        }
    }
}
