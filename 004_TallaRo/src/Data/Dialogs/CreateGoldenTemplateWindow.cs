/*
 * Provides a modal WinForms dialog where the user picks a reference image and a coordinate system,
 * draws one rectangle over the image, tunes edge or intensity parameters, and gets back a
 * golden-template model built by AVL.CreateGoldenTemplate_Edges or
 * AVL.CreateGoldenTemplate_Intensity. A host drives it through IDataDialog and
 * IAttributeContainer. SetData fixes ModelType and the rectangle. SetAttribute("PLUGINCONFIG")
 * then deserializes the matching configuration, and it reads ModelType, so SetData has to come
 * first. SetResources fills the image and coordinate-system lists, and after ShowDialog the host
 * reads GetData, GetResources and Attributes. Every edit funnels into RenderPreview, which starts
 * a 50 ms timer; its tick rebuilds the diagnostic overlay held in the shared `shape` field, and
 * canvas_Paint draws that overlay over the rectangles.
 */
using TallaRo.Controls;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Shapes;
using WelreVio;
using WelreVio.Data;
using Garmetra;
using BravaRex;
using BravaRexKit;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Rectangle2D = BravaRex.Rectangle2D;
using Color = System.Drawing.Color;
using Convert = BravaRex.Garmetra.Convert;
using Image = BravaRex.Image;
using Region = BravaRex.Region;
using Size = System.Drawing.Size;
using Path = System.IO.Path;
using AVL = BravaRexKit.AVL;
using ErrorMessageBox = ZENLEVIO.Forms.MessageBox;

namespace TallaRo.Data.Dialogs
{
	public class CreateGoldenTemplateWindow : Form, IDataDialog, IAttributeContainer
	{
		/// <summary>
		/// The two model type names this dialog accepts, exposed through DataTypes and
		/// IsTypeSupported.
		/// </summary>
		private static readonly string[] dataTypes = new[]
		{
			"GrayGoldenTemplate",
			"EdgeGoldenTemplate"
		};

		/// <summary>
		/// One semi-transparent fill (alpha 80 of 255) shared by every FilledRect this dialog
		/// creates; it is disposed in Dispose, not by the rectangles.
		/// </summary>
		private readonly SolidBrush fillBrush = new SolidBrush(Color.FromArgb(80, 30, 144, 255));

		/// <summary>
		/// One-shot debounce timer: RenderPreview starts it, and its tick stops it before doing the
		/// render.
		/// </summary>
		private readonly Timer rendererTimer = new Timer();

		/// <summary>
		/// The order matters here: controls must exist before icons are scaled and tools are built,
		/// and shapesManager must exist before Initialize, because the edit tool and
		/// InitializeEvents both use it.
		/// </summary>
		public CreateGoldenTemplateWindow()
		{
			InitializeComponent();
			// The tool icon size follows the DPI factor, so a RelativeDPI of 1.5 gives 24 by 24
			// pixel images.
			toolStrip.ImageScalingSize = new Size((int)(16f * HighDPIHelper.RelativeDPI), (int)(16f * HighDPIHelper.RelativeDPI));
			editTool.Image = HighDPIHelper.ScaleImage(Resources.Arrow);
			zoomToolButton.Image = HighDPIHelper.ScaleImage(Resources.view_zoom);
			rectToolButton.Image = HighDPIHelper.ScaleImage(Resources.Rectangle);
			panToolButton.Image = HighDPIHelper.ScaleImage(Resources.openedHand);

			pictureBox1.Cursor = TallaRo.Studio.Cursors.Hand;

			shapesManager = new TallaRo.Shapes.ShapesManager(canvas);
			// Shape-set changes also reach RefreshPreview through InitializeEvents; both handlers
			// end in RenderPreview, and the running-timer check merges them into one render.
			shapesManager.ShapeSetChanged += RectangleOnChanged;
			shapesManager.CanUndoChanged += shapeManager_CanUndoRedoChanged;
			shapesManager.CanRedoChanged += shapeManager_CanUndoRedoChanged;

			// The chosen post-processing method is passed straight to the canvas and does not
			// trigger a preview render.
			postProcessingSelector.SelectedMethodChanged += () =>
			{
				canvas.PostProcessingMethod = postProcessingSelector.SelectedMethod;
			};
			Initialize();
			Retranslate();
			// The preview is computed on the UI thread, deferred by a short timer.
			rendererTimer.Interval = 50;
			// The tick handler runs on the UI thread, so rendering and the label update need no
			// marshalling.
			rendererTimer.Tick += RendererTimerOnTick;
			parameters.HidingDisabled = true;
			parameters.DisabledHeaderMenu = true;
		}

		/// <summary>
		/// The timer is stopped before rendering, so any RenderPreview call made while this render
		/// runs starts a fresh cycle instead of being lost. Exceptions from the AVL calls are shown
		/// in errorLabel rather than propagated, and a successful render clears the label.
		/// </summary>
		private void RendererTimerOnTick(object sender, EventArgs eventArgs)
		{
			rendererTimer.Stop();
			try
			{
				InternalRenderPreview();
				errorLabel.Text = "";
			}
			catch (Exception e)
			{
				errorLabel.Text = e.Message;
			}
		}

		/// <summary>
		/// Runs once from the constructor, after shapesManager exists and before Retranslate.
		/// </summary>
		private void Initialize()
		{
			InitializeCanvas();
			InitializeTools();
			InitializeEvents();

			parameters.HideColumn(ColumnName.Connected);
			// Every parameter edit in the grid goes through PropertyChanged and schedules a new
			// preview.
			parameters.PropertyChanged += PropertyChanged;
		}

		private void PropertyChanged(object sender, PropertyChangedArgs propertyChangedArgs)
		{
			RenderPreview();
		}

		/// <summary>
		/// The initial invalidate and adjust-to-region run between SuspendUndoChanges and
		/// ResumeUndoChanges, so they do not become undo steps.
		/// </summary>
		private void InitializeCanvas()
		{
			canvas.SuspendUndoChanges();
			canvas.Invalidate();
			canvas.AdjustToRegion();
			canvas.ResumeUndoChanges(false);
			// Key handling is attached to the canvas, which is why ToolButtonCheckedChanged moves
			// focus back to it.
			canvas.KeyDown += Canvas_OnKeyDown;
		}

		private void InitializeTools()
		{
			InitEditTool();
			InitPanTool();
			InitZoomTool();
			InitRectTool();
		}

		private void InitializeEvents()
		{
			shapesManager.ShapeSetChanged += RefreshPreview;
		}

		private void InitEditTool()
		{
			// The edit tool gets a single BoundingBoxModifier bound to the same canvas and
			// shapesManager as the rest of the dialog.
			var boundingBox = new BoundingBoxModifier(canvas, shapesManager);
			editTool.Tool = new ShapeModifierTool(canvas, shapesManager, new BoundingBoxModifier[] { boundingBox });

			InitTool(editTool);
		}

		private void InitRectTool()
		{
			ShapeConfiguratorTool shapeTool;
			// The factory builds a new FilledRect for each drawing, already wired to
			// RectangleOnChanged, so moving or resizing it later refreshes the preview and the OK
			// state.
			shapeTool = new ShapeConfiguratorTool(() =>
			{
				var shape = new FilledRect(canvas, fillBrush);
				shape.Changed += RectangleOnChanged;
				return shape;
			}, canvas, Translator.Tr("Creates a new {0}", "Rectangle2D"), 2, 2);
			shapeTool.Finished += RectToolOnFinished;

			rectToolButton.Tool = shapeTool;
			InitTool(rectToolButton);
		}

		/// <summary>
		/// Keeps the model to one rectangle: when a shape already exists, the finished one replaces
		/// index 0 instead of being added. For example, drawing a second rectangle over the first
		/// leaves the list at one shape. The tool is then reset and the edit tool selected, so the
		/// next drag edits the shape instead of drawing another.
		/// </summary>
		private void RectToolOnFinished(object sender, EventArgs e)
		{
			var tool = sender as ShapeConfiguratorTool;
			if (tool == null)
				return;

			if (shapesManager.Shapes.Any())
			{
				shapesManager.ReplaceShape(tool.Shape, 0);
			}
			else
			{
				shapesManager.AddShape(tool.Shape);
			}

			tool.Reset();
			editTool.PerformClick();
			RenderPreview();
		}

		private void InitZoomTool()
		{
			zoomToolButton.Tool = new ZoomTool(canvas);
			InitTool(zoomToolButton);
		}

		private void InitPanTool()
		{
			panToolButton.Tool = new RegionPanTool(canvas);
			InitTool(panToolButton);
		}

		/// <summary>
		/// Every tool button is wired the same way. Activation, deactivation and cursor changes
		/// route through the handlers below, and region draw tools are tinted DodgerBlue.
		/// </summary>
		private void InitTool(ToolButton button)
		{
			button.Tool.Activated += ToolActivated;
			button.Tool.Deactivated += ToolDeactivated;
			button.Tool.CursorChanged += ToolCursorChanged;
			if (button.Tool is RegionDrawToolBase regionDrawTool)
				regionDrawTool.Color = Color.DodgerBlue;

			toolTip.SetToolTip(button, button.Tool.Description);
		}

		/// <summary>
		/// Layout is suspended while every caption is replaced, and laid out once at the end.
		/// </summary>
		private void Retranslate()
		{
			SuspendLayout();

			referenceImageLabel.Text = Translator.Tr("Reference image") + ":";
			infoMessage.Message = Translator.Tr("Choose a reference image containing a perfect object. Then select a region that will be checked.");

			undoButton.Text = Translator.Tr("Undo");
			redoButton.Text = Translator.Tr("Redo");
			clearButton.Text = Translator.Tr("Clear");
			toolStripLabelScale.Text = Translator.Tr("Scale") + ":";
			adjustToDataButton.Text = Translator.Tr("Adjust to Region");
			adjustToImageButton.Text = Translator.Tr("Adjust to Image");
			loadImageBtn.Text = Translator.Tr("Load Image...");

			okButton.Text = Translator.Tr("OK");
			cancelButton.Text = Translator.Tr("Cancel");
			coordSystemLabel.Text = Translator.Tr("Coordinate system") + ":";

			ResumeLayout(true);
		}

