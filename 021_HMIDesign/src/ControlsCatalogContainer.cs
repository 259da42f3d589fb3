/*
 * Stacks a SearchBox above a ControlsCatalog and routes the search box's Search event to
 * PerformSearch and its SearchCancel event to CancelSearch. The catalog is exposed so callers can
 * fill it, and the search bar can be hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLEVIO.Controls;

namespace HMI.Design
{
    public class ControlsCatalogContainer : ContainerControl
    {
        SearchBox searchBox;
        ControlsCatalog controlsCatalog;

        public ControlsCatalogContainer()
        {
            searchBox = new SearchBox();
            controlsCatalog = new ControlsCatalog();

            // Layout is suspended while dock and size settings are made, then applied once by
            // PerformLayout.
            this.SuspendLayout();

            this.searchBox.Dock = DockStyle.Top;
            this.searchBox.Location = new Point(0, 0);
            // The box is made 5 pixels taller, and its padding of 3 top and 2 bottom uses those
            // pixels.
            this.searchBox.Height += 5;
            this.searchBox.Padding = new Padding(0, 3, 16, 2);
            this.searchBox.TabIndex = 0;
            this.searchBox.BackColor = SystemColors.Control;
            this.searchBox.Search += this.SearchBox_Search;
            this.searchBox.SearchCancel += this.SearchBox_SearchCancel;

            this.controlsCatalog.Dock = DockStyle.Fill;
            this.controlsCatalog.Location = new Point(0, this.searchBox.Bottom);
            this.controlsCatalog.TabIndex = 1;

            // Docking runs from the last added control to the first. The search box therefore
            // claims the top strip before the catalog fills what remains; swapping these lines
            // would let the catalog cover it.
            this.Controls.Add(this.controlsCatalog);
            this.Controls.Add(this.searchBox);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void SearchBox_Search(object sender, SearchBox.SearchEventArgs e)
        {
            this.controlsCatalog.PerformSearch(e.SearchText);
        }

        private void SearchBox_SearchCancel(object sender, EventArgs e)
        {
            this.controlsCatalog.CancelSearch();
        }

        public ControlsCatalog ControlsCatalog
        {
            get
            {
                return controlsCatalog;
            }
        }

        /// <summary>
        /// Hiding the box lets the Fill-docked catalog take the whole area.
        /// </summary>
        public bool SearchBarVisible
        {
            get
            {
                return this.searchBox.Visible;
            }
            set
            {
                this.searchBox.Visible = value;
            }
        }
    }
}
