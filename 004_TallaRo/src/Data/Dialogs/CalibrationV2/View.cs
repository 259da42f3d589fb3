/*
 * Implements the calibration editor's wizard window, which has three pages (camera calibration,
 * world transform and spatial map) and one shared list of images. The constructor links each
 * page's events to the view's own public events, adding the ImageSetType that matches the page, so
 * an outside controller handles every computation. SetSelectionManager has to run before
 * InitializeBeforeShow or any page switch, because SelectPage reads the selection manager.
 * SelectPage moves the single `elements` list into the chosen page and sets the OK, Next and
 * Previous buttons from the breadcrumbs state. Long drawing calls go through UseProgressBarWindow,
 * which shows a progress dialog only when the work takes longer than about 100 ms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.TrainingEditorBase;
using TallaRo.Studio;
using WelreVio;
using WelreVio.Data;
using BravaRex;
using ZENLEVIO.Forms;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	internal partial class View : Form, IView, ITrainingEditorBaseView
	{
		/// <summary>
		/// Set only by SetSelectionManager; SelectPage and InitializeBeforeShow dereference it
		/// without a null check.
		/// </summary>
		private SelectionManager selectionManager;

		/// <summary>
		/// Decides which pages SetParameters and GetParameters touch; it holds the enum's default
		/// value until SetMode is called.
		/// </summary>
		private PluginType pluginMode;
		/// <summary>
		/// The three page controls, built in the constructor and used to hand the selection manager
		/// to every page.
		/// </summary>
		private readonly PageControl[] allPages;
		/// <summary>
		/// Null until the first SelectPage call; SelectPage compares against it so it can skip
		/// reselecting the page already shown.
		/// </summary>
		private PageControl currentPage;
		/// <summary>
		/// Filled by AddLoadingError before the form is shown, then reported once by OnLoad.
		/// </summary>
		private readonly List<string> errorsToShow = new List<string>();

		/// <summary>
		/// False until UpdateSavingState runs; the OK button is enabled only when this flag and the
		/// breadcrumbs both allow it.
		/// </summary>
		private bool isSavingEnabled;

		public IWin32Window Window { get; set; }

		public event Func<bool> RequestCalibration;
		public event Func<bool> RequestFindBoards;
		public event Action<ImageSetType> ParametersChanged;
		public event Action<ImageSetType> RequestModelReset;
		public event Action PointListChanged;
		public event Func<int, bool, bool?> RequestFindBoardsForTransform;
		public event Func<bool, bool?> RequestFindBoardsForTransform_Multigrid;
		public event Action<HashSet<IElement>, ImageSetType> RequestSelectImages;
		public event Action<List<IElement>, ImageSetType> RequestRemoveElement;
		public event Action<IElement, bool, ImageSetType> RequestSelectImage;
		public event Func<ImageSetType, int> RequestAddNewImageWithDialog;
		public event Func<ImageSetType, string[], bool> RequestAddNewImage;
		public event Action RequestGeneralData;
		public event Func<bool> RequestTransformEstimation;
		public event Func<bool> RequestSpatialMapCreation;
		/// <summary>
		/// Returns true only when the user presses the custom Replace button (the OK result);
		/// Cancel or closing the box returns false.
		/// </summary>
		public bool AskForReplacingPoints()
		{
			var result = ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters()
			{
				Title = Translator.Tr("Calibration Editor"),
				Header = Translator.Tr("Do you want to replace points?"),
				Message = Translator.Tr("New points were found based on calibration board."),
				Icon = MessageBoxIcon.Exclamation,
				Buttons = MessageBoxButtons.OKCancel,
				CustomOKText = Translator.Tr("&Replace"),
			});
			if (result == DialogResult.OK)
			{
				return true;
			}
			return false;
		}

		public event RefAction<bool> CancelRequested;
		public event RefAction<bool> ModelSizeNotificationRequested;
		public event Action<CalibrationElement, string> ElementPathChangeRequested;

		public event Func<BravaRex.Image, ImageSetType, bool> RequestImportElementFromProgram;
		public event RefAction<SpatialMapDefaultParameters> DefaultParametersRequested;
		public event Action<List<BravaRex.Path>> RequestUnmapSourcePixels;

		/// <summary>
		/// Returns a file name picked in a save dialog; on cancel, path stays empty and the result
		/// is false.
		/// </summary>
		public bool AskForNewImageDirectory(out string path)
		{
			path = string.Empty;
			using (var sfd = new SaveFileDialog())
			{
				sfd.Filter = $"{Translator.Tr("Image Files")} (*.bmp, *.png, *.jpg, *.tif)|*.bmp;*.png;*.jpg;*.tif";

				if (sfd.ShowDialog() != DialogResult.OK)
				{
					return false;
				}

				path = sfd.FileName;

				return true;
			}
		}

		/// <summary>
		/// InitializeComponent has to come first, because every handler below is attached to
		/// controls it creates.
		/// </summary>
		public View()
		{
			InitializeComponent();
			Retranslate();

			// After a successful calibration, the new calibration parameters are copied to the
			// world transform page so it works from the latest model.
			calibrationPage.ComputeClicked += () =>
			{
				var result = RequestCalibration?.Invoke() ?? false;
				if (result)
				{
					worldTransformPage.SetCalibrationParameters(calibrationPage.GetCalibrationParameters());
				}
				return result;
			};

			// The result of the board search is ignored, and the transform page gets refreshed
			// parameters either way.
			calibrationPage.FindBoardsRequested += () =>
			{
				RequestFindBoards?.Invoke();
				worldTransformPage.SetCalibrationParameters(calibrationPage.GetCalibrationParameters());
			};

			// Parameter changes from the three pages feed one ParametersChanged event, told apart
			// by the set type.
			calibrationPage.ParametersChanged += () =>
			{
				ParametersChanged?.Invoke(ImageSetType.Calibration);
			};

			worldTransformPage.ParametersChanged += () =>
			{
				ParametersChanged?.Invoke(ImageSetType.Transform);
			};

			spatialMapPage.ParametersChanged += () =>
			{
				ParametersChanged?.Invoke(ImageSetType.SpatialMap);
			};

			worldTransformPage.PointListChanged += () =>
			{
				PointListChanged?.Invoke();
			};

			calibrationPage.ClearRequested += () =>
			{
				RequestModelReset?.Invoke(ImageSetType.Calibration);
			};

			worldTransformPage.ClearRequested += () =>
			{
				RequestModelReset?.Invoke(ImageSetType.Transform);
			};

			spatialMapPage.ClearRequested += () =>
			{
				RequestModelReset?.Invoke(ImageSetType.SpatialMap);
			};

			worldTransformPage.ComputeClicked += () =>
			{
				return RequestTransformEstimation?.Invoke() ?? false;
			};

			// With no subscriber this returns null, which the nullable bool passes straight back
			// to the page.
			worldTransformPage.FindBoardRequested += (index, ask) =>
			{
				return RequestFindBoardsForTransform?.Invoke(index, ask);
			};

			worldTransformPage.FindBoardRequested_Multigrid += ask =>
			{
				return RequestFindBoardsForTransform_Multigrid?.Invoke(ask);
			};

			worldTransformPage.RequestCalculateDefaultOrigin += TransformOnRequestCalculateDefaultOrigin;
			worldTransformPage.InverseAxisChanged += () =>
			{
				InverseAxisChanged?.Invoke();
			};

			worldTransformPage.BoardThicknessChanged += () =>
			{
				BoardThicknessChanged?.Invoke();
			};

			// SetSelectionManager attaches a second RemoveElementsRequested handler, so a removal
			// reaches both this page and the controller.
			elements.RemoveElementsRequested += (deletedElements) =>
			{
				worldTransformPage.OnElementsRemoved(deletedElements);
			};

			// A null result means nothing was computed and the method returns false; any non-null
			// value, true or false, updates the page and returns true.
			spatialMapPage.ComputeClicked += () =>
			{
				var result = RequestSpatialMapCreation?.Invoke();
				if (result != null)
				{
					spatialMapPage.UpdateStateAfterComputing(result.Value);
				}
				return result != null;
			};

			elements.SetViewMode(ElementsPresenterControl.ViewModeType.Details);

			breadcrumbs.SelectedCalibrationPage += () => SelectPage(calibrationPage);
			breadcrumbs.SelectedSpatialMapPage += () => SelectPage(spatialMapPage);
			breadcrumbs.SelectedWorldTransformPage += () => SelectPage(worldTransformPage);
			allPages = new PageControl[] {calibrationPage, spatialMapPage, worldTransformPage};
			// Dropped files are added to the set of the current tab; only the transform page needs
			// to know when elements are added.
			elements.AddImagesDragAndDropRequested += fileNames =>
			{
				var type = GetSetType();
				var imported = RequestAddNewImage?.Invoke(type, fileNames.ToArray()) ?? false;
				if (imported && type == ImageSetType.Transform)
				{
					worldTransformPage.OnElementsAdded();
				}
			};

			// The cancel flag is passed by ref, so a subscriber can stop the action on the page.
			spatialMapPage.ModelSizeNotificationRequested += (ref bool cancel) => { ModelSizeNotificationRequested?.Invoke(ref cancel); };

			elements.ChangeImagePathRequested += ElementsOnChangeImagePathRequested;
			elements.AddImageFromProgramRequested += (image) =>
			{
				var type = GetSetType();
				var imported = RequestImportElementFromProgram?.Invoke(image, type) ?? false;
				if (imported && type == ImageSetType.Transform)
				{
					worldTransformPage.OnElementsAdded();
				}
			};

			spatialMapPage.DefaultParametersRequested += (ref SpatialMapDefaultParameters def) =>
			{ DefaultParametersRequested?.Invoke(ref def); };

			spatialMapPage.RequestUnmapSourcePixels += (list) => { RequestUnmapSourcePixels?.Invoke(list); };
		}

		/// <summary>
		/// Casts to CalibrationElement without a check. The selector opens at the element's current
		/// path and its parent's working directory, and a change is requested only when the user
		/// confirms.
		/// </summary>
		private void ElementsOnChangeImagePathRequested(IElement element)
		{
			var e = (CalibrationElement) element;
			using (var form = new ImagePathSelector())
			{
				form.Path = e.FilePath;
				form.WorkingDirectory = e.Parent.WorkingDirectory;
				if (form.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				ElementPathChangeRequested?.Invoke(e, form.Path);
			}
		}

		public void SetImagesFromProgram(List<WelreVio.Data.BackgroundImageResource> images)
		{
			elements.Images = images;
		}

		/// <summary>
		/// The first two steps undo each other, hide every other page's background and move the
		/// shared elements control from its current parent into the new page's ImagesPanel. The
		/// filter then follows the breadcrumbs tab, the first filtered element is selected if it is
		/// not already selected, and the page resets when the filter is empty. Drawing resumes in
		/// reverse order inside finally, even if a step throws.
		/// </summary>
		private void SelectPage(PageControl page, bool suspendRedrawing = true)
		{
			if (ReferenceEquals(currentPage, page))
			{
				return;
			}
			try
			{
				if (suspendRedrawing)
				{
					WinTools.SuspendDrawing(page);
					WinTools.SuspendDrawing(elements);
				}
				// Clearing the background on all three pages leaves no stale image behind the page
				// that comes to the front.
				calibrationPage.ClearBackground();
				worldTransformPage.ClearBackground();
				spatialMapPage.ClearBackground();
				page.BringToFront();
				ElementsPresenter_Calibration control = this.elements;
				elements.Parent.Controls.Remove(control);
				page.ImagesPanel.Controls.Add(control);
				control.Location = new System.Drawing.Point(0, 0);
				control.Dock = DockStyle.Fill;
				currentPage = page;
				var tab = breadcrumbs.CurrentTab;
				elements.SelectFilter(tab);

				if (selectionManager.FilteredElements.Any())
				{
					var element = selectionManager.FilteredElements.First();
					if (!ReferenceEquals(selectionManager.CurrentElement, element))
					{
						selectionManager.SelectElement(element, true);
					}
				}
				else
				{
					page.Reset();
				}
				elements.UpdateContents();
				RequestGeneralData?.Invoke();

				// These button states are recomputed after every page change, from the breadcrumbs
				// state for the new tab.
				okButton.Enabled = breadcrumbs.IsOkButtonEnabled && isSavingEnabled;
				nextButton.Enabled = breadcrumbs.IsNextButtonEnabled;
				previousButton.Enabled = breadcrumbs.IsPreviousButtonEnabled;
			}
			finally
			{
				if (suspendRedrawing)
				{
					WinTools.ResumeDrawing(elements);
					WinTools.ResumeDrawing(page);
				}
			}
			// Runs a full blocking garbage collection after each switch that really changes the
			// page.
			GC.Collect();
		}

		public void Retranslate()
		{
			this.Text = Translator.Tr("Calibration Editor");
			cancelButton.Text = Translator.Tr("Cancel");
			toolTip1.SetToolTip(helpIcon, Translator.Tr("Show editor help") + "...");

			// The arrows are added outside the translated word, so translations contain only the
			// bare word.
			nextButton.Text = Translator.Tr("Next") + " >";
			okButton.Text = Translator.Tr("OK");
			previousButton.Text = "< " + Translator.Tr("Previous");
		}

		public void SetTitle(string titleName)
		{
			this.Text = titleName + " - " + Translator.Tr("Calibration Editor");
		}

		public void SetController(ITrainingEditorBaseController newController)
		{
		}

		public void AddLoadingError(string s)
		{
			errorsToShow.Add(s);
		}

		/// <summary>
		/// Returns null on cancel. The first filter also accepts .jpeg and .tiff, although its
		/// label lists only four extensions.
		/// </summary>
		public string[] ChooseNewImages()
		{
			using (var ofd = new OpenFileDialog())
			{
				ofd.CheckFileExists = true;
				ofd.Multiselect = true;
				ofd.Filter = $"{Translator.Tr("Image Files")} (*.bmp, *.png, *.jpg, *.tif)|*.bmp;*.png;*.jpg;*.jpeg;*.tif;*.tiff|{Translator.Tr("All Files")} (*.*)|*.*";

				if (ofd.ShowDialog() != DialogResult.OK)
				{
					return null;
				}

				return ofd.FileNames;
			}
		}

		/// <summary>
		/// Tabs not listed here fall back to Calibration.
		/// </summary>
		private ImageSetType GetSetType()
		{
			switch (breadcrumbs.CurrentTab)
			{
				case BreadcrumbsMenu.CurrentTabType.Calibration:
					return ImageSetType.Calibration;

				case BreadcrumbsMenu.CurrentTabType.WorldTransform:
					return ImageSetType.Transform;

				case BreadcrumbsMenu.CurrentTabType.SpatialMapGeneration:
					return ImageSetType.SpatialMap;
			}

			return ImageSetType.Calibration;
		}

		/// <summary>
		/// Each call adds handlers to `elements` without removing earlier ones. The lambdas call
		/// GetSetType when the event fires, so they always use the tab current at that moment.
		/// </summary>
		public void SetSelectionManager(SelectionManager newSelectionManager, IElementsProvider provider)
		{
			selectionManager = newSelectionManager;
			elements.SelectionManager = newSelectionManager;
			elements.ChangeFilterRequested += newSelectionManager.SetFilter;
			elements.SelectMultipleElementsRequested += h => RequestSelectImages?.Invoke(h, GetSetType());
			elements.SelectElementRequested += (e, b) => RequestSelectImage?.Invoke(e, b, GetSetType());
			elements.RemoveElementsRequested += o => RequestRemoveElement?.Invoke(o, GetSetType());
			elements.UpdateContents();

			foreach (var d in allPages)
			{
				d.SetSelectionManager(selectionManager, provider);
			}
		}

		/// <summary>
		/// With no subscriber, imageIndex is null and `null &gt; 0` is false; an index of 0 also
		/// skips the transform page notification.
		/// </summary>
		private void elements_OpenAddImageDialogRequested()
		{
			ImageSetType type = GetSetType();

			int? imageIndex = RequestAddNewImageWithDialog?.Invoke(type);
			if (imageIndex > 0 && type == ImageSetType.Transform)
			{
				worldTransformPage.OnElementsAdded();
			}
		}

		public void UpdateImagesList()
		{
			elements.UpdateContents();
		}

		/// <summary>
		/// Only the page for the current breadcrumbs tab gets the data; the image list is refreshed
		/// afterwards in every case.
		/// </summary>
		public void ShowElementSpecificData(ElementData element, bool elementChanged)
		{
			switch (breadcrumbs.CurrentTab)
			{
				case BreadcrumbsMenu.CurrentTabType.Calibration:
					calibrationPage.ShowElementData(element, elementChanged);
					break;

				case BreadcrumbsMenu.CurrentTabType.WorldTransform:
					worldTransformPage.ShowElementData(element, elementChanged);
					break;

				case BreadcrumbsMenu.CurrentTabType.SpatialMapGeneration:
					spatialMapPage.ShowElementData(element, elementChanged);
					break;
			}
			UpdateImagesList();
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		public IProgressbarDialog CreateProgressBarWindow(string title, string message, string cancelingText, bool marque)
		{
			return new ProgressbarDialog(title, message, cancelingText, marque, "");
		}

		public DialogResult ShowMessageBox(MessageBoxParameters parameters)
		{
			return ZENLEVIO.Forms.MessageBox.ShowCustom(parameters);
		}

		/// <summary>
		/// Every mode except AnyCameraModel shows the breadcrumbs, so the window grows by their
		/// height and the minimum height grows by 50, for example 1047x778 becomes 1047x828.
		/// AnyCameraModel is a single-page case, so Next and Previous are hidden.
		/// </summary>
		public void SetMode(PluginType modelPluginType)
		{
			pluginMode = modelPluginType;
			breadcrumbs.Mode = pluginMode;
			if (pluginMode != PluginType.AnyCameraModel)
			{
				Height += breadcrumbs.Height;
				MinimumSize = new System.Drawing.Size(MinimumSize.Width, MinimumSize.Height + 50);
			}

			if (modelPluginType == PluginType.AnyCameraModel)
			{
				previousButton.Visible = false;
				nextButton.Visible = false;
			}

			okButton.Enabled = breadcrumbs.IsOkButtonEnabled && isSavingEnabled;
			nextButton.Enabled = breadcrumbs.IsNextButtonEnabled;
			previousButton.Enabled = breadcrumbs.IsPreviousButtonEnabled;
		}

		/// <summary>
		/// Sends the computed-state flags to every page and to the breadcrumbs, which base their
		/// button logic on them.
		/// </summary>
		public void UpdateSavingState(PluginOptions options)
		{
			isSavingEnabled = options.IsSavingEnabled;

			okButton.Enabled = isSavingEnabled && breadcrumbs.IsOkButtonEnabled;

			calibrationPage.UpdateStatus(options.IsCalibrationComputed);

			worldTransformPage.UpdateStatus(options.IsCalibrationComputed, options.IsWorldPlaneComputed, pluginMode);

			spatialMapPage.UpdateStatus(options.RectificationTransform,
				options.IsSpatialMapComputed,
				options.IsCalibrationComputed);

			breadcrumbs.SetStatus(options.IsCalibrationComputed,
				options.IsWorldPlaneComputed,
				options.IsSpatialMapComputed);
		}

		/// <summary>
		/// Each mode writes its own pages and those of the simpler modes: AnyCameraModel only
		/// calibration, RectificationMap all three. Any other value touches no page.
		/// </summary>
		public void SetParameters(ParametersSet ps)
		{
			switch (pluginMode)
			{
				case PluginType.AnyCameraModel:
					calibrationPage.SetParameters(ps);
					break;

				case PluginType.RectificationTransform:
					calibrationPage.SetParameters(ps);
					worldTransformPage.SetParameters(ps);
					break;

				case PluginType.RectificationMap:
					calibrationPage.SetParameters(ps);
					worldTransformPage.SetParameters(ps);
					spatialMapPage.SetParameters(ps);
					break;
			}
		}

		public void GetParameters(ref ParametersSet ps)
		{
			switch (pluginMode)
			{
				case PluginType.AnyCameraModel:
					calibrationPage.GetParameters(ref ps);
					break;

				case PluginType.RectificationTransform:
					calibrationPage.GetParameters(ref ps);
					worldTransformPage.GetParameters(ref ps);
					break;

				case PluginType.RectificationMap:
					calibrationPage.GetParameters(ref ps);
					worldTransformPage.GetParameters(ref ps);
					spatialMapPage.GetParameters(ref ps);
					break;
			}
		}

		/// <summary>
		/// Selects the calibration page without suspending drawing, because the form is not visible
		/// yet. Each call subscribes OnLoad again, so the loading errors appear when the form
		/// loads.
		/// </summary>
		public void InitializeBeforeShow()
		{
			SelectPage(calibrationPage, false);
			UpdateImagesList();
			selectionManager.UpdateFilteredElements(true);
			this.Load += OnLoad;
		}

		/// <summary>
		/// With two or more errors, a header line is followed by numbered lines ("1. first", "2.
		/// second"); a single error is shown alone, with null replaced by an empty string.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			if (errorsToShow.Any())
			{
				var str = new StringBuilder();
				if (errorsToShow.Count > 1)
				{
					str.AppendLine(Translator.Tr("Following errors occurred during loading application:"));
					for (int i = 0; i < errorsToShow.Count; i++)
					{
						var err = errorsToShow[i];
						str.AppendLine($"{i + 1}. {err}");
					}

					ZENLEVIO.Forms.MessageBox.Show(this, Translator.Tr("Calibration Editor"), Translator.Tr("Errors during loading"),
						str.ToString(),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					str.AppendLine(errorsToShow[0] ?? "");

					ZENLEVIO.Forms.MessageBox.Show(this, Translator.Tr("Calibration Editor"), Translator.Tr("Errors during loading"),
						str.ToString(),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Each drawing step gets its own progress window. Drawing on the transform page stays
		/// suspended across its three steps, and the finally block resumes it.
		/// </summary>
		public void ShowGeneralStatistics(GeneralData generalData)
		{
			UseProgressBarWindow(Translator.Tr("Drawing Camera Calibration errors"),
				() => calibrationPage.ShowErrors(generalData.CalibrationErrors,
					generalData.CameraModel,
					generalData.DistortionType));

			UseProgressBarWindow(Translator.Tr("Drawing Camera Calibration covered region"),
				() => calibrationPage.ShowCoveredRegion(generalData.CoveredRegionBitmap));

			WinTools.SuspendDrawing(worldTransformPage);
			try
			{
				UseProgressBarWindow(Translator.Tr("Drawing World to Image Transform points"),
					() => worldTransformPage.ShowPoints(generalData.TransformEstimationGrids));

				UseProgressBarWindow(Translator.Tr("Drawing World to Image Transform errors"),
					() => worldTransformPage.ShowErrors(generalData.TransformErrors));

				UseProgressBarWindow(Translator.Tr("Setting World to Image Transform"),
					() => worldTransformPage.SetTransform(generalData.Transform));
				elements.UpdateContents();
			}
			finally
			{
				WinTools.ResumeDrawing(worldTransformPage);
			}
			elements.Invalidate();
		}

		/// <summary>
		/// The action runs on the calling thread while the worker waits on the event. If the event
		/// is set within 20 waits of 5 ms, no dialog appears; otherwise the worker shows a modal
		/// marquee dialog that checks the event through Finished and cannot be cancelled.
		/// </summary>
		private void UseProgressBarWindow(string description, Action action)
		{
			var mre = new ManualResetEventSlim(false);
			var bw = new BackgroundWorker();
			bw.DoWork += (sender, args) =>
			{
				//computations finishing within 100ms don't show the progress bar
				var earlyFinish = false;
				// tries = 100 / 5 = 20 waits, giving about 100 ms in total before the dialog
				// appears.
				const int timeout = 5;
				const int tries = 100 / timeout;
				for (int i = 0; i < tries; i++)
				{
					earlyFinish = mre.Wait(timeout);
					if (earlyFinish)
					{
						return;
					}
				}

				using (var dialog = CreateProgressBarWindow(
					Translator.Tr("Calibration Editor"),
					description,
					Translator.Tr("Canceling..."), true))
				{
					dialog.Interval = 20;
					// The dialog finishes once mre is set, which happens right after action()
					// returns.
					dialog.Finished += (s, a) => { a.Finished = mre.IsSet; };
					dialog.CancelDisabled = true;
					dialog.ShowDialog();
				}
			};
			bw.RunWorkerAsync();
			action();
			mre.Set();
			bw.Dispose();
		}

		private void helpIcon_Click(object sender, EventArgs e)
		{
			RequestHelp();
		}

		protected override void OnHelpRequested(HelpEventArgs helpEvent)
		{
			helpEvent.Handled = RequestHelp();
			base.OnHelpRequested(helpEvent);
		}

		/// <summary>
		/// Always returns true, so OnHelpRequested marks F1 help as handled.
		/// </summary>
		private static bool RequestHelp()
		{
			TallaRoHelp.Show("user_interface/PreparingCalibrationMap.html");
			return true;
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			breadcrumbs.NextTab();
		}

		private void previousButton_Click(object sender, EventArgs e)
		{
			breadcrumbs.PreviousTab();
		}

		/// <summary>
		/// Reads Owner without a null check, so the form has to be shown with an owner. It copies a
		/// maximized state, or else the owner's location and size.
		/// </summary>
		private void View_Load(object sender, EventArgs e)
		{
			if (Owner.WindowState == FormWindowState.Maximized)
			{
				WindowState = FormWindowState.Maximized;
			}
			else
			{
				Location = Owner.Location;
				Size = Owner.Size;
			}
		}

		/// <summary>
		/// Runs only for a Cancel result. A subscriber can set cancel to true to keep the editor
		/// open; an OK result closes it without this check.
		/// </summary>
		private void View_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.Cancel)
			{
				var cancel = false;
				CancelRequested?.Invoke(ref cancel);
				e.Cancel = cancel;
			}
		}

		/// <summary>
		/// Every page receives the set type and resets its own model for that type.
		/// </summary>
		public void ResetView(ImageSetType type)
		{
			calibrationPage.ResetModel(type);
			spatialMapPage.ResetModel(type);
			worldTransformPage.ResetModel(type);
		}

		/// <summary>
		/// The explicit interface member forwards to Form.ShowDialog, so the owner becomes the
		/// form's Owner that View_Load reads.
		/// </summary>
		DialogResult ITrainingEditorBaseView.ShowDialog(IWin32Window owner)
		{
			return this.ShowDialog(owner);
		}

		public event Action InverseAxisChanged;
		public event Action BoardThicknessChanged;
		public event RequestCalculateDefaultOriginDelegate RequestCalculateDefaultOrigin;

		/// <summary>
		/// Unlike the other forwards, this calls Invoke directly, so RequestCalculateDefaultOrigin
		/// must have a subscriber before the transform page raises the request.
		/// </summary>
		void TransformOnRequestCalculateDefaultOrigin(int index, ref Segment2D segment)
		{
			RequestCalculateDefaultOrigin.Invoke(index, ref segment);
		}
	}
}
