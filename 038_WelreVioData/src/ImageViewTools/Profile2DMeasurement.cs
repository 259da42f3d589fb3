/*
 * Implements a box measurement on an image view that renders pixel values inside the box as a
 * rotated surface in a separate window. Each view's Profile2DViewStateObject lazily builds a form
 * with a visualizer, a convexity track bar and a settings panel, and calls GetProfiles whenever
 * the data needs refreshing, including when the rotation changes. GetProfiles samples the box with
 * parallel line profiles at the chosen rotation. It left-pads each line with -1 by its offset and
 * right-pads all of them to a common length, giving a list of equal-length per-channel rows.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;

using WelreVio.Controls;

namespace WelreVio.Data.ImageViewTools
{
	class Profile2DMeasurement: PreviewMeasurementBase
	{
		static readonly decimal[] Values = new decimal[1];

		public Profile2DMeasurement(): base(2)
		{
			Retranslate();
		}

		public override void Retranslate()
		{
			Tip = Translator.Tr("Computes 3D profile for box selected on image.");
		}

		public override Image Icon
		{
			get { return Properties.Resources.profile2D_tool_22px; }
		}

		public override String Tip { get; set; }

		protected override decimal[] GetValues(IDataView view)
		{
			return Values;
		}

		protected override void OnMeasurementFinished(ImageView view)
		{
			ShowProfile(view);
		}
		
		void ShowProfile(ImageView view)
		{
			// Needs an image loaded in the view and exactly two corner points.
			if (view == null || !view.HasNonEmptyBackground)
				return;
			var viewState = GetViewState(view) as Profile2DViewStateObject;
			if (viewState == null || viewState.PointCount != 2)
				return;
			// Updating the title first creates the form, which also creates the settings and
			// visualizer that UpdateFormData and Rotation use.
			viewState.UpdateFormTitle();
			// The form is shown only when profiles were produced. A box that is too large (null)
			// or has coinciding corners (empty list) leaves it hidden.
			if (viewState.UpdateFormData(false))
			{
				if (viewState.ProfileForm.Visible)
					viewState.ProfileForm.Select();
				else
			    	viewState.ProfileForm.Show(view.FindForm());
			}
		}

		protected override DataViewStateObject CreateViewStateObject(IDataView view)
		{
			// Hands GetProfiles to the state object, so the state object can recompute data on its
			// own, for example when the rotation slider moves.
			return new Profile2DViewStateObject(view, GetProfiles);
		}

		void viewState_RotationChanged(object sender, EventArgs e)
		{
			var viewState = sender as Profile2DViewStateObject;
			if (viewState == null)
				return;
			ShowProfile(viewState.View as ImageView);
		}
		
		/// <summary>
		/// Returns null after an error message when either side exceeds 8000 pixels, and an empty
		/// list when the rounded corners coincide. Otherwise it returns one entry per sampled line,
		/// each holding per-channel float arrays of equal length.
		/// </summary>
		List<float[][]> GetProfiles(ImageView view)
		{
			var result = new List<float[][]>();
			var viewState = (Profile2DViewStateObject)GetViewState(view);
			Point point1 = new Point((int)Math.Round(viewState.Points[0].X), (int)Math.Round(viewState.Points[0].Y));
			Point point2 = new Point((int)Math.Round(viewState.Points[1].X), (int)Math.Round(viewState.Points[1].Y));
			if (point1 != point2)
			{
				int minX = Math.Min(point1.X, point2.X), maxX = Math.Max(point1.X, point2.X),
					minY = Math.Min(point1.Y, point2.Y), maxY = Math.Max(point1.Y, point2.Y),
					width = maxX - minX, height = maxY - minY;
				if (width > 8000 || height > 8000)
				{
					ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Box selected for profile generation is too big."), "",
					    			MessageBoxButtons.OK, MessageBoxIcon.Error);
					return null;
				}
				
				// Rotation is in degrees, and every sampling line has slope pa = tan(-rotation).
				// For the default 15 degrees, pa is about -0.268 and the row step dy = 1 - pa is
				// about 1.268.
				double a = viewState.Rotation * Math.PI / 180, orthogonalTan = Math.Tan(-a), pa = orthogonalTan,
					sinOfAngle = Math.Sin(a), cosOfAngle = Math.Cos(a);

				#region Direct profile
				bool validX = true;
				double y1, y2 = 0, x2 = 0;
				double dy = 1 - orthogonalTan;
				int maxProfileLength = 0;
				int x1 = minX;
				for (double y = minY; y < maxY; y += dy)
				{
					// Rotation 0 gives horizontal rows from the left edge to the right edge.
					if (pa == 0)
					{
						x2 = maxX;
						y2 = y;
					}
					else
					{
						// Intercept of the line through (minX, y). The line ends where it meets
						// the top edge, e.g. for box (0,0)-(100,100) at 15 degrees, y = 10 ends
						// near (37, 0).
						y1 = y - pa * x1;
						if (validX)
						{
							y2 = minY;
							x2 = (y2 - y1) / pa;
							// Once a line would reach the top beyond maxX, this and all later
							// lines end on the right edge instead (from y of about 26.8 in the
							// example). The flag is not reset and carries into the orthogonal
							// section.
							if (x2 > maxX)
								validX = false;
						}
						if (!validX)
						{
							x2 = maxX;
							y2 = pa * x2 + y1;
						}
					}
					var p1 = new Point(x1, (int)(y + 0.5));
					var p2 = new Point((int)(x2 + 0.5), (int)(y2 + 0.5));
					var line = view.CreateImageProfile(p1, p2);
					if (line != null)
					{
						// Left-pads the line with -1 in proportion to its distance from the
						// bottom, e.g. (100 - 10) * sin 15 degrees is about 23 values, so that
						// rows are offset by their position.
						int fill = (int)Math.Round((maxY - p1.Y) * sinOfAngle);
						if (fill > 0)
						{
							var line2 = new float[line.Length][];
							for (int c = 0; c < line.Length; c++)
							{
								line2[c] = new float[line[c].Length + fill];
								for (int i = 0; i < fill; i++)
									line2[c][i] = -1;
								for (int i = 0; i < line[c].Length; i++)
									line2[c][i + fill] = line[c][i];
							}
							line = line2;
						}
						result.Add(line);
						if (line[0].Length > maxProfileLength)
							maxProfileLength = line[0].Length;
					}
				}
				#endregion
				
				#region Orthogonal profile
				// Adds lines starting on the bottom edge at steps of dx = 1 - 1/pa (about 4.73 at
				// 15 degrees), with the same slope and edge rules as above.
				if (pa != 0)
				{
					y1 = maxY;
					double dx = 1 - 1 / orthogonalTan;
					for (double x = minX; x < maxX; x += dx)
					{
						double intercept = y1 - pa * x;
						if (validX)
						{
							y2 = minY;
							x2 = (y2 - intercept) / pa;
							if (x2 > maxX)
								validX = false;
						}
						if (!validX)
						{
							x2 = maxX;
							y2 = pa * x2 + intercept;
						}
						var p1 = new Point((int)(x + 0.5), (int)y1);
						var p2 = new Point((int)(x2 + 0.5), (int)(y2 + 0.5));
						var line = view.CreateImageProfile(p1, p2);
						if (line != null)
						{
							// Padding here grows with the start's distance from the left edge,
							// scaled by the cosine of the angle.
							int fill = (int)Math.Round(((x - minX)) * cosOfAngle);
							if (fill > 0)
							{
								var line2 = new float[line.Length][];
								for (int c = 0; c < line.Length; c++)
								{
									line2[c] = new float[line[c].Length + fill];
									for (int i = 0; i < fill; i++)
										line2[c][i] = -1;
									for (int i = 0; i < line[c].Length; i++)
										line2[c][i + fill] = line[c][i];
								}
								line = line2;
							}
							result.Add(line);
							if (line[0].Length > maxProfileLength)
								maxProfileLength = line[0].Length;
						}
					}
				}
				#endregion
				
				// Right-pads every channel with -1 up to the longest line, using channel 0's
				// length as each line's length.
				for (int i = 0; i < result.Count; i++)
				{
					var profile = result[i];
					if (maxProfileLength - profile[0].Length > 0)
					{
						for (int c = 0; c < profile.Length; c++)
						{
							var newProfile = new float[maxProfileLength];
							for (int index = 0; index < profile[c].Length; index++)
								newProfile[index] = profile[c][index];
							for (int index = profile[c].Length; index < maxProfileLength; index++)
								newProfile[index] = -1;
							profile[c] = newProfile;
						}
					}
				}
			}
			return result;
		}

		#region Drawing
		protected override Rectangle CalcPaintRectangle(ImageView view, DataViewStateObject viewState)
		{
			Rectangle rect = base.CalcPaintRectangle(view, viewState);
			// Grows the base area by one pixel on each side around the drawn box.
			rect.Inflate(1, 1);
			return rect;
		}

		protected override void DrawPreview(Graphics g, ImageView view, Pen pen, Pen dashedPen, DataViewStateObject viewState)
		{
			if (viewState.PointCount == 2)
			{
				Point p1 = view.PointToControlSpace(viewState.Points[0]);
				Point p2 = view.PointToControlSpace(viewState.Points[1]);
				
				DrawCross(g, p1, pen);
				DrawCross(g, p2, pen);
				// Box spanned by the two corners in control coordinates, whichever order they were
				// picked in.
				Rectangle r = new Rectangle(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
				
				g.DrawRectangle(pen, r);
			}
		}
		#endregion

		
		/// <summary>
		/// Per-view state for the box measurement. It owns the lazily built form and its controls,
		/// and Rotation and UpdateFormData require that form to exist first.
		/// </summary>
		class Profile2DViewStateObject: DataViewStateObject, IDisposable
		{
			Form profileForm;
			Func<ImageView, List<float[][]>> profileGetter;
			Profile2DVisualizationConvexityFactorControl convexityFactorTrackBar;
			Profile2DVisualizationControl visualizer;
			Profile2DVisualizationSettingsControl settings;
			
			public ProfileView ProfileView { get; private set; }
			
			public Profile2DViewStateObject(IDataView view, Func<ImageView, List<float[][]>> profileGetter)
				: base(view, 2)
			{
				this.profileGetter = profileGetter;
			}

			public Form ProfileForm
			{
				get
				{
					if (profileForm == null || profileForm.IsDisposed)
						CreateProfileForm();
					return profileForm;
				}
			}

			public int Rotation
			{
				get { return settings.Rotation; }
				set { settings.Rotation = value; }
			}
			
			#region Profile form
			void CreateProfileForm()
			{
				profileForm = new Form();
				profileForm.FormBorderStyle = FormBorderStyle.Sizable;
				profileForm.StartPosition = FormStartPosition.WindowsDefaultBounds;
				profileForm.ShowInTaskbar = false;
				profileForm.ShowIcon = false;
				profileForm.MinimizeBox = false;
				
				visualizer = new Profile2DVisualizationControl();
				visualizer.Dock = DockStyle.Fill;
				convexityFactorTrackBar = new Profile2DVisualizationConvexityFactorControl();
				// The track bar works in tenths of the visualizer's convexity factor, and changes
				// are multiplied back by 10.
				convexityFactorTrackBar.Value = visualizer.ConvexityFactor / 10;
				convexityFactorTrackBar.ValueChanged += convexityFactor_ValueChanged;
				convexityFactorTrackBar.Dock = DockStyle.Right;
				convexityFactorTrackBar.Text = ZENLEVIO.Common.Translator.Tr("Convexity factor:");
				settings = new Profile2DVisualizationSettingsControl();
				settings.Dock = DockStyle.Bottom;
				settings.UseColorsFromImage = visualizer.UseColorsFromImage;
				settings.Transparency = visualizer.Transparency;
				settings.UseNegatedImage = visualizer.UseNegatedImage;
				// Every new form starts at a 15-degree rotation.
				settings.Rotation = 15;
				settings.UseColorsFromImageValueChanged += settings_UseColorsFromImageValueChanged;
				settings.SelectedChannelChanged += settings_SelectedChannelChanged;
				settings.TransparencyChanged += settings_FillProfileChanged;
				settings.UseNegatedImageValueChanged += settings_UseNegatedImageValueChanged;
				settings.RotationValueChanged += Settings_RotationValueChanged;
				
				profileForm.Controls.Add(visualizer);
				profileForm.Controls.Add(convexityFactorTrackBar);
				profileForm.Controls.Add(settings);
				// Minimum width is the settings panel's minimum plus the window frame width;
				// height is unconstrained.
				profileForm.MinimumSize = new Size(settings.MinimumSize.Width + (profileForm.Width - profileForm.ClientRectangle.Width), 0);
			}

			void Settings_RotationValueChanged(object sender, Profile2DVisualizationSettingsControl.MouseButtonInfoEventArgs e)
			{
				// Recomputes all profiles on each rotation change, passing whether the mouse
				// button is still down.
				UpdateFormData(e.MouseButtonIsDown);
			}

			void settings_UseNegatedImageValueChanged(object sender, EventArgs e)
			{
				visualizer.UseNegatedImage = settings.UseNegatedImage;
			}

			void settings_FillProfileChanged(object sender, EventArgs e)
			{
				visualizer.Transparency = settings.Transparency;
			}

			void settings_SelectedChannelChanged(object sender, EventArgs e)
			{
				visualizer.SelectedChannel = settings.SelectedChannel;
			}

			void settings_UseColorsFromImageValueChanged(object sender, EventArgs e)
			{
				visualizer.UseColorsFromImage = settings.UseColorsFromImage;
			}
			
			void convexityFactor_ValueChanged(object sender, Profile2DVisualizationConvexityFactorControl.MouseButtonInfoEventArgs e)
			{
				visualizer.SetConvexityFactor(convexityFactorTrackBar.Value * 10, e.MouseButtonIsDown);
			}
			
			public void UpdateFormTitle()
			{
				Point point1 = new Point((int)Math.Round(Points[0].X), (int)Math.Round(Points[0].Y));
	            Point point2 = new Point((int)Math.Round(Points[1].X), (int)Math.Round(Points[1].Y));
				// Title shows the box as X, Y, width and height built from the rounded corners.
				Rectangle rect = Rectangle.FromLTRB(point1.X, point1.Y, point2.X, point2.Y);
				string rectangle = String.Format("({0}, {1}, {2}, {3})",
				                                  rect.X, rect.Y, rect.Width, rect.Height);
				ProfileForm.Text = Translator.Tr("Image 2-D profile for box {0}", rectangle);
			}
			
			public bool UpdateFormData(bool forceFullTransparency)
			{
				var profile = profileGetter(View as ImageView);
				if (profile == null || profile.Count == 0)
				    return false;
				// The channel count is taken from the first line's channel array.
				settings.ChannelsCount = profile[0].Length;
				visualizer.SetData(profile, forceFullTransparency);
				return true;
			}

			public void Retranslate()
			{
				UpdateFormTitle();
				convexityFactorTrackBar.Text = Translator.Tr("Convexity factor:");
			}
			#endregion

			public void Dispose()
			{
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
