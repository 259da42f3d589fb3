using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    /// <summary>
    /// Search field of the catalogs and the project explorer: typing searches as you go, Enter or
    /// DoSearch searches again, and the cancel button, Escape or CancelSearch ends the search.
    /// </summary>
    public class SearchBox : UserControl
    {
        public class SearchEventArgs : EventArgs
        {
            public SearchEventArgs(string searchText)
            {
                SearchText = searchText;
            }

            public string SearchText { get; private set; }
        }

        public delegate void SearchEventHandler(object sender, SearchEventArgs e);

        public event SearchEventHandler Search;
        public event EventHandler SearchCancel;
        public event EventHandler AdvancedSeach_Click;

        protected readonly TextBox tbSearch = new TextBox();
        protected readonly SearchBoxButton btCancel = new SearchBoxButton();
        protected readonly SearchBoxButton btAdvanced = new SearchBoxButton();
        protected bool searchActive;
        bool silent;

        public SearchBox()
        {
            tbSearch.Dock = DockStyle.Fill;
            tbSearch.TextChanged += (s, e) => { if (!silent) OnEditorTextChanged(); };
            tbSearch.KeyDown += (s, e) => OnEditorKeyDown(e);
            btCancel.Text = "\u00d7";
            btCancel.Dock = DockStyle.Right;
            btCancel.Width = 20;
            btCancel.Enabled = false;
            btCancel.Click += (s, e) => CancelSearch();
            btAdvanced.Text = "...";
            btAdvanced.Dock = DockStyle.Right;
            btAdvanced.Width = 20;
            btAdvanced.Visible = false;
            btAdvanced.Click += (s, e) => AdvancedSeach_Click?.Invoke(this, EventArgs.Empty);
            Controls.Add(tbSearch);
            Controls.Add(btCancel);
            Controls.Add(btAdvanced);
            Height = tbSearch.PreferredHeight;
        }

        public bool IsSearchActive
        {
            get { return searchActive; }
        }

        /// <summary>
        /// Setting the search text searches for it at once (an empty text cancels the search).
        /// </summary>
        [DefaultValue("")]
        public string SearchText
        {
            get { return tbSearch.Text; }
            set
            {
                tbSearch.Text = value ?? string.Empty;
                tbSearch.SelectionStart = tbSearch.Text.Length;
            }
        }

        /// <summary>
        /// The text in the field, set without starting a search.
        /// </summary>
        [DefaultValue("")]
        public string EditorText
        {
            get { return tbSearch.Text; }
            set
            {
                silent = true;
                try
                {
                    SearchText = value;
                }
                finally
                {
                    silent = false;
                }
            }
        }

        [DefaultValue(false)]
        public bool AdvancedSearchButtonVisible
        {
            get { return btAdvanced.Visible; }
            set { btAdvanced.Visible = value; }
        }

        public void FocusSearch()
        {
            tbSearch.Focus();
        }

        public new bool Focus()
        {
            return tbSearch.Focus();
        }

        public void DoSearch()
        {
            searchActive = true;
            btCancel.Enabled = true;
            Search?.Invoke(this, new SearchEventArgs(tbSearch.Text));
        }

        public void CancelSearch()
        {
            EditorText = string.Empty;
            searchActive = false;
            btCancel.Enabled = false;
            SearchCancel?.Invoke(this, EventArgs.Empty);
        }

        void OnEditorTextChanged()
        {
            if (tbSearch.Text.Length > 0)
            {
                DoSearch();
            }
            else if (searchActive)
            {
                CancelSearch();
            }
        }

        void OnEditorKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoSearch();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                CancelSearch();
            }
            OnKeyDown(e);
        }
    }

    /// <summary>
    /// Flat button of the search box: paints its background and its text; subclasses paint images.
    /// </summary>
    public class SearchBoxButton : Control
    {
        Image image;

        public SearchBoxButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
        }

        [DefaultValue(null)]
        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