		/// <summary>
		/// Set by SetData from the model's type name; it picks which configuration object, AVL
		/// function, serializer and preview branch are used.
		/// </summary>
		private ModelType ModelType { get; set; }

		/// <summary>
		/// False when no single coordinate system is selected, or when its scale is below 0.0001.
		/// For example, a scale of 0.00005 disables the rectangle, edit and clear buttons through
		/// UpdateEditButtonsAccess, and makes Ctrl+Z and Ctrl+Y do nothing.
		/// </summary>
		public bool IsCurrentScaleSupported
		{
			get
			{
				CoordinateSystemResource system = this.coordinateSystemComboBox.SelectedSystem;
				if (system == null)
					return false;
				return system.Scale >= 0.0001f;
			}
		}

		/// <summary>
		/// Showing or hiding the image and coordinate-system selectors only touches topPanel when
		/// the value actually changes; SetAttribute sets it from HIDE_ALIGNMENT_AND_IMAGES.
		/// </summary>
		public bool HideSelectors
		{
			get { return hideSelectors; }
			set
			{
				if (hideSelectors != value)
				{
					this.hideSelectors = value;
					this.topPanel.Visible = !value;
				}
			}
		}

		/// <summary>
		/// A null or empty message hides the info banner instead of showing an empty box.
		/// </summary>
		public string Message
		{
			get { return infoMessage.Message; }
			set
			{
				infoMessage.Message = value;
				infoMessage.Visible = !string.IsNullOrEmpty(value);
			}
		}
		#region Tool panel methods

		/// <summary>
		/// The activated tool becomes the canvas tool, and any extra strip items it supplies are
		/// appended after the permanent ones.
		/// </summary>
		private void ToolActivated(object sender, EventArgs e)
		{
			var tool = (ITool)sender;
			canvas.CurrentTool = tool;

			var createRegionTool = tool as RegionShapeCreatorBase;
			if (createRegionTool != null)
				createRegionTool.Color = Color.DodgerBlue;

			if (tool.ToolStripItems != null)
				foreach (var item in tool.ToolStripItems)
				{
					toolStrip.Items.Add(item);
				}
		}

		private void ToolDeactivated(object sender, EventArgs e)
		{
			// Every item not tagged "Root" is removed. The designer tags all permanent strip items
			// "Root", so only the items ToolActivated added go away; ToList snapshots them so the
			// collection is not changed while it is being enumerated.
			foreach (var item in toolStrip.Items.Cast<ToolStripItem>().Where(item => item.Tag as string != "Root").ToList())
				toolStrip.Items.Remove(item);
		}

		/// <summary>
		/// A tool's cursor is applied only when that tool is the active one, so inactive tools
		/// cannot change the canvas cursor.
		/// </summary>
		private void ToolCursorChanged(object sender, EventArgs e)
		{
			if (canvas.CurrentTool == sender)
				canvas.Cursor = ((ITool)sender).Cursor;
		}

		/// <summary>
		/// Focus goes back to the canvas after a tool button is toggled, so Ctrl+Z and Ctrl+Y reach
		/// Canvas_OnKeyDown.
		/// </summary>
		private void ToolButtonCheckedChanged(object sender, EventArgs e)
		{
			canvas.Focus();
		}

		#endregion

		/// <summary>
		/// The item count is taken before the images are added. Index 0 is selected only when the
		/// selector held exactly two items at that point; otherwise the current selection is left
		/// alone.
		/// </summary>
		private void SetBackgrounds(IEnumerable<BackgroundImageResource> images)
		{
			var n = backgroundSelector.ItemCount;
			backgroundSelector.AddImages(images, true, true);
			if (n == 2)
				backgroundSelector.SelectedIndex = 0;
		}

		/// <summary>
		/// Serves both ShapeSetChanged and each FilledRect's Changed event. It re-reads the first
		/// FilledRect from the manager, so after a clear selectedRectangle becomes null and OK is
		/// disabled.
		/// </summary>
		private void RectangleOnChanged(object sender, EventArgs eventArgs)
		{
			selectedRectangle = shapesManager.Shapes.OfType<FilledRect>().FirstOrDefault();
			RenderPreview();
			okButton.Enabled = IsSaveEnabled();
		}

		#region View panel mouse/key methods

