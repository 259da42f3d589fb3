/*
 * Drives a WinForms editor for marking object instances as region masks on images and for
 * reviewing the instances a trained model found. ShowElementStatistics is the main input: it
 * refills the instance list box, the two instance layers, the result shapes and the contour list
 * from the statistics it receives. User actions (select, add, remove, split, change class, commit
 * an edit) mostly go back out through base-class request methods or the events declared here, and
 * commits export the primary layer into an ObjectMaskData. Most actions first save the canvas
 * tool, deactivate it or install the default tool, and then call RestoreTool. In automatic
 * creation mode, each committed stroke or drawn shape becomes a separate new instance instead of
 * editing the selected one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Shapes;
using BravaRex;
using BravaRexKit;
using ZENLEVIO.Controls;
using TallaRo.Controls;

using Path = BravaRex.Path;
using Point = System.Drawing.Point;
using Rectangle = BravaRex.Rectangle2D;
using Region = BravaRex.Region;
using Image = System.Drawing.Image;
using Size = System.Drawing.Size;
using Box = BravaRex.Box;

namespace TallaRo.Data.Dialogs.DeepLearning
{
	/// <summary>
	/// Implements several editor interfaces; the explicit ISamplesEditor members near the end only
	/// forward to the control's own Invalidate and Focus.
	/// </summary>
	internal class InstanceSegmentationEditor : ObjectLocationBaseEditor, IInstanceSegmentationEditor, IEditorWithInstances, IEditorWithClassSelection, IClassManager, ISamplesEditor
	{
		/// <summary>
		/// Raised by SplitInstance after the active tool is deactivated and the default tool
		/// installed; it carries no data, so handlers work on whatever they treat as the current
		/// instance.
		/// </summary>
		public event Action CurrentInstanceSplitRequested;
		/// <summary>
		/// Raised for commits outside automatic mode and by the Clear button; the constructor
		/// subscribes the parameterless OnToolChangeCommitted to it, so each raise pushes the
		/// exported primary layer through OnObjectUpdateRequested.
		/// </summary>
		public event Action ToolChangeCommitted;

		/// <summary>
		/// Raised only in automatic creation mode; the ObjectMaskData it carries is inside a using
		/// block and is disposed as soon as the invoke returns.
		/// </summary>
		public event Action<TrainingObjectData> NewInstanceCreated;

		/// <summary>
		/// Tags lastIntermediateData with the tool that produced it, because rectangle and ellipse
		/// tools both report data whose TypeName is "Rectangle2D".
		/// </summary>
		private enum IntermediateDataType
		{
			Rectangle,
			Ellipse,
			Path
		}

		/// <summary>
		/// Shows resultsWrappers on the Results tab; instancesLayer shows every listed instance
		/// except the current mask, which is edited in the active layer.
		/// </summary>
		private InstancesLayer resultsLayer;
		private InstancesLayer instancesLayer;

		private ToolStripButton clearCurrentLayer;
		/// <summary>
		/// When true, OnToolChangeCommitted(CommitSource) returns at once and ignores the commit.
		/// </summary>
		private bool ignoreRegionChanges;

		private ToolStripButton classesImportButton;
		private ToolStripButton classesExportButton;
		/// <summary>
		/// Frame drawn around the bounding box of the current mask; UpdateCurrentInstanceBox moves
		/// it and OnTabChanged hides it outside the labeling tab.
		/// </summary>
		private FrameRectangle currentInstance;

		/// <summary>
		/// Rebuilt from classesItems by UpdateClassesMenu before every show, both as a popup and as
		/// items copied into the list-box context menu.
		/// </summary>
		private readonly ClassesMenu classesMenu = new ClassesMenu();

		/// <summary>
		/// Gates the tools panel, the layer tools and RestoreTool outside automatic mode.
		/// </summary>
		private bool IsObjectSelected
		{
			get { return objectsListBox.SelectedItem != null; }
		}
		private SampleEditorBase.ToolStripImageSeparator classesSeparator;
		private ToolStripLabel classesLabel;
		/// <summary>
		/// Results shows the result shapes; ResultsAndConturs hides them and Canvas_Paint draws
		/// instanceContuours instead.
		/// </summary>
		private enum ResultsType
		{
			Results = 0,
			ResultsAndConturs,
		}

		private CyclicValueSelector<ResultsType> resultsSelector = new CyclicValueSelector<ResultsType>();
		protected TallaRo.Data.Dialogs.Tools.ToolButton instanceSelectorButton;
		protected TallaRo.Data.Dialogs.Tools.ToolButton resultsSelectorButton;
		/// <summary>
		/// Two selector tools share one slot: this one hit-tests list-box instances,
		/// resultsSelectorTool hit-tests resultsWrappers, and OnBeforeTabChanged picks which is the
		/// default tool.
		/// </summary>
		private InstanceSelectorTool instanceSelectorTool;
		private InstanceSelectorTool resultsSelectorTool;
		/// <summary>
		/// Set by EditWithBrush so that the next Tool commit returns to the default tool; any tool
		/// change or tab change clears it.
		/// </summary>
		private bool restoreDefaultAfterEdit;
		/// <summary>
		/// Result shapes this editor adds to shapesManager; ClearResultInstances removes and
		/// disposes them.
		/// </summary>
		private List<ResultInstanceShape> segmentationResults = new List<ResultInstanceShape>();

		/// <summary>
		/// True only on the Results tab with the Results mode chosen; hides or shows result shapes
		/// and suppresses contour drawing.
		/// </summary>
		bool IsResultVisible { get { return resultsSelector.Value == ResultsType.Results && CurrentTab == Tab.Results; } }

		public InstanceSegmentationEditor()
		{
			InitializeComponent();
			// The ROI selector and both instance selector buttons take the edit tool button's
			// position and size; which one is visible is settled by BringToFront/SendToBack.
			roiSelectorButton.Location = editToolButton.Location;
			roiSelectorButton.Size = editToolButton.Size;
			resultsLayer = new InstancesLayer();
			resultsLayer.LayerName = "Result instances";
			instancesLayer = new InstancesLayer();
			instancesLayer.LayerName = "Instances";
			resultsLayer.Visible = false;
			instancesLayer.Visible = true;
			canvas.AddLayer(resultsLayer, false);
			canvas.AddLayer(instancesLayer, false);
			canvas.SuspendUndoChanges();
			shapesManager.SuspendUndoChanges();
			UsesClassSelectorPanel = true;
			PrepareClasses();
			PrepareTopTools();
			PrepareObjectSegmentationPanel();
			PrepareThreeTabs(Translator.Tr("Labeling Objects"), Resources.label_classes, Tab.InstanceLabeling);
			// Two overloads share the name: the canvas event reaches
			// OnToolChangeCommitted(CommitSource), while ToolChangeCommitted reaches the
			// parameterless one that sends the object update.
			canvas.ChangesCommitted += OnToolChangeCommitted;
			classesMenu.ClassSelected += ClassesMenuOnClassSelected;
			classesMenu.Menu.ShowCheckMargin = false;
			ToolChangeCommitted += OnToolChangeCommitted;
			((RegionBrushTool)brushToolButton.Tool).BeforeEditionStart += BeforeEditionStart;
			((RegionBrushTool)eraserToolButton.Tool).BeforeEditionStart += BeforeEditionStart;
			((RegionFreeHandPolygonTool)freeHandPolygonToolButton.Tool).BeforeEditionStart += BeforeEditionStart;
			// Each region shape creator reports its intermediate shape so a FinalEdit commit in
			// automatic mode can rebuild the region from it.
			foreach (ITool tool in ToolsManager.Tools)
			{
				var regionCreator = tool as RegionShapeCreatorBase;
				if (regionCreator != null)
				{
					regionCreator.IntermediateDataChanged += Tools_IntermediateDataChanged;
				}
			}
			CurrentTab = Tab.InstanceLabeling;

			layers.SetLayerTransparency(0.4f);
			classificationPanel.AutoScroll = true;
			classificationPanel.AutoScrollMargin = new Size(0, 50);

			UpdateColorSwitchSize();
			Retranslate();

			// Places the results mode selector directly after the preprocessing button in the
			// toolbar.
			int indexOfTopShowPreprocessingButton = toolStrip.Items.IndexOf(topShowPreprocessing);
			toolStrip.Items.Insert(indexOfTopShowPreprocessingButton + 1, resultsSelector);
			resultsSelector.Add(Translator.Tr("Results"), Resources.results_tool, ResultsType.Results);
			resultsSelector.Add(Translator.Tr("Results and Contours"), Resources.results_tool, ResultsType.ResultsAndConturs);
			resultsSelector.SetIndex(ResultsType.Results);
			// Changing the mode re-evaluates IsResultVisible for every result shape; Invalidate
			// then lets Canvas_Paint draw contours when the shapes are hidden.
			resultsSelector.ValueChanged += () =>
			{
				foreach (ResultInstanceShape i in shapesManager.Shapes.OfType<ResultInstanceShape>())
					i.Hidden = !IsResultVisible;
				Invalidate();
			};
			resultsSelector.Visible = false;
			resultsSelector.AutoSize = false;
			resultsSelector.AdjustSizeToContent();
			VisibilityManager.AddItem(resultsSelector, Tab.Results);

			// Control.Enabled also reads false when a parent is disabled, so helpBox is greyed
			// with an alpha-128 overlay whenever mapPanel is disabled.
			helpBox.Paint += (sender, args) =>
				{
					if (helpBox.Enabled) return;
					using (SolidBrush brush = new SolidBrush(Color.FromArgb(128, SystemColors.Control)))
						args.Graphics.FillRectangle(brush, 0, 0, helpBox.Width, helpBox.Height);
				};

			// The edit tool button is taken out of the panel; the instance selector is brought to
			// front and the results selector sent behind it in the same spot.
			toolsPanel.SuspendLayout();
			instanceSelectorButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
			instanceSelectorTool = new InstanceSelectorTool(canvas);
			// Returns every list-box instance whose mask contains the point, so overlapping
			// instances give the tool several candidates.
			instanceSelectorTool.GetObjectUnderCursor += (x, y) => FindObjectXY(x, y);
			instanceSelectorTool.InstanceSelected += InstanceSelectorTool_InstanceSelected;
			instanceSelectorTool.InstanceEdited += InstanceSelectorTool_InstanceEdited;
			instanceSelectorTool.ContextMenuOpenedOnInstance += InstanceSelectorTool_ContextMenuOpenedOnInstance;
			instanceSelectorButton.Location = editToolButton.Location;
			instanceSelectorButton.Size = editToolButton.Size;
			instanceSelectorButton.Image = Resources.Arrow.ScaleImage();
			instanceSelectorButton.Tool = instanceSelectorTool;
			InitToolButton(instanceSelectorButton);
			toolsPanel.Controls.Add(instanceSelectorButton);
			instanceSelectorButton.BringToFront();

			resultsSelectorButton = new TallaRo.Data.Dialogs.Tools.ToolButton();
			resultsSelectorTool = new InstanceSelectorTool(canvas);
			resultsSelectorTool.GetObjectUnderCursor += ResultsSelectorTool_GetObjectUnderCursor;
			resultsSelectorTool.InstanceSelected += ResultsSelectorTool_InstanceSelected;
			resultsSelectorButton.Location = editToolButton.Location;
			resultsSelectorButton.Size = editToolButton.Size;
			resultsSelectorButton.Image = Resources.Arrow.ScaleImage();
			resultsSelectorButton.Tool = resultsSelectorTool;
			InitToolButton(resultsSelectorButton);
			toolsPanel.Controls.Add(resultsSelectorButton);
			resultsSelectorButton.SendToBack();
			editToolButton.Visible = true;
			toolsPanel.Controls.Remove(editToolButton);
			toolsPanel.ResumeLayout(true);
			
			// Registers the instance selector as default and activates it through its button so
			// the button state matches.
			SetDefaultTool(instanceSelectorTool);
			instanceSelectorButton.PerformClick();

			canvas.Paint += Canvas_Paint;
			canvas.CurrentToolChanged += Canvas_CurrentToolChanged;
			// Each instance button gets the disabled-state overlay from enabledDrawing.
			splitButton.Paint += enabledDrawing;
			removeInstanceButton.Paint += enabledDrawing;
			addInstanceButton.Paint += enabledDrawing;
			changeInstanceClassButton.Paint += enabledDrawing;
			showAllInstances.Paint += enabledDrawing;
		}

		/// <summary>
		/// Tags the data by sender type and keeps the result of CloneDepth rather than e itself;
		/// any other sender type throws NotImplementedException, so each creator tool hooked in the
		/// constructor needs a branch here.
		/// </summary>
		private void Tools_IntermediateDataChanged(object sender, Garmetra.Data e)
		{
			if (sender is RegionRectangleCreatorTool)
			{
				lastIntermediateDataType = IntermediateDataType.Rectangle;
			}
			else if (sender is RegionPolygonCreatorTool)
			{
				lastIntermediateDataType = IntermediateDataType.Path;
			}
			else if (sender is RegionEllipseCreatorTool)
			{
				lastIntermediateDataType = IntermediateDataType.Ellipse;
			}
			else
			{
				throw new NotImplementedException();
			}
			lastIntermediateData = e.CloneDepth();
      }

        /// <summary>
        /// Paints a disabled control over with its own BackColor at alpha 210, a heavier fade than
        /// the 128 used for helpBox.
        /// </summary>
        private void enabledDrawing(object sender, PaintEventArgs args)
        {
            Control control = sender as Control;
            if (control == null)
                return;

            if (control.Enabled)
                return;
		    using (SolidBrush brush = new SolidBrush(Color.FromArgb(210, control.BackColor)))
                args.Graphics.FillRectangle(brush, 0, 0, control.Width, control.Height);
        }

        /// <summary>
        /// Selects only result shapes whose Wrapper is == obj and deselects the rest, so at most
        /// the shapes sharing that wrapper stay selected.
        /// </summary>
        private void ResultsSelectorTool_InstanceSelected(TrainingObjectWrapper obj)
		{
			foreach (ResultInstanceShape shape in shapesManager.Shapes.OfType<ResultInstanceShape>())
			{
				shape.Selected = (shape.Wrapper == obj);
			}
		}

		/// <summary>
		/// Converts the mouse position to native coordinates and returns an empty list when no
		/// element is selected.
		/// </summary>
		private List<TrainingObjectWrapper> ResultsSelectorTool_GetObjectUnderCursor(int x, int y)
		{
			List<TrainingObjectWrapper> wrappers = new List<TrainingObjectWrapper>();
			PointF p = canvas.GetNativePoint(x, y, true, true);
			if (!IsAnyElementSelected) return wrappers;

			foreach (var w in resultsWrappers)
			{
				if (w.ContainsPoint(p.X, p.Y))
					wrappers.Add(w);
			}

			return wrappers;
		}

		private void Canvas_CurrentToolChanged(object sender, EventArgs e)
		{
			restoreDefaultAfterEdit = false;
		}

		/// <summary>
		/// Draws instance contours only on the Results tab while result shapes are hidden, that is
		/// in ResultsAndConturs mode.
		/// </summary>
		private void Canvas_Paint(object sender, PaintEventArgs e)
		{
			if (CurrentTab != Tab.Results) return;

			if (IsResultVisible) return;

			foreach (var contour in instanceContuours)
			{
				DrawPath(e.Graphics, contour);
			}
		}

		/// <summary>
		/// Adds nothing in automatic mode; "Edit with Brush" is enabled only when the brush button
		/// is.
		/// </summary>
		private void InstanceSelectorTool_ContextMenuOpenedOnInstance(TrainingObjectWrapper obj, ContextMenuStrip menu, Point position)
		{
			if (FastInstanceCreationEnabled) return;

			var editWithBrush = new ToolStripMenuItem(Translator.Tr("Edit with Brush"));
			editWithBrush.Click += (sender, args) => EditWithBrush();
			editWithBrush.Image = Resources.Brush;
			editWithBrush.Font = boldFont;
			editWithBrush.Enabled = brushToolButton.Enabled;
			menu.Items.Add(editWithBrush);
			menu.Items.Add("-");

			var delete = new ToolStripMenuItem(Translator.Tr("Delete"));
			delete.Click += (sender, args) => RemoveInstance();
			delete.Image = Resources.delete;
			menu.Items.Add(delete);

			var changeClass = CreateChangeClassToolStripMenuItem();
			menu.Items.Add(changeClass);

			var split = new ToolStripMenuItem(Translator.Tr("Split into separate Instances"));
			split.Click += (sender, args) => SplitInstance();
			split.Image = Resources.split;
			menu.Items.Add(split);
		}

		/// <summary>
		/// Selecting in the list box runs SelectInstance through SelectedValueChanged before the
		/// brush is switched on.
		/// </summary>
		private void InstanceSelectorTool_InstanceEdited(TrainingObjectWrapper obj)
		{
			objectsListBox.SelectedItem = obj;
			EditWithBrush();
		}

		private void InstanceSelectorTool_InstanceSelected(TrainingObjectWrapper obj)
		{
			objectsListBox.SelectedItem = obj;
		}

		private List<TrainingObjectWrapper> FindObjectXY(int x, int y)
		{
			PointF p = canvas.GetNativePoint(x, y, true, true);
			List<TrainingObjectWrapper> wrappers = new List<TrainingObjectWrapper>();
			foreach (TrainingObjectWrapper wrapper in objectsListBox.Items.OfType<TrainingObjectWrapper>())
			{
				if (wrapper.ContainsPoint(p.X, p.Y))
					wrappers.Add(wrapper);
			}
			return wrappers;
		}

		/// <summary>
		/// Ends by rebuilding the object count label, whose text is translated too.
		/// </summary>
		private void Retranslate()
		{
			mapLabel.Text = Translator.Tr("Training Average Precision") + ":";
			resultsLabel.Text = Translator.Tr("Tools");

			toolTip1.SetToolTip(helpBox, Translator.Tr("Average Precision is a measure of how the instances found after\n a training match the instances marked by a user (Ground Truth)."));

			label.Text = Translator.Tr("Marked Instances:");

			toolTip1.SetToolTip(addInstanceButton, Translator.Tr("Add Instance. (Space)"));
			toolTip1.SetToolTip(removeInstanceButton, Translator.Tr("Remove Instance."));
			toolTip1.SetToolTip(changeInstanceClassButton, Translator.Tr("Change Class") + "...");
			toolTip1.SetToolTip(automaticCreationBox, Translator.Tr("Creates a new instance for each brush stroke."));
			toolTip1.SetToolTip(splitButton, Translator.Tr("Splits selected instance mask blobs into new instances. (S)"));
			toolTip1.SetToolTip(showAllInstances, Translator.Tr("Hide all instances except active instance."));

			automaticCreationBox.Text = Translator.Tr("Automatic Instance Creation");

			toolTip1.SetToolTip(maxObjectsCountImageTip, Translator.Tr("Number of objects marked during training will be\nused as 'Auto' value on inMaxObjectsCount input.\n\nIf you are expecting that number of object during\ninspection may be higher modify this value on\nthe filter's input. "));
			UpdateObjectNumberLabel();
		}

		private void UpdateObjectNumberLabel()
		{
			// Shows "-" while no general statistics have arrived; for example a value of 7 yields
			// the prefix followed by 7.
			maxObjectsCountText.Text = Translator.Tr("Maximal number of objects marked\non a single image: ") + (maximalObjectsCountOnSingleImage?.ToString() ?? "-");
		}

		/// <summary>
		/// Automatic mode turns each commit into a new instance: Intermediate commits are skipped,
		/// Tool commits (brush-like tools) export the primary layer as the new mask, and FinalEdit
		/// commits (shape tools) rasterize lastIntermediateData. Outside automatic mode the commit
		/// only refreshes the frame and raises ToolChangeCommitted.
		/// </summary>
		protected void OnToolChangeCommitted(CommitSource source)
		{
			if (ignoreRegionChanges) return;

			if ((source == CommitSource.Intermediate) && FastInstanceCreationEnabled)
			{
				return;
			}
			if (FastInstanceCreationEnabled && source == CommitSource.Tool)
			{
				ITool currentTool = canvas.CurrentTool;

				// Removes the background copy of the previous mask placed by BeforeEditionStart,
				// so only the new stroke in the primary layer is exported.
				layers.Clear();

				using (var objectMask = new ObjectMaskData())
				{
					objectMask.Region = ExportPrimaryLayer();
					NewInstanceCreated?.Invoke(objectMask);
				}

				objectsListBox.Invalidate();

				using (Region region = ExportPrimaryLayer())
					UpdateCurrentInstanceBox(region);

				// Reinstates the drawing tool so the next stroke starts another instance; the
				// RestoreTool override allows this without a selected object in automatic mode.
				RestoreTool(currentTool);
			}
			else if (FastInstanceCreationEnabled && source == CommitSource.FinalEdit)
			{
				// Without recorded shape data there is nothing to rebuild, so the commit is
				// dropped.
				if (lastIntermediateData == null)
					return;

				ITool currentTool = canvas.CurrentTool;

				layers.Clear();

				using (var objectMask = new ObjectMaskData())
				{
					// The new region matches canvas.RegionFrameSize so the mask aligns with the
					// image frame.
					Size size = canvas.RegionFrameSize;
					Region region = new Region(size.Width, size.Height);

					var typeName = lastIntermediateData.TypeName;
					// TypeName and the recorded tool tag must agree; "Rectangle2D" goes to a
					// rectangle or ellipse region depending on the tag, "Path" to a polygon, and
					// any mismatch throws.
					if (typeName == "Rectangle2D" && lastIntermediateDataType == IntermediateDataType.Rectangle)
					{
						var rectangle = BravaRex.Garmetra.Convert.ToRectangle2D(lastIntermediateData, true);
						AVL.CreateRectangleRegion(rectangle, size.Width, size.Height, region);
					}
					else if (typeName == "Rectangle2D" && lastIntermediateDataType == IntermediateDataType.Ellipse)
					{
						var rectangle = BravaRex.Garmetra.Convert.ToRectangle2D(lastIntermediateData, true);
						AVL.CreateEllipseRegion(rectangle, size.Width, size.Height, region);
					}
					else if (typeName == "Path" && lastIntermediateDataType == IntermediateDataType.Path)
					{
						var path = BravaRex.Garmetra.Convert.ToPath(lastIntermediateData, true);
						AVL.CreatePolygonRegion(path, size.Width, size.Height, region);
					}
					else
					{
						throw new NotImplementedException();
					}
					objectMask.Region = region;
					// Cleared so the same shape cannot be turned into a second instance by a later
					// FinalEdit.
					lastIntermediateData = null;

					NewInstanceCreated?.Invoke(objectMask);
				}

				objectsListBox.Invalidate();

				using (Region region = ExportPrimaryLayer())
					UpdateCurrentInstanceBox(region);

				RestoreTool(currentTool);
			}
			else
			{
				objectsListBox.Invalidate();

				using (Region region = ExportPrimaryLayer())
					UpdateCurrentInstanceBox(region);

				ToolChangeCommitted?.Invoke();
			}

			// Runs after every branch: a Tool commit ending an "Edit with Brush" session returns
			// to the default selector tool once.
			if (source == CommitSource.Tool && restoreDefaultAfterEdit)
			{
				restoreDefaultAfterEdit = false;
				ResetToolToDefault();
			}
		}

		private void PrepareObjectSegmentationPanel()
		{
			// Both frame colors use alpha 120, so the image stays visible through the frame.
			currentInstance = new FrameRectangle(canvas, Color.FromArgb(120, Color.Silver), Color.FromArgb(120, Color.DimGray));
			shapesManager.AddShape(currentInstance);

			objectsListBox.SelectedValueChanged += OnObjectsListBoxOnSelectedValueChanged;
			objectsListBox.MouseDown += OnObjectsListBoxOnMouseDown;

			addInstanceButton.Click += (sender, args) => CreateNewInstance();
			removeInstanceButton.Click += (sender, args) => RemoveInstance();

			changeInstanceClassButton.Click += (sender, args) => OpenChangeClassMenu(classificationPanel, this.changeInstanceClassButton.Left, this.changeInstanceClassButton.Bottom);
		}

		/// <summary>
		/// Shortcut Space and the add button land here; if no object is selected afterwards outside
		/// automatic mode, RestoreTool leaves the default tool active.
		/// </summary>
		private void CreateNewInstance()
		{
			var tool = canvas.CurrentTool;

			DeactivateCurrentTool();
			ResetToolToDefault();
			OnAddNewObjectRequested(null);

			RestoreTool(tool);
		}

		private void OpenChangeClassMenu(Control parent, int x, int y)
		{
			UpdateClassesMenu();
			classesMenu.Menu.Show(parent, new Point(x, y));
		}

		/// <summary>
		/// Right-clicking a row selects it first, so "Remove Instance." and the class items act on
		/// that row; a click below the last row gives index -1 and no menu.
		/// </summary>
		private void OnObjectsListBoxOnMouseDown(object sender, MouseEventArgs args)
		{
			if (objectsListBox.Items.Count == 0) return;
			if (args.Button != MouseButtons.Right) return;

			int index = objectsListBox.IndexFromPoint(args.Location);
			if (index == -1) return;
			objectsListBox.SelectedIndex = index;

			ContextMenuStrip menu = new WelreVio.Controls.ContextMenuStrip();
			ToolStripItem item = new ToolStripMenuItem(Translator.Tr("Remove Instance."));
			item.Click += (object o, EventArgs eventArgs) => RemoveInstance();
			menu.Items.Add(item);
			menu.Items.Add(new ToolStripSeparator());

			UpdateClassesMenu();
			// ToList snapshots the items because adding a ToolStripItem to another strip removes
			// it from its previous owner, which would change the collection being enumerated.
			foreach (var subItem in classesMenu.Menu.Items.Cast<ToolStripMenuItem>().ToList())
				menu.Items.Add(subItem);

			menu.Show(objectsListBox, args.Location);
		}

		private void UpdateClassesMenu()
		{
			// Converts each class entry into a TrainingClass with its name and color;
			// UpdateContent gets null as its first argument.
			List<TrainingClass> trainingClasses = this.classesItems.Select(i => new TrainingClass(i.Name, i.Color)).ToList();
			this.classesMenu.UpdateContent(null, trainingClasses);
		}

		/// <summary>
		/// The chosen class is applied to the current object through the base request while the
		/// default tool is active.
		/// </summary>
		private void ClassesMenuOnClassSelected(TrainingClass obj)
		{
			var tool = canvas.CurrentTool;

			ResetToolToDefault();
			OnSetCurrentObjectClassRequested(obj);

			RestoreTool(tool);
		}

		private void OnObjectsListBoxOnSelectedValueChanged(object sender, EventArgs args)
		{
			SelectInstance(objectsListBox.SelectedItem as TrainingObjectWrapper);
		}

		/// <summary>
		/// Drawing is suspended while the tool is swapped and the object loaded; finally guarantees
		/// ResumeDrawing even if OnSelectedObjectChanged throws. A null wrapper skips loading but
		/// still resets the tool.
		/// </summary>
		private void SelectInstance(TrainingObjectWrapper wrapper)
		{
			DeactivateCurrentTool();
			this.SuspendDrawing();
			try
			{
				var tool = canvas.CurrentTool;
				ResetToolToDefault();

				if (wrapper != null)
					OnSelectedObjectChanged(wrapper.Object);

				RestoreTool(tool);
			}
			finally
			{
				this.ResumeDrawing();
			}
		}

		/// <summary>
		/// A null or empty region gives a default Box, collapsing the frame to size 0 at the
		/// origin; a box at X=10, Y=20 of 30×40 makes the frame at (10,20) sized 30×40 with 0 as
		/// the third argument.
		/// </summary>
		protected void UpdateCurrentInstanceBox(Region region)
		{
			Box box;
			if (region != null && region.Size != 0)
			{
				AVL.RegionBoundingBox(region, out box);
			}
			else
			{
				box = default(Box);
			}
			currentInstance.Import(new Rectangle(box.X, box.Y, 0, box.Width, box.Height));
		}

		private void EditWithBrush()
		{
			if (FastInstanceCreationEnabled) return;
			if (!brushToolButton.Enabled) return;
			brushToolButton.PerformClick();
			// Set after PerformClick because the resulting tool change runs
			// Canvas_CurrentToolChanged, which would otherwise clear the flag.
			restoreDefaultAfterEdit = true;
		}

		private void RemoveInstance()
		{
			var tool = canvas.CurrentTool;
			DeactivateCurrentTool();
			ResetToolToDefault();
			OnRemoveSelectedObjectRequested(null);
			// With no instances left the previous tool is not restored and the default tool stays
			// active.
			if (objectsListBox.Items.Count > 0)
				RestoreTool(tool);
		}

		/// <summary>
		/// Unlike add and remove, no tool is restored; the default tool stays active after a split
		/// request.
		/// </summary>
		private void SplitInstance()
		{
			DeactivateCurrentTool();
			ResetToolToDefault();
            CurrentInstanceSplitRequested?.Invoke();
		}

		private void PrepareClasses()
		{
			classesSeparator = new SampleEditorBase.ToolStripImageSeparator();
			toolStrip.Items.Add(classesSeparator);

			classesLabel = new System.Windows.Forms.ToolStripLabel(Translator.Tr("Mask") + ":");
			toolStrip.Items.Add(classesLabel);

			classesImportButton = new System.Windows.Forms.ToolStripButton();
			classesImportButton.Text = Translator.Tr("Import");
			classesImportButton.ToolTipText = Translator.Tr("Import mask from an image file...");
			classesImportButton.Image = Resources.import;
			classesImportButton.Click += (sender, args) =>
				{
					OnImportButtonClicked();
				};
			toolStrip.Items.Add(classesImportButton);

			classesExportButton = new ToolStripButton();
			classesExportButton.Text = Translator.Tr("Export");
			classesExportButton.ToolTipText = Translator.Tr("Export mask as an image file...");
			classesExportButton.Image = Resources.export;
			classesExportButton.Click += (sender, args) =>
				{
					OnExportButtonClicked(ExportSelectionType.All);
				};
			toolStrip.Items.Add(classesExportButton);

			clearCurrentLayer = new ToolStripButton();
			clearCurrentLayer.Text = Translator.Tr("Clear");
			clearCurrentLayer.ToolTipText = Translator.Tr("Remove mask from selected image.");
			clearCurrentLayer.Image = Resources.clear;
			// Clearing pushes an undoable change, reports the data change, collapses the frame and
			// raises ToolChangeCommitted so the now-empty mask is sent as an object update.
			clearCurrentLayer.Click += (sender, args) =>
				{
					ITool tool = canvas.CurrentTool;
					DeactivateCurrentTool();
					ResetToolToDefault();
					Invalidate();
					ClearRegion();
					canvas.PushUndoableChange();
					OnRegionEditorDataChanged();
					UpdateCurrentInstanceBox(null);
					ToolChangeCommitted?.Invoke();
					RestoreTool(tool);
				};
			toolStrip.Items.Add(clearCurrentLayer);

			InitAutoLabelButton(Tab.InstanceLabeling);

			VisibilityManager.AddItem(classesImportButton, Tab.InstanceLabeling);
			VisibilityManager.AddItem(classesExportButton, Tab.InstanceLabeling);
			VisibilityManager.AddItem(clearCurrentLayer, Tab.InstanceLabeling);
			VisibilityManager.AddItem(classesSeparator,Tab.InstanceLabeling);
			VisibilityManager.AddItem(classesLabel, Tab.InstanceLabeling);
		}

		/// <summary>
		/// Write-only switch for the Import, Export and Clear toolbar buttons.
		/// </summary>
		[DefaultValue(false)]
		[Browsable(false)]
		private bool LayerToolsEnabled
		{
			set
			{
				classesImportButton.Enabled = value;
				classesExportButton.Enabled = value;
				clearCurrentLayer.Enabled = value;
			}
		}

		protected override void UpdateToolsPanelState()
		{
			// Outside the labeling tab, or with no element, all tools are disabled except pan,
			// which returns when an element is shown.
			if (CurrentTab != Tab.InstanceLabeling || !IsAnyElementSelected)
			{
				SetToolsPanelEnabled(false);
				if (IsAnyElementSelected)
				{
					panToolButton.Enabled = true;
				}
				return;
			}

			// Automatic mode enables a fixed set of navigation and drawing tools regardless of
			// list selection.
			if (FastInstanceCreationEnabled)
			{
				SetToolsPanelEnabled(false);
				panToolButton.Enabled = true;
				editToolButton.Enabled = true;
				brushToolButton.Enabled = true;
				freeHandPolygonToolButton.Enabled = true;
				panToolButton.Enabled = true;
				zoomToolButton.Enabled = true;
				rectToolButton.Enabled = true;
				polygonToolButton.Enabled = true;
				ellipseToolButton.Enabled = true;
			}
			else
			{
				// Otherwise every tool follows the list selection and pan stays available.
				SetToolsPanelEnabled(IsObjectSelected);
				panToolButton.Enabled = true;
			}
		}

		public override void OnElementChanged()
		{
			base.OnElementChanged();
			if (!IsAnyElementInDataSet)
				this.addInstanceButton.Enabled = false;

			UpdateElementTools();
		}

		private void UpdateElementTools()
		{
			// Layer tools act on the selected object's mask, so they are off in automatic mode or
			// without a selection.
			LayerToolsEnabled = !FastInstanceCreationEnabled && IsObjectSelected;
			addInstanceButton.Enabled = IsAnyElementSelected;
			autoLabelButton.Enabled = IsAnyElementSelected;
		}

		protected bool FastInstanceCreationEnabled
		{
			get { return automaticCreationBox.Checked; }
		}
		/// <summary>
		/// The default tool is switched before the tab changes: the instance selector for labeling,
		/// the results selector for every other tab.
		/// </summary>
		protected override void OnBeforeTabChanged(Tab newTab)
		{
			base.OnBeforeTabChanged(newTab);
			if (newTab == Tab.InstanceLabeling)
			{
				SetDefaultTool(instanceSelectorTool);
			}
			else
			{
				SetDefaultTool(resultsSelectorTool);
			}
		}

		protected override void OnTabChanged(Tab newTab)
		{
			currentInstance.Hidden = (newTab != Tab.InstanceLabeling);
			UpdateToolsPanelState();
			// Region editing layers and the instances layer are shown only on the labeling tab;
			// resultsLayer only on Results.
			LayersVisible = (newTab == Tab.InstanceLabeling);
			RegionLayerVisible = (newTab == Tab.InstanceLabeling);
			resultsLayer.Visible = (newTab == Tab.Results);
			instancesLayer.Visible = (newTab == Tab.InstanceLabeling);
			instancesPanel.Enabled = (newTab == Tab.InstanceLabeling);
			// The show-all toggle follows the instances layer, so returning to labeling shows all
			// instances again.
			showAllInstances.Checked = instancesLayer.Visible;
			mapPanel.Enabled = (newTab == Tab.Results);
			if (newTab != Tab.InstanceLabeling)
			{
				undoButton.Enabled = false;
				redoButton.Enabled = false;
			}
			foreach (var a in segmentationResults)
			{
				a.Hidden = (newTab != Tab.Results || !IsResultVisible);
			}
			// The instance panel stays visible on the ROI tab but is enabled only on the labeling
			// tab.
			instancesPanel.Visible = (newTab == Tab.InstanceLabeling || newTab == Tab.Roi);
			mapPanel.Visible = (newTab == Tab.Results);

			resultsLabel.Text = newTab == Tab.Results ? Translator.Tr("Results Analysis") : Translator.Tr("Tools");
			if (newTab == Tab.Results)
				ResetToolToDefault();
			restoreDefaultAfterEdit = false;
			if (newTab == Tab.InstanceLabeling)
			{
				// The selector buttons are created after CurrentTab is first set in the
				// constructor, so they can be null here.
				instanceSelectorButton?.BringToFront();
			}
			if (newTab == Tab.Results && resultsSelectorButton != null)
			{
				resultsSelectorButton.BringToFront();
				resultsSelectorButton.Enabled = IsAnyElementSelected;
			}
		}

		/// <summary>
		/// Each result shape leaves shapesManager before being disposed, and the results layer is
		/// emptied with the list.
		/// </summary>
		private void ClearResultInstances()
		{
			foreach (ResultInstanceShape activeAnomaly in segmentationResults)
			{
				shapesManager.RemoveShape(activeAnomaly);
				activeAnomaly.Dispose();
			}
			segmentationResults.Clear();
			resultsLayer.Clear();
		}

		/// <summary>
		/// Resets the frame, region, tool, list, precision view and result shapes, leaving the
		/// instance buttons disabled.
		/// </summary>
		protected override void ClearEditor()
		{
			base.ClearEditor();
			UpdateCurrentInstanceBox(null);
			ClearRegion();
			ResetToolToDefault();
			objectsListBox.Items.Clear();
			mapPresenter.Clear();
			ClearResultInstances();
			UpdateInstanceButtonsState(false);
		}

		/// <summary>
		/// Wrappers for the current results, used by resultsLayer and by the results selector hit
		/// test.
		/// </summary>
		List<TrainingObjectWrapper> resultsWrappers = new List<TrainingObjectWrapper>();

		/// <summary>
		/// Null until UpdateGeneralStatistics runs; UpdateObjectNumberLabel shows "-" for null.
		/// </summary>
		int? maximalObjectsCountOnSingleImage = null;
		/// <summary>
		/// Reads the count from the statistics viewed as InstanceSegmentationGeneralConfig and
		/// refreshes the label.
		/// </summary>
		public void UpdateGeneralStatistics(GeneralStatistics statistics)
		{
			var instanceSegmentationGeneralConfig = statistics as InstanceSegmentationGeneralConfig;
			maximalObjectsCountOnSingleImage = instanceSegmentationGeneralConfig.MaximalObjectsCountOnSingleImage;
			this.UpdateObjectNumberLabel();
		}

		IntermediateDataType lastIntermediateDataType;
		/// <summary>
		/// Latest shape data from a region creator tool, consumed and cleared by a FinalEdit commit
		/// in automatic mode.
		/// </summary>
		private Garmetra.Data lastIntermediateData;

		/// <summary>
		/// Contours drawn by Canvas_Paint; each ShowElementStatistics disposes the previous list
		/// before taking the new one.
		/// </summary>
		SafeList<Path> instanceContuours = new SafeList<Path>();
		/// <summary>
		/// Rebuilds the whole view for one element: precision chart, instance list, current mask,
		/// result shapes and contours.
		/// </summary>
		public void ShowElementStatistics(ElementStatistics elementStatistics)
		{
			var segmentationStats = (ObjectDetectionElementStatistics)elementStatistics;
			mapPresenter.ShowStatistics(segmentationStats, segmentationStats.Classes.Select(ci => ci.Name).ToList());
			objectsListBox.BeginUpdate();
			// The selection handler is detached so restoring the selection does not run
			// SelectInstance and reload the object; finally reattaches it.
			objectsListBox.SelectedValueChanged -= OnObjectsListBoxOnSelectedValueChanged;
			TrainingObject selectedObject = (objectsListBox.SelectedItem as TrainingObjectWrapper)?.Object;
			try
			{
				List<ObjectMask> masks = segmentationStats.Masks.OfType<ObjectMask>().ToList();
				objectsListBox.UpdateList(masks.Count);
				for (int i = 0; i < masks.Count; i++)
				{
					((TrainingObjectWrapper)objectsListBox.Items[i]).Object = masks[i];
				}
				if (selectedObject != null && objectsListBox.Items.Count > 0)
				{
					// Restores selection by the old object's position in the new Masks; if it was
					// at index 2 and is still present, row 2 is selected, and if it is gone
					// IndexOf gives -1 and clears the selection.
					int selectedIndex = segmentationStats.Masks.IndexOf(selectedObject);
					objectsListBox.SelectedIndex = selectedIndex;
				}
			}
			finally
			{
				objectsListBox.SelectedValueChanged += OnObjectsListBoxOnSelectedValueChanged;
				objectsListBox.EndUpdate();
			}
			// With no masks, or nothing selected before, the editable region is cleared and the
			// frame collapsed.
			if (segmentationStats.Masks.Count == 0 || selectedObject == null)
			{
				ClearRegion();
				UpdateCurrentInstanceBox(new Region());
			}

			// show results
			ClearResultInstances();
			resultsWrappers.Clear();

			foreach (TrainingObject r in segmentationStats.Results)
			{
				TrainingObjectWrapper wrapper = new TrainingObjectWrapper(r);

				ObjectMask mask = (ObjectMask)r;
				var contours = new SafeList<Path>();
				// Each result mask's contours are traced along pixel edges with 4-connectivity to
				// build a frozen shape colored by class and labeled with its score.
				AVL.RegionContours(mask.Mask.Region, RegionContourMode.PixelEdges,
				                   RegionConnectivity.FourDirections, contours);
				ResultInstanceShape shape = new ResultInstanceShape(canvas, r.Score, r.Class.AsColor, contours);
				
				shape.Hidden = !IsResultVisible;
				shape.Frozen = true;
				shape.Import(mask.BoundingRectangle);
				shape.Wrapper = wrapper;
				shapesManager.AddShape(shape);
				segmentationResults.Add(shape);
				shape.Hidden = !IsResultVisible;
				resultsWrappers.Add(wrapper);
			}

			resultsLayer.ImportInstances(resultsWrappers);

			// The current mask is left out of instancesLayer because it is shown and edited in the
			// active layer.
			var rest = objectsListBox.Items.OfType<TrainingObjectWrapper>().Where(w => w.Object != segmentationStats.CurrentMask);
			instancesLayer.ImportInstances(rest);

			ObjectMask currentMask = (ObjectMask)segmentationStats.CurrentMask;
			if (currentMask != null)
			{
				// The active layer color follows the class of the current mask.
				if (currentMask.Class.AsColor != LayerColor)
					LayerColor = currentMask.Class.AsColor;
				ImportActiveLayer(currentMask.Mask.Region);                
			}
			else
			{
				ClearRegion();
			}

			instanceContuours?.Dispose();
			instanceContuours = segmentationStats.Contours;

			// Refreshes element tools and enables instance buttons only when a row ended up
			// selected.
			OnElementChanged();
			UpdateInstanceButtonsState(objectsListBox.SelectedIndex != -1);
			Invalidate();
		}

		public void ShowSpecificSettings(AlgorithmSpecificSettings settings) { }

		public void SelectObject(TrainingObject mask)
		{
			try
			{
				// Detaches the selection handler so setting SelectedItem here does not run
				// SelectInstance; finally reattaches it on every return path.
				objectsListBox.SelectedValueChanged -= OnObjectsListBoxOnSelectedValueChanged;

				// Undo history is cleared on every object switch; the tool is left alone on the
				// ROI tab.
				ClearHistory();
				if (CurrentTab != Tab.Roi)
				{
					ResetToolToDefault();
				}

				if (mask == null)
				{
					UpdateInstanceButtonsState(false);
					objectsListBox.SelectedIndex = -1;
					return;
				}

				Region region = ((ObjectMask)mask).Mask.Region;

				UpdateCurrentInstanceBox(region);
				// First throws if mask is not among the list-box wrappers.
				TrainingObjectWrapper wrapper = objectsListBox.Items.OfType<TrainingObjectWrapper>().First(m => m.Object == mask);
				if (wrapper.Color != LayerColor)
					LayerColor = wrapper.Color;
				// Already selected: returns before OnElementChanged and the button update.
				if (objectsListBox.SelectedItem == wrapper)
					return;
				objectsListBox.SelectedItem = wrapper;
				OnElementChanged();

				UpdateInstanceButtonsState(objectsListBox.SelectedIndex != -1);

				UpdateInstanceButtonsState(true);
			}
			finally
			{
				objectsListBox.SelectedValueChanged += OnObjectsListBoxOnSelectedValueChanged;
			}
		}

		private void UpdateInstanceButtonsState(bool state)
		{
			removeInstanceButton.Enabled = state;
			changeInstanceClassButton.Enabled = state;
			splitButton.Enabled = state;
			showAllInstances.Enabled = state;
		}

		/// <summary>
		/// In automatic mode, copies the current mask into a background layer in the color switch
		/// color, sets the tool color to the selected class and empties the editable region, so the
		/// coming stroke is exported alone as a new instance.
		/// </summary>
		private void BeforeEditionStart()
		{
			if (!FastInstanceCreationEnabled) return;
			layers.Clear();
			using (var region = ExportPrimaryLayer())
			{
				layers.AddLayer(region, colorSwitch.CurrentColor);
			}
			UpdateToolColor();
			
			ClearRegion();
			UpdateCurrentInstanceBox(null);
		}

		protected void UpdateToolColor()
		{
			LayerColor = classSelector.GetSelectedColor();
		}

		/// <summary>
		/// Sends the exported primary layer as the current object's update; the region is disposed
		/// in finally even if the request throws.
		/// </summary>
		private void OnToolChangeCommitted()
		{
			var objectMask = new ObjectMaskData();
			objectMask.Region = ExportPrimaryLayer();
			try
			{
				this.OnObjectUpdateRequested(objectMask, null);
			}
			finally
			{
				objectMask.Region.Dispose();
			}
		}

		/// <summary>
		/// Keeps the default tool when nothing is selected, except in automatic mode, where drawing
		/// needs no selected instance.
		/// </summary>
		protected override void RestoreTool(ITool currentTool)
		{
			if (!IsObjectSelected && !FastInstanceCreationEnabled) return;
			base.RestoreTool(currentTool);
		}

		/// <summary>
		/// Turning automatic creation on switches to the brush; turning it off returns to the
		/// default tool; both refresh element tools.
		/// </summary>
		private void AutomaticCreationBox_CheckedChanged(object sender, EventArgs e)
		{
			if (FastInstanceCreationEnabled)
			{
				brushToolButton.PerformClick();
			}
			else
			{
				ResetToolToDefault();
			}
			OnElementChanged();
		}

    private void SplitButton_Click(object sender, EventArgs e)
		{
			SplitInstance();
		}

		/// <summary>
		/// keyData includes modifier bits, so Shift+S or Ctrl+D do not match and fall through to
		/// the base; D is consumed even when the selector button is disabled.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Delete && IsAnyElementSelected)
			{
				RemoveInstance();
				return true;
			}
			if (keyData == Keys.Space && IsAnyElementSelected)
			{
				CreateNewInstance();
				return true;
			}
			if (keyData == Keys.S && IsAnyElementSelected)
			{
				SplitInstance();
				return true;
			}
			if (keyData == Keys.D && IsAnyElementSelected)
			{
				if (instanceSelectorButton.Enabled)
				{
					instanceSelectorButton.PerformClick();
				}
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Hiding the instances layer leaves only the active instance drawn.
		/// </summary>
		private void ShowAllInstances_CheckedChanged(object sender, EventArgs e)
		{
			instancesLayer.Visible = showAllInstances.Checked;
			Invalidate();
		}

		/// <summary>
		/// Switches to the brush for new elements only outside automatic mode and when the brush is
		/// enabled.
		/// </summary>
		public override void OnNewElementsAdded(List<TrainingElement> elements)
		{
			if (FastInstanceCreationEnabled) return;
			if (!brushToolButton.Enabled) return;
			brushToolButton.PerformClick();
		}

		protected override void classSelector_ClassChanged(string name, Color color)
		{
			OnSelectedClassChanged(name);
		}

		protected override void classSelector_ClassesEditorButtonPressed(object sender, EventArgs e)
		{
			ResetToolToDefault();
			OnClassesEditorButtonPressed(this, EventArgs.Empty);
		}

		/// <summary>
		/// Clears only the list box; layers, region and result shapes are kept.
		/// </summary>
		public override void ClearAnnotations()
		{
			this.objectsListBox.Items.Clear();
		}

		void ISamplesEditor.Invalidate()
		{
			Invalidate();
		}

		bool ISamplesEditor.Focus()
		{
			return Focus();
		}

		/// <summary>
		/// Disposes the layers, menu, presenter, bold font, instance selector and result shapes
		/// held here before the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			instancesLayer?.Dispose();
			classesMenu?.Dispose();
			mapPresenter?.Dispose();
			boldFont?.Dispose();
			instanceSelectorTool?.Dispose();
			if (segmentationResults != null)
			{
				foreach (ResultInstanceShape shape in segmentationResults)
				{
					shape.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Bold font for the "Edit with Brush" context item; disposed in Dispose.
		/// </summary>
		Font boldFont = new Font(Control.DefaultFont, FontStyle.Bold);

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel mapPanel;
		private System.Windows.Forms.Label mapLabel;
		private MeanAveragePresenter mapPresenter;
		private ListBoxWithColors objectsListBox;
		private System.Windows.Forms.Panel instancesPanel;
		private System.Windows.Forms.Button addInstanceButton;
		private System.Windows.Forms.Button removeInstanceButton;
		private System.Windows.Forms.Button changeInstanceClassButton;
		private System.Windows.Forms.Label labelClasses;
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.CheckBox automaticCreationBox;
		private System.Windows.Forms.PictureBox helpBox;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label optionsLabel;
		private System.Windows.Forms.Button splitButton;
		private System.Windows.Forms.CheckBox showAllInstances;
		private System.Windows.Forms.Panel maxObjectsCountPanel;
		private System.Windows.Forms.PictureBox maxObjectsCountImageTip;
		private System.Windows.Forms.Label maxObjectsCountText;

		/// <summary>
		/// Builds the right-docked side panel with three Top-docked sections (instances, precision
		/// chart, object count); layout is suspended during setup, and the show-all, split and
		/// automatic-creation handlers are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.maxObjectsCountPanel = new System.Windows.Forms.Panel();
			this.maxObjectsCountImageTip = new System.Windows.Forms.PictureBox();
			this.maxObjectsCountText = new System.Windows.Forms.Label();
			this.mapPanel = new System.Windows.Forms.Panel();
			this.helpBox = new System.Windows.Forms.PictureBox();
			this.mapLabel = new System.Windows.Forms.Label();
			this.mapPresenter = new MeanAveragePresenter();
			this.instancesPanel = new System.Windows.Forms.Panel();
			this.showAllInstances = new System.Windows.Forms.CheckBox();
			this.splitButton = new System.Windows.Forms.Button();
			this.optionsLabel = new System.Windows.Forms.Label();
			this.label = new System.Windows.Forms.Label();
			this.objectsListBox = new ListBoxWithColors();
			this.addInstanceButton = new System.Windows.Forms.Button();
			this.removeInstanceButton = new System.Windows.Forms.Button();
			this.changeInstanceClassButton = new System.Windows.Forms.Button();
			this.labelClasses = new System.Windows.Forms.Label();
			this.automaticCreationBox = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.toolsContainer.ContentPanel.SuspendLayout();
			this.toolsContainer.SuspendLayout();
			this.toolsPanel.SuspendLayout();
			this.canvasHolder.SuspendLayout();
			this.leftPanel.SuspendLayout();
			this.maxObjectsCountPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.maxObjectsCountImageTip)).BeginInit();
			this.mapPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.helpBox)).BeginInit();
			this.instancesPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolsContainer
			// 
			this.toolsContainer.ContentPanel.Size = new System.Drawing.Size(744, 573);
			this.toolsContainer.Size = new System.Drawing.Size(744, 661);
			// 
			// canvasHolder
			// 
			this.canvasHolder.Size = new System.Drawing.Size(690, 573);
			// 
			// canvas
			// 
			this.canvas.Size = new System.Drawing.Size(680, 563);
			// 
			// leftPanel
			// 
			this.leftPanel.Size = new System.Drawing.Size(54, 573);
			// 
			// classificationPanel
			// 
			this.classificationPanel.Controls.Add(this.maxObjectsCountPanel);
			this.classificationPanel.Controls.Add(this.mapPanel);
			this.classificationPanel.Controls.Add(this.instancesPanel);
			this.classificationPanel.Controls.Add(this.headerStrip);
			this.classificationPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.classificationPanel.Location = new System.Drawing.Point(744, 0);
			this.classificationPanel.Name = "classificationPanel";
			this.classificationPanel.Size = new System.Drawing.Size(221, 691);
			this.classificationPanel.TabIndex = 3;
			// 
			// maxObjectsCountPanel
			// 
			this.maxObjectsCountPanel.Controls.Add(this.maxObjectsCountImageTip);
			this.maxObjectsCountPanel.Controls.Add(this.maxObjectsCountText);
			this.maxObjectsCountPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.maxObjectsCountPanel.Location = new System.Drawing.Point(0, 523);
			this.maxObjectsCountPanel.Name = "maxObjectsCountPanel";
			this.maxObjectsCountPanel.Size = new System.Drawing.Size(221, 41);
			this.maxObjectsCountPanel.TabIndex = 3;
			// 
			// maxObjectsCountImageTip
			// 
			this.maxObjectsCountImageTip.Image = Resources.help_16px;
			this.maxObjectsCountImageTip.Location = new System.Drawing.Point(194, 5);
			this.maxObjectsCountImageTip.Name = "maxObjectsCountImageTip";
			this.maxObjectsCountImageTip.Size = new System.Drawing.Size(16, 16);
			this.maxObjectsCountImageTip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.maxObjectsCountImageTip.TabIndex = 4;
			this.maxObjectsCountImageTip.TabStop = false;
			// 
			// maxObjectsCountText
			// 
			this.maxObjectsCountText.AutoSize = true;
			this.maxObjectsCountText.Location = new System.Drawing.Point(6, 5);
			this.maxObjectsCountText.Name = "maxObjectsCountText";
			this.maxObjectsCountText.Size = new System.Drawing.Size(170, 26);
			this.maxObjectsCountText.TabIndex = 5;
			this.maxObjectsCountText.Text = "Maximal number of objects marked\r\non a single image:";
			// 
			// mapPanel
			// 
			this.mapPanel.Controls.Add(this.helpBox);
			this.mapPanel.Controls.Add(this.mapLabel);
			this.mapPanel.Controls.Add(this.mapPresenter);
			this.mapPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.mapPanel.Location = new System.Drawing.Point(0, 339);
			this.mapPanel.Name = "mapPanel";
			this.mapPanel.Size = new System.Drawing.Size(221, 184);
			this.mapPanel.TabIndex = 1;
			// 
			// helpBox
			// 
			this.helpBox.Image = Resources.help_16px;
			this.helpBox.Location = new System.Drawing.Point(194, 3);
			this.helpBox.Name = "helpBox";
			this.helpBox.Size = new System.Drawing.Size(16, 16);
			this.helpBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.helpBox.TabIndex = 2;
			this.helpBox.TabStop = false;
			// 
			// mapLabel
			// 
			this.mapLabel.AutoSize = true;
			this.mapLabel.Location = new System.Drawing.Point(3, 6);
			this.mapLabel.Name = "mapLabel";
			this.mapLabel.Size = new System.Drawing.Size(137, 13);
			this.mapLabel.TabIndex = 1;
			this.mapLabel.Text = "Training Average Precision:";
			// 
			// mapPresenter
			// 
			this.mapPresenter.Location = new System.Drawing.Point(4, 24);
			this.mapPresenter.Name = "mapPresenter";
			this.mapPresenter.Size = new System.Drawing.Size(212, 140);
			this.mapPresenter.TabIndex = 0;
			this.mapPresenter.Text = "mapPresenter";
			// 
			// instancesPanel
			// 
			this.instancesPanel.Controls.Add(this.showAllInstances);
			this.instancesPanel.Controls.Add(this.splitButton);
			this.instancesPanel.Controls.Add(this.optionsLabel);
			this.instancesPanel.Controls.Add(this.label);
			this.instancesPanel.Controls.Add(this.objectsListBox);
			this.instancesPanel.Controls.Add(this.addInstanceButton);
			this.instancesPanel.Controls.Add(this.removeInstanceButton);
			this.instancesPanel.Controls.Add(this.changeInstanceClassButton);
			this.instancesPanel.Controls.Add(this.labelClasses);
			this.instancesPanel.Controls.Add(this.automaticCreationBox);
			this.instancesPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.instancesPanel.Location = new System.Drawing.Point(0, 40);
			this.instancesPanel.Name = "instancesPanel";
			this.instancesPanel.Size = new System.Drawing.Size(221, 299);
			this.instancesPanel.TabIndex = 0;
			// 
			// showAllInstances
			// 
			this.showAllInstances.Appearance = System.Windows.Forms.Appearance.Button;
			this.showAllInstances.BackgroundImage = Resources.select_multiple;
			this.showAllInstances.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.showAllInstances.Checked = true;
			this.showAllInstances.CheckState = System.Windows.Forms.CheckState.Checked;
			this.showAllInstances.Location = new System.Drawing.Point(190, 219);
			this.showAllInstances.Name = "showAllInstances";
			this.showAllInstances.Size = new System.Drawing.Size(24, 24);
			this.showAllInstances.TabIndex = 12;
			this.showAllInstances.UseVisualStyleBackColor = true;
			this.showAllInstances.CheckedChanged += new System.EventHandler(this.ShowAllInstances_CheckedChanged);
			// 
			// splitButton
			// 
			this.splitButton.BackgroundImage = Resources.split;
			this.splitButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.splitButton.Enabled = false;
			this.splitButton.Location = new System.Drawing.Point(82, 219);
			this.splitButton.Name = "splitButton";
			this.splitButton.Size = new System.Drawing.Size(24, 24);
			this.splitButton.TabIndex = 11;
			this.splitButton.Click += new System.EventHandler(this.SplitButton_Click);
			// 
			// optionsLabel
			// 
			this.optionsLabel.AutoSize = true;
			this.optionsLabel.Location = new System.Drawing.Point(6, 252);
			this.optionsLabel.Name = "optionsLabel";
			this.optionsLabel.Size = new System.Drawing.Size(46, 13);
			this.optionsLabel.TabIndex = 10;
			this.optionsLabel.Text = "Options:";
			// 
			// label
			// 
			this.label.AutoSize = true;
			this.label.Location = new System.Drawing.Point(0, 0);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(95, 13);
			this.label.TabIndex = 0;
			this.label.Text = "Marked Instances:";
			// 
			// objectsListBox
			// 
			this.objectsListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.objectsListBox.IndexColumnVisible = true;
			this.objectsListBox.Location = new System.Drawing.Point(4, 19);
			this.objectsListBox.Name = "objectsListBox";
			this.objectsListBox.Size = new System.Drawing.Size(213, 198);
			this.objectsListBox.TabIndex = 1;
			// 
			// addInstanceButton
			// 
			this.addInstanceButton.BackgroundImage = Resources.add;
			this.addInstanceButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.addInstanceButton.Enabled = false;
			this.addInstanceButton.Location = new System.Drawing.Point(4, 219);
			this.addInstanceButton.Name = "addInstanceButton";
			this.addInstanceButton.Size = new System.Drawing.Size(24, 24);
			this.addInstanceButton.TabIndex = 2;
			// 
			// removeInstanceButton
			// 
			this.removeInstanceButton.BackgroundImage = Resources.del_image;
			this.removeInstanceButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.removeInstanceButton.Enabled = false;
			this.removeInstanceButton.Location = new System.Drawing.Point(30, 219);
			this.removeInstanceButton.Name = "removeInstanceButton";
			this.removeInstanceButton.Size = new System.Drawing.Size(24, 24);
			this.removeInstanceButton.TabIndex = 3;
			// 
			// changeInstanceClassButton
			// 
			this.changeInstanceClassButton.BackgroundImage = Resources.label_classes;
			this.changeInstanceClassButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.changeInstanceClassButton.Enabled = false;
			this.changeInstanceClassButton.Location = new System.Drawing.Point(56, 219);
			this.changeInstanceClassButton.Name = "changeInstanceClassButton";
			this.changeInstanceClassButton.Size = new System.Drawing.Size(24, 24);
			this.changeInstanceClassButton.TabIndex = 4;
			// 
			// labelClasses
			// 
			this.labelClasses.AutoSize = true;
			this.labelClasses.Location = new System.Drawing.Point(27, 390);
			this.labelClasses.Name = "labelClasses";
			this.labelClasses.Size = new System.Drawing.Size(0, 13);
			this.labelClasses.TabIndex = 6;
			// 
			// automaticCreationBox
			// 
			this.automaticCreationBox.Location = new System.Drawing.Point(20, 270);
			this.automaticCreationBox.Name = "automaticCreationBox";
			this.automaticCreationBox.Size = new System.Drawing.Size(184, 30);
			this.automaticCreationBox.TabIndex = 8;
			this.automaticCreationBox.Text = "Automatic instance creation";
			this.automaticCreationBox.CheckedChanged += new System.EventHandler(this.AutomaticCreationBox_CheckedChanged);
			// 
			// InstanceSegmentationEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "InstanceSegmentationEditor";
			this.Size = new System.Drawing.Size(965, 691);
			this.StatusBarVisible = false;
			this.toolsContainer.ContentPanel.ResumeLayout(false);
			this.toolsContainer.ResumeLayout(false);
			this.toolsContainer.PerformLayout();
			this.toolsPanel.ResumeLayout(false);
			this.canvasHolder.ResumeLayout(false);
			this.leftPanel.ResumeLayout(false);
			this.maxObjectsCountPanel.ResumeLayout(false);
			this.maxObjectsCountPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.maxObjectsCountImageTip)).EndInit();
			this.mapPanel.ResumeLayout(false);
			this.mapPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.helpBox)).EndInit();
			this.instancesPanel.ResumeLayout(false);
			this.instancesPanel.PerformLayout();
			this.ResumeLayout(false);
		}

	}
}
