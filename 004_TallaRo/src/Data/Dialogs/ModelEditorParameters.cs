/*
 * Keeps one working set of model parameters and one set of defaults, and exposes each value as a
 * property whose setter stores the new value and raises change events for the editor and
 * properties form. The constructor builds defaults for the given ModelType and copies them into
 * the working set through ResetToDefault. Serialize and Deserialize convert the working set to and
 * from XML bytes of ModelParameters. Deserialize suspends events while loading, so listeners see
 * no partial state, and then raises a fixed batch of notifications. Every event goes through
 * RunEventHandler, which drops events while the suspend flag is set.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BravaRex;
using BravaRex.Designers;

namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Editor view state, a zoom Scale and a Center point, carried through the IEditorState
    /// interface.
    /// </summary>
    struct ShapesEditorState : WelreVio.Data.IEditorState
    {
        public float Scale { get; set; }
        public PointF Center { get; set; }
    }

    /// <summary>
    /// Manages parameters of ShapesEditor component and PropertiesForm.
    /// Actual data for properties form.
    /// Contains an interface to get and set values of temporary and persistent parameters of current models.
    /// </summary>
    internal class ParametersManager
    {
        /// <summary>
        /// Working set read and written by every property below; replaced as a whole by
        /// ResetToDefault and Deserialize through Assign.
        /// </summary>
        private InternalModelParameters _parameters;
        /// <summary>
        /// Filled once in the constructor and only read afterwards, by ResetToDefault and
        /// DefaultParameters.
        /// </summary>
        private readonly InternalModelParameters _defaultParameters;
        /// <summary>
        /// Chosen at construction; it decides the default angle range and whether ShowEdges
        /// defaults to true.
        /// </summary>
        public readonly ModelType ModelType;
        /// <summary>
        /// A plain flag, not a counter: one ResumeEvents call re-enables events however many
        /// SuspendEvents calls came before it.
        /// </summary>
        private bool _eventsSuspended;

        public InternalModelParameters DefaultParameters
        {
            get { return _defaultParameters; }
        }

        public InternalModelParameters CurrentParameters
        {
            get { return _parameters; }
        }

        public void SuspendEvents()
        {
            _eventsSuspended = true;
        }

        /// <summary>
        /// Deserialize calls this in its finally block, so a caller that suspended events before
        /// calling Deserialize finds them enabled again afterwards.
        /// </summary>
        public void ResumeEvents()
        {
            _eventsSuspended = false;
        }

        public ParametersManager(ModelType modelType)
        {
            ModelType = modelType;
            // initialize default model parameters
            _defaultParameters.ComplexityLevel = ComplexityLevel.Basic;
            _defaultParameters.EdgeMagnitudeThreshold = 35;
            _defaultParameters.EdgeHysteresis = 15;
            _defaultParameters.AnglePrecision = 1;
            // PatModel2D models default to a full turn from -180 to 180; every other type gets a
            // fixed angle of 0 to 0.
            _defaultParameters.MaxAngle = ModelType == ModelType.PatModel2D ? 180 : 0;
            _defaultParameters.MinAngle = ModelType == ModelType.PatModel2D ? -180 : 0;
            _defaultParameters.MinScale = 1;
            _defaultParameters.MaxScale = 1;
            _defaultParameters.ScalePrecision = 1;
            _defaultParameters.EdgeCompleteness = 1.0f;
            _defaultParameters.SmoothingStdDev = 0.0f;
            _defaultParameters.ShowPoint = true;
            _defaultParameters.UpdatePreviews = true;
            // Only PatModel2D sets ShowEdges here; other types keep the value the parameters
            // object starts with.
            if (ModelType == ModelType.PatModel2D)
            {
                _defaultParameters.ShowEdges = true;
            }
            // set parameters to default values
            ResetToDefault();
        }

        /// <summary>
        /// Returns a separate parameters instance filled from the working set through Assign, so
        /// the caller gets a copy and not the field itself.
        /// </summary>
        public InternalModelParameters ClonedParameters()
        {
            InternalModelParameters parameters = new InternalModelParameters();
            parameters.Assign(CurrentParameters);
            return parameters;
        }
        /// <summary>
        /// Copies the defaults over the working set and raises only PropertiesDataChanged; the
        /// per-value events, such as MinAngleDataChanged, are not raised.
        /// </summary>
        public void ResetToDefault()
        {
            _parameters.Assign(_defaultParameters);
            OnPropertiesDataChanged();
        }
        public byte[] Serialize()
        {
            // Export turns the working set into the ModelParameters type, which is the type the
            // XmlSerializer writes.
            ModelParameters exportedParameters = _parameters.Export();

            try
            {
                using (MemoryStream output = new MemoryStream())
                {
                    var xmlSerializer = new XmlSerializer(typeof(ModelParameters), new XmlAttributeOverrides());
                    xmlSerializer.Serialize(output, exportedParameters);
                    return output.ToArray();
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Exceptions from bad or null data are not caught here. The finally block still resumes
        /// events, but none of the notifications at the end are raised.
        /// </summary>
        public void Deserialize(byte[] data)
        {
            try
            {
                SuspendEvents();

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ModelParameters), new XmlAttributeOverrides());
                // Elements in the XML that ModelParameters does not map are reported through this
                // event and ignored, so the load does not fail on them.
                xmlSerializer.UnreferencedObject += ReaderOnUnreferencedObject;
                using (var stream = new MemoryStream(data, false))
                {
                    ModelParameters loadedParameters = (ModelParameters) xmlSerializer.Deserialize(stream);
                    _parameters.Assign(loadedParameters);
                }
                // check loaded parameters
                using (var stream = new MemoryStream(data))
                {
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.Load(stream);
                    {
                        // The // XPath finds the element at any depth. When it is absent,
                        // EdgeCompleteness becomes 1, the same as the constructor default.
                        if (xdoc.SelectSingleNode("//EdgeCompleteness") == null)
                        {
                            _parameters.EdgeCompleteness = 1; // defaults for v. 1.0
                        }
                    }
                    {
                        XmlNode valueNode = xdoc.SelectSingleNode("//PyramidHeight");
                        int value;
                        // check if there exists a legacy parameter "PyramidHeight"
                        if (valueNode != null && int.TryParse(valueNode.InnerText, out value))
                        {
                            _parameters.MaxPyramidLevel = value;
                        }
                    }
                    {
                        XmlNode valueNode = xdoc.SelectSingleNode("//ComplexityLevel");
                        // Data without ComplexityLevel is loaded as Expert, not Basic as the
                        // constructor default would give.
                        if (valueNode == null)
                        {
                            _parameters.ComplexityLevel = ComplexityLevel.Expert; // defaults for v. 1.0
                        }
                    }
                    {
                        XmlNode valueNode = xdoc.SelectSingleNode("//AllowComplexityLevelChange");
                        if (valueNode == null)
                        {
                            _parameters.AllowComplexityLevelChange = true; // defaults for v. 1.0
                        }
                    }
                    {
                        XmlNode valueNode = xdoc.SelectSingleNode("//ShowPoint");
                        if (valueNode == null)
                        {
                            _parameters.ShowPoint = true; // defaults for v. 1.0
                        }
                    }
                }
            }
            finally
            {
                ResumeEvents();
            }

            // Raised only after events are resumed. Listeners of per-value events, such as
            // MinAngleDataChanged or EdgesDataChanged, are not called here and must refresh on
            // NewParametersLoaded or PropertiesDataChanged.
            OnNewParametersLoaded();
            OnPropertiesDataChanged();
            OnImageDataChanged();
            OnRegionDataChanged();
            OnUpdatePreviewsSettingChanged();
            OnEdgesPreviewSettingsChanged();
            OnShowPointSettingsChanged();
            OnReferenceFrameDataChanged();
        }

        /// <summary>
        /// Empty on purpose: unreferenced objects found while reading are dropped.
        /// </summary>
        private void ReaderOnUnreferencedObject(object sender, UnreferencedObjectEventArgs unreferencedObjectEventArgs)
        {
            // ignore any difference between current model and loaded one
        }

        // min and max variables mean minimum and maximum of range; 
        // start and end variables mean start and end of interval, which is the part of the models range
        public event EventHandler MinPyramidLevelDataChanged;
        public event EventHandler MaxPyramidLevelDataChanged;
        public event EventHandler MinAngleDataChanged;
        public event EventHandler MaxAngleDataChanged;
        public event EventHandler AnglePrecisionDataChanged;
        public event EventHandler MinScaleDataChanged;
        public event EventHandler MaxScaleDataChanged;
        public event EventHandler ScalePrecisionDataChanged;
        public event EventHandler SmoothingStdDevDataChanged;
        public event EventHandler EdgeMagnitudeThresholdDataChanged;
        public event EventHandler EdgeHysteresisDataChanged;
        public event EventHandler EdgeCompletenessDataChanged;
        public event EventHandler ReferenceFrameDataChanged;
        public event EventHandler ImageDataChanged;
        public event EventHandler RegionDataChanged;
        public event EventHandler EdgesDataChanged;
        public event EventHandler PreviewImageDataChanged;
        public event EventHandler PropertiesDataChanged;
        public event EventHandler NewParametersLoaded;
        public event EventHandler ComplexityLevelChanged;
        public event EventHandler AllowComplexityLevelChangeChanged;
        public event EventHandler EdgesPreviewSettingChanged;
        public event EventHandler ShowPointSettingsChanged;
        public event EventHandler UpdatePreviewsSettingChanged;

        /// <summary>
        /// Every On* method funnels through here. A null handler, meaning no subscribers, or a set
        /// suspend flag means nothing is called, and handlers always receive this manager and
        /// EventArgs.Empty.
        /// </summary>
        public void RunEventHandler(EventHandler handler)
        {
            if (handler != null && !_eventsSuspended)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each On* method reads its event field once and passes that delegate to RunEventHandler;
        /// they are public so other code can force a refresh without changing a value.
        /// </summary>
        public void OnEdgesDataChanged()
        {
            var handler = EdgesDataChanged;
            RunEventHandler(handler);
        }
        public void OnPreviewImageDataChanged()
        {
            var handler = PreviewImageDataChanged;
            RunEventHandler(handler);
        }
        public void OnMinPyramidLevelDataChanged()
        {
            var handler = MinPyramidLevelDataChanged;
            RunEventHandler(handler);
        }
        public void OnMaxPyramidLevelDataChanged()
        {
            var handler = MaxPyramidLevelDataChanged;
            RunEventHandler(handler);
        }
        public void OnMinAngleDataChanged()
        {
            var handler = MinAngleDataChanged;
            RunEventHandler(handler);
        }
        public void OnMaxAngleDataChanged()
        {
            var handler = MaxAngleDataChanged;
            RunEventHandler(handler);
        }
        public void OnAnglePrecisionDataChanged()
        {
            var handler = AnglePrecisionDataChanged;
            RunEventHandler(handler);
        }
        public void OnMinScaleDataChanged()
        {
            var handler = MinScaleDataChanged;
            RunEventHandler(handler);
        }
        public void OnMaxScaleDataChanged()
        {
            var handler = MaxScaleDataChanged;
            RunEventHandler(handler);
        }
        public void OnScalePrecisionDataChanged()
        {
            var handler = ScalePrecisionDataChanged;
            RunEventHandler(handler);
        }
        public void OnReferenceFrameDataChanged()
        {
            var handler = ReferenceFrameDataChanged;
            RunEventHandler(handler);
        }
        public void OnSmoothingStdDevDataChanged()
        {
            var handler = SmoothingStdDevDataChanged;
            RunEventHandler(handler);
        }
        public void OnEdgeMagnitudeThresholdDataChanged()
        {
            var handler = EdgeMagnitudeThresholdDataChanged;
            RunEventHandler(handler);
        }
        public void OnEdgeHysteresisDataChanged()
        {
            var handler = EdgeHysteresisDataChanged;
            RunEventHandler(handler);
        }
        public void OnEdgeCompletenessDataChanged()
        {
            var handler = EdgeCompletenessDataChanged;
            RunEventHandler(handler);
        }
        public void OnImageDataChanged()
        {
            var handler = ImageDataChanged;
            RunEventHandler(handler);
        }
        public void OnRegionDataChanged()
        {
            var handler = RegionDataChanged;
            RunEventHandler(handler);
        }
        public void OnPropertiesDataChanged()
        {
            var handler = PropertiesDataChanged;
            RunEventHandler(handler);
        }
        public void OnNewParametersLoaded()
        {
            var handler = NewParametersLoaded;
            RunEventHandler(handler);
        }
        public void OnComplexityLevelChanged()
        {
            var handler = ComplexityLevelChanged;
            RunEventHandler(handler);
        }
        public void OnAllowComplexityLevelChangeChanged()
        {
            RunEventHandler(AllowComplexityLevelChangeChanged);
        }
        public void OnEdgesPreviewSettingsChanged()
        {
            var handler = EdgesPreviewSettingChanged;
            RunEventHandler(handler);
        }
        public void OnShowPointSettingsChanged()
        {
            var handler = ShowPointSettingsChanged;
            RunEventHandler(handler);
        }
        public void OnUpdatePreviewsSettingChanged()
        {
            var handler = UpdatePreviewsSettingChanged;
            RunEventHandler(handler);
        }

        // public functions with persistent properties
        #region Properties
        /// <summary>
        /// Temporary parameter
        /// </summary>
        public int MinPyramidLevel
        {
            // Setters in this region return early when the value is unchanged. Otherwise they
            // store the value, raise the value's own event, then PropertiesDataChanged, and for
            // values that affect edge extraction, also EdgesDataChanged.
            get { return _parameters.MinPyramidLevel; }
            set
            {
                if (_parameters.MinPyramidLevel == value) return;
                _parameters.MinPyramidLevel = value;
                OnMinPyramidLevelDataChanged();
                OnPropertiesDataChanged();
                OnEdgesDataChanged();
            }
        }
        /// <summary>
        /// Temporary parameter
        /// </summary>
        public int? MaxPyramidLevel
        {
            get { return _parameters.MaxPyramidLevel; }
            set
            {
                // Lifted int? equality: null equals null, and null compared with 3 counts as a
                // change.
                if (_parameters.MaxPyramidLevel == value) return;
                _parameters.MaxPyramidLevel = value;
                OnMaxPyramidLevelDataChanged();
                OnPropertiesDataChanged();
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public float MinAngle
        {
            get { return _parameters.MinAngle; }
            set
            {
                // Float setters treat a difference below 1E-3 as no change. Setting 10.0005 over
                // 10 stores nothing and raises no event, so the old value 10 stays.
                if (Math.Abs(_parameters.MinAngle - value) < 1E-3) return;
                _parameters.MinAngle = value;
                OnMinAngleDataChanged();
                OnPropertiesDataChanged();
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public float MaxAngle
        {
            get { return _parameters.MaxAngle; }
            set
            {
                if (Math.Abs(_parameters.MaxAngle - value) < 1E-3) return;
                _parameters.MaxAngle = value;
                OnMaxAngleDataChanged();
                OnPropertiesDataChanged();
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public float AnglePrecision
        {
            get { return _parameters.AnglePrecision; }
            set
            {
                if (Math.Abs(_parameters.AnglePrecision - value) < 1E-3) return;
                _parameters.AnglePrecision = value;
                OnAnglePrecisionDataChanged();
                OnPropertiesDataChanged();
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public float MinScale
        {
            get { return _parameters.MinScale; }
            set
            {
                if (Math.Abs(_parameters.MinScale - value) < 1E-3) return;
                _parameters.MinScale = value;
                OnMinScaleDataChanged();
                OnPropertiesDataChanged();
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public float MaxScale
        {
            get { return _parameters.MaxScale; }
            set
            {
                if (Math.Abs(_parameters.MaxScale - value) < 1E-3) return;
                _parameters.MaxScale = value;
                OnMaxScaleDataChanged();
                OnPropertiesDataChanged();
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public float ScalePrecision
        {
            get { return _parameters.ScalePrecision; }
            set
            {
                if (Math.Abs(_parameters.ScalePrecision - value) < 1E-3) return;
                _parameters.ScalePrecision = value;
                OnScalePrecisionDataChanged();
                OnPropertiesDataChanged();
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public float SmoothingStdDev
        {
            get { return _parameters.SmoothingStdDev; }
            set
            {
                // The smoothing value also raises PreviewImageDataChanged, before
                // PropertiesDataChanged, since it alters the preview image as well as the edges.
                if (Math.Abs(_parameters.SmoothingStdDev - value) < 1E-3) return;
                _parameters.SmoothingStdDev = value;
                OnSmoothingStdDevDataChanged();
                OnPreviewImageDataChanged();
                OnPropertiesDataChanged();
                OnEdgesDataChanged();
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public float EdgeMagnitudeThreshold
        {
            get { return _parameters.EdgeMagnitudeThreshold; }
            set
            {
                if (Math.Abs(_parameters.EdgeMagnitudeThreshold - value) < 1E-3) return;
                _parameters.EdgeMagnitudeThreshold = value;
                OnEdgeMagnitudeThresholdDataChanged();
                OnPropertiesDataChanged();
                OnEdgesDataChanged();
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public float EdgeHysteresis
        {
            get { return _parameters.EdgeHysteresis; }
            set
            {
                if (Math.Abs(_parameters.EdgeHysteresis - value) < 1E-3) return;
                _parameters.EdgeHysteresis = value;
                OnEdgeHysteresisDataChanged();
                OnPropertiesDataChanged();
                OnEdgesDataChanged();
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public float EdgeCompleteness
        {
            get { return _parameters.EdgeCompleteness; }
            set
            {
                if (Math.Abs(_parameters.EdgeCompleteness - value) < 1E-3) return;
                _parameters.EdgeCompleteness = value;
                OnEdgeCompletenessDataChanged();
                OnPropertiesDataChanged();
                OnEdgesDataChanged();
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public Rectangle2D? ReferenceFrame
        {
            get { return _parameters.ReferenceFrame; }
            set
            {
                var rf = _parameters.ReferenceFrame;
                // A change is either two present frames that differ by Equals, or one side null
                // and the other not; two nulls count as equal. Only ReferenceFrameDataChanged is
                // raised, not PropertiesDataChanged.
                if ((rf.HasValue && value.HasValue && !rf.Value.Equals(value.Value)) || (rf.HasValue != value.HasValue))
                {
                    _parameters.ReferenceFrame = value;
                    OnReferenceFrameDataChanged();
                }
            }
        }
        /// <summary>
        /// Persistent parameter
        /// </summary>
        public Garmetra.Struct ImageData
        {
            get { return _parameters.ImageData; }
            set
            {
                // When the stored value is null the branch is always taken, so assigning null over
                // null still raises ImageDataChanged.
                if (_parameters.ImageData == null || !_parameters.ImageData.Equals(value))
                {
                    _parameters.ImageData = value;
                    OnImageDataChanged();
                }
            }
        }

        /// <summary>
        /// Persistent parameter
        /// </summary>
        public Garmetra.Struct RegionData
        {
            get { return _parameters.RegionData; }
            set
            {
                // Same rule as ImageData: a null stored value always counts as a change.
                if (_parameters.RegionData == null || !_parameters.RegionData.Equals(value))
                {
                    _parameters.RegionData = value;
                    OnRegionDataChanged();
                }
            }
        }
        /// <summary>
        /// Sets a symmetric angle window around the reference frame angle, or around 0 without a
        /// frame. The range is clamped to 0..180 first. Example: frame angle 300 and range 90 give
        /// 210..390, and because the maximum exceeds 360 both ends shift down to -150..30.
        /// </summary>
        public void UpdateAngleRange(float range)
        {
            range = Math.Max(0, Math.Min(180, range));
            float angleRef = ReferenceFrame.HasValue ? ReferenceFrame.Value.Angle : 0;
            float minAngle = angleRef - range;
            float maxAngle = angleRef + range;
            if (maxAngle > 360.0)
            {
                minAngle -= 360.0f;
                maxAngle -= 360.0f;
            }

            // Change flags are taken before the writes. The fields are then written directly, so
            // the MinAngle and MaxAngle setters and their tolerance early-return are bypassed.
            bool minAngleChanged = Math.Abs(_parameters.MinAngle - minAngle) > 1E-3;
            bool maxAngleChanged = Math.Abs(_parameters.MaxAngle - maxAngle) > 1E-3;

            _parameters.MinAngle = minAngle;
            _parameters.MaxAngle = maxAngle;
            if (minAngleChanged)
            {
                OnMinAngleDataChanged();
            }
            if (maxAngleChanged)
            {
                OnMaxAngleDataChanged();
            }
            // PropertiesDataChanged is raised at most once, even when both ends moved.
            if (minAngleChanged || maxAngleChanged)
            {
                OnPropertiesDataChanged();
            }
        }
        /// <summary>
        /// This and the following display settings raise only their own event, not
        /// PropertiesDataChanged.
        /// </summary>
        public bool AllowComplexityLevelChange
        {
            get { return _parameters.AllowComplexityLevelChange; }
            set
            {
                if (_parameters.AllowComplexityLevelChange != value)
                {
                    _parameters.AllowComplexityLevelChange = value;
                    OnAllowComplexityLevelChangeChanged();
                }
            }
        }
        public ComplexityLevel ComplexityLevel
        {
            get { return _parameters.ComplexityLevel; }
            set
            {
                if (_parameters.ComplexityLevel != value)
                {
                    _parameters.ComplexityLevel = value;
                    OnComplexityLevelChanged();
                }
            }
        }
        public bool ShowEdges
        {
            get { return _parameters.ShowEdges; }
            set
            {
                if (_parameters.ShowEdges != value)
                {
                    _parameters.ShowEdges = value;
                    OnEdgesPreviewSettingsChanged();
                }
            }
        }

        public bool ShowPoint
        {
            get { return _parameters.ShowPoint; }
            set
            {
                if (_parameters.ShowPoint != value)
                {
                    _parameters.ShowPoint = value;
                    OnShowPointSettingsChanged();
                }
            }
        }

        public bool UpdatePreviewsAfterModification
        {
            get { return _parameters.UpdatePreviews; }
            set
            {
                if (_parameters.UpdatePreviews != value)
                {
                    _parameters.UpdatePreviews = value;
                    OnUpdatePreviewsSettingChanged();
                }
            }
        }
        #endregion // functions
    }
}
