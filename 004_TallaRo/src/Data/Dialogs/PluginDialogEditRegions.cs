/*
 * Hosts a region editor for "Region" data. SetData imports a Garmetra.Data value into the single
 * RegionShape and shows it as the editor's primary layer. SetResources then fills the background
 * image list and the static Point2D shapes. ShowDialog wraps the control in a form that is created
 * once. GetData writes the edited region back into the stored data's struct. SetData must run
 * before SetResources, because the empty-region check in SetResources relies on a flag that
 * SetData sets, and GetData works on the data that SetData stored.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.RegionEditor;
using WelreVio.Data;
using BravaRex;
using BravaRexKit;
using ZENLEVIO.Forms;
using Size = System.Drawing.Size;

#endregion

namespace TallaRo.Data.Dialogs {
	internal partial class PluginDialogEditRegions : UserControl, IDataDialog, IAttributeContainer
	{
		/// <summary>
		/// Used as the form title when ShowDialog first creates the form.
		/// </summary>
		private string displayName;
		private bool hideIcon;
		/// <summary>
		/// The one shape edited by this control; SetData, ResetEditorState and SetResources reuse
		/// and change it in place.
		/// </summary>
		private readonly RegionShape region;
		private static readonly string[] dataTypes = { "Region" };
        /// <summary>
        /// Kept so GetData can write the exported region back into the same structure.
        /// </summary>
        private Garmetra.Data data;
		/// <summary>
		/// True only while SetImages runs, and passed on to SetBackground by the selection-changed
		/// handler.
		/// </summary>
		private bool isInitializingImages;
		/// <summary>
		/// Dirty hack for prefilling empty region with image size.
		/// </summary>
		private bool originalRegionWasEmpty;

		public string Message
		{
			get { return infoMessage.Message; }
			set
			{
				infoMessage.Message = value;
				// An empty or null message hides the info panel; any other text shows it.
				infoHolder.Visible = !string.IsNullOrEmpty(value);
			}
		}

		public bool HideSelectors
		{
			get { return !backgroundSelectorHolder.Visible; }
			set
			
			{
				backgroundSelectorHolder.Visible = !value;

			}
		}

        [DefaultValue(false)]
        [Browsable(false)]
        protected bool PostProcessingToolVisible
        {
            get { return regionEditorControl.PostProcessingToolVisible; }
            set
            {
                regionEditorControl.PostProcessingToolVisible = value;
            }
        }

        /// <summary>
        /// Starts with a 480x320 empty region, added as the primary layer while undo tracking is
        /// suspended.
        /// </summary>
        public PluginDialogEditRegions() {
            InitializeComponent();
			Dock = DockStyle.Fill;

			region = new RegionShape(480, 320);

            regionEditorControl.SuspendUndoChanges();
			regionEditorControl.AddPrimaryLayer( region );
            regionEditorControl.ResumeUndoChanges(false);
            regionEditorControl.InitializeTools();
            regionEditorControl.SetActive(true);
			referenceImageLabel.Text = Translator.Tr("Reference image") + ":";

        }

        public void SelectDefaultTool()
        {
			// Called at the start of every ShowDialog, so each time the dialog opens the brush
			// tool is selected.
			regionEditorControl.SelectTool(typeof(Tools.RegionBrushTool));
        }

        public static bool IsTypeSupported(string typeName)
		{
			
			return dataTypes.Contains(typeName);
		}

		public void ResetEditorState() {
			regionEditorControl.ResetToolToDefault();
			region.Clear();
		}

        /// <summary>
        /// Replaces the editor's content, either with nothing or with the imported region.
        /// </summary>
        public void SetData(object obj, string displayText) 
        {
			// Data that is not Garmetra.Data is treated as null, and that clears the editor.
			data = obj as Garmetra.Data;
			displayName = displayText;

			if (data == null)
			{
				region.Clear();
				regionEditorControl.RemoveAllLayers();
				regionEditorControl.InvalidateCanvas();
			}
			else
			{
				// The frame size is read before the import; only 0x0 counts as empty, so 0x100
				// gives false.
				var width = data.asStruct()["FrameWidth"].asInt().Value;
				var height = data.asStruct()["FrameHeight"].asInt().Value;
				originalRegionWasEmpty = width == 0 && height == 0;

				regionEditorControl.SuspendUndoChanges();
				try
				{
					region.Import(data);
				}
				catch(Exception ex)
				{
					// Shows the error, then rethrows it to the caller; the layers are not rebuilt
					// in that case.
					ZENLEVIO.Forms.MessageBox.Show(this, "", Translator.Tr("Unable to open Region Editor"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
					throw;
				}
				regionEditorControl.ResumeUndoChanges(false);
				// Rebuilds the layer list so the primary layer is the re-imported region, then
				// fits the canvas to it.
				regionEditorControl.RemoveAllLayers();
				regionEditorControl.AddPrimaryLayer( region );

				regionEditorControl.AdjustCanvas( RegionEditorControl.AdjustmentType.Region );
				regionEditorControl.InvalidateCanvas();
			}
            // Runs in both branches, after the region's size is known.
            regionEditorControl.InitializeBrushSize();
        }

        public DialogResult ShowDialog(Control owner) {
            this.SelectDefaultTool();
			// The form is built once and reused by later calls; HIDE_ICON can still change its
			// icon afterwards.
			if (form == null)
			{
				form = DialogPluginForm.GetDialog(this, displayName);
				form.MaximizeBox = true;
				form.ShowIcon = !hideIcon;
			}
            return form.ShowDialog(owner);
        }

        public object GetData() {
            // For each field of the stored struct, the field with the same name is copied from the
            // exported region as a clone; only field names present in the stored struct are taken.
            var newData = region.ExportData().asStruct();
            var result = data.asStruct();
            for (int fieldIndex = 0; fieldIndex < result.FieldCount; fieldIndex++) {
                string fieldName = result.GetFieldName(fieldIndex);
                result.SetField(fieldName, newData[fieldName].Clone());
            }

            return result;
        }
		private Form form;

        public IEditorState State
        {
            get
            {
                // Captures the canvas zoom and centre, so a later editor can restore the same
                // view.
                return new RegionsEditorState { Center = this.regionEditorControl.CanvasCenter, Scale = this.regionEditorControl.CanvasScale };
            }
            set
            {
                // States of any other type are ignored.
                if (value is RegionsEditorState)
                {
                    this.regionEditorControl.CanvasScale = ((RegionsEditorState)value).Scale;
                    this.regionEditorControl.CanvasCenter = ((RegionsEditorState)value).Center;
                }
            }
        }

        public string[] DataTypes { get { return dataTypes; } }

		/// <summary>
		/// Recursively adds static shapes for each point.
		/// </summary>
		private void AddDisplayDataItem(Garmetra.Data displayItem)
		{
			if (displayItem.IsNil)
			{
				return;
			}
			if (displayItem.TypeKind == Garmetra.TypeKind.CONDITIONAL)
			{
				displayItem = displayItem.asConditional().Value;
			}
			if (displayItem.TypeKind == Garmetra.TypeKind.OPTIONAL)
			{
				displayItem = displayItem.asOptional().Value;
			}
			if (displayItem.TypeKind == Garmetra.TypeKind.LIST)
			{
				var list = displayItem.asList();
				for (var i = 0; i < list.Count; ++i)
				{
					var item = list[i];
					AddDisplayDataItem(item);
				}
			}
			else if (displayItem.TypeName == "Point2D")
			{
				regionEditorControl.AddStaticShape(displayItem);
			}
		}

        public void SetResources( List<IDataResource> resources )
        {
			// Set inside try/finally so the flag is cleared even if SetImages throws, while
			// selection events raised during loading still see it as true.
			isInitializingImages = true;
			try
			{
				backgroundSelector.SetImages(resources.OfType<BackgroundImageResource>(), true, true);
			}
			finally
			{
				isInitializingImages = false;
			}

			// Static shapes are rebuilt from scratch on each call.
			regionEditorControl.ClearStaticShapes();

			foreach (var displayData in resources.OfType<DisplayDataResource>())
			{
				var displayItem = displayData.DisplayData;
				if (displayItem != null)
					AddDisplayDataItem(displayItem);
			}

			// If the data arrived as 0x0 and an image is selected, the region takes the image
			// size, for example 640x480 for a 640x480 image.
			if (originalRegionWasEmpty
			    && backgroundSelector.SelectedBackgroundImage != null
			    && backgroundSelector.SelectedBackgroundImage.Image != null)
			{
				var data = backgroundSelector.SelectedBackgroundImage.Image;
				region.Size = new Size(data["Width"].asInt().Value, data["Height"].asInt().Value);
				regionEditorControl.AdjustCanvas(RegionEditorControl.AdjustmentType.Region);
			}
			else
			{
				// Larger snapping is turned on if any snap-size resource asks for it.
				regionEditorControl.SetLargerEditorPointSnapSize(resources.OfType<LargerEditorPointSnapSizeResource>().
					Any(i => i.LargerEditorPointSnapSize));
				regionEditorControl.AdjustCanvasDefault();
			}

		}

	    public List<IDataResource> GetResources()
        {
			// Returns only the selected background image.
			return new List<IDataResource>
			{
				backgroundSelector.SelectedBackgroundImage,
			};
        }


		private void backgroundSelector_SelectedBackgroundChanged(object sender, EventArgs e)
		{
			regionEditorControl.SetBackground(backgroundSelector.SelectedBravaRexImage, isInitializingImages, true);
			// For an image that could not be calculated, the editor shows its Details as the
			// reason.
			if (!backgroundSelector.SelectedBackgroundImage.Calculated)
			{
				regionEditorControl.SetBackgroundInfo(string.Format(Translator.Tr("Selected image is unavailable because {0}"),
				                                                    backgroundSelector.SelectedBackgroundImage.Details));
			}
			else
			{
				regionEditorControl.SetBackgroundInfo(null);
			}

		}

		public void SetAttribute(string name, string value, byte[] data)
		{
			switch (name)
			{
				case "IMAGE_FROM_PROPERTY":
					// The first two attributes match the value "true" only with this exact case,
					// while HIDE_ICON ignores case.
					if (value == "true")
						backgroundSelector.CustomEmptyImageMessage = Translator.Tr("No images available. Connect an image source to ReferenceImage input.");
					break;
				case "HIDE_ALIGNMENT_AND_IMAGES":
					if (value == "true")
						HideSelectors = true;
					break;
				case "SET_MESSAGE":
					Message = value;
					break;
				case "HIDE_ICON":
					hideIcon = string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
					// Also updates a form that already exists; otherwise ShowDialog applies the
					// flag when it creates the form.
					if (form != null)
						form.ShowIcon = !hideIcon;
					break;
			}
		}
		public Tuple<string, byte[]> GetAttribute( string name )
		{
			return null;
		}

		public IEnumerable<Tuple<string, string, byte[]>> Attributes()
		{
			return null;
		}
    }
}
