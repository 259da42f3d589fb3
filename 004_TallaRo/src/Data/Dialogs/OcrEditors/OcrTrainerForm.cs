/*
 * Builds a character-recognition model from labelled character regions and reports how well it
 * reads them. SetResources splits each region-array resource into per-character regions, cropped
 * copies and bounding boxes, and offers their union as a selectable background image. The user
 * types the character under each box, and AddNewCharacters or AddNewSample store the cropped
 * regions with those characters in the Configuration's sample list. TrainModel runs SVM or MLP
 * training on a BackgroundWorker behind a modal progress dialog, adopts the resulting model and
 * lets PerformReading prefill the text box with what the model reads. Edits to samples,
 * normalization or classifier parameters set PendingChanges, which keeps OK disabled until a
 * training run completes, and several ignore flags silence handlers while the code itself changes
 * controls.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using TallaRo.Data.Dialogs.Tools;
using BravaRex;
using BravaRexKit;
using ZENLEVIO.Controls;
using TallaRo.Studio;
using WelreVio;
using WelreVio.Data;
using ZENLEVIO.Forms;
using Math = System.Math;
using Rectangle = TallaRo.Shapes.Rectangle;
using Font = System.Drawing.Font;
using Image = BravaRex.Image;
using Region = BravaRex.Region;
using Timer = System.Windows.Forms.Timer;
using MessageBox = ZENLEVIO.Forms.MessageBox;
using Cursors = TallaRo.Studio.Cursors;
using Path = System.IO.Path;


using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.OcrEditors
{
    public partial class OcrTrainerForm : Form, IPluginForm<OcrTrainerForm.Configuration>
    {

        #region Configuration

        /// <summary>
        /// Settings persisted for the plugin: the sample set, normalization size, parameters for
        /// both classifiers, the last training accuracy and the font last used to create artificial
        /// samples. Version -1 marks a configuration stored before versioning, and ApplySettings
        /// migrates it to 2.
        /// </summary>
        [Serializable]
        public class Configuration : IPluginConfiguration, IDisposable
        {
            /// <summary>
            /// -1 lets ApplySettings recognise old configurations, while CreateConfig starts new
            /// ones at 2 so the migration branch never touches them.
            /// </summary>
            public int Version = -1;
            /// <summary>
            /// Used as the manual normalization size. TrainModel and DetetctNormalizationSize
            /// overwrite both values whenever AutodetectNormalization is true.
            /// </summary>
            public int NormalizationWidth = 20;
            public int NormalizationHeight = 26;
            public bool AutodetectNormalization;
            /// <summary>
            /// The character selector reports positions in this list, so its order is significant.
            /// Handlers that move or rename groups append the changed samples at the end rather
            /// than editing them in place.
            /// </summary>
            public List<CharacterSample> Samples = new List<CharacterSample>();
            public SvmParametersProperties SvmParameters = new SvmParametersProperties();
            public MlpParametersProperties MlpParameters = new MlpParametersProperties();
            /// <summary>
            /// A fraction, where 1 means 100%. The trainers write it through an out argument, and
            /// for SVM the completion handler then replaces it with a recomputed mean score.
            /// buttonOK_Click compares it with 0.45 or 0.7.
            /// </summary>
            public float TrainingAccuracy;
            public OcrModelType ClassifierType;
            public bool PreserveAspectRatio = true;
            /// <summary>
            /// Remembered from the last ArtificialFontCreator run and passed back to that dialog
            /// the next time it opens.
            /// </summary>
            public string SelectedFont;
            public float FontSize;

            /// <summary>
            /// New configurations default to automatic normalization and the SVM classifier.
            /// </summary>
            public Configuration()
            {
                AutodetectNormalization = true;
                ClassifierType = OcrModelType.SVM;
            }

            /// <summary>
            /// A FontSize below 4, which includes the default 0, is reset to 16. Each parameter set
            /// is then clamped by its own Verify.
            /// </summary>
            public void Verify()
            {
                if (FontSize < 4)
                    FontSize = 16;
                SvmParameters.Verify();
                MlpParameters.Verify();

            }

            /// <summary>
            /// Each sample disposes its own region. CharacterSample.Dispose skips regions that are
            /// already disposed, which matters because copies made by
            /// CharacterSelectorOnItemsCopied share one region object.
            /// </summary>
            public void Dispose()
            {
                foreach (var characterSample in Samples)
                {
                    characterSample.Dispose();
                }
            }
        }

        /// <summary>
        /// One labelled training region. Region is excluded from XML and travels as Base64 text
        /// through RegionData. Status holds the similarity that CompareCharacters last computed and
        /// is not persisted.
        /// </summary>
        public class CharacterSample : IDisposable
        {
            [XmlIgnore]
            public Region Region;
            public char Character;
            public string Class;
            [XmlIgnore]
            public float Status;

            /// <summary>
            /// The getter serialises Region to bytes and then to Base64. The setter decodes such
            /// text and replaces Region with the region rebuilt from it.
            /// </summary>
            public string RegionData
            {
                get { return Convert.ToBase64String(BravaRex.Garmetra.Convert.ToBytes(Region, true)); }
                set { Region = BravaRex.Garmetra.Convert.ToRegion(Convert.FromBase64String(value), true); }
            }

            /// <summary>
            /// The parameterless constructor is what XmlSerializer needs. The '?' character and the
            /// empty class stand only until deserialization fills in the real values.
            /// </summary>
            public CharacterSample()
            {
                Region = new Region();
                Class = string.Empty;
                Character = '?';
            }

            /// <summary>
            /// Stores the given region object itself. A sample created by AddNewSample therefore
            /// refers to the same cropped region that processedRegions holds.
            /// </summary>
            public CharacterSample(Region region, char character, string charClass)
            {
                Region = region;
                Character = character;
                Class = charClass;
            }

            /// <summary>
            /// Disposing a region that another sample already disposed is skipped by the IsDisposed
            /// check.
            /// </summary>
            public void Dispose()
            {
                if (Region != null && !Region.IsDisposed)
                    Region.Dispose();
            }
        }

        /// <summary>
        /// Parameters for the MLP trainer, edited through classifierParameters under the limits
        /// listed in propertiesDescriptor.
        /// </summary>
        public class MlpParametersProperties
        {
            public int IterationCount { get; set; }
            public float LearningRate { get; set; }
            public float Momentum { get; set; }

            public MlpParametersProperties()
            {
                IterationCount = 100;
                LearningRate = 0.6f;
                Momentum = 0.75f;
            }


            /// <summary>
            /// Raises each value to its minimum. For example, IterationCount 0 becomes 1 and
            /// Momentum 0 becomes 0.001.
            /// </summary>
            public void Verify()
            {
                if (IterationCount < 1)
                    IterationCount = 1;
                if (Momentum < 0.001f)
                    Momentum = 0.001f;
                if (LearningRate < 0.001f)
                    LearningRate = 0.001f;
            }
        }


        /// <summary>
        /// Parameters for the SVM trainer. A null Nu or KernelGamma is passed unchanged to
        /// AVL.TrainOcr_SVM.
        /// </summary>
        public class SvmParametersProperties
        {
            public bool UseShrinkingHeuristics { get; set; }
            public float StopEpsilon { get; set; }
            public float RegularizationConstant { get; set; }
            public float? KernelGamma { get; set; }
            public float? Nu { get; set; }
            /// <summary>
            /// TrainModel repeats the whole sample list this many times before shuffling. For
            /// example, 3 samples with a value of 2 give 6 training entries.
            /// </summary>
            public int TrainingIteration { get; set; }

            public SvmParametersProperties()
            {
                Nu = null;
                KernelGamma = null;
                StopEpsilon = 0.001f;
                UseShrinkingHeuristics = true;
                RegularizationConstant = 0.1f;
                TrainingIteration = 2;
            }


            /// <summary>
            /// Keeps StopEpsilon within 0 to 1 and TrainingIteration at 1 or more.
            /// </summary>
            public void Verify()
            {
                if (StopEpsilon > 1.0f)
                    StopEpsilon = 1.0f;
                if (StopEpsilon < 0.0f)
                    StopEpsilon = 0.0f;
                if (TrainingIteration < 1)
                    TrainingIteration = 1;
            }
        }

        /// <summary>
        /// Per-resource results of SetResources. Index i refers to the same character in Regions
        /// (image coordinates), Cropped (cut to its box) and Boxes, and Count equals Regions.Count.
        /// Dispose releases both region lists.
        /// </summary>
        private class ProcessedRegion : IDisposable
        {
            public List<Region> Regions = new List<Region>();
            public List<Region> Cropped = new List<Region>();
            public List<BravaRex.Box> Boxes = new List<BravaRex.Box>();
            public int Count;


            public void Dispose()
            {
                foreach (var region in Regions)
                    region.Dispose();
                foreach (var region in Cropped)
                    region.Dispose();
            }
        }


        #endregion


        #region Constants

        /// <summary>
        /// Automatic sizing scales samples so the larger side is at most 100. The two minimums
        /// match the Minimum values of the width and height spin boxes, 8 and 10.
        /// </summary>
        private const int MaxNormalizationSize = 100;
        private const int MinimalNormalizationWidth = 8;
        private const int MinimalNormalizationHeight = 10;

        #endregion

        #region Private fields

        /// <summary>
        /// Assigned by the host through Config. Except for UpdateBackground and
        /// classifierSelector_SelectedIndexChanged, handlers read it without a null check, so it is
        /// set before ApplySettings and before any user interaction.
        /// </summary>
        private Configuration config;
        /// <summary>
        /// The current model. It is replaced by SetPluginData and by each training run that
        /// completes without cancellation, and it is read by PerformReading and by the paint
        /// overlay.
        /// </summary>
        private OcrModel ocrModel;
        /// <summary>
        /// Holds one rectangle shape per character box of the selected background, and is rebuilt
        /// by UpdateBackground.
        /// </summary>
        private readonly TallaRo.Shapes.ShapesManager shapesManager;
        /// <summary>
        /// Delays reading after a background change. It is created with a 75 ms interval in the
        /// constructor.
        /// </summary>
        private readonly Timer delayTimer;
        /// <summary>
        /// True only once a valid image has been shown. Hit testing and reading stay idle until it
        /// is set.
        /// </summary>
        private bool previewImageSet;
        private readonly Pen selectedPen;
        private string readCharacters;
        /// <summary>
        /// Non-null only while TrainModel's modal progress dialog is open.
        /// buttonArtificialCreator_Click checks it.
        /// </summary>
        private ProgressbarDialog progressDialog;
        /// <summary>
        /// Kept so GetResources can map the selected background back to the resource it came from.
        /// </summary>
        private List<IDataResource> storedSesources;
        /// <summary>
        /// Toggled from the "..." menu. While it is true, sample edits recompute similarities
        /// through CompareCharacters.
        /// </summary>
        private bool similarityVisible;
        /// <summary>
        /// The ignore flags below silence the matching event handlers while the code changes
        /// controls itself, so programmatic updates neither recurse nor mark pending changes.
        /// </summary>
        private bool ignoreBackgroundChange;
        private bool ignoreCaretChanges;
        private bool ignoreNormalizationChanges;
        private bool ignoreClassifierChanges;
        private bool pendingChanges;
        /// <summary>
        /// Static, so it is shared by every open trainer. A cancel request sets it, and the
        /// completion handler then discards the trained model.
        /// </summary>
        private static bool ignoreResult;
        /// <summary>
        /// The mask prompt character, set to '•' in the designer, marks a position whose character
        /// is unknown or not entered.
        /// </summary>
        private char EmptyChar { get { return textInput.PromptChar; } }
        /// <summary>
        /// Also indexes processedRegions, because SetResources adds to both collections in the same
        /// order.
        /// </summary>
        private int SelectedRegionsIndex { get { return backgroundSelector.SelectedIndex; } }
        /// <summary>
        /// Blocks nested CompareCharacters calls while one is already running.
        /// </summary>
        private bool ignoreCompareRequest;
        /// <summary>
        /// Width divided by height, or -1 when aspect ratio is not preserved. It is set in
        /// preserveRatio_CheckedChanged.
        /// </summary>
        private float aspectRatio = -1;
        /// <summary>
        /// One character per region of the selected set, with EmptyChar where the model gave no
        /// confident answer. Paint compares it with the typed text to colour the labels.
        /// </summary>
        private string readText = string.Empty;
        /// <summary>
        /// Index into the selected set's boxes and charactersRectangles, or -1 when nothing is
        /// selected.
        /// </summary>
        private int selectedCharacter = -1;
        /// <summary>
        /// Shared by the preview right-click menu and the "..." button, and cleared before each
        /// use.
        /// </summary>
        private ContextMenu contextMenu = new ContextMenu();
        /// <summary>
        /// Created once and reused for every dialog. Its OnGenerateRequest event is handled by
        /// OnFontGenerateRequest.
        /// </summary>
        private readonly FontVariationForm variationToolbox = new FontVariationForm();
        /// <summary>
        /// Setting this to true disables OK, so the dialog cannot be accepted with a model that
        /// does not reflect current settings.
        /// </summary>
        private bool PendingChanges
        {
            get { return pendingChanges; }
            set
            {
                buttonOK.Enabled = !value;
                pendingChanges = value;
            }
        }
        /// <summary>
        /// Keyed by property name, so one table serves both SvmParametersProperties and
        /// MlpParametersProperties. The type strings constrain the values the parameter editor
        /// accepts.
        /// </summary>
        private readonly Dictionary<string, SerializingPropertyDescriptor> propertiesDescriptor =
            new Dictionary<string, SerializingPropertyDescriptor>
            {
                {
                    "Nu",
                    new SerializingPropertyDescriptor
                    {
                        Type = "Real<0.0,1.0>?"
                    }
                },
                {
                    "KernelGamma",
                    new SerializingPropertyDescriptor
                    {
                        Type = "Real<0.0,1.0>?"
                    }
                },
                {
                    "StopEpsilon",
                    new SerializingPropertyDescriptor
                    {
                        Default = 0.001f,
                        Type = "Real<0.001,1.0,0.01>"
                    }
                },
                {
                    "UseShrinkingHeuristics",
                    new SerializingPropertyDescriptor
                    {
                        Default = true,
                    }
                },
                {
                    "RegularizationConstant",
                    new SerializingPropertyDescriptor
                    {
                        Default = 0.1f,
                        Type = "Real<0.001,1.0,0.01>"
                    }
                },
                {
                    "TrainingIteration",
                    new SerializingPropertyDescriptor
                    {
                        Default = 2,
                        Type = "Integer<1,INF>"
                    }
                },
                {
                    "IterationCount",
                    new SerializingPropertyDescriptor
                    {
                        Default = 100,
                        Type = "Integer<1,INF>"
                    }
                },
                {
                    "LearningRate",
                    new SerializingPropertyDescriptor
                    {
                        Default = 0.6f,
                        Type = "Real<0.001,1.0,0.01>"
                    }
                },
                {
                    "Momentum",
                    new SerializingPropertyDescriptor
                    {
                        Default = 0.75f,
                        Type = "Real<0.001,1.0,0.01>"
                    }
                }
            };

        /// <summary>
        /// Parallel to the selected set's Boxes, so Paint can find the selected rectangle by index.
        /// </summary>
        private readonly List<Rectangle> charactersRectangles = new List<Rectangle>();

        #endregion

        #region Member variables

        /// <summary>
        /// One entry per background image, in selector order.
        /// </summary>
        private readonly List<ProcessedRegion> processedRegions = new List<ProcessedRegion>();

        #endregion

        #region Constructors

        public OcrTrainerForm()
        {

            // The designer controls must exist before the tools and shapes below attach to them.
            InitializeComponent();
            pictureBox1.Cursor = Cursors.Hand;
            SetupTools();
            testCanvas.CoordinateSystemVisible = false;
            // Shapes on the preview canvas are managed here with undo recording suspended, because
            // the rectangles are rebuilt on each background change.
            shapesManager = new TallaRo.Shapes.ShapesManager(previewCanvas);
            shapesManager.SuspendUndoChanges();
            // The default preview tool is a shape modifier with a bounding-box modifier.
            // SetupTools' pan and zoom buttons replace it when activated.
            previewCanvas.CurrentTool = new TallaRo.Shapes.ShapeModifierTool(previewCanvas, shapesManager, new TallaRo.Shapes.IShapeModifier[]
                                                          {
                                                              new TallaRo.Shapes.BoundingBoxModifier(
                                                                  previewCanvas,
                                                                  shapesManager)
                                                          });
            previewCanvas.Paint += previewCanvas_Paint;
            previewCanvas.MouseMove += PreviewCanvasOnMouseMove;
            previewCanvas.MouseDown += previewCanvas_MouseDown;


            // A 75 ms one-shot delay used by ReadTextDelay.
            delayTimer = new Timer { Enabled = false, Interval = 75 };
            delayTimer.Tick += DelayTimerTick;

            // Only the Preview and Details tabs stay visible.
            tabs.TabPages.Remove(dictionaryTab);
            tabs.TabPages.Remove(testTab);

            // Runs before Config is assigned, so classifierSelector_SelectedIndexChanged returns
            // at its null check.
            classifierSelector.SelectedIndex = 0;


            // Moves the highlighted box to follow the caret while the user types.
            // SelectCharacterXY sets ignoreCaretChanges so its own caret moves do not loop back
            // here.
            textInput.OnCaretChanged += (sender, args) =>
            {
                if (ignoreCaretChanges)
                    return;
                if (SelectedRegionsIndex < 0 || processedRegions.Count <= 0 || SelectedRegionsIndex >= processedRegions.Count)
                    return;
                // A caret past the last region, for example position 5 with 5 regions, clears the
                // selection.
                if (textInput.Position < 0 || textInput.Position >= processedRegions[SelectedRegionsIndex].Count)
                    selectedCharacter = -1;
                else selectedCharacter = textInput.Position;
                previewCanvas.Refresh();
            };

            // Overwrite mode makes typing replace the prompt character at the caret, so each
            // position stays aligned with its region.
            textInput.InsertKeyMode = InsertKeyMode.Overwrite;

            // Outline used for the selected character box in previewCanvas_Paint.
            selectedPen = new Pen(Color.Lime, 4.0f);

            // Every selector edit is applied directly to config.Samples by the handlers below.
            characterSelector.OnItemsMoved += CharacterSelectorOnItemsMoved;
            characterSelector.OnItemSelected += CharacterSelectorOnItemSelected;
            characterSelector.OnGroupRemoved += CharacterSelectorOnGroupRemoved;
            characterSelector.OnGroupRenamed += CharacterSelectorOnGroupRenamed;
            characterSelector.OnItemsRemovedSelectedItems += CharacterSelectorOnItemsRemovedSelectedItems;
            characterSelector.OnItemsCopied += CharacterSelectorOnItemsCopied;
            characterSelector.OnSampleModified += CharacterSelectorOnSampleModified;

            classifierParameters.HideColumn(ColumnName.Connected);
            classifierParameters.ContextHelpVisible = true;
            classifierParameters.FieldsDescriptor = propertiesDescriptor;
            classifierParameters.ContextHelpVisible = true;
            classifierParameters.ShowHelp(Translator.Tr("SVM Classifier"),
            Translator.Tr("Statistical classifier model for supervised learning."), null, null);
            // Any parameter edit makes the current model out of date.
            classifierParameters.PropertyChanged += (a, b) =>
            {
                PendingChanges = true;
            };

            classifierParameters.DisabledHeaderMenu = true;

            variationToolbox.OnGenerateRequest += OnFontGenerateRequest;

            // Help is wired only when the form is not hosted in the designer tools, and OpenHelp
            // repeats that check.
            if (!BravaRexDesignersHelpers.IsPartOfBravaRexDesigners())
            {
                this.HelpButtonClicked += OcrTrainerForm_HelpButtonClicked;
                this.HelpRequested += OcrTrainerForm_HelpRequested;
                pictureBox1.Visible = true;
            }

            // Replaces the designer texts with translated ones.
            Retranslate();
        }
        /// <summary>
        /// Right-click hit-tests first so selectedCharacter refers to the box under the cursor. The
        /// menu item is disabled when no box was hit.
        /// </summary>
        private void previewCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            SelectCharacterXY(new Point(e.X, e.Y));
            MenuItem trainAndAdd = new MenuItem(Translator.Tr("Add Sample and Train"))
            {
                Enabled = !(selectedCharacter == -1)
            };
            trainAndAdd.Click += (o, args) =>
                {

                    // The proposed character is the typed one at that position when the typed text
                    // matches readText in length, and otherwise empty. For example, readText "A•C"
                    // with typed "ABC" at index 1 proposes 'B', and EmptyChar becomes '\0'.
                    char value = readText[selectedCharacter];
                    string str = textInput.Text.Replace(' ', EmptyChar);

                    if (str.Length == readText.Length)
                        value = str[selectedCharacter];
                    else
                        value = EmptyChar;
                    if (value == EmptyChar)
                        value = '\0';

                    var messageBoxParameters = new MessageBoxParameters
                        {
                            Title = Translator.Tr("Adding single sample to training set"),
                            Header = Translator.Tr("Enter a character for the selected region"),
                            InputText = value.ToString(),
                            Buttons = MessageBoxButtons.OKCancel,
                            Icon = MessageBoxIcon.Question
                        };


                    // Asks again until exactly one character is entered. Cancel leaves without
                    // adding anything.
                    while (true)
                    {
                        if (MessageBox.ShowCustom(messageBoxParameters) == DialogResult.Cancel)
                            return;
                        if (messageBoxParameters.InputText.Length != 1)
                            MessageBox.Show(Translator.Tr("Enter exactly one character"), "",
                                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        else break;
                    }

                    AddSingleSampleAndTrain(selectedCharacter, messageBoxParameters.InputText[0]);
                };

            contextMenu.MenuItems.Clear();
            contextMenu.MenuItems.Add(trainAndAdd);
            contextMenu.Show(previewCanvas, e.Location);
        }

        /// <summary>
        /// TrainModel returns only after its modal progress dialog closes, so the reading that
        /// follows already uses the new model. Afterwards the typed text is replaced with the
        /// model's reading.
        /// </summary>
        private void AddSingleSampleAndTrain(int i, char value)
        {
            AddNewSample(i, value);
            characterSelector.SetData(config.Samples);
            characterSelector.Refresh();
            TrainModel();
            ClearLastResults();
            PerformReading(false);
            textInput.Text = readText;
            if (similarityVisible)
                CompareCharacters();
        }
        #endregion


        #region Private methods

        /// <summary>
        /// Hovering highlights the box under the pointer.
        /// </summary>
        private void PreviewCanvasOnMouseMove(object sender, MouseEventArgs args)
        {
            SelectCharacterXY(new Point(args.X, args.Y));
        }

        /// <summary>
        /// Finds the first box that strictly contains the point, then selects it and its character
        /// in the text box. Leaving every box clears the selection. The flag keeps the caret
        /// handler from reacting to the Select call made here.
        /// </summary>
        private void SelectCharacterXY(Point point)
        {
            ignoreCaretChanges = true;
            try
            {
                // Boxes are stored in image coordinates, so the control point is converted before
                // the comparison.
                var betterPoint = previewCanvas.GetNativePoint(point, true, true);

                if (previewCanvas.Image == null || !previewCanvas.Image.Valid || !previewImageSet || processedRegions.Count == 0)
                    return;

                var count = processedRegions[SelectedRegionsIndex].Regions.Count;

                for (int i = 0; i < count; i++)
                {
                    var regionBox = processedRegions[SelectedRegionsIndex].Boxes[i];
                    // The comparisons are strict, so the edges do not count. A box with X 10 and
                    // Width 5 matches X values between 11 and 14.
                    if (regionBox.X < betterPoint.X && regionBox.Y < betterPoint.Y &&
                        regionBox.Width + regionBox.X > betterPoint.X && regionBox.Height + regionBox.Y > betterPoint.Y)
                    {
                        // No repaint or caret move when the same box is hit again.
                        if (selectedCharacter == i)
                            return;
                        selectedCharacter = i;
                        previewCanvas.Invalidate();
                        previewCanvas.Update();
                        textInput.Focus();
                        textInput.Select(i, 1);
                        return;
                    }
                }

                if (selectedCharacter == -1)
                    return;
                selectedCharacter = -1;
                previewCanvas.Invalidate();
                previewCanvas.Update();
            }
            finally
            {
                ignoreCaretChanges = false;
            }
        }


        /// <summary>
        /// Builds readText and the input mask from the current model. A position keeps the read
        /// character only when the score exceeds 0.2, and is otherwise EmptyChar. For example,
        /// reading "ABC" with scores 0.9, 0.1 and 0.5 gives "A•C" and the mask "&amp;&amp;&amp;".
        /// </summary>
        private void PerformReading(bool updateInputText)
        {
            if (previewCanvas.Image == null || !previewCanvas.Image.Valid || !previewImageSet)
                return;
            var count = processedRegions[SelectedRegionsIndex].Regions.Count;
            var scores = new List<float>(count);
            readCharacters = string.Empty;
            // Without a trained model every position stays EmptyChar.
            var readSucceeded = ocrModel != null && ocrModel.IsTrained && ReadLetters(out readCharacters, scores);

            var addText = string.Empty;
            var inputMask = string.Empty;
            for (int i = 0; i < count; i++)
            {
                // scores is indexed only when readSucceeded, and ReadLetters guarantees one score
                // per region in that case.
                if (readSucceeded && scores[i] > 0.2f)
                    addText += readCharacters[i];
                else
                    addText += EmptyChar;
                inputMask += "&";
            }
            textInput.MaxLength = addText.Length;
            // The mask is cleared before the new text is set, so text of a different length is not
            // filtered by the old mask. The mask is then restored with one position per region.
            textInput.Mask = String.Empty;
            if (updateInputText)
            {
                textInput.Text = addText;
            }
            textInput.Mask = inputMask;
            readText = addText;
            previewCanvas.Refresh();
            textInput.Refresh();
        }

        /// <summary>
        /// Rejects the sample set if any region has zero area, a zero-width or zero-height box, or
        /// makes the library throw. An empty set passes, so callers check Samples.Any() themselves.
        /// </summary>
        private bool CheckSamples()
        {
            foreach (var sample in config.Samples)
            {
                try
                {
                    // Cancellation state is cleared before library calls because TrainModel's
                    // cancel path calls ProcessHelper.CancelCurrentWork.
                    ProcessHelper.ResetIsCurrentWorkCancelled();
                    int area;
                    AVL.RegionArea(sample.Region, out area);
                    if (area == 0)
                        return false;
                    BravaRex.Box box;
                    AVL.RegionBoundingBox(sample.Region, out box);
                    if (box.Width == 0 || box.Height == 0)
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        private void Retranslate()
        {
            mainTab.Text = Translator.Tr("Preview");
            label7.Text = Translator.Tr("Available regions") + ":";
            label2.Text = Translator.Tr("Preview image") + ":";
            addSamplesAndTrainButton.Text = Translator.Tr("Add Samples and Train");
            labelWithOrder.Text = Translator.Tr("Type in visible text") + ":";
            advancedTab.Text = Translator.Tr("Details");
            trainButton.Text = Translator.Tr("Train");
            groupBox1.Text = Translator.Tr("Normalization size") + ":";
            normAutoDetect.Text = Translator.Tr("Auto detect");
            normLabel2.Text = Translator.Tr("Height") + ":";
            normLabel1.Text = Translator.Tr("Width") + ":";
            generateFontsButton.Text = Translator.Tr("Open Variation Toolbox") + "...";
            label6.Text = Translator.Tr("Select classifier") + ":";
            testTab.Text = Translator.Tr("Test");
            label22.Text = Translator.Tr("or drag an image from the \r\nselector above.");
            button6.Text = Translator.Tr("Test all images");
            label13.Text = "3. " + Translator.Tr("Type here text on an image");
            button5.Text = "1. " + Translator.Tr("Add image from file");
            label12.Text = "2. " + Translator.Tr("Mark text on an image");
            label11.Text = Translator.Tr("Test images");
            dictionaryTab.Text = Translator.Tr("Dictionary/Format");
            groupBox3.Text = Translator.Tr("Format configuration") + ":";
            label21.Text = Translator.Tr("This function prefer entered characters over\r\ntext read from image.\r\n");
            label20.Text = Translator.Tr("Enter output text format");
            checkBox2.Text = Translator.Tr("Use a specific format") + ":";
            groupBox2.Text = Translator.Tr("Dictionary configuration") + ": ";
            label19.Text = Translator.Tr("Found text will be accepted only if recognition\r\n rate is greater than value below");
            label18.Text = Translator.Tr("This function reduce found text to one from the list below");
            label17.Text = "%";
            label16.Text = Translator.Tr("Acceptance level") + ":";
            label15.Text = Translator.Tr("Find") + ":";
            button9.Text = Translator.Tr("Save to file");
            button8.Text = Translator.Tr("Load from file");
            button7.Text = Translator.Tr("Add");
            label14.Text = Translator.Tr("Text") + ":";
            checkBox1.Text = Translator.Tr("Use dictionary");
            buttonCancel.Text = "&" + Translator.Tr("Cancel");
            buttonOK.Text = "&" + Translator.Tr("OK");
            backgroundSelector.CustomEmptyImageMessage = Translator.Tr("There is no regions available. Extract regions from an image first.");
            preserveRatio.Text = Translator.Tr("Preserve aspect ratio");
            buttonArtificialCreator.Text = Translator.Tr("Create Samples") + "...";
            label8.Text = Translator.Tr("Character samples") + ":";
            trainingBox.Text = Translator.Tr("Training");
            trainingScore.Text = Translator.Tr("Accuracy") + ":";
        }

        /// <summary>
        /// Pan and zoom tools for both canvases. Activating one makes it the canvas's current tool.
        /// </summary>
        private void SetupTools()
        {
            // preview canvas
            panPreviewToolButton.Tool = new RegionPanTool(previewCanvas);
            panPreviewToolButton.Tool.Activated += PreviewCanvasToolActivated;
            zoomPreviewToolButton.Tool = new ZoomTool(previewCanvas);
            zoomPreviewToolButton.Tool.Activated += PreviewCanvasToolActivated;

            // test canvas
            panTestToolButton.Tool = new RegionPanTool(testCanvas);
            panTestToolButton.Tool.Activated += TestCanvasToolActivated;
            zoomTestToolButton.Tool = new ZoomTool(testCanvas);
            zoomTestToolButton.Tool.Activated += TestCanvasToolActivated;
        }

        private void PreviewCanvasToolActivated(object sender, EventArgs e)
        {
            var tool = (ITool)sender;
            previewCanvas.CurrentTool = tool;
        }

        private void TestCanvasToolActivated(object sender, EventArgs e)
        {
            var tool = (ITool)sender;
            testCanvas.CurrentTool = tool;
        }

        #endregion



        #region IPluginForm<Configuration> Members

        public Configuration Config { get { return config; } set { config = value; } }

        public string ConfigPath { get; set; }

        public void SetWindowTitle(string s)
        {
            Text = PluginHelper.Tr("OCR Model Trainer") + " - " + s;
        }

        /// <summary>
        /// A model that is already trained means there is nothing pending, so OK becomes available.
        /// </summary>
        public void SetPluginData(Garmetra.Data data)
        {
            ocrModel = BravaRex.Garmetra.Convert.ToOcrModel(data, true);
            if (ocrModel.IsTrained)
                PendingChanges = false;
            tabs.SelectedTab = mainTab;
        }

        public Garmetra.Data GetPluginData()
        {
            return BravaRex.Garmetra.Convert.ToGarmetra(ocrModel, true);
        }

        /// <summary>
        /// Rebuilds processedRegions and the background list from scratch. Resources with a null or
        /// empty region array add nothing, and GetResources relies on the same filter to map
        /// indices back. A resource whose regions are all empty still adds an entry with Count 0.
        /// </summary>
        public void SetResources(List<IDataResource> resources)
        {
            foreach (var region in processedRegions)
            {
                region.Dispose();
            }
            processedRegions.Clear();
            backgroundSelector.Clear(true);
            storedSesources = resources;
            ProcessHelper.ResetIsCurrentWorkCancelled();
            foreach (var res in resources.OfType<RegionArrayResource>())
            {
                List<Region> regions = new List<Region>();
                List<Region> cropped = new List<Region>();
                var regionBoxes = new List<BravaRex.Box>();
                if (res.RegionArray != null && res.RegionArray.Count != 0)
                {
                    for (int i = 0; i < res.RegionArray.Count; i++)
                    {
                        // Zero-size regions are skipped, so Boxes, Regions and Cropped stay the
                        // same length and index-aligned.
                        var region = BravaRex.Garmetra.Convert.ToRegion(res.RegionArray[i], true);
                        if (region.Size == 0)
                            continue;
                        BravaRex.Box box;
                        AVL.RegionBoundingBox(region, out box);
                        var reg = new Region();
                        AVL.CropRegion(region, box, reg);
                        regionBoxes.Add(box);
                        regions.Add(region);
                        cropped.Add(reg);
                    }
                    // All character regions of the resource are merged and rendered into one image
                    // that serves as the background. The temporary region and image are disposed
                    // after the conversion.
                    using (Region regs = new Region())
                    {
                        using (Image image = new Image())
                        {
                            AVL.RegionUnion_OfArray(regions, regs);
                            AVL.RegionToImage(regs, image);
                            var processedRegion = new ProcessedRegion
                                {
                                    Regions = regions,
                                    Count = regions.Count,
                                    Boxes = regionBoxes,
                                    Cropped = cropped
                                };
                            processedRegions.Add(processedRegion);
                            var backgroundR = new BackgroundImageResource
                                {
                                    Image = BravaRex.Garmetra.Convert.ToGarmetra(image, true).asStruct(), Identifier = res.Identifier, Caption = res.Caption
                                };
                            backgroundSelector.AddImage(backgroundR);
                            // ItemCount 1 means this is the first image added. The flag stops the
                            // change event from scheduling a delayed read, and
                            // UpdateBackground(false) then reads immediately.
                            if (backgroundSelector.ItemCount == 1)
                            {
                                try
                                {
                                    ignoreBackgroundChange = true;
                                    backgroundSelector.SelectedBackgroundImage = backgroundR;
                                }
                                finally
                                {
                                    ignoreBackgroundChange = false;
                                    UpdateBackground(false);
                                }
                            }
                        }
                    }
                }
            }
            // Typing is possible only when at least one background exists.
            textInput.Enabled = backgroundSelector.ItemCount > 0;
        }

        /// <summary>
        /// Maps the selector index to the resource that added that background image in
        /// SetResources, using the same filter.
        /// </summary>
        public List<IDataResource> GetResources()
        {
            // A background must be selected, because ElementAt throws for index -1.
            return new List<IDataResource> { storedSesources.OfType<RegionArrayResource>().Where(r => r.RegionArray != null && r.RegionArray.Count != 0).ElementAt(backgroundSelector.SelectedIndex) };
        }

        /// <summary>
        /// Pushes Config into the controls. Old SVM configurations get their accuracy reset and
        /// TrainingIteration set to 1. Normalization and classifier controls are set under their
        /// ignore flags so loading does not mark pending changes.
        /// </summary>
        public void ApplySettings()
        {
            // Set before normAutoDetect.Checked changes, so its handler does not mark pending
            // changes.
            ignoreNormalizationChanges = true;
            if (config.Version == -1 && config.ClassifierType == OcrModelType.SVM)
            {
                config.TrainingAccuracy = 0;
                config.SvmParameters.TrainingIteration = 1;
            }
            config.Version = 2;
            try
            {
                if (config.Samples == null)
                    config.Samples = new List<CharacterSample>();
                if (backgroundSelector.ItemCount != 0)
                {
                    backgroundSelector.SelectedIndex = 0;
                    UpdateBackground(false);
                }
                characterSelector.SetData(config.Samples);
                normAutoDetect.Checked = config.AutodetectNormalization;
                normLabel1.Enabled = normLabel2.Enabled = !config.AutodetectNormalization;
                normHeight.Enabled = normWidth.Enabled = !config.AutodetectNormalization;
                preserveRatio.Checked = config.PreserveAspectRatio;
                preserveRatio.Enabled = !config.AutodetectNormalization;

                // NumericUpDown.Value throws outside its range. Stored sizes must be 8 to 100 for
                // width and 10 to 100 for height, the designer minimums and the default maximum.
                ignoreNormalizationChanges = true;
                normWidth.Value = config.NormalizationWidth;
                normHeight.Value = config.NormalizationHeight;
                ignoreNormalizationChanges = false;

                ignoreClassifierChanges = true;
                if (config.ClassifierType == OcrModelType.SVM)
                {
                    classifierSelector.SelectedIndex = 0;
                    classifierParameters.DataSource = config.SvmParameters;
                }
                else if (config.ClassifierType == OcrModelType.MLP)
                {
                    classifierSelector.SelectedIndex = 1;
                    classifierParameters.DataSource = config.MlpParameters;
                }
                // Truncated to whole percent. For example, 0.876 shows as 87%.
                accuracyValueLabel.Text = ((int)(config.TrainingAccuracy * 100)) + "%";
            }
            finally
            {
                ignoreNormalizationChanges = false;
                ignoreClassifierChanges = false;
            }
        }



        public void StoreSettings()
        {
        }

        public string GenerateNewFileName()
        {
            return PluginHelper.GenerateNewFileName("OcrModel");
        }

        public Configuration CreateConfig()
        {
            // Starting at Version 2 skips ApplySettings' migration branch.
            return new Configuration { Version = 2 };
        }

        public void BeforeShow()
        {
        }

        #endregion

        /// <summary>
        /// Spaces become EmptyChar, and the text is padded to one character per region. For
        /// example, "AB" with 4 regions becomes "AB••", and only regions 0 and 1 become samples.
        /// The reading afterwards keeps the typed text.
        /// </summary>
        private void addSamplesAndTrainButton_Click(object sender, EventArgs e)
        {
            string str = textInput.Text.Replace(' ', EmptyChar);
            if (str.Length < textInput.Mask.Length)
                for (int i = str.Length; i < textInput.Mask.Length; i++)
                    str += EmptyChar;

            if (!AddNewCharacters(str))
                return;
            TrainModel();
            ClearLastResults();
            PerformReading(false);
            if (similarityVisible)
                CompareCharacters();
        }

        /// <summary>
        /// Unlike the combined button, this rereads with updateInputText true, so the typed text is
        /// replaced by the model's reading.
        /// </summary>
        private void trainButton_Click(object sender, EventArgs e)
        {
            if (!config.Samples.Any())
            {
                ShowMessageBox(Translator.Tr("No training samples"), Translator.Tr("Training set is empty."), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            TrainModel();
            ClearLastResults();
            PerformReading(true);
        }

        /// <summary>
        /// Rebuilds one frozen rectangle per box of the selected set and resets the selection.
        /// Without a selected image it clears the canvas and disables adding samples. The reading
        /// runs immediately or through the delay timer.
        /// </summary>
        private void UpdateBackground(bool delayedUpdate)
        {
            // SetResources can call this before Config is assigned.
            if (config == null || SelectedRegionsIndex == -1)
                return;
            shapesManager.Clear();
            charactersRectangles.Clear();
            if (backgroundSelector.SelectedImage == null)
            {
                previewCanvas.Image = null;
                previewImageSet = false;
                previewCanvas.RemoveAllLayers();
                ClearLastResults();
                DisableEnteringText();
                return;
            }
            if (!addSamplesAndTrainButton.Enabled)
                addSamplesAndTrainButton.Enabled = true;
            previewCanvas.Image = backgroundSelector.SelectedBravaRexImage;
            previewCanvas.AdjustToImage();
            if (previewCanvas.Image != null && previewCanvas.Image.Valid)
                previewImageSet = true;
            foreach (var region in processedRegions[SelectedRegionsIndex].Boxes)
            {
                var rect = new Rectangle(previewCanvas);
                charactersRectangles.Add(rect);
                rect.Import(new BravaRex.Rectangle2D(region.X, region.Y, 0, region.Width, region.Height));
                rect.Frozen = true;
                shapesManager.AddShape(rect);
            }
            selectedCharacter = -1;
            // A delayed read lets fast background switching trigger a single read.
            if (delayedUpdate)
                ReadTextDelay();
            else ReadText();
        }

        private void DisableEnteringText()
        {
            addSamplesAndTrainButton.Enabled = false;
        }

        /// <summary>
        /// The error is shown and then rethrown.
        /// </summary>
        private void backgroundSelector_SelectedBackgroundChanged(object sender, EventArgs e)
        {
            if (ignoreBackgroundChange)
                return;
            try
            {
                UpdateBackground(true);
            }
            catch (Exception ex)
            {
                ShowMessageBox(Translator.Tr("Error occurred"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }

        }

        /// <summary>
        /// Draws the box shapes, with the selected one outlined by selectedPen, then the read
        /// characters above the boxes, then the classifier status in the top-left corner.
        /// </summary>
        private void previewCanvas_Paint(object sender, PaintEventArgs e)
        {
            foreach (var shape in shapesManager.Shapes)
            {
                if (shape == null) continue;
                if (selectedCharacter > -1 && selectedCharacter < charactersRectangles.Count &&
                    shape == charactersRectangles[selectedCharacter])
                    shape.Paint(e, selectedPen);
                else
                    shape.Paint(e);

            }

            // Labels are drawn only when readText belongs to the selected set, that is, when it
            // has one character per region.
            if (SelectedRegionsIndex != -1 && processedRegions.Count > SelectedRegionsIndex &&
                readText.Length == processedRegions[SelectedRegionsIndex].Count)
            {
                var proc = processedRegions[SelectedRegionsIndex];
                // The view transform is removed so labels keep a constant size at any zoom. Each
                // box corner is mapped through the saved matrix instead. For example, corner (10,
                // 40) at scale 2 with no offset is drawn at (20, 80), one text height higher.
                var tM = e.Graphics.Transform;
                e.Graphics.ResetTransform();
                using (var f = new Font(Font.FontFamily, Font.Size + 14))
                {

                    for (int i = 0; i < readText.Length; i++)
                    {

                        var s = e.Graphics.MeasureString(string.Empty + readText[i], f);

                        var pts = new[] { new PointF(proc.Boxes[i].X, proc.Boxes[i].Y) };
                        tM.TransformPoints(pts);
                        e.Graphics.FillRectangle(Brushes.DarkBlue, pts[0].X, pts[0].Y - s.Height, s.Width, s.Height);
                        Brush brush = Brushes.Lime;
                        // Positions beyond the typed text count as empty.
                        char c = i >= textInput.Text.Length ? EmptyChar : textInput.Text[i];

                        // Green means the typed character agrees with the reading. Red marks a
                        // disagreement or an empty position, and an empty position is drawn as
                        // '?'.
                        if (c != readText[i] || c == EmptyChar)
                            brush = Brushes.Red;

                        string drawChar = string.Empty + readText[i];
                        if (drawChar == (string.Empty + EmptyChar))
                            drawChar = "?";
                        e.Graphics.DrawString(drawChar, f, brush, pts[0].X, pts[0].Y - s.Height);
                    }
                    e.Graphics.Transform = tM;
                }

            }
            var previous = e.Graphics.Transform;
            e.Graphics.ResetTransform();
            var infoString = Translator.Tr("Classifier") + ": ";

            if (ocrModel == null || !ocrModel.IsTrained)
                infoString += Translator.Tr("Not trained");
            else
                infoString += string.Format("{0}\n" + Translator.Tr("Training accuracy") + ": {1}%",
                                                ocrModel.ModelType,
                                                Math.Ceiling(config.TrainingAccuracy * 100));

            e.Graphics.DrawString(infoString, Font, Brushes.Lime, new PointF(20, 20));
            e.Graphics.Transform = previous;

            if (testCanvas.CurrentTool != null)
            {
                testCanvas.CurrentTool.Draw(e.Graphics);
            }
        }

        /// <summary>
        /// Manual size controls are enabled only without automatic detection. The choice is written
        /// to Config immediately.
        /// </summary>
        private void normAutoDetect_CheckedChanged(object sender, EventArgs e)
        {
            normLabel1.Enabled = normLabel2.Enabled = !normAutoDetect.Checked;
            normHeight.Enabled = normWidth.Enabled = !normAutoDetect.Checked;
            preserveRatio.Enabled = !normAutoDetect.Checked;
            config.AutodetectNormalization = normAutoDetect.Checked;

            if (!ignoreNormalizationChanges)
                PendingChanges = true;
        }

        /// <summary>
        /// Shared by both spin boxes. When aspect ratio is preserved, the other side is derived
        /// from aspectRatio and the change is accepted only if that side stays in range. Otherwise
        /// both boxes revert to the Config values. For example, a ratio of 20/26 with width 30
        /// gives height round(39.0) = 39, while width 100 would need height 130 and is rejected.
        /// </summary>
        private void normWidth_ValueChanged(object sender, EventArgs e)
        {
            if (config.AutodetectNormalization || ignoreNormalizationChanges)
                return;
            PendingChanges = true;
            if (config.PreserveAspectRatio)
            {
                if (sender == normWidth)
                {
                    var otherValue = (int)Math.Round((float)normWidth.Value / aspectRatio);
                    if (otherValue >= MinimalNormalizationHeight && otherValue <= MaxNormalizationSize)
                    {
                        config.NormalizationWidth = (int)normWidth.Value;
                        config.NormalizationHeight = otherValue;
                    }
                }
                else
                {
                    var otherValue = (int)Math.Round((float)normHeight.Value * aspectRatio);
                    if (otherValue >= MinimalNormalizationWidth && otherValue <= MaxNormalizationSize)
                    {
                        config.NormalizationHeight = (int)normHeight.Value;
                        config.NormalizationWidth = otherValue;
                    }
                }
            }
            else
            {
                config.NormalizationWidth = (int)normWidth.Value;
                config.NormalizationHeight = (int)normHeight.Value;
            }
            // Writing the accepted values back under the flag keeps these assignments from
            // re-entering this handler.
            ignoreNormalizationChanges = true;
            normWidth.Value = config.NormalizationWidth;
            normHeight.Value = config.NormalizationHeight;
            ignoreNormalizationChanges = false;
        }

        private void ReadText()
        {
            ClearLastResults();
            PerformReading(true);
        }

        /// <summary>
        /// A running timer is not restarted, so changes at 0 ms and 50 ms produce one read at about
        /// 75 ms.
        /// </summary>
        private void ReadTextDelay()
        {
            if (delayTimer.Enabled)
                return;
            delayTimer.Start();
        }

        private void DelayTimerTick(object sender, EventArgs e)
        {
            delayTimer.Stop();
            delayTimer.Enabled = false;
            ReadText();
        }

        private void ClearLastResults()
        {
            previewCanvas.Refresh();
        }

        /// <summary>
        /// Swaps the parameter editor to the chosen classifier's parameter object. Changes made by
        /// ApplySettings do not count as pending.
        /// </summary>
        private void classifierSelector_SelectedIndexChanged(object sender, EventArgs e)
        {


            if (config == null)
                return;
            if (classifierSelector.SelectedIndex == 0)
            {
                config.ClassifierType = OcrModelType.SVM;
                classifierParameters.DataSource = config.SvmParameters;
                classifierParameters.ShowHelp(Translator.Tr("SVM Classifier"),
                                     Translator.Tr("Statistical classifier model for supervised learning."), null, null);
                classifierParameters.Refresh();
                if (!ignoreClassifierChanges)
                    PendingChanges = true;
            }
            else if (classifierSelector.SelectedIndex == 1)
            {
                config.ClassifierType = OcrModelType.MLP;
                classifierParameters.DataSource = config.MlpParameters;
                classifierParameters.ShowHelp(Translator.Tr("MLP Classifier"),
                                     Translator.Tr("Classifier based on artificial neural networks."), null, null);
                classifierParameters.Refresh();
                if (!ignoreClassifierChanges)
                    PendingChanges = true;
            }
        }

        /// <summary>
        /// The feature set used by both trainers.
        /// </summary>
        private static BravaRex.CharacterFeatures CreateCharacterFeatures()
        {
            BravaRex.CharacterFeatures features = new BravaRex.CharacterFeatures();
            features.SetValue(BravaRex.CharacterFeaturesType.HorizontalProjection, true);
            features.SetValue(BravaRex.CharacterFeaturesType.VerticalProjection, true);
            features.SetValue(BravaRex.CharacterFeaturesType.NormalizedPixels, true);
            features.SetValue(BravaRex.CharacterFeaturesType.NumberOfHoles, true);
            return features;
        }

        /// <summary>
        /// Progress callback attached only for MLP training.
        /// </summary>
        private int progressDialog_Progress(object sender)
        {
            return (int)(ProcessHelper.CurrentProgressValue);
        }

        /// <summary>
        /// Reads every region of the selected set with ocrModel. An exception is shown and gives an
        /// empty result with no scores. A score count that differs from the region count also
        /// returns false, which PerformReading relies on before indexing scores.
        /// </summary>
        private bool ReadLetters(out string result, List<float> scores)
        {
            if (scores == null)
                throw new ArgumentNullException("scores");
            try
            {
                List<NullableRef<string>> results = new List<NullableRef<string>>();
                ProcessHelper.ResetIsCurrentWorkCancelled();
                bool valids;
                AVL.ReadText(processedRegions[SelectedRegionsIndex].Regions.ToArray(), ocrModel, 0, out result, results, scores, out valids);
            }
            catch (Exception ex)
            {
                ShowMessageBox(Translator.Tr("Error occurred"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = "";
                scores.Clear();
                return false;
            }

            if (processedRegions[SelectedRegionsIndex].Regions.Count != scores.Count)
                return false;

            return true;
        }
        /// <summary>
        /// The text must have exactly one character per region. Each non-empty position adds a
        /// sample for that region. For example, "A•C" adds samples for regions 0 and 2.
        /// </summary>
        private bool AddNewCharacters(string text)
        {
            if (SelectedRegionsIndex == -1 || processedRegions.Count == 0)
                return false;
            if (processedRegions[SelectedRegionsIndex].Count != text.Length)
            {
                ShowMessageBox(Translator.Tr("Invalid text length"),
                               Translator.Tr("Length of entered text does not match region count."),
                               MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            int i = 0;
            foreach (var c in text)
            {
                if (c != EmptyChar)
                    AddNewSample(i, c);
                i++;
            }
            characterSelector.SetData(config.Samples);
            characterSelector.Refresh();
            return true;
        }

        /// <summary>
        /// Uses the cropped region, so samples are independent of the region's position in the
        /// image.
        /// </summary>
        private void AddNewSample(int no, char character)
        {
            var sample = new CharacterSample(processedRegions[SelectedRegionsIndex].Cropped[no], character, string.Empty);

            config.Samples.Add(sample);
        }

        private DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(this, string.Empty, header, message, buttons, icon);
        }

        private DialogResult ShowMessageBox(MessageBoxParameters parameters)
        {
            return MessageBox.ShowCustom(parameters);
        }

        /// <summary>
        /// ticks is the seed passed to the trainers, taken from Environment.TickCount when null.
        /// Training runs on a worker thread while a modal progress dialog blocks the form until the
        /// run completes or is cancelled.
        /// </summary>
        private void TrainModel(int? ticks = null)
        {
            // An empty sample set returns without training or a message.
            if (!config.Samples.Any())
                return;

            if (!CheckSamples())
            {
                ShowMessageBox(Translator.Tr("Empty sample found"),
                               Translator.Tr("Unable to generate OCR model because one of the samples is empty."),
                               MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Cleared so only a cancel of this run can discard its result.
            ignoreResult = false;

            var worker = new BackgroundWorker
            {
                WorkerSupportsCancellation = true
            };
            // Signalled when DoWork ends, successfully or not, so the cancel handler can wait for
            // it.
            var workerStop = new ManualResetEventSlim();

            worker.DoWork += (s, args) =>
                {
                    try
                    {
                        List<BravaRex.CharacterSample> charSamples = new List<BravaRex.CharacterSample>();
                        var normWidth = 0;
                        var normHeight = 0;
                        foreach (var sample in config.Samples)
                        {
                            BravaRex.CharacterSample charSample = new BravaRex.CharacterSample(sample.Character + string.Empty, sample.Region);
                            charSamples.Add(charSample);
                            // Tracks the largest frame width and height across samples for
                            // automatic sizing.
                            normWidth = Math.Max(sample.Region.FrameWidth, normWidth);
                            normHeight = Math.Max(sample.Region.FrameHeight, normHeight);
                        }
                        // Scales so the larger side is at most 100. For example, a largest sample
                        // of 150x60 gives 100x40, and 12x5 stays unscaled and becomes 12x10 after
                        // the minimums.
                        if (config.AutodetectNormalization)
                        {
                            float max = Math.Max(normWidth, normHeight);
                            if (max > MaxNormalizationSize)
                            {
                                normWidth = Math.Max(MinimalNormalizationWidth, (int)(normWidth / max * 100));
                                normHeight = Math.Max(MinimalNormalizationHeight, (int)(normHeight / max * 100));
                            }
                            config.NormalizationWidth = Math.Max(normWidth, MinimalNormalizationWidth);
                            config.NormalizationHeight = Math.Max(normHeight, MinimalNormalizationHeight);
                            // DoWork runs off the UI thread, so the spin boxes are updated through
                            // Invoke. Their ValueChanged handler returns early because automatic
                            // detection is on.
                            this.normWidth.Invoke(new MethodInvoker(() =>
                            {
                                this.normWidth.Value = config.NormalizationWidth;
                                this.normHeight.Value = config.NormalizationHeight;
                            }));
                        }
                        BravaRex.Size normalizationSize = new BravaRex.Size(config.NormalizationWidth,
                                                                        config.NormalizationHeight);
                        var features = CreateCharacterFeatures();
                        try
                        {
                            var loadedOcrModel = new OcrModel();

                            if (!ticks.HasValue)
                                ticks = Environment.TickCount;

                            using (var outputImages = new SafeList<Image>())
                            {

                                if (config.ClassifierType == OcrModelType.SVM)
                                {
                                    // Repeats the samples TrainingIteration times and shuffles
                                    // them with Fisher-Yates. For example, A,B repeated twice
                                    // gives A,B,A,B in random order. Random is unseeded, so the
                                    // order changes from run to run.
                                    List<BravaRex.CharacterSample> charactersForTrainSvm = new List<BravaRex.CharacterSample>();

                                    for (int i = 0; i < config.SvmParameters.TrainingIteration; i++)
                                    {
                                        charactersForTrainSvm.AddRange(charSamples);
                                    }


                                    var r = new Random();
                                    var n = charactersForTrainSvm.Count;
                                    while (n > 1)
                                    {
                                        n--;
                                        var k = r.Next(n + 1);
                                        var value = charactersForTrainSvm[k];
                                        charactersForTrainSvm[k] = charactersForTrainSvm[n];
                                        charactersForTrainSvm[n] = value;
                                    }


                                    ProcessHelper.ResetIsCurrentWorkCancelled();
                                    // The accuracy is written straight into
                                    // config.TrainingAccuracy on the worker thread.
                                    AVL.TrainOcr_SVM(charactersForTrainSvm.ToArray(),
                                                                          normalizationSize,
                                                                          config.SvmParameters.Nu,
                                                                          config.SvmParameters.KernelGamma,
                                                                          config.SvmParameters.RegularizationConstant,
                                                                          config.SvmParameters.StopEpsilon,
                                                                          config.SvmParameters.UseShrinkingHeuristics,
                                                                          null,
                                                                          ticks,
                                                                          features,
                                                                          loadedOcrModel,
                                                                          out config.TrainingAccuracy,
                                                                          outputImages);
                                }

                                else
                                {
                                    using (var profile = new Profile())
                                    {
                                        ProcessHelper.ResetIsCurrentWorkCancelled();
                                        AVL.TrainOcr_MLP(charSamples.ToArray(),
                                                                          normalizationSize,
                                                                          null,
                                                                          ticks,
                                                                          features,
                                                                          config.MlpParameters.LearningRate,
                                                                          config.MlpParameters.Momentum,
                                                                          config.MlpParameters.IterationCount,
                                                                          null,
                                                                          loadedOcrModel,
                                                                          out config.TrainingAccuracy,
                                                                          profile,
                                                                          outputImages);
                                    }
                                }
                            }

                            // With args.Cancel set the completion handler sees Cancelled and
                            // returns before touching Result. Reading Result of a cancelled run
                            // would throw.
                            if (worker.CancellationPending)
                            {
                                args.Cancel = true;
                            }
                            args.Result = loadedOcrModel;
                        }
                        catch (Exception ex)
                        {
                            // A string result marks a training failure for the completion handler.
                            args.Result = ex.Message;
                        }
                    }
                        finally
                    {
                        workerStop.Set();
                    }

                };
            // Runs on the UI thread. It handles cancellation first, then shows any error text,
            // discards the model when a cancel was requested, closes the dialog and finally adopts
            // a returned model.
            worker.RunWorkerCompleted += (s, args) =>
            {

                if (args.Cancelled)
                {
                    if (progressDialog != null)
                        progressDialog.Finish();
                    accuracyValueLabel.Text = "0%";
                    return;
                }

                string message = args.Result as string;

                if (message != null)
                {
                    ShowMessageBox(Translator.Tr("Could not create OCR model"), message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // A cancel request can arrive after the worker already finished. The result is
                // still discarded, and ocrModel becomes a newly constructed OcrModel.
                if (ignoreResult)
                {
                    ocrModel = new OcrModel();
                }

                // The progress dialog is assigned before this runs, because the completion
                // callback is posted to the UI thread, which only processes messages inside
                // ShowDialog.
                if (progressDialog != null)
                {
                    progressDialog.Finish();
                    Refresh();
                }

                OcrModel model = args.Result as OcrModel;
                if (model != null && !ignoreResult)
                {
                    ocrModel = model;
                    PendingChanges = false;
                    if (config.ClassifierType == OcrModelType.SVM)
                    {

                        // SVM accuracy is recomputed by reading every sample with the new model.
                        // Scores are summed while each prediction matches its label, and any
                        // mismatch makes the total 0. For example, 4 correct samples scoring 0.9,
                        // 0.8, 1.0 and 0.7 give 3.4/4 = 85%.
                        Region[] regions = config.Samples.Select(sample => sample.Region).ToArray();

                        string str;

                        List<NullableRef<string>> results = new List<NullableRef<string>>();
                        List<float> scores = new List<float>();
                        bool valids;
                        try
                        {
                            ProcessHelper.ResetIsCurrentWorkCancelled();
                            AVL.ReadText(regions,
                                ocrModel, 0, out str, results, scores, out valids);
                        }
                        catch (Exception)
                        {
                            // On a read failure a single zero score stands in, so the accuracy
                            // comes out as 0.
                            scores = new List<float> {0f};
                            results.Clear();
                            results.Add(" ");
                        }

                        float totalScore = 0f;
                        for (int i = 0; i < scores.Count; i++)
                        {
                            if (results[i].Value[0] == config.Samples[i].Character)
                            {
                                totalScore += scores[i];
                            }
                            else
                            {
                                totalScore = 0f;
                                break;
                            }
                        }

                        // regions.Length is not zero, because TrainModel returns early for an
                        // empty sample set.
                        var accuracy = totalScore/regions.Length;
                        config.TrainingAccuracy = accuracy;
                        accuracyValueLabel.Text = ((int)(accuracy*100)) + "%";
                    }
                    else
                        accuracyValueLabel.Text = ((int)(config.TrainingAccuracy*100)) + "%";
                }
            };

            worker.RunWorkerAsync(null);
            progressDialog = new ProgressbarDialog(PluginHelper.Tr("Training in progress"), PluginHelper.Tr("Please wait..."),
                                                   PluginHelper.Tr("Canceling..."), config.ClassifierType == OcrModelType.SVM,
                                                   string.Empty)
                {
                    MinimalTime = 200
                };
            if (config.ClassifierType == OcrModelType.MLP)
                progressDialog.Progress += progressDialog_Progress;
            // The first cancel attempt marks the result to be ignored and asks both the worker and
            // the library to stop. Each attempt waits up to 100 ms and reports cancellation only
            // if DoWork has ended.
            progressDialog.TryCancel += (sender, args) =>
                {
                    if (args.IsFirst)
                    {
                        ignoreResult = true;
                        worker.CancelAsync();
                        ProcessHelper.CancelCurrentWork();
                    }
                    args.Canceled = workerStop.Wait(100);
                };
            progressDialog.ShowDialog();
            // Cleared so buttonArtificialCreator_Click sees that no training is running.
            progressDialog = null;
        }

        private void CharacterSelectorOnSampleModified(object sender, EventArgs eventArgs)
        {
            PendingChanges = true;
            if (similarityVisible)
                CompareCharacters();
        }
        /// <summary>
        /// Selected positions are first set to null and removed afterwards, so the indices stay
        /// valid during the loop. For example, selecting 1 and 3 of 5 samples leaves 3.
        /// </summary>
        private void CharacterSelectorOnItemsRemovedSelectedItems(object sender, EventArgs eventArgs)
        {
            foreach (var item in characterSelector.SelectedItems)
            {
                config.Samples[item] = null;
            }
            config.Samples.RemoveAll(s => s == null);
            PendingChanges = true;
        }

        /// <summary>
        /// Relabelled samples move to the end of the list, keeping their relative order.
        /// </summary>
        private void CharacterSelectorOnGroupRenamed(object sender, char oldName, char name)
        {
            var items = config.Samples.Where(s => s.Character == oldName).ToList();
            config.Samples.RemoveAll(items.Contains);
            foreach (var item in items)
            {
                item.Character = name;
            }

            foreach (var item in items)
            {
                config.Samples.Add(item);
            }
            PendingChanges = true;
        }

        private void CharacterSelectorOnGroupRemoved(object sender, char label)
        {
            config.Samples.RemoveAll(s => s.Character == label);
            PendingChanges = true;
        }

        /// <summary>
        /// Generation needs at least one selected sample. Similarity is shown only for exactly one
        /// valid selection.
        /// </summary>
        private void CharacterSelectorOnItemSelected(object sender, int pos)
        {
            variationToolbox.GenerationEnabled = characterSelector.SelectedItems.Count != 0;

            if (pos >= config.Samples.Count || pos < 0 || characterSelector.SelectedItems.Count != 1)
            {
                characterSelector.ShowSimilarity = false;
                return;
            }

            if (similarityVisible)
            {
                CompareCharacters();
                characterSelector.ShowSimilarity = true;
            }
        }

        /// <summary>
        /// Moved samples are relabelled and appended at the end, and similarity display is switched
        /// off.
        /// </summary>
        private void CharacterSelectorOnItemsMoved(object sender, List<int> items, char newName)
        {
            var changed = items.Select(t => config.Samples[t]).ToList();
            config.Samples.RemoveAll(i => changed.Contains(i));
            foreach (var sample in changed)
                sample.Character = newName;
            config.Samples.AddRange(changed);
            characterSelector.ShowSimilarity = false;
            PendingChanges = true;
        }

        /// <summary>
        /// Copies share the original's region object. Indices outside the list are skipped.
        /// </summary>
        private void CharacterSelectorOnItemsCopied(object sender, List<int> items)
        {
            foreach (var i in items)
            {
                if (i >= 0 && i < config.Samples.Count)
                {
                    var copy = new CharacterSample(config.Samples[i].Region, config.Samples[i].Character,
                                                   config.Samples[i].Class);
                    config.Samples.Add(copy);
                }
            }
            PendingChanges = true;
        }

        /// <summary>
        /// Computes each sample's similarity to the single selected sample at the normalization
        /// size and stores it in Status. With nothing selected, the first element is selected
        /// first. Multiple selections compute nothing.
        /// </summary>
        private void CompareCharacters()
        {
            if (!config.Samples.Any())
                return;

            if (ignoreCompareRequest)
                return;
            try
            {
                ignoreCompareRequest = true;

                if (characterSelector.SelectedItems.Count == 0)
                {
                    characterSelector.SelectFirstElement();
                }

                if (characterSelector.SelectedItems.Count != 1)
                    return;

                var normalizationSize = new BravaRex.Size(config.NormalizationWidth, config.NormalizationHeight);
                var currentData = config.Samples[characterSelector.SelectedItems.First()];
                ProcessHelper.ResetIsCurrentWorkCancelled();
                foreach (var sample in config.Samples)
                    AVL.RegionSimilarity(normalizationSize, currentData.Region, sample.Region, out sample.Status);
            }
            finally
            {
                ignoreCompareRequest = false;
            }
        }

        private void ToggleShowingSimilarities()
        {
            similarityVisible = !similarityVisible;
            if (similarityVisible)
                CompareCharacters();
            characterSelector.ShowSimilarity = similarityVisible;
            characterSelector.Invalidate();
            characterSelector.Refresh();
        }

        /// <summary>
        /// Writes each sample as a BMP named after its character and list position. Characters that
        /// cannot appear in a file name, or whose path cannot be resolved, use "x" and the
        /// character code instead. For example, 'A' at 3 becomes "A_3.bmp" and '/' at 0 becomes
        /// "x47_0.bmp".
        /// </summary>
        private void SaveSamplesToFiles()
        {

            var selector = new FolderBrowserDialog();
            if (selector.ShowDialog() != DialogResult.OK)
                return;

            var i = 0;
            ProcessHelper.ResetIsCurrentWorkCancelled();
            foreach (var sample in config.Samples)
            {
                using (var image = new Image())
                {
                    AVL.RegionToImage(sample.Region, image);
                    using (var bitmap = image.CreateBitmap())
                    {
                        string path;
                        try
                        {
                            
                            if ("/\\.?*\":<>| ".Contains(sample.Character))
                            {
                                path = Path.Combine(selector.SelectedPath,
                                                           string.Format("x{0}_{1}.bmp", (int)sample.Character, i));

                            }
                            else
                            {
                                path = Path.Combine(selector.SelectedPath, string.Format("{0}_{1}.bmp", sample.Character, i));
                                path = Path.GetFullPath(path);
                            }
                        }
                        catch (Exception)
                        {
                            path = Path.Combine(selector.SelectedPath,
                                                     string.Format("x{0}_{1}.bmp", (int)sample.Character, i));
                        }
                        bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Bmp);
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// The "..." button opens a menu at the pointer. The similarity item is checked while
        /// similarities are shown.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            contextMenu.MenuItems.Clear();
            contextMenu.MenuItems.Add(new MenuItem(Translator.Tr("Save All Samples") + "...", (p, d) => SaveSamplesToFiles()));
            contextMenu.MenuItems.Add(new MenuItem("-"));
            contextMenu.MenuItems.Add(new MenuItem(Translator.Tr("Show Characters Similarity"), (p, d) => ToggleShowingSimilarities()) { Checked = similarityVisible });
            contextMenu.Show(this, PointToClient(MousePosition));
        }

        private void generateFontsButton_Click(object sender, EventArgs e)
        {
            if (characterSelector.SelectedItems.Any())
            {
                variationToolbox.ShowDialog();
            }
            else
            {
                ShowMessageBox(Translator.Tr("No samples selected"), Translator.Tr("Select samples which will be used for variation."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Only closing with Cancel asks about discarding pending changes, and closing with the
        /// window's close box on a modal form also gives Cancel. The timer is stopped so no read
        /// fires after the form closes.
        /// </summary>
        private void OcrTrainerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (PendingChanges && DialogResult == DialogResult.Cancel)
            {
                var parameters = new MessageBoxParameters
                    {
                        Header = Translator.Tr("Do you want to discard unsaved changes?"),
                        Message = Translator.Tr("Some changes are not saved and will be lost."),
                        Buttons = MessageBoxButtons.OKCancel,
                        Icon = MessageBoxIcon.Warning,
                        CustomOKText = Translator.Tr("&Discard"),
                        CustomCancelText = Translator.Tr("&Return to editing")
                    };
                var dr = ShowMessageBox(parameters);
                if (dr == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }
            delayTimer.Stop();
            delayTimer.Enabled = false;
        }
        /// <summary>
        /// Creates variants of each selected sample. Variants whose area is zero or fills the whole
        /// frame are dropped. For example, in a 10x12 frame an area of 120 is dropped. Kept
        /// variants inherit the character and class and are appended, so the selected indices stay
        /// valid. Generation is disabled while the work runs.
        /// </summary>
        private void OnFontGenerateRequest(object sender, FontVariationForm.GeneratingParameters parameters)
        {
            variationToolbox.GenerationEnabled = false;
            try
            {
                ProcessHelper.ResetIsCurrentWorkCancelled();
                foreach (var item in characterSelector.SelectedItems)
                {
                    List<Region> newRegions = new List<Region>();
                    try
                    {
                        AVL.CreateCharacterVariants(config.Samples[item].Region, parameters.Rotation, parameters.Dilation,
                                                parameters.Erosion, false, parameters.Skew, parameters.Thicken,
                                                parameters.Thin, newRegions);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    foreach (var r in newRegions)
                    {
                        int allTheArea = 0;
                        try
                        {
                            AVL.RegionArea(r, out allTheArea);
                        }
                        catch (Exception)
                        {
                        }
                        // A variant is kept only when some, but not all, of its frame pixels are
                        // set.
                        if (allTheArea != 0 && allTheArea != r.FrameWidth * r.FrameHeight)
                        {
                            var char_ = new CharacterSample(r, config.Samples[item].Character, config.Samples[item].Class);
                            config.Samples.Add(char_);
                        }

                    }

                }
                if (similarityVisible)
                    CompareCharacters();
                characterSelector.Refresh();
            }
            finally
            {
                variationToolbox.GenerationEnabled = true;
            } PendingChanges = true;
        }

        private void helpPicture_Click(object sender, EventArgs e)
        {
            OpenHelp();
        }

        private void OcrTrainerForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            OpenHelp();
            // Cancel suppresses the default help-cursor mode of the title-bar help button.
            e.Cancel = true;
        }

        private void OcrTrainerForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OpenHelp();
        }

        private static void OpenHelp()
        {
            if (BravaRexDesignersHelpers.IsPartOfBravaRexDesigners())
                return;
            TallaRoHelp.Show("user_interface/CreatingOcrClassifier.html");
        }

        /// <summary>
        /// Opens the artificial sample creator with the current normalization size and remembered
        /// font. After OK, regions and letters are paired by index, regions with a zero-size frame
        /// are disposed, the normalization is re-detected and the new samples are selected.
        /// </summary>
        private void buttonArtificialCreator_Click(object sender, EventArgs e)
        {

            using (var dialog = new ArtificialFontCreator(config.NormalizationWidth, config.NormalizationHeight))
            {
                dialog.Icon = Icon;
                if (!string.IsNullOrEmpty(config.SelectedFont))
                    dialog.FontName = config.SelectedFont;
                if (config.FontSize > 0)
                    dialog.FontSize = config.FontSize;

                Invoke(new MethodInvoker(() =>
                    {
                        if (progressDialog != null)
                        {
                            progressDialog.Finish();
                        }
                    }));
                while (progressDialog != null) { }

                if (dialog.ShowDialog() == DialogResult.Cancel)
                    return;

                Invoke(new MethodInvoker(() =>
                {
                    var start = config.Samples.Count;
                    // Samples are added only when each region has a letter.
                    if (dialog.Regions.Count == dialog.Letters.Count)
                    {
                        var regions = dialog.Regions.Release().ToList();
                        for (int i = 0; i < regions.Count; i++)
                        {
                            if (regions[i].FrameWidth == 0 || regions[i].FrameHeight == 0)
                            {
                                regions[i].Dispose();
                                continue;
                            }
                            config.Samples.Add(new CharacterSample(regions[i], dialog.Letters[i], string.Empty));
                        }
                        DetetctNormalizationSize();
                        characterSelector.Refresh();
                        var selectList = new List<int>();
                        // Selects the positions from start to the new end of the list, which are
                        // exactly the added samples.
                        for (int i = 0; i < config.Samples.Count - start; i++)
                            selectList.Add(i + start);
                        characterSelector.SelectedItems = selectList;
                        // Runs the selection handler for each added sample so the toolbox enable
                        // state and similarity display update.
                        foreach (var i in selectList)
                            CharacterSelectorOnItemSelected(this, i);
                        config.FontSize = dialog.FontSize;
                        config.SelectedFont = dialog.FontName;
                        PendingChanges = true;
                    }
                }));
            }
        }

        /// <summary>
        /// Applies the same scaling as TrainModel when automatic detection is on. An empty sample
        /// set, which leaves a zero dimension, changes nothing. For example, a largest sample of
        /// 40x120 becomes 33x100.
        /// </summary>
        private void DetetctNormalizationSize()
        {
            if (!config.AutodetectNormalization)
                return;
            int normWidth = 0;
            int normHeight = 0;
            foreach (var sample in config.Samples)
            {
                normWidth = Math.Max(sample.Region.FrameWidth, normWidth);
                normHeight = Math.Max(sample.Region.FrameHeight, normHeight);
            }
            float max = Math.Max(normWidth, normHeight);
            if (max > MaxNormalizationSize)
            {
                normWidth = Math.Max(MinimalNormalizationWidth, (int)(normWidth / max * 100));
                normHeight = Math.Max(MinimalNormalizationHeight, (int)(normHeight / max * 100));
            }
            if (normWidth == 0 || normHeight == 0)
                return;
            // Assigning Value raises normWidth_ValueChanged, which returns early because automatic
            // detection is on.
            this.normWidth.Value = config.NormalizationWidth = Math.Max(MinimalNormalizationWidth, normWidth);
            this.normHeight.Value = config.NormalizationHeight = Math.Max(MinimalNormalizationHeight, normHeight);
        }

        /// <summary>
        /// The ratio is taken from the current Config size. For example, 20x26 gives about 0.769.
        /// </summary>
        private void preserveRatio_CheckedChanged(object sender, EventArgs e)
        {
            config.PreserveAspectRatio = preserveRatio.Checked;
            if(preserveRatio.Checked)
            {
                aspectRatio = (float) config.NormalizationWidth / config.NormalizationHeight;
                return;
            }
            aspectRatio = -1;

        }

        /// <summary>
        /// Warns but does not keep the dialog open. For SVM, any character with fewer than two
        /// samples also triggers the warning. The thresholds are 0.45 for SVM and 0.7 for MLP, so
        /// an SVM accuracy of 0.5 with every group of at least two samples passes silently.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            var tooFewSamples = false;
            if (config.ClassifierType == OcrModelType.SVM)
            {
                tooFewSamples = config.Samples.GroupBy(sample => sample.Character).Any(group => group.Count() < 2);
            }
            var passingAccuracy = 0.7f;
            if (config.ClassifierType == OcrModelType.SVM)
            {
                passingAccuracy = 0.45f;
            }
            if (config.TrainingAccuracy < passingAccuracy | tooFewSamples)
                ShowMessageBox(Translator.Tr("Low training score"),
                    Translator.Tr("Training accuracy is very low. Check for mistakes in character groups or add new samples.") + (tooFewSamples ? Environment.NewLine + Environment.NewLine + Translator.Tr("Check if all characters have more than one sample.") : ""),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
