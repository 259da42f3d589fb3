/*
 * Extends the Windows Forms tab control with a header that can be hidden and a CurrentTab port.
 * Hiding the header saves the tab item size and size mode so showing it again can restore them.
 * While the header is hidden, selection is cancelled unless it comes through the CurrentTab
 * setter. In design mode, a custom control collection keeps the native tab strip order in step
 * when a page's child index changes, and a dashed border marks the control's bounds.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace HMI.Controls
{
	[ToolboxBitmap(typeof(System.Windows.Forms.TabControl))]
	[HMITranslatedDescription("Manages and displays to the user a related collection of tabs that can contain controls and components.")]
	public class TabControl : System.Windows.Forms.TabControl
	{
		// Native methods for setting the tab index
		[DllImport("User32.dll")]
		static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
		const uint TCM_FIRST = 0x1300;
		const uint TCM_INSERTITEM = TCM_FIRST + 62;

		bool headerVisible = true;
		Size storedSize;
		TabSizeMode storedSizeMode;
		private bool enableSelecting;

		// Overriden method for creating a new control collection
		protected override Control.ControlCollection CreateControlsInstance()
		{
			// Replaces the standard collection so that reordering pages through SetChildIndex also
			// moves their tab headers.
			return new MyControlCollection(this);
		}

		// Custom collection class
		class MyControlCollection : ControlCollection
		{
			TabControl owner;

			public MyControlCollection(TabControl owner) : base(owner)
			{
				this.owner = owner;
			}

			public override void SetChildIndex(Control child, int newIndex)
			{
				TabPage page = child as TabPage;
				if (page == null)
				{
					throw new ArgumentException("Invalid child control for TabControl.");
				}

				// Check the new index is within the range
				if (newIndex >= Count || newIndex == -1)
				{
					// An index past the end or -1 means the last position: with 3 pages, 7 becomes
					// 2.
					newIndex = Count - 1;
				}

				// Set the tab index
				owner.SetTabPageIndex(page, newIndex);
				// The native tab order is updated before the managed child order; layout,
				// selection and repaint then follow.
				base.SetChildIndex(child, newIndex);
				owner.PerformLayout();
				owner.UpdateTabSelection(true);
				owner.Invalidate();
			}
		}

		void SetTabPageIndex(TabPage page, int newIndex)
		{
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}

			// Check if we are in design mode and do not set the index otherwise
			if (Controls.Count != TabPages.Count || !DesignMode)
			{
				// Outside the designer, or while the page and control counts differ, nothing is
				// moved and only the base reorder applies.
				return;
			}

			// Get the current item index
			int currentIndex = this.TabPages.IndexOf(page);

			// Check if the index should be changed
			if (currentIndex < 0 || newIndex >= TabPages.Count || currentIndex == newIndex)
			{
				return;
			}

			// Get the internal methods needed to set the tab index using reflection
			var removeMethod = typeof(TabControl).GetMethod("RemoveTabPage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			var insertMethod = typeof(TabControl).GetMethod("Insert", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			var tcitemGetter = typeof(TabPage).GetMethod("GetTCITEM", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

			// If any of the three reflected members is not found, the page is left where it is.
			if (removeMethod == null || insertMethod == null || tcitemGetter == null)
			{
				return;
			}

			// Call the internal methods
			removeMethod.Invoke(this, new object[] { currentIndex });
			if (IsHandleCreated)
			{
				var tcitem = tcitemGetter.Invoke(page, null);
				IntPtr tcityemPtr = Marshal.AllocHGlobal(Marshal.SizeOf(tcitem.GetType()));
				try
				{
					Marshal.StructureToPtr(tcitem, tcityemPtr, false);
					// TCM_INSERTITEM returns the new item's index or -1 on failure; -1 skips the
					// managed insert below.
					newIndex = (int)SendMessage(this.Handle, TCM_INSERTITEM, new IntPtr(newIndex), tcityemPtr);
					Marshal.DestroyStructure(tcityemPtr, tcitem.GetType());
				}
				finally
				{
					Marshal.FreeHGlobal(tcityemPtr);
				}
			}

			// Ensure the insertion succeeded
			if (newIndex >= 0)
			{
				insertMethod.Invoke(this, new object[] { newIndex, page });
			}
		}

		protected override void OnSelecting(TabControlCancelEventArgs e)
		{
			// Blocks user tab switching while the header is hidden, because no tabs are visible to
			// click.
			if (!headerVisible && !this.enableSelecting) {
				e.Cancel = true;
			}
			base.OnSelecting(e);
		}

		/// <summary>
		/// Hides the base SelectedIndex so assignments to it also go through CurrentTab and its
		/// selection permit.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int SelectedIndex
		{
			get
			{
				return CurrentTab;
			}
			set
			{
				CurrentTab = value;
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[HMIPortProperty(HMIPortDirection.ReadWrite)]
		public int CurrentTab
		{
			get
			{
				return base.SelectedIndex;
			}
			set
			{
				int newIndex = value;
				// Any negative value, such as -5, becomes -1, which clears the selection.
				if (value < 0) {
					newIndex = -1;
				}
				// Raised only around this assignment, so OnSelecting lets the change through even
				// when the header is hidden.
				this.enableSelecting = true;
				try {
					base.SelectedIndex = newIndex;
				}
				finally {
					this.enableSelecting = false;
				}
			}
		}

		/// <summary>
		/// An alias for SelectedIndexChanged, so handlers run on any selection change, including
		/// user clicks.
		/// </summary>
		public event EventHandler CurrentTabChanged
		{
			add
			{
				base.SelectedIndexChanged += value;
			}
			remove
			{
				base.SelectedIndexChanged -= value;
			}
		}

		// Overriden OnPaint method for drawing the designtime line
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (DesignMode)
			{
				Graphics g = e.Graphics;
				Pen p = new Pen(SystemColors.ControlDarkDark);
				p.DashPattern = new float[] { 3, 1 };

				// Draw the dashed line
				g.DrawRectangle(p, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
			}
		}

		// property for setting the header visibility according to the input
		[HMIBrowsable(false)]
		[DefaultValue(true)]
		public bool HeaderVisible
		{
			get
			{
				return headerVisible;
			}
			set
			{
				// The early return guarantees that showing the header always follows a hide, so
				// storedSize and storedSizeMode have been filled.
				if (value == headerVisible) return;
				if (value) // show header
				{
					this.ItemSize = this.storedSize;
					this.SizeMode = this.storedSizeMode;
					this.Appearance = TabAppearance.Normal;
					if (DesignMode)
					{
						SetStyle(ControlStyles.UserPaint, false);
						DrawMode = TabDrawMode.Normal;
					}
				}
				else // hide header
				{
					this.storedSize = this.ItemSize;
					this.storedSizeMode = this.SizeMode;
					this.Appearance = TabAppearance.Buttons;
					this.SizeMode = TabSizeMode.Fixed;
					// Fixed mode with Buttons appearance and a 0×1 item size shrinks the strip so
					// no headers are visible.
					this.ItemSize = new Size(0, 1);
					if (DesignMode)
					{
						SetStyle(ControlStyles.UserPaint, true);
						DrawMode = TabDrawMode.OwnerDrawFixed;
					}
				}
				headerVisible = value;
			}
		}
	}
}
