/*
 * Implements a two-point measurement on an image view that plots pixel values along the chosen
 * segment in a separate window. Each view gets a ProfileViewStateObject holding the points and a
 * lazily created ProfileForm. When the measurement finishes, or the form's Refresh button is
 * clicked, ShowProfile rounds the points, asks the image view for per-channel profiles and loads
 * them into the form's ProfileView. ProfileForm hosts that view under a toolbar built from the
 * shared ProfileView toolset plus a Refresh button, whose clicks come back through the state
 * object's ProfileRefreshRequested event.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using ZENLEVIO.Common;

using TallaRo.Controls;
using WelreVio.Controls;
using WelreVio.Drawing;

namespace WelreVio.Data.ImageViewTools
{
	class PreviewProfileMeasurement: PreviewMeasurementBase
	{
		/// <summary>
		/// One shared single-element array, returned for every view.
		/// </summary>
		static readonly decimal[] Values = new decimal[1];

		/// <summary>
		/// Passes 2 to the base, matching the two segment endpoints that ShowProfile requires.
		/// </summary>
		public PreviewProfileMeasurement() : base(2)
		{
			Retranslate();
		}

		public override void Retranslate()
		{
			Tip = Translator.Tr("Computes 2D profile for line segment selected on image.");
		}

		public override Image Icon
		{
			get { return Properties.Resources.profile_tool_22px; }
		}

		public override String Tip { get; set; }

		protected override decimal[] GetValues(IDataView view)
		{
			return Values;
		}

		protected override DataViewStateObject CreateViewStateObject(IDataView view)
		{
			var stateObject = new ProfileViewStateObject(view);
			// Lets the form's Refresh button recompute the profile from the points already stored
			// for this view.
			stateObject.ProfileRefreshRequested += stateObject_ProfileRefreshRequested;
			return stateObject;
		}

		void stateObject_ProfileRefreshRequested(object sender, DataViewEventArgs e)
		{
			ShowProfile(e.View as ImageView);
		}

		protected override void OnMeasurementFinished(ImageView view)
		{
			ShowProfile(view);
		}

		/// <summary>
		/// Stops unless the view is alive and exactly two points are set. Endpoints are rounded to
		/// whole pixels, e.g. (10.4, 3.6) becomes (10, 4), so the title shows the pixels actually
		/// sampled.
		/// </summary>
		void ShowProfile(ImageView imageView)
		{
			if (imageView == null || imageView.IsDisposed)
				return;
			var viewState = GetViewState(imageView) as ProfileViewStateObject;
			if (viewState == null || viewState.PointCount != 2)
				return;
			var point1 = new Point((int)Math.Round(viewState.Points[0].X), (int)Math.Round(viewState.Points[0].Y));
			var point2 = new Point((int)Math.Round(viewState.Points[1].X), (int)Math.Round(viewState.Points[1].Y));
			
			float[][] profileForImage = null;
			// A zero-length segment after rounding yields no profile, and the form is left
			// untouched.
			if (point1 != point2)
			    profileForImage = imageView.CreateImageProfile(point1, point2);
			if (profileForImage != null)
			{
				// Reading ProfileForm creates the form on first use, so ProfileView is looked up
				// only after this point.
				viewState.ProfileForm.Text = String.Format(Translator.Tr("Image profile for segment ({0}, {1}) - ({2}, {3})"),
				                                           point1.X, point1.Y, point2.X, point2.Y);
				
				// A visible form is only focused; otherwise it is shown owned by the image view's
				// window.
				if (viewState.ProfileForm.Visible)
					viewState.ProfileForm.Select();
				else
					viewState.ProfileForm.Show(imageView.FindForm());
				// Paints the form immediately, before the profile data is loaded.
				viewState.ProfileForm.Update();
				
				if (viewState.ProfileView != null)
				{
					viewState.ProfileView.Clear();
					if (profileForImage != null)
					{
					    // Two to four channels get a fixed four-colour palette by channel index; a
					    // single channel or more than four all use light blue.
					    if (profileForImage.Length > 1 && profileForImage.Length <= 4)
					    {
					        var colors = new Color[] { Color.FromArgb(0xff, 0x5e, 0x5e),
					            				   Color.FromArgb(0x00, 0xbb, 0x2f),
					            				   Color.FromArgb(0x18, 0xa8, 0xfe),
					        					   Color.LightGray };
					        for (int i = 0; i < profileForImage.Length; i++)
					            viewState.ProfileView.AddProfile(profileForImage[i], colors[i]);
					    }
					    else
					    {
					        for (int i = 0; i < profileForImage.Length; i++)
					            viewState.ProfileView.AddProfile(profileForImage[i], Color.LightBlue);
					    }
					}
				}
			}
		}

		/// <summary>
		/// Window that hosts a ProfileView below a toolbar of the ProfileView tools and a Refresh
		/// button.
		/// </summary>
		class ProfileForm: Form
		{
			/// <summary>
			/// Forwards to the Refresh button's Click, so subscribe only after View has been set
			/// once (that creates the button). Every View change builds a new button, and handlers
			/// added earlier stay on the old one.
			/// </summary>
			public event EventHandler ProfileRefreshRequested
			{
				add { refreshButton.Click += value; }
				remove { refreshButton.Click -= value; }
			}
			
			ToolStripContainer toolStripContainer;
			WelreVio.Controls.ToolStrip toolStrip;
			ProfileView view;
			ToolStripButton refreshButton;
			
			public ProfileForm()
			{
				InitializeComponents();
				// Rescales the 22-pixel icon size set in InitializeComponents by the DPI factor,
				// e.g. 1.5 gives 33x33.
				toolStrip.ImageScalingSize = new Size((int)(22 * HighDPIHelper.RelativeDPI), (int)(22 * HighDPIHelper.RelativeDPI));
			}

			public ProfileView View
			{
				get { return view; }
				set
				{
					// Returns early only when nothing changes and the toolbar already exists, so
					// the first assignment, even of null, always builds it.
					if (view == value && refreshButton != null)
						return;
					// Removes the previous view from the content panel before the new one is
					// added.
					if (view != null)
						toolStripContainer.ContentPanel.Controls.Clear();
					view = value;
					// Rebuilds the toolbar after the new view is stored, so option buttons read
					// their state from it.
					toolStrip.Items.Clear();
					AddProfileTools();
					if (view != null)
					{
						view.Dock = DockStyle.Fill;
						toolStripContainer.ContentPanel.Controls.Add(value);
						// Activates the tool of the first checked button. The toolbar always holds
						// at least the Refresh items, so the toolset fallback is reached only when
						// it is empty.
						view.Toolset.CurrentTool = toolStrip.Items.Count > 0 ? toolStrip.Items.OfType<ToolStripButton>().First(b => b.Checked).Tag as IDataViewTool
							: DataViewToolset<ProfileView>.Instance.Tools.First();
						view.Select();
					}
				}
			}

			/// <summary>
			/// Adds one button per ProfileView tool, in toolset order. A separator goes before a
			/// button whose kind (command, option or manual) differs from the previous one; for
			/// example command, command, option gives a separator before the option button.
			/// Handlers read View at click time, not when the button is built.
			/// </summary>
			void AddProfileTools()
			{
				Type lastToolsGroup = null;
				bool addSeparator = false;
				toolStrip.SuspendLayout();
				foreach (var ltool in DataViewToolset<ProfileView>.Instance.Tools)
				{
					// Copies the loop variable so each handler captures its own tool.
					var tool = ltool;
					ToolStripButton button = new ToolStripButton(tool.Icon);
					button.DisplayStyle = ToolStripItemDisplayStyle.Image;
					button.Name = tool.ToString();
					button.Text = tool.ToString();
					button.ToolTipText = tool.Tip;
					button.Tag = tool;
					if (tool is IDataViewCommandTool)
					{
						button.Click += (s, e) => (tool as IDataViewCommandTool).Command(View);
						addSeparator = lastToolsGroup != null && lastToolsGroup != typeof(IDataViewCommandTool);
						lastToolsGroup = typeof(IDataViewCommandTool);
					}
					else if (tool is IDataViewOptionTool)
					{
						// Option buttons start disabled without a view and start checked according
						// to the tool's current value for it.
						button.Enabled = View != null;
						button.Checked = (tool as IDataViewOptionTool).GetValue(View);
						button.CheckOnClick = true;
						button.CheckedChanged += (s, e) => (tool as IDataViewOptionTool).SetValue(((s as ToolStripButton).Checked), View);
						addSeparator = lastToolsGroup != null && lastToolsGroup != typeof(IDataViewOptionTool);
						lastToolsGroup = typeof(IDataViewOptionTool);
					}
					else
					{
						// button is manual tool
						button.CheckOnClick = false;
						// Manual tools act as a radio group: the initial check compares against
						// the shared toolset's current tool, a click checks only the clicked
						// button, and a newly checked button becomes the view toolset's current
						// tool.
						button.Checked = (tool == DataViewToolset<ProfileView>.Instance.CurrentTool);
						button.Click += (s, e) => { foreach (var b in toolStrip.Items.OfType<ToolStripButton>())
						                            	b.Checked = b.Tag == (s as ToolStripButton).Tag; };
						button.CheckedChanged += (s, e) => { if ((s as ToolStripButton).Checked) view.Toolset.CurrentTool = (s as ToolStripButton).Tag as IDataViewTool; };
						addSeparator = lastToolsGroup != null && lastToolsGroup != typeof(IDataViewManualTool);
						lastToolsGroup = typeof(IDataViewManualTool);
					}
					
					if (addSeparator)
						toolStrip.Items.Add("-");
					toolStrip.Items.Add(button);
				}
				
				// refresh tool
				toolStrip.Items.Add("-");
				// The Refresh button always comes last, after its own separator.
				refreshButton = new ToolStripButton(Translator.Tr("Refresh"), null);
				toolStrip.Items.Add(refreshButton);
				toolStrip.ResumeLayout(false);
				toolStrip.PerformLayout();
			}

			/// <summary>
			/// Builds the toolbar and container layout, suspending layout while they are set up.
			/// </summary>
			void InitializeComponents()
			{
				toolStripContainer = new ToolStripContainer();
			    this.toolStrip = new WelreVio.Controls.ToolStrip();
			    
				#region Form layout
				this.SuspendLayout();
			    this.toolStripContainer.SuspendLayout();
			    this.toolStrip.SuspendLayout();
			        
			    this.toolStrip.ImageScalingSize = new Size(22, 22);
			    this.toolStrip.Location = new Point(0, 24);
			    this.toolStrip.Name = "toolStrip";
			    this.toolStrip.Size = new Size(10, 29);
			    this.toolStrip.TabIndex = 2;
			    this.toolStrip.Visible = true;
			    this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			    
			    // toolStripContainer
			    this.toolStripContainer.ContentPanel.AutoScroll = false;
			    this.toolStripContainer.ContentPanel.BackColor = SystemColors.AppWorkspace;
			    this.toolStripContainer.Dock = DockStyle.Fill;
			    this.toolStripContainer.Location = new Point(0, 0);
			    this.toolStripContainer.Name = "toolStripContainer";
			    this.toolStripContainer.TabIndex = 0;
			    this.toolStripContainer.Text = "toolStripContainer";
			    this.toolStripContainer.TopToolStripPanel.Controls.Add(this.toolStrip);
			    // ProfileForm
			    this.FormBorderStyle = FormBorderStyle.Sizable;
			    this.StartPosition = FormStartPosition.WindowsDefaultBounds;
			    this.ShowInTaskbar = false;
			    this.ShowIcon = false;
			    this.MinimizeBox = false;
			    this.Controls.Add(this.toolStripContainer);
			    this.toolStripContainer.ResumeLayout(false);
			    this.toolStrip.ResumeLayout(false);
			    this.ResumeLayout(false);
			    this.toolStripContainer.PerformLayout();
			    this.toolStrip.PerformLayout();
			    this.PerformLayout();
				#endregion
			}
		}
		
		/// <summary>
		/// Per-view state for the profile measurement. It holds the two points (through the base)
		/// and owns the profile window, disposing it in Dispose.
		/// </summary>
		protected class ProfileViewStateObject: DataViewStateObject, IDisposable
		{
			public event EventHandler<DataViewEventArgs> ProfileRefreshRequested;

			public ProfileViewStateObject(IDataView view): base(view, 2)
			{
			}

			public ProfileView ProfileView
			{
				// Null until the form exists, and also when the form holds no ProfileView.
				get { return profileForm == null ? null : profileForm.View; }
			}

			public Form ProfileForm
			{
				get
				{
					// Rebuilds the form if it was never created or was closed and disposed, so
					// callers always get a live window.
					if (profileForm == null || profileForm.IsDisposed)
						CreateProfileForm();
					return profileForm;
				}
			}			

			PreviewProfileMeasurement.ProfileForm profileForm;
			
			void CreateProfileForm()
			{
				profileForm = new PreviewProfileMeasurement.ProfileForm();
				Control profileView;
				try
				{
					// Viewer creation can throw. The catch keeps the exception message in a label
					// instead of letting it escape.
					profileView = new ProfileView() { ShowViewInfo = false };
				}
				catch (Exception ex)
				{
					profileView = new Label() { Text = Translator.Tr("Profile preview is unavailable!") + "\n\n" + ex.Message,
						AutoSize = false, TextAlign = ContentAlignment.MiddleCenter };
				}
				// The as cast yields null for anything but a ProfileView, and the View setter then
				// builds the toolbar without a view. View must be set before the refresh
				// subscription below, because that subscription needs the button.
				profileForm.View = profileView as ProfileView;
				profileForm.ProfileRefreshRequested += profileForm_ProfileRefreshRequested;
			}
			
			void profileForm_ProfileRefreshRequested(object sender, EventArgs e)
			{
				// Re-raises with this state object's view, so the handler knows which image view
				// to recompute.
				if (ProfileRefreshRequested != null)
					ProfileRefreshRequested(this, new DataViewEventArgs(View));
			}
			
			
			public void Dispose()
			{
				// Clears the field after disposing, so a later ProfileForm access creates a new
				// window.
				if (profileForm != null)
				{
					if (!profileForm.IsDisposed)
					    profileForm.Dispose();
					profileForm = null;
				}
				GC.SuppressFinalize(this);
			}
		}
	}
}