		private void Canvas_OnKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				// Ctrl+Z and Ctrl+Y only act when the scale is supported, matching the enabled
				// state of the undo and redo buttons; Handled stops the canvas from processing the
				// keys further.
				case Keys.Control | Keys.Z:
					if (IsCurrentScaleSupported)
					{
						undoButton_Click(sender, e);
						e.Handled = true;
					}
					break;
				case Keys.Control | Keys.Y:
					if (IsCurrentScaleSupported)
					{
						redoButton_Click(sender, e);
						e.Handled = true;
					}
					break;
			}
		}

		private void shapeManager_CanUndoRedoChanged(object sender, EventArgs e)
		{
			// Undo and redo need both history in the manager and a supported scale.
			undoButton.Enabled = shapesManager.CanUndo && IsCurrentScaleSupported;
			redoButton.Enabled = shapesManager.CanRedo && IsCurrentScaleSupported;
		}

		/// <summary>
		/// Keeps the scale combo in step with canvas zooming and passes the new scale to an active
		/// brush tool; scaleComboBox_ValueChanged ignores the echo because the values then match.
		/// </summary>
		private void canvas_ScaleChanged(object sender, EventArgs e)
		{
			scaleComboBox.Value = canvas.Scale;
			if (canvas.CurrentTool is RegionBrushTool brush)
				brush.Scale = canvas.Scale;
		}

		/// <summary>
		/// Clears canvas content, tool shapes and the manager, then deactivates the rectangle tool.
		/// Because the shape list is empty afterwards, IsSaveEnabled returns false and OK is
		/// disabled.
		/// </summary>
		private void clearButton_Click(object sender, EventArgs e)
		{
			canvas.Clear();
			canvas.Focus();
			ClearShapes();
			TryDeactivatePlugin(rectToolButton.Tool);
			RenderPreview();
			okButton.Enabled = IsSaveEnabled();
		}

		#endregion

		/// <summary>
		/// OK is allowed only when the canvas image is valid, a rectangle exists with positive
		/// width and height, the manager holds at least one shape, and the scale is supported. A
		/// null image gives null from `?.Valid`, which `?? false` turns into a disabled OK button;
		/// a rectangle 0 pixels wide also disables it.
		/// </summary>
		private bool IsSaveEnabled()
		{
			return !(!((canvas.Image?.Valid) ?? false) ||
					 selectedRectangle == null ||
					 selectedRectangle.Width <= 0 ||
					 selectedRectangle.Height <= 0 ||
					 !(shapesManager.Shapes.Any()) ||
					 !this.IsCurrentScaleSupported);
		}

		/// <summary>
		/// Undo and redo both re-render and re-check OK, because either can bring back or remove
		/// the rectangle.
		/// </summary>
		private void undoButton_Click(object sender, EventArgs e)
		{
			shapesManager.Undo();
			RenderPreview();
			okButton.Enabled = IsSaveEnabled();
		}

		private void redoButton_Click(object sender, EventArgs e)
		{
			shapesManager.Redo();
			RenderPreview();
			okButton.Enabled = IsSaveEnabled();
		}

		#region Context-menu-related functions

		/// <summary>
		/// Menu items come from the canvas at the cursor position. A null result leaves the menu as
		/// it was, while an empty list cancels the opening so no empty menu appears.
		/// </summary>
		private void viewPanelContextMenu_Opening(object sender, CancelEventArgs e)
		{
			var commands = canvas.GetContextMenuItems(canvas.PointToClient(Cursor.Position));
			if (commands == null)
				return;

			List<ToolStripItem> itemsToInsert = commands.ToList();

			((ContextMenuStrip)sender).Items.Clear();
			e.Cancel = itemsToInsert.Count == 0;
			foreach (ToolStripItem item in itemsToInsert)
				((ContextMenuStrip)sender).Items.Add(item);
		}

		#endregion

		#region BackgroundSelector

		private void backgroundSelector_SelectedBackgroundChanged(object sender, EventArgs e)
		{
			if (backgroundSelector.SelectedImage != null)
			{
				// The "$Saved" image and the "$Saved" coordinate system belong together, so
				// picking the saved image also selects the saved system.
				if (backgroundSelector.SelectedBackgroundImage.Identifier == "$Saved")
				{
					coordinateSystemComboBox.SelectedSystem = coordinateSystemComboBox.Items.OfType<CoordinateSystemResource>()
						.FirstOrDefault(cs => cs.Identifier == "$Saved");
				}
				else if (coordinateSystemComboBox.SelectedSystem != null && coordinateSystemComboBox.SelectedSystem.Identifier == "$Saved")
				{
					// Leaving the saved image while the saved system is selected falls back to the
					// default coordinate system, so the saved system is not applied to a different
					// image.
					coordinateSystemComboBox.SelectedSystem = coordinateSystemComboBox.Items.OfType<CoordinateSystemResource>()
						.FirstOrDefault(cs => cs.IsDefault);
				}

				using (Image backgroundImage = new Image(backgroundSelector.SelectedBravaRexImage))
				{
					canvas.Image = backgroundImage;
				}

				adjustToImageButton.Enabled = true;
				var cSystem = canvas.CoordinateSystem;
				// Drawing a rectangle needs a calculated coordinate system and a supported scale.
				rectToolButton.Enabled = cSystem != null && cSystem.Calculated && IsCurrentScaleSupported;
			}
			else
			{
				canvas.Image = null;
				adjustToImageButton.Enabled = false;
				rectToolButton.Enabled = false;
			}
			okButton.Enabled = IsSaveEnabled();
			if (!backgroundSelector.SelectedBackgroundImage.Calculated)
				canvas.BackgroundInfo = Translator.Tr("Selected image is unavailable because {0}", backgroundSelector.SelectedBackgroundImage.Details);
			else
				canvas.BackgroundInfo = null;

			// While SetResources is filling the list the view is not refitted on each change;
			// SetResources fits it once at the end.
			if (!isInitializingImages)
				canvas.AdjustToImage();
			RenderPreview();
		}

		private void adjustToDataButton_Click(object sender, EventArgs e)
		{
			// Fits the view to the bounding box of all shapes, passing 0.1f to AdjustToRect.
			canvas.AdjustToRect(shapesManager.GetElementsBoundingBox(false), 0.1f);
		}

		private void adjustToImageButton_Click(object sender, EventArgs e)
		{
			canvas.AdjustToImage();
		}

		/// <summary>
		/// The file dialog reopens only after a failed load: `repeat` is set true on each pass, and
		/// only the catch block resets it. Cancelling or a successful load ends the loop. For
		/// example, picking a corrupt file shows the error and then the dialog again.
		/// </summary>
		private void loadImageBtn_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog openDlg = new OpenFileDialog())
			{
				openDlg.Filter = $"{Translator.Tr("Image Files")} (*.bmp, *.png, *.jpg, *.tif)|*.bmp;*.png;*.jpg;*.jpeg;*.tif;*.tiff|{Translator.Tr("All Files")} (*.*)|*.*";
				bool repeat = false;
				while (!repeat)
				{
					repeat = true;
					if (openDlg.ShowDialog(this) == DialogResult.OK)
					{
						try
						{
							using (var decodedImage = new BravaRex.Image())
							{
								// The file is decoded into a temporary image and converted to a
								// Garmetra struct, which becomes the background resource below.
								AVL.LoadImage(openDlg.FileName, false, decodedImage);
								var garmetra = Convert.ToGarmetra(decodedImage, true).asStruct();

								if (garmetra != null)
								{
									var image = new BackgroundImageResource
									{
										Image = garmetra,
										Caption = Path.GetFileName(openDlg.FileName),
										Identifier = "",
										Source = DataResourceSourceType.Runtime
									};

									// A copy of the decoded image is handed to the active
									// configuration, since the using block disposes decodedImage.
									if (ModelType == ModelType.EdgeModel)
										configEdges.Image = Convert.ToImage(garmetra, true);
									else
										configIntensity.Image = Convert.ToImage(garmetra, true);

									// The new image goes in front of the last list entry: the last
									// item is removed, the new image is appended and the last item
									// is re-added. For example, [A, B, L] becomes [A, B, New, L].
									// The new image is then selected, which fires
									// backgroundSelector_SelectedBackgroundChanged.
									var last = backgroundSelector.Items.Last();
									backgroundSelector.Remove(p => p == last);
									backgroundSelector.AddImage(image);
									backgroundSelector.AddImage(last.BackgroundImage);
									backgroundSelector.SelectedBackgroundImage = image;
								}
							}
						}
						catch (Exception ex)
						{
							ErrorMessageBox.Show(this, "", Translator.Tr("Could not load image"), Translator.Tr("Unable to open image file: '{0}'.\n\n{1}", openDlg.FileName, ex.Message), MessageBoxButtons.OK, MessageBoxIcon.Error);
							repeat = false;
						}
					}
				}
			}
		}

		#endregion

		#region Canvas methods

		/// <summary>
		/// Each shape paints in its own try block, so an exception from one shape is swallowed and
		/// the rest are still painted.
		/// </summary>
		private void canvas_Paint(object sender, PaintEventArgs e)
		{
			foreach (var s in shapesManager.Shapes)
			{
				if (s == null)
					continue;

				try
				{
					s.Paint(e);
				}
				catch
				{
				}
			}

			if (this.shape != null)
			{
				// The diagnostic overlay is drawn in image coordinates through the canvas view
				// transform. The previous transform is restored afterwards, so later painting is
				// not affected.
				var oldTransform = e.Graphics.Transform;

				e.Graphics.Transform = canvas.GetViewTransformMatrix();
				e.Graphics.DrawImage(this.shape.Bitmap, this.shape.Frame, 0, 0, this.shape.Bitmap.Width, shape.Bitmap.Height, GraphicsUnit.Pixel, this.shape.LayerAttributes);

				e.Graphics.Transform = oldTransform;
			}
		}

		private void canvas_MouseMove(object sender, MouseEventArgs e)
		{
			// Shows the cursor position in native coordinates rounded to whole numbers; for
			// example (12.6, 3.2) shows as "13; 3".
			var pos = canvas.GetNativePoint(e.Location, true, true);
			string posText = $"{pos.X:0}; {pos.Y:0}";
			SetPositionLabelText(posText);
		}

		private void canvas_MouseLeave(object sender, EventArgs e)
		{
			SetPositionLabelText(string.Empty);
		}

		#endregion

		/// <summary>
		/// Handler form of RenderPreview for events such as ShapeSetChanged.
		/// </summary>
		private void RefreshPreview(object sender, EventArgs e)
		{
			RenderPreview();
		}

		#region IDataDialog Members

		public string[] DataTypes
		{
			get { return dataTypes; }
		}

		/// <summary>
		/// Exact, case-sensitive match against the two names in dataTypes.
		/// </summary>
		public static bool IsTypeSupported(string typeName)
		{
			return dataTypes.Contains(typeName);
		}

		/// <summary>
		/// Clears the image and coordinate-system lists before loading. A null or non-Garmetra object
		/// leaves the dialog empty. Any type name other than "GrayGoldenTemplate" is treated as an
		/// edge model here.
		/// </summary>
		public void SetData(object obj, string displayText)
		{
			// Both lists are emptied first, so resources from an earlier SetResources call do not
			// survive a new model.
			backgroundSelector.Clear(true);
			coordinateSystemComboBox.Items.Clear();

			var model = obj as Garmetra.Data;
			Text = displayText;
			if (model == null)
			{
				canvas.Invalidate();
				shapesManager.Clear();
				return;
			}

			shapesManager.Clear();

			// ModelType is decided here from the type name, along with the matching checkbox
			// caption and help text.
			if (model.TypeName == "GrayGoldenTemplate")
			{
				this.ModelType = ModelType.GrayModel;
				automaticUpdate.Text = Translator.Tr("Show pixels excluded from comparison.");
				parameters.ShowHelp(Translator.Tr("Color based comparing"), Translator.Tr("Technique useful for comparing images with color patterns."), null, null);
			}
			else
			{
				this.ModelType = ModelType.EdgeModel;
				automaticUpdate.Text = Translator.Tr("Show edges used for comparison.");
				parameters.ShowHelp(Translator.Tr("Edges based comparing"), Translator.Tr("Technique useful for comparing edges on an image."), null, null);
			}

			// Configuration objects are created only when none exists yet; one already
			// deserialized by LoadParameters is kept, and DataSource is only assigned for a newly
			// created object.
			if (configEdges == null && this.ModelType == ModelType.EdgeModel)
			{
				configEdges = new ConfigurationEdges();
				parameters.DataSource = configEdges;
			}

			if (configIntensity == null && this.ModelType == ModelType.GrayModel)
			{
				configIntensity = new ConfigurationIntensity();
				parameters.DataSource = configIntensity;
			}
			editTool.Checked = true;

			// A new rectangle is always created. It takes its position from GoldenImagePosition
			// only for the two known type names; for any other struct type it stays unimported.
			selectedRectangle = new FilledRect(canvas, fillBrush);
			Garmetra.Struct model_struct = model.asStruct();

			if (model_struct.TypeName == "GrayGoldenTemplate")
			{
				this.ModelType = ModelType.GrayModel;
				Garmetra.Struct position_struct = model.asStruct()["GoldenImagePosition"].asStruct();
				selectedRectangle.Import(position_struct);
			}
			else if (model_struct.TypeName == "EdgeGoldenTemplate")
			{
				this.ModelType = ModelType.EdgeModel;
				Garmetra.Struct position_struct = model.asStruct()["GoldenImagePosition"].asStruct();
				selectedRectangle.Import(position_struct);
			}

			// Wired after the import, so loading the position does not run RectangleOnChanged
			// before the rectangle is in the manager.
			selectedRectangle.Changed += RectangleOnChanged;

			shapesManager.AddShape(selectedRectangle);

			Invalidate();

			// Undo history is reset after the loaded rectangle is added, so undo cannot remove the
			// model's own rectangle.
			shapesManager.ResetUndo();
			canvas.AdjustToContent();
		}

		/// <summary>
		/// With a valid coordinate system but no usable rectangle (null, or a width or height below
		/// 0.001), the dialog opens with the rectangle tool active and OK disabled. For example, a
		/// rectangle imported with width 0 starts the user drawing straight away.
		/// </summary>
		public DialogResult ShowDialog(Control owner)
		{
			var coordinateSystem = this.canvas.CoordinateSystem;
			bool validSystem = coordinateSystem != null && coordinateSystem.Calculated && IsCurrentScaleSupported;
			rectToolButton.Enabled = validSystem;
			if (validSystem)
			{
				if (selectedRectangle == null ||
					Math.Abs(selectedRectangle.Width) < 0.001f ||
					Math.Abs(selectedRectangle.Height) < 0.001f)
				{
					rectToolButton.PerformClick();
					rectToolButton.Checked = true;
					rectToolButton.Tool.Activate();
					okButton.Enabled = false;
				}
			}
			return base.ShowDialog(owner);
		}

		/// <summary>
		/// With no image selected, an empty model of the current type is returned. Otherwise the
		/// current image and coordinate system are stored in the active configuration, so a later
		/// SerializeParameters writes them out, and the model is built from the rectangle.
		/// </summary>
		public object GetData()
		{
			if (this.backgroundSelector.SelectedImage == null)
			{
				return this.ModelType == ModelType.EdgeModel
					? Convert.ToGarmetra(new EdgeGoldenTemplate(), true).asStruct()
					: Convert.ToGarmetra(new GrayGoldenTemplate(), true).asStruct();
			}
			Image backgroundImage = Convert.ToImage(backgroundSelector.SelectedBackgroundImage.Image, true);
			if (this.ModelType == ModelType.EdgeModel)
			{
				configEdges.Image = backgroundImage;
				configEdges.SavedCoordinate = this.CoordinateSystem;
			}
			else
			{
				configIntensity.Image = backgroundImage;
				configIntensity.SavedCoordinate = this.CoordinateSystem;
			}

			Garmetra.Data positionData = selectedRectangle.Export();
			Rectangle2D position;
			object ret;
			if (this.ModelType == ModelType.GrayModel)
			{
				position = Convert.ToRectangle2D(positionData, true);
				using (var model = new GrayGoldenTemplate())
				{
					// Passes null for the AVL argument after position, and the configuration's
					// threshold and dilation.
					AVL.CreateGoldenTemplate_Intensity(backgroundImage, position, null, this.CoordinateSystem,
						configIntensity.EdgeThreshold,
						configIntensity.EdgeDilation,
						model);

					ret = Convert.ToGarmetra(model, true).asStruct();
				}
			}
			else if (this.ModelType == ModelType.EdgeModel)
			{
				position = Convert.ToRectangle2D(positionData, true);
				using (var model = new EdgeGoldenTemplate())
				{
					// A null StdDevY falls back to StdDevX; for example StdDevX 2 with StdDevY
					// unset smooths by 2 in both directions.
					AVL.CreateGoldenTemplate_Edges(backgroundImage, position, null, this.CoordinateSystem,
						configEdges.StdDevX,
						configEdges.StdDevY ?? configEdges.StdDevX,
						configEdges.EdgeThreshold,
						configEdges.EdgeHysteresis,
						model);

					ret = Convert.ToGarmetra(model, true).asStruct();
				}
			}
			else
			{
				throw new InvalidOperationException();
			}
			return ret;
		}

		public void SetResources(List<IDataResource> resources)
		{
			// The flag is reset in finally, so an exception in SetBackgrounds cannot leave image
			// changes stuck without refitting.
			isInitializingImages = true;
			try
			{
				SetBackgrounds(resources.OfType<BackgroundImageResource>());
			}
			finally
			{
				isInitializingImages = false;
			}
			bool containsSavedImageInCoordinateSystem = false;

			var savedImage = backgroundSelector.SelectedBackgroundImage;
			// When the "$Saved" image is selected, default coordinate systems must not override
			// the "$Saved" system that its selection handler already picked.
			if (savedImage != null && savedImage.Identifier == "$Saved")
				containsSavedImageInCoordinateSystem = true;

			// Every single or collection coordinate system is added. Defaults are selected as they
			// are met, so with several defaults the last one wins.
			foreach (var r in resources)
			{
				var system = r as CoordinateSystemResource;
				if (system != null)
				{
					coordinateSystemComboBox.Items.Add(system);
					if (system.IsDefault && !containsSavedImageInCoordinateSystem)
					{
						coordinateSystemComboBox.SelectedSystem = system;
						rectToolButton.Enabled = coordinateSystemComboBox.SelectedSystem.Enabled && IsCurrentScaleSupported;
					}
					continue;
				}
				var multiSystem = r as CoordinateSystemCollectionResource;
				if (multiSystem != null)
				{
					coordinateSystemComboBox.Items.Add(multiSystem);
					if (multiSystem.IsDefault && !containsSavedImageInCoordinateSystem)
					{
						coordinateSystemComboBox.SelectedItem = multiSystem;
						rectToolButton.Enabled = multiSystem.Enabled && IsCurrentScaleSupported;
					}
					if (multiSystem.HasDefaultSystem && !containsSavedImageInCoordinateSystem)
					{
						// A collection with a default member selects that member; First throws if
						// HasDefaultSystem is true but no member is marked default.
						coordinateSystemComboBox.SelectedSystem = multiSystem.CoordinateSystems.First(cs => cs.IsDefault);
						rectToolButton.Enabled = coordinateSystemComboBox.SelectedSystem.Enabled;
					}
				}
			}
			// With no coordinate systems supplied, an absolute system is added and selected so the
			// canvas always has one.
			if (coordinateSystemComboBox.Items.Count == 0)
			{
				var system = CoordinateSystemResource.GetAbsoluteSystem();
				system.IsDefault = true;
				coordinateSystemComboBox.Items.Add(system);
				coordinateSystemComboBox.SelectedItem = system;
			}

			this.canvas.AdjustToImage();
		}

		/// <summary>
		/// The selected image is always first, followed by either the single selected system or the
		/// selected collection, or nothing when neither is set.
		/// </summary>
		public List<IDataResource> GetResources()
		{
			var resources = new List<IDataResource>
			{
				backgroundSelector.SelectedBackgroundImage,
			};
			if (this.coordinateSystemComboBox.SelectedSystem != null)
				resources.Add(coordinateSystemComboBox.SelectedSystem);
			else if (coordinateSystemComboBox.SelectedSystems != null)
				resources.Add(coordinateSystemComboBox.SelectedSystems);
			return resources;
		}

		public IEditorState State { get; set; }

		#endregion

		#region Properties

		/// <summary>
		/// Resolves the system used by the AVL calls: the selected system's transform when it has
		/// one, otherwise the first member of a selected collection, and CoordinateSystem2D.Default
		/// as the last fallback.
		/// </summary>
		private BravaRex.CoordinateSystem2D CoordinateSystem
		{
			get
			{
				var resource = coordinateSystemComboBox.SelectedSystem;
				if (resource == null || resource.Transform == null)
				{
					var multi = coordinateSystemComboBox.SelectedSystems;
					if (multi != null)
					{
						var csys = multi.CoordinateSystems.FirstOrDefault();
						if (csys != null)
							return Convert.ToCoordinateSystem2D(csys.Transform, true);
						return CoordinateSystem2D.Default;
					}
					return CoordinateSystem2D.Default;
				}
				return Convert.ToCoordinateSystem2D(resource.Transform, true);
			}
		}

		#endregion

		#region IAttributeContainer Members

		/// <summary>
		/// For PLUGINCONFIG the raw bytes are kept and loaded only when non-empty, while the file
		/// name is stored either way. The two HIDE flags compare case-sensitively against "true",
		/// so "True" counts as false. Unknown names are ignored.
		/// </summary>
		public void SetAttribute(string name, string value, byte[] inputData)
		{
			if (name == "PLUGINCONFIG")
			{
				if (inputData != null && inputData.Length > 0)
				{
					this.serializedParameters = inputData;
					LoadParameters(inputData);
				}
				this.configFileName = value;
			}
			else if (name == "HIDE_ALIGNMENT_AND_IMAGES")
			{
				this.HideSelectors = string.Equals("true", value);
			}
			else if (name == "SET_MESSAGE")
			{
				Message = value;
			}
			else if (name == "HIDE_ICON")
			{
				bool hide = string.Equals("true", value);
				this.ShowIcon = !hide;
			}
		}

		/// <summary>
		/// The name argument is not used; the model attribute is always returned.
		/// </summary>
		public Tuple<string, byte[]> GetAttribute(string name)
		{
			return GetModelAttribute();
		}

		/// <summary>
		/// Yields at most one PLUGINCONFIG entry, and none when there are no serialized bytes.
		/// </summary>
		public IEnumerable<Tuple<string, string, byte[]>> Attributes()
		{
			Tuple<string, byte[]> modelAttribute = GetModelAttribute();
			if (modelAttribute.Item2 == null)
				yield break;

			yield return new Tuple<string, string, byte[]>("PLUGINCONFIG", modelAttribute.Item1, modelAttribute.Item2);
		}

		/// <summary>
		/// Deserializes the configuration that matches ModelType, falling back to defaults if the
		/// XML cannot be read. When that configuration carries an image, a "$Saved" image and a
		/// "$Saved" coordinate system are added so the template's original reference can be picked
		/// again.
		/// </summary>
		private void LoadParameters(byte[] inputData)
		{
			if (this.ModelType == ModelType.EdgeModel)
			{
				XmlSerializer mySerializer = new XmlSerializer(typeof(ConfigurationEdges), new XmlAttributeOverrides());
				using (var stream = new MemoryStream(inputData, false))
				{
					try
					{
						this.configEdges = (ConfigurationEdges)mySerializer.Deserialize(stream);
					}
					catch (Exception)
					{
						this.configEdges = new ConfigurationEdges();
					}
				}
				this.parameters.DataSource = this.configEdges;
				if (configEdges.Image != null)
				{
					// Image is filled in through the ImageData setter during deserialization.
					Garmetra.Data model = Convert.ToGarmetra(this.configEdges.Image, true);
					var background = new BackgroundImageResource
					{
						Image = model.asStruct(),
						Caption = Translator.Tr("Saved Image"),
						Enabled = true,
						Identifier = "$Saved",
						Source = DataResourceSourceType.Constant
					};
					backgroundSelector.AddImage(background);
					var coordinateSystem = new CoordinateSystemResource
					{
						Transform = Convert.ToGarmetra(this.configEdges.SavedCoordinate, true).asStruct(),
						Caption = Translator.Tr("Saved System"),
						Enabled = true,
						Identifier = "$Saved"
					};
					coordinateSystemComboBox.Items.Add(coordinateSystem);
				}
			}


			if (this.ModelType == ModelType.GrayModel)
			{
				XmlSerializer mySerializer = new XmlSerializer(typeof(ConfigurationIntensity), new XmlAttributeOverrides());
				using (var stream = new MemoryStream(inputData, false))
				{
					try
					{
						this.configIntensity = (ConfigurationIntensity)mySerializer.Deserialize(stream);
					}
					catch (Exception)
					{
						this.configIntensity = new ConfigurationIntensity();
					}
				}
				this.parameters.DataSource = this.configIntensity;
				if (configIntensity.Image != null)
				{
					Garmetra.Data model = Convert.ToGarmetra(this.configIntensity.Image, true);
					var background = new BackgroundImageResource
					{
						Image = model.asStruct(),
						Caption = Translator.Tr("Saved Image"),
						Enabled = true,
						Identifier = "$Saved",
						Source = DataResourceSourceType.Constant
					};
					backgroundSelector.AddImage(background);
					var coordinateSystem = new CoordinateSystemResource
					{
						Transform = Convert.ToGarmetra(this.configIntensity.SavedCoordinate, true).asStruct(),
						Caption = Translator.Tr("Saved System"),
						Enabled = true,
						Identifier = "$Saved"
					};
					coordinateSystemComboBox.Items.Add(coordinateSystem);
				}
			}
		}

		/// <summary>
		/// Writes the active configuration as XML, including the base64 ImageData; when ModelType
		/// matches neither kind, it returns null.
		/// </summary>
		private byte[] SerializeParameters()
		{
			byte[] ret;
			if (this.ModelType == ModelType.EdgeModel)
			{
				using (var stream = new MemoryStream())
				{
					XmlSerializer ser = new XmlSerializer(typeof(ConfigurationEdges), new XmlAttributeOverrides());
					ser.Serialize(stream, this.configEdges);
					ret = stream.ToArray();
				}
			}
			else if (this.ModelType == ModelType.GrayModel)
			{
				using (var stream = new MemoryStream())
				{
					XmlSerializer ser = new XmlSerializer(typeof(ConfigurationIntensity), new XmlAttributeOverrides());
					ser.Serialize(stream, this.configIntensity);
					ret = stream.ToArray();
				}
			}
			else
				return null;
			return ret;
		}

		/// <summary>
		/// Takes the first 8 characters of a new GUID plus the model type name, for example
		/// "3f2a9c1e.GoldenTemplate_EdgeModel.avconfig".
		/// </summary>
		private string GenerateNewFileName()
		{
			string guid = Guid.NewGuid().ToString().Substring(0, 8);
			return $"{guid}.GoldenTemplate_{ModelType}.avconfig";
		}

		#endregion

		#region Shape preview

		/// <summary>
		/// While the timer is running further calls do nothing, so a burst of changes within 50 ms
		/// gives one render.
		/// </summary>
		private void RenderPreview()
		{
			if (rendererTimer.Enabled)
				return;

			rendererTimer.Start();
		}

		/// <summary>
		/// With the preview switched off, or without an image or rectangle, the overlay is disposed
		/// and dropped. Otherwise the existing overlay is cleared and rebuilt from the diagnostic
		/// region. If that region is empty, the cleared overlay stays as it is.
		/// </summary>
		private void InternalRenderPreview()
		{
			if (!PreviewEnabled)
			{
				this.shape?.Bitmap?.Dispose();
				this.shape?.Mipmap?.Dispose();
				shape = null;
				canvas.Invalidate();
				return;
			}

			if (this.backgroundSelector.SelectedImage == null || this.selectedRectangle == null)
			{
				this.shape?.Bitmap?.Dispose();
				this.shape?.Mipmap?.Dispose();
				this.shape = null;
				canvas.Invalidate();
				return;
			}

			if (shape != null)
				shape.Clear();

			if (ModelType == TallaRo.Data.Dialogs.ModelType.EdgeModel)
			{
				Rectangle2D position = Convert.ToRectangle2D(selectedRectangle.Export(), true);
				using (Image image = new Image(backgroundSelector.SelectedBravaRexImage))
				{
					using (var model = new EdgeGoldenTemplate())
					using (var goodEdges = new Image())
					using (var badEdges = new Region())
					using (var diagnosticEdges = new Region())
					{
						// Diagnostic mode is switched on only for this AVL call, so the diagnostic
						// region is filled, and the previous global setting is restored
						// afterwards.
						var isDiagnosticModeEnabled = BravaRexKit.Settings.IsDiagnosticModeEnabled;
						BravaRexKit.Settings.IsDiagnosticModeEnabled = true;
						AVL.CreateGoldenTemplate_Edges(image, position, null, this.CoordinateSystem,
															configEdges.StdDevX,
															configEdges.StdDevY ?? configEdges.StdDevX,
															configEdges.EdgeThreshold,
															configEdges.EdgeHysteresis,
															model, goodEdges, badEdges, diagnosticEdges);

						BravaRexKit.Settings.IsDiagnosticModeEnabled = isDiagnosticModeEnabled;
						// A region with zero frame width or height yields no new overlay.
						if (diagnosticEdges.FrameWidth > 0 && diagnosticEdges.FrameHeight > 0)
						{
							CreateShape(diagnosticEdges);
						}
					}
				}
				canvas.Invalidate();
			}
			else if (ModelType == ModelType.GrayModel)
			{
				Rectangle2D position = Convert.ToRectangle2D(selectedRectangle.Export(), true);
				// The gray branch saves the global diagnostic flag before the using blocks and
				// restores it after them.
				var isDiagnosticModeEnabled = BravaRexKit.Settings.IsDiagnosticModeEnabled;
				using (Image image = new Image(backgroundSelector.SelectedBravaRexImage))
				{
					using (var model = new GrayGoldenTemplate())
					using (var goodPixels = new Image())
					using (var badPixels = new Region())
					using (var diagnosticPixels = new Region())
					{
						BravaRexKit.Settings.IsDiagnosticModeEnabled = true;
						AVL.CreateGoldenTemplate_Intensity(image, position, null, this.CoordinateSystem,
							configIntensity.EdgeThreshold,
							configIntensity.EdgeDilation,
							model, goodPixels, badPixels, diagnosticPixels);

						if (diagnosticPixels.FrameWidth > 0 && diagnosticPixels.FrameHeight > 0)
						{
							CreateShape(diagnosticPixels);
						}
						canvas.Invalidate();
					}
				}
				BravaRexKit.Settings.IsDiagnosticModeEnabled = isDiagnosticModeEnabled;
			}
		}

		/// <summary>
		/// The overlay bitmap takes the region's frame size, is drawn half transparent in dark red,
		/// and replaces `shape`, which canvas_Paint draws.
		/// </summary>
		private void CreateShape(Region diagEdges)
		{
			shape = new RegionShape(diagEdges.FrameWidth, diagEdges.FrameHeight);
			shape.SetLayerTransparency(0.5f);
			shape.Color = Color.DarkRed;
			shape.Import(diagEdges);
		}

		#endregion

		#region Helper functions

		/// <summary>
		/// After OK a file name is ensured and the current configuration serialized. In any other
		/// result the bytes received through SetAttribute are returned unchanged, or null if none
		/// were received.
		/// </summary>
		private Tuple<string, byte[]> GetModelAttribute()
		{
			byte[] serializedParams;
			if (DialogResult == DialogResult.OK)
			{
				if (string.IsNullOrEmpty(configFileName))
					configFileName = GenerateNewFileName();
				serializedParams = SerializeParameters();
			}
			else
				serializedParams = this.serializedParameters;
			return new Tuple<string, byte[]>(this.configFileName, serializedParams);
		}

		private void SetPositionLabelText(string text)
		{
			positionLabel.Text = text;
		}

		/// <summary>
		/// Deactivates the tool if it is a region shape creator.
		/// </summary>
		private void TryDeactivatePlugin(ITool tool)
		{
			var shapeTool = tool as RegionShapeCreatorBase;
			shapeTool?.DeactivateTool();
		}

		/// <summary>
		/// Clears shapes in the current tool (if it provides this functionality).
		/// </summary>
		private void ClearShapes()
		{
			// Only tools implementing ICreatorRegionBase hold shapes of their own; the manager is
			// cleared in every case.
			var regionTool = canvas.CurrentTool as ICreatorRegionBase;
			if (regionTool != null)
			{
				regionTool.RemoveShapes();
				Refresh();
			}
			shapesManager.Clear();
		}

		#endregion

		#region CoordinateSystemComboBox Panel

		/// <summary>
		/// Falls back from the single system to the first member of a collection, then to the
		/// absolute system, so the canvas never gets a null system here. An uncalculated system
		/// puts a notice on the canvas, and a calculated one clears any notice.
		/// </summary>
		private void coordinateSystemComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			var system = coordinateSystemComboBox.SelectedSystem;
			if (system != null)
				canvas.CoordinateSystem = system;
			else if (coordinateSystemComboBox.SelectedSystems != null && coordinateSystemComboBox.SelectedSystems.CoordinateSystems.Any())
				canvas.CoordinateSystem = coordinateSystemComboBox.SelectedSystems.CoordinateSystems.First();
			else
				canvas.CoordinateSystem = CoordinateSystemResource.GetAbsoluteSystem();
			if (!canvas.CoordinateSystem.Calculated)
			{
				string details = Translator.Tr("the selected port contains a Nil value or the value is not computed yet.");
				canvas.BackgroundInfo = Translator.Tr("Selected coordinate system is unavailable {0}", details);
			}
			else if (!string.IsNullOrEmpty(canvas.BackgroundInfo))
			{
				canvas.BackgroundInfo = null;
			}
			// The rectangle tool and edit buttons follow the new system's state, and the preview
			// is redrawn in the new coordinates.
			rectToolButton.Enabled = canvas.CoordinateSystem.Calculated && IsCurrentScaleSupported;
			UpdateEditButtonsAccess();

			RenderPreview();
		}

		/// <summary>
		/// Turning the checkbox off makes the next render drop the overlay, and turning it on
		/// rebuilds it.
		/// </summary>
		private void AutomaticUpdateOnCheckStateChanged(object sender, EventArgs eventArgs)
		{
			RenderPreview();
		}

		#endregion

		#region OK/Cancel/InfoMessage

		/// <summary>
		/// The checkbox starts checked in the designer, so the preview is on by default.
		/// </summary>
		private bool PreviewEnabled => automaticUpdate.Checked;

		private void okButton_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal form; GetModelAttribute relies on this OK
			// value to serialize the new configuration.
			DialogResult = DialogResult.OK;
		}

		private void pictureBox1_Click(object sender, EventArgs e)
		{
			OpenHelp();
		}

		private static void OpenHelp()
		{
			TallaRoHelp.Show("user_interface/PreparingGoldenTemplateModel.html");
		}

		private void CreateGoldenTemplateWindow_HelpRequested(object sender, HelpEventArgs helpEvent)
		{
			OpenHelp();
		}
		#endregion

		#region Scale

		private void scaleComboBox_ValueChanged(object sender, EventArgs e)
		{
			// The 0.01 tolerance stops the combo and canvas_ScaleChanged from setting each other
			// again once the values already agree; for example, canvas 1.0 and combo 1.005 leave
			// the canvas alone.
			if (Math.Abs(canvas.Scale - scaleComboBox.Value) > 0.01f)
				canvas.Scale = scaleComboBox.Value;
		}

		private void UpdateEditButtonsAccess()
		{
			// With an unsupported scale the pan tool is selected first, so no drawing or editing
			// tool stays active once those buttons are disabled.
			if (!IsCurrentScaleSupported)
				panToolButton.PerformClick();

			rectToolButton.Enabled = editTool.Enabled = clearButton.Enabled = IsCurrentScaleSupported;
			redoButton.Enabled = IsCurrentScaleSupported && shapesManager.CanRedo;
			undoButton.Enabled = IsCurrentScaleSupported && shapesManager.CanUndo;
			okButton.Enabled = IsSaveEnabled();
		}

		#endregion Scale

		#region Private - Fields

		/// <summary>
		/// Only the configuration matching ModelType is used; each is created either in SetData or
		/// by LoadParameters.
		/// </summary>
		private ConfigurationEdges configEdges;
		private ConfigurationIntensity configIntensity;

		/// <summary>
		/// True only during SetBackgrounds inside SetResources.
		/// </summary>
		private bool isInitializingImages;

		/// <summary>
		/// The first FilledRect in the manager, or the one created in SetData; GetData and the
		/// preview read its position.
		/// </summary>
		private FilledRect selectedRectangle;

		private readonly TallaRo.Shapes.ShapesManager shapesManager;

		/// <summary>
		/// File name from PLUGINCONFIG, or generated on the first OK when empty.
		/// </summary>
		private string configFileName;

		/// <summary>
		/// The PLUGINCONFIG bytes as received, handed back unchanged when the dialog is not
		/// confirmed.
		/// </summary>
		private byte[] serializedParameters;

		/// <summary>
		/// The current diagnostic overlay, or null when there is nothing to show.
		/// </summary>
		private RegionShape shape;
		private bool hideSelectors;

		#endregion

		/// <summary>
		/// Components and the brush are released only on explicit disposal, while the four scaled
		/// tool images are disposed on every call.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
				fillBrush?.Dispose();
			}

			editTool?.Image.Dispose();
			panToolButton?.Image.Dispose();
			zoomToolButton?.Image.Dispose();
			rectToolButton?.Image.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel InfoHolder;
		private InfoMessage infoMessage;
		private System.Windows.Forms.Panel LeftPanel;
		private TallaRo.Data.Dialogs.Tools.ToolButton editTool;
		private TallaRo.Data.Dialogs.Tools.ToolButton zoomToolButton;
		private TallaRo.Data.Dialogs.Tools.ToolButton rectToolButton;
		private TallaRo.Data.Dialogs.Tools.ToolButton panToolButton;
		private WelreVio.Controls.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton undoButton;
		private System.Windows.Forms.ToolStripButton redoButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton clearButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripLabel toolStripLabelScale;
		private ScaleComboBox scaleComboBox;
		private System.Windows.Forms.ToolStripButton adjustToDataButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton loadImageBtn;
		private System.Windows.Forms.Panel panelEditRegion;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Label positionLabel;
		private ViewPanel canvas;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.ContextMenuStrip viewPanelContextMenu;
		private System.Windows.Forms.ToolStripButton adjustToImageButton;
		private ZENLEVIO.Controls.PostProcessingMethodSelectorToolStripButton postProcessingSelector;
		public System.Windows.Forms.Panel topPanel;
		private System.Windows.Forms.Panel coordinateSystemPanel;
		private System.Windows.Forms.Label coordSystemLabel;
		private TallaRo.Controls.CoordinateSystemSelector coordinateSystemComboBox;
		private System.Windows.Forms.Panel refImageSelector;
		internal BackgroundSelector backgroundSelector;
		private System.Windows.Forms.Label referenceImageLabel;
		private SerializingPropertiesControl parameters;
		private System.Windows.Forms.CheckBox automaticUpdate;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label errorLabel;

		/// <summary>
		/// Designer layout. Permanent strip items are tagged "Root" so ToolDeactivated keeps them;
		/// OK starts disabled and the preview checkbox starts checked.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateGoldenTemplateWindow));
			this.topPanel = new System.Windows.Forms.Panel();
			this.refImageSelector = new System.Windows.Forms.Panel();
			this.backgroundSelector = new BackgroundSelector();
			this.referenceImageLabel = new System.Windows.Forms.Label();
			this.coordinateSystemPanel = new System.Windows.Forms.Panel();
			this.coordinateSystemComboBox = new TallaRo.Controls.CoordinateSystemSelector();
			this.coordSystemLabel = new System.Windows.Forms.Label();
			this.InfoHolder = new System.Windows.Forms.Panel();
			this.infoMessage = new InfoMessage();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.errorLabel = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.positionLabel = new System.Windows.Forms.Label();
			this.LeftPanel = new System.Windows.Forms.Panel();
			this.editTool = new TallaRo.Data.Dialogs.Tools.ToolButton();
			this.zoomToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
			this.rectToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
			this.panToolButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
			this.toolStrip = new WelreVio.Controls.ToolStrip();
			this.undoButton = new System.Windows.Forms.ToolStripButton();
			this.redoButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.clearButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabelScale = new System.Windows.Forms.ToolStripLabel();
			this.scaleComboBox = new ScaleComboBox();
			this.adjustToDataButton = new System.Windows.Forms.ToolStripButton();
			this.adjustToImageButton = new System.Windows.Forms.ToolStripButton();
			this.postProcessingSelector = new ZENLEVIO.Controls.PostProcessingMethodSelectorToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.loadImageBtn = new System.Windows.Forms.ToolStripButton();
			this.panelEditRegion = new System.Windows.Forms.Panel();
			this.automaticUpdate = new System.Windows.Forms.CheckBox();
			this.parameters = new SerializingPropertiesControl();
			this.canvas = new ViewPanel();
			this.viewPanelContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.topPanel.SuspendLayout();
			this.refImageSelector.SuspendLayout();
			this.coordinateSystemPanel.SuspendLayout();
			this.InfoHolder.SuspendLayout();
			this.bottomPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.LeftPanel.SuspendLayout();
			this.toolStrip.SuspendLayout();
			this.panelEditRegion.SuspendLayout();
			this.SuspendLayout();
			// 
			// topPanel
			// 
			this.topPanel.Controls.Add(this.refImageSelector);
			this.topPanel.Controls.Add(this.coordinateSystemPanel);
			this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.topPanel.Location = new System.Drawing.Point(0, 0);
			this.topPanel.Name = "topPanel";
			this.topPanel.Padding = new System.Windows.Forms.Padding(8, 3, 8, 8);
			this.topPanel.Size = new System.Drawing.Size(811, 102);
			this.topPanel.TabIndex = 0;
			// 
			// refImageSelector
			// 
			this.refImageSelector.Controls.Add(this.backgroundSelector);
			this.refImageSelector.Controls.Add(this.referenceImageLabel);
			this.refImageSelector.Dock = System.Windows.Forms.DockStyle.Fill;
			this.refImageSelector.Location = new System.Drawing.Point(8, 3);
			this.refImageSelector.Name = "refImageSelector";
			this.refImageSelector.Padding = new System.Windows.Forms.Padding(3);
			this.refImageSelector.Size = new System.Drawing.Size(522, 91);
			this.refImageSelector.TabIndex = 12;
			// 
			// backgroundSelector
			// 
			this.backgroundSelector.BackColor = System.Drawing.SystemColors.Window;
			this.backgroundSelector.Dock = System.Windows.Forms.DockStyle.Fill;
			this.backgroundSelector.Location = new System.Drawing.Point(3, 28);
			this.backgroundSelector.Name = "backgroundSelector";
			this.backgroundSelector.Size = new System.Drawing.Size(516, 60);
			this.backgroundSelector.TabIndex = 6;
			this.backgroundSelector.Text = "backgroundSelector";
			this.backgroundSelector.SelectedBackgroundChanged += new System.EventHandler(this.backgroundSelector_SelectedBackgroundChanged);
			// 
			// referenceImageLabel
			// 
			this.referenceImageLabel.AutoSize = true;
			this.referenceImageLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.referenceImageLabel.Location = new System.Drawing.Point(3, 3);
			this.referenceImageLabel.Name = "referenceImageLabel";
			this.referenceImageLabel.Padding = new System.Windows.Forms.Padding(0, 5, 0, 3);
			this.referenceImageLabel.Size = new System.Drawing.Size(120, 25);
			this.referenceImageLabel.TabIndex = 8;
			this.referenceImageLabel.Text = "Reference image:";
			// 
			// coordinateSystemPanel
			// 
			this.coordinateSystemPanel.Controls.Add(this.coordinateSystemComboBox);
			this.coordinateSystemPanel.Controls.Add(this.coordSystemLabel);
			this.coordinateSystemPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.coordinateSystemPanel.Location = new System.Drawing.Point(530, 3);
			this.coordinateSystemPanel.Name = "coordinateSystemPanel";
			this.coordinateSystemPanel.Padding = new System.Windows.Forms.Padding(3);
			this.coordinateSystemPanel.Size = new System.Drawing.Size(273, 91);
			this.coordinateSystemPanel.TabIndex = 11;
			// 
			// coordinateSystemComboBox
			// 
			this.coordinateSystemComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.coordinateSystemComboBox.Font = new System.Drawing.Font("Tahoma", 7.25F, System.Drawing.FontStyle.Bold);
			this.coordinateSystemComboBox.Location = new System.Drawing.Point(3, 28);
			this.coordinateSystemComboBox.MinimumSize = new System.Drawing.Size(200, 0);
			this.coordinateSystemComboBox.Name = "coordinateSystemComboBox";
			this.coordinateSystemComboBox.SelectedItem = null;
			this.coordinateSystemComboBox.SelectedSystem = null;
			this.coordinateSystemComboBox.Size = new System.Drawing.Size(267, 60);
			this.coordinateSystemComboBox.TabIndex = 7;
			this.coordinateSystemComboBox.SelectedIndexChanged += new System.EventHandler(this.coordinateSystemComboBox_SelectedIndexChanged);
			// 
			// coordSystemLabel
			// 
			this.coordSystemLabel.AutoSize = true;
			this.coordSystemLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.coordSystemLabel.Location = new System.Drawing.Point(3, 3);
			this.coordSystemLabel.Name = "coordSystemLabel";
			this.coordSystemLabel.Padding = new System.Windows.Forms.Padding(0, 5, 0, 3);
			this.coordSystemLabel.Size = new System.Drawing.Size(129, 25);
			this.coordSystemLabel.TabIndex = 30;
			this.coordSystemLabel.Text = "Coordinate system:";
			// 
			// InfoHolder
			// 
			this.InfoHolder.AutoSize = true;
			this.InfoHolder.Controls.Add(this.infoMessage);
			this.InfoHolder.Dock = System.Windows.Forms.DockStyle.Top;
			this.InfoHolder.Location = new System.Drawing.Point(0, 102);
			this.InfoHolder.Margin = new System.Windows.Forms.Padding(0);
			this.InfoHolder.Name = "InfoHolder";
			this.InfoHolder.Size = new System.Drawing.Size(811, 45);
			this.InfoHolder.TabIndex = 4;
			// 
			// infoMessage
			// 
			this.infoMessage.AutoScroll = true;
			this.infoMessage.AutoSize = true;
			this.infoMessage.Dock = System.Windows.Forms.DockStyle.Top;
			this.infoMessage.Location = new System.Drawing.Point(0, 0);
			this.infoMessage.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.infoMessage.Message = "Tip";
			this.infoMessage.Name = "infoMessage";
			this.infoMessage.Size = new System.Drawing.Size(811, 45);
			this.infoMessage.TabIndex = 2;
			// 
			// bottomPanel
			// 
			this.bottomPanel.BackColor = System.Drawing.Color.Transparent;
			this.bottomPanel.Controls.Add(this.errorLabel);
			this.bottomPanel.Controls.Add(this.pictureBox1);
			this.bottomPanel.Controls.Add(this.cancelButton);
			this.bottomPanel.Controls.Add(this.okButton);
			this.bottomPanel.Controls.Add(this.positionLabel);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Location = new System.Drawing.Point(0, 613);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Padding = new System.Windows.Forms.Padding(2);
			this.bottomPanel.Size = new System.Drawing.Size(811, 30);
			this.bottomPanel.TabIndex = 3;
			// 
			// errorLabel
			// 
			this.errorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.errorLabel.AutoEllipsis = true;
			this.errorLabel.ForeColor = System.Drawing.Color.Red;
			this.errorLabel.Location = new System.Drawing.Point(205, 6);
			this.errorLabel.Name = "errorLabel";
			this.errorLabel.Size = new System.Drawing.Size(378, 19);
			this.errorLabel.TabIndex = 50;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.pictureBox1.BackgroundImage = Resources.help_16px;
			this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.pictureBox1.Location = new System.Drawing.Point(4, 3);
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(2);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(16, 16);
			this.pictureBox1.TabIndex = 49;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(731, 3);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 26;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.Enabled = false;
			this.okButton.Location = new System.Drawing.Point(650, 3);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 25;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// positionLabel
			// 
			this.positionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.positionLabel.AutoSize = true;
			this.positionLabel.Location = new System.Drawing.Point(56, 8);
			this.positionLabel.Name = "positionLabel";
			this.positionLabel.Size = new System.Drawing.Size(0, 17);
			this.positionLabel.TabIndex = 2;
			// 
			// LeftPanel
			// 
			this.LeftPanel.Controls.Add(this.editTool);
			this.LeftPanel.Controls.Add(this.zoomToolButton);
			this.LeftPanel.Controls.Add(this.rectToolButton);
			this.LeftPanel.Controls.Add(this.panToolButton);
			this.LeftPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.LeftPanel.Location = new System.Drawing.Point(0, 147);
			this.LeftPanel.Name = "LeftPanel";
			this.LeftPanel.Size = new System.Drawing.Size(54, 466);
			this.LeftPanel.TabIndex = 2;
			// 
			// editTool
			// 
			this.editTool.Appearance = System.Windows.Forms.Appearance.Button;
			this.editTool.Location = new System.Drawing.Point(13, 52);
			this.editTool.Name = "editTool";
			this.editTool.Size = new System.Drawing.Size(29, 29);
			this.editTool.TabIndex = 0;
			this.editTool.TipLabel = null;
			this.editTool.Tool = null;
			this.editTool.UseVisualStyleBackColor = true;
			this.editTool.CheckedChanged += new System.EventHandler(this.ToolButtonCheckedChanged);
			// 
			// zoomToolButton
			// 
			this.zoomToolButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.zoomToolButton.Location = new System.Drawing.Point(12, 122);
			this.zoomToolButton.Name = "zoomToolButton";
			this.zoomToolButton.Size = new System.Drawing.Size(29, 29);
			this.zoomToolButton.TabIndex = 2;
			this.zoomToolButton.TipLabel = null;
			this.zoomToolButton.Tool = null;
			this.zoomToolButton.UseVisualStyleBackColor = true;
			this.zoomToolButton.CheckedChanged += new System.EventHandler(this.ToolButtonCheckedChanged);
			// 
			// rectToolButton
			// 
			this.rectToolButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.rectToolButton.Location = new System.Drawing.Point(12, 170);
			this.rectToolButton.Name = "rectToolButton";
			this.rectToolButton.Size = new System.Drawing.Size(29, 29);
			this.rectToolButton.TabIndex = 3;
			this.rectToolButton.TipLabel = null;
			this.rectToolButton.Tool = null;
			this.rectToolButton.UseVisualStyleBackColor = true;
			this.rectToolButton.CheckedChanged += new System.EventHandler(this.ToolButtonCheckedChanged);
			// 
			// panToolButton
			// 
			this.panToolButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.panToolButton.Location = new System.Drawing.Point(12, 87);
			this.panToolButton.Name = "panToolButton";
			this.panToolButton.Size = new System.Drawing.Size(29, 29);
			this.panToolButton.TabIndex = 1;
			this.panToolButton.TipLabel = null;
			this.panToolButton.Tool = null;
			this.panToolButton.UseVisualStyleBackColor = true;
			this.panToolButton.CheckedChanged += new System.EventHandler(this.ToolButtonCheckedChanged);
			// 
			// toolStrip
			// 
			this.toolStrip.AutoSize = false;
			this.toolStrip.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.undoButton,
			this.redoButton,
			this.toolStripSeparator1,
			this.clearButton,
			this.toolStripSeparator2,
			this.toolStripLabelScale,
			this.scaleComboBox,
			this.adjustToDataButton,
			this.adjustToImageButton,
			this.postProcessingSelector,
			this.toolStripSeparator3,
			this.loadImageBtn});
			this.toolStrip.Location = new System.Drawing.Point(54, 147);
			this.toolStrip.Margin = new System.Windows.Forms.Padding(0, 0, 0, 10);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Size = new System.Drawing.Size(757, 42);
			this.toolStrip.TabIndex = 1;
			this.toolStrip.Text = "toolStrip1";
			// 
			// undoButton
			// 
			this.undoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.undoButton.Image = Resources.undo;
			this.undoButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
			this.undoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.undoButton.Margin = new System.Windows.Forms.Padding(10, 1, 2, 2);
			this.undoButton.Name = "undoButton";
			this.undoButton.Size = new System.Drawing.Size(23, 39);
			this.undoButton.Tag = "Root";
			this.undoButton.Text = "toolStripButton1";
			this.undoButton.Click += new System.EventHandler(this.undoButton_Click);
			// 
			// redoButton
			// 
			this.redoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.redoButton.Image = Resources.redo;
			this.redoButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
			this.redoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.redoButton.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
			this.redoButton.Name = "redoButton";
			this.redoButton.Size = new System.Drawing.Size(23, 39);
			this.redoButton.Tag = "Root";
			this.redoButton.Text = "toolStripButton2";
			this.redoButton.Click += new System.EventHandler(this.redoButton_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 39);
			this.toolStripSeparator1.Tag = "Root";
			// 
			// clearButton
			// 
			this.clearButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.clearButton.Image = Resources.clear;
			this.clearButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
			this.clearButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.clearButton.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
			this.clearButton.Name = "clearButton";
			this.clearButton.Size = new System.Drawing.Size(23, 39);
			this.clearButton.Tag = "Root";
			this.clearButton.Text = "toolStripButton3";
			this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 39);
			this.toolStripSeparator2.Tag = "Root";
			// 
			// toolStripLabelScale
			// 
			this.toolStripLabelScale.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.toolStripLabelScale.Name = "toolStripLabelScale";
			this.toolStripLabelScale.Size = new System.Drawing.Size(47, 39);
			this.toolStripLabelScale.Tag = "Root";
			this.toolStripLabelScale.Text = "Scale:";
			// 
			// scaleComboBox
			// 
			this.scaleComboBox.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.scaleComboBox.Name = "scaleComboBox";
			this.scaleComboBox.Size = new System.Drawing.Size(95, 39);
			this.scaleComboBox.Tag = "Root";
			this.scaleComboBox.ValueChanged += new System.EventHandler(this.scaleComboBox_ValueChanged);
			// 
			// adjustToDataButton
			// 
			this.adjustToDataButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.adjustToDataButton.Image = Resources.adjustToImage;
			this.adjustToDataButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
			this.adjustToDataButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.adjustToDataButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.adjustToDataButton.Name = "adjustToDataButton";
			this.adjustToDataButton.Size = new System.Drawing.Size(23, 39);
			this.adjustToDataButton.Tag = "Root";
			this.adjustToDataButton.Text = "toolStripButton4";
			this.adjustToDataButton.Click += new System.EventHandler(this.adjustToDataButton_Click);
			// 
			// adjustToImageButton
			// 
			this.adjustToImageButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.adjustToImageButton.Image = Resources.adjustToContent;
			this.adjustToImageButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
			this.adjustToImageButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.adjustToImageButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.adjustToImageButton.Name = "adjustToImageButton";
			this.adjustToImageButton.Size = new System.Drawing.Size(23, 39);
			this.adjustToImageButton.Tag = "Root";
			this.adjustToImageButton.Text = "toolStripButton5";
			this.adjustToImageButton.Click += new System.EventHandler(this.adjustToImageButton_Click);
			// 
			// postProcessingSelector
			// 
			this.postProcessingSelector.Tag = "Root";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 42);
			this.toolStripSeparator3.Tag = "Root";
			// 
			// loadImageBtn
			// 
			this.loadImageBtn.Image = Resources.open_16;
			this.loadImageBtn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
			this.loadImageBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.loadImageBtn.Name = "loadImageBtn";
			this.loadImageBtn.Size = new System.Drawing.Size(117, 39);
			this.loadImageBtn.Tag = "Root";
			this.loadImageBtn.Text = "Load Image...";
			this.loadImageBtn.Click += new System.EventHandler(this.loadImageBtn_Click);
			// 
			// panelEditRegion
			// 
			this.panelEditRegion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelEditRegion.Controls.Add(this.automaticUpdate);
			this.panelEditRegion.Controls.Add(this.parameters);
			this.panelEditRegion.Controls.Add(this.canvas);
			this.panelEditRegion.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEditRegion.Location = new System.Drawing.Point(54, 189);
			this.panelEditRegion.Name = "panelEditRegion";
			this.panelEditRegion.Padding = new System.Windows.Forms.Padding(4);
			this.panelEditRegion.Size = new System.Drawing.Size(757, 424);
			this.panelEditRegion.TabIndex = 1;
			// 
			// automaticUpdate
			// 
			this.automaticUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.automaticUpdate.AutoEllipsis = true;
			this.automaticUpdate.Checked = true;
			this.automaticUpdate.CheckState = System.Windows.Forms.CheckState.Checked;
			this.automaticUpdate.Location = new System.Drawing.Point(531, 380);
			this.automaticUpdate.Name = "automaticUpdate";
			this.automaticUpdate.Size = new System.Drawing.Size(213, 43);
			this.automaticUpdate.TabIndex = 2;
			this.automaticUpdate.Text = "Show pixels excluded from comparison.";
			this.automaticUpdate.UseVisualStyleBackColor = true;
			this.automaticUpdate.CheckedChanged += new System.EventHandler(this.AutomaticUpdateOnCheckStateChanged);
			// 
			// parameters
			// 
			this.parameters.AllowDrop = true;
			this.parameters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.parameters.BackColor = System.Drawing.SystemColors.Window;
			this.parameters.ContextMenuDisabled = false;
			this.parameters.DrawBorder = false;
			this.parameters.DetailedTypeInfoInHelp = false;
			this.parameters.HidingDisabled = false;
			this.parameters.ImageProvider = null;
			this.parameters.ContextHelpVisible = true;
			this.parameters.Location = new System.Drawing.Point(532, 4);
			this.parameters.Name = "parameters";
			this.parameters.ScrollbarValue = 0;
			this.parameters.HelpButtonVisible = false;
			this.parameters.SimpleTooltips = false;
			this.parameters.Size = new System.Drawing.Size(221, 237);
			this.parameters.TabIndex = 1;
			this.parameters.Text = "propertiesControl1";
			// 
			// canvas
			// 
			this.canvas.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.canvas.BackColor = System.Drawing.Color.Black;
			this.canvas.ContextMenuStrip = this.viewPanelContextMenu;
			this.canvas.CoordinateSystemVisible = true;
			this.canvas.GridEnabled = true;
			this.canvas.Location = new System.Drawing.Point(4, 4);
			this.canvas.Name = "canvas";
			this.canvas.Scale = 1F;
			this.canvas.Size = new System.Drawing.Size(524, 414);
			this.canvas.TabIndex = 0;
			this.canvas.Tag = "XC";
			this.canvas.ScaleChanged += new System.EventHandler(this.canvas_ScaleChanged);
			this.canvas.Paint += new System.Windows.Forms.PaintEventHandler(this.canvas_Paint);
			this.canvas.MouseLeave += new System.EventHandler(this.canvas_MouseLeave);
			this.canvas.MouseMove += new System.Windows.Forms.MouseEventHandler(this.canvas_MouseMove);
			// 
			// viewPanelContextMenu
			// 
			this.viewPanelContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.viewPanelContextMenu.Name = "viewPanelContextMenu";
			this.viewPanelContextMenu.Size = new System.Drawing.Size(67, 4);
			this.viewPanelContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.viewPanelContextMenu_Opening);
			// 
			// CreateGoldenTemplateWindow
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(811, 643);
			this.MinimumSize = new System.Drawing.Size(700, 600);
			this.Controls.Add(this.panelEditRegion);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.LeftPanel);
			this.Controls.Add(this.InfoHolder);
			this.Controls.Add(this.bottomPanel);
			this.Controls.Add(this.topPanel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "CreateGoldenTemplateWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.CreateGoldenTemplateWindow_HelpRequested);
			this.topPanel.ResumeLayout(false);
			this.refImageSelector.ResumeLayout(false);
			this.refImageSelector.PerformLayout();
			this.coordinateSystemPanel.ResumeLayout(false);
			this.coordinateSystemPanel.PerformLayout();
			this.InfoHolder.ResumeLayout(false);
			this.InfoHolder.PerformLayout();
			this.bottomPanel.ResumeLayout(false);
			this.bottomPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.LeftPanel.ResumeLayout(false);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.panelEditRegion.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Rectangle

		/// <summary>
		/// A rectangle shape whose interior is filled with the brush it is given, drawn below the
		/// base outline.
		/// </summary>
		private class FilledRect : TallaRo.Shapes.Rectangle
		{
			private readonly Brush backBrush;

			public FilledRect(IDisplay display, Brush brush) : base(display)
			{
				backBrush = brush;
			}

			public override void Paint(PaintEventArgs e)
			{
				if (!Hidden)
				{
					// The fill is drawn with an identity transform because the corners are
					// converted to view space by Display.ShapeSpaceToView; the old transform is
					// restored before the base outline is drawn.
					var oldTransform = e.Graphics.Transform;
					e.Graphics.ResetTransform();
					// view space coordinates
					PointF[] cornersInView = Display.ShapeSpaceToView(GetCorners(), Display.CoordinateSystem);
					e.Graphics.FillPolygon(backBrush, cornersInView);
					e.Graphics.Transform = oldTransform;
				}
				// The base Paint runs even when the shape is hidden; only the fill is skipped.
				base.Paint(e);
			}
		}

		#endregion

		#region Nested type: GoldenTemplateConfiguration

		/// <summary>
		/// Common part of both configurations. The image is kept out of XML directly and travels as
		/// base64 through ImageData, which is empty when there is no image; SavedCoordinate keeps
		/// the coordinate system used when the template was made.
		/// </summary>
		public class GoldenTemplateConfiguration
		{
			[System.Xml.Serialization.XmlIgnore]
			public BravaRex.Image Image;

			[IgnoreInProperty]
			public string ImageData
			{
				get
				{
					if (Image == null)
						return string.Empty;
					return System.Convert.ToBase64String(Convert.ToBytes(Image, true));
				}
				set
				{
					Image = Convert.ToImage(System.Convert.FromBase64String(value), true);
				}
			}

			[IgnoreInProperty]
			public CoordinateSystem2D SavedCoordinate { get; set; }
		}

		#endregion

		#region Nested type: ConfigurationEdges

		/// <summary>
		/// Edge-model settings. The constructor defaults match the DefaultValue attributes: StdDevX
		/// 2, StdDevY unset, threshold 35 and hysteresis 15.
		/// </summary>
		public class ConfigurationEdges : GoldenTemplateConfiguration
		{
			public ConfigurationEdges()
			{
				StdDevX = 2;
				StdDevY = null;
				EdgeThreshold = 35;
				EdgeHysteresis = 15;
			}

			[GarmetraType("Real<0,10000.0,0.1>")]
			[Description("Amount of horizontal smoothing used by the edge filter")]
			[System.ComponentModel.DefaultValue(2f)]
			public float StdDevX { get; set; }

			/// <summary>
			/// When null, both GetData and the preview use StdDevX for the vertical smoothing as
			/// well.
			/// </summary>
			[Description("Amount of vertical smoothing used by the edge filter (Auto = inStdDevX)")]
			[GarmetraType("Real<0,10000.0,0.1>?")]
			[System.ComponentModel.DefaultValue(null)]
			public float? StdDevY { get; set; }

			[GarmetraType("Real<0,INF,0.1>")]
			[System.ComponentModel.DefaultValue(35f)]
			[Description("Sufficient edge strength; edges of that strength will always be detected on the template image")]
			public float EdgeThreshold { get; set; }

			[GarmetraType("Real<0,INF,0.1>")]
			[System.ComponentModel.DefaultValue(15f)]
			[Description("Value by which the edge threshold is decreased for edge points neighboring with sufficiently strong" +
						  " edges")]
			public float EdgeHysteresis { get; set; }
		}

		#endregion

		#region Nested type: ConfigurationIntensity

		/// <summary>
		/// Intensity-model settings, defaulting to edge threshold 35 and dilation 1, as in the
		/// DefaultValue attributes.
		/// </summary>
		public class ConfigurationIntensity : GoldenTemplateConfiguration
		{
			public ConfigurationIntensity()
			{
				EdgeThreshold = 35;
				EdgeDilation = 1;
			}

			[GarmetraType("Real<0,INF,0.1>")]
			[System.ComponentModel.DefaultValue(35f)]
			[Description("Minimum strength of edges on the golden image near which comparison is NOT performed")]
			public float EdgeThreshold { get; set; }

			[GarmetraType("Integer<0,10000>")]
			[System.ComponentModel.DefaultValue(1)]
			[Description("Defines for how far from the detected edges comparison is NOT performed")]
			public int EdgeDilation { get; set; }
		}

		#endregion
	}
}
