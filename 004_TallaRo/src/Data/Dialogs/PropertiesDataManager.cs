/*
 * Connects a model manager's template-matching parameters to a property grid. It builds one
 * editable property per parameter, keeps the grid in step with the current values and writes user
 * edits back. The constructor reads the default parameters once. FillPropertyControl then creates
 * the properties from the current parameters, and SetHelp shows a help panel chosen by model type.
 * UpdateProperties rereads the current parameters and pushes them into the properties already
 * created, so it must only run after the constructor; DataChanged goes the other way, routing an
 * edited value to its parameter by port name.
 */
using System;
using ZENLEVIO.Controls;
using Garmetra;
using ZENLEVIO.Controls.PropertyType;
using TallaRo.Data.Dialogs.Properties;

namespace TallaRo.Data.Dialogs
{
  internal class PropertiesDataManager
  {
    /// <summary>
    /// Port names: each names a property in the grid, is the key DataChanged switches on, and is
    /// the text translated for the shown label, so changing one affects all three.
    /// </summary>
    private const string MinPyramidLevelName = "inMinPyramidLevel";
    private const string MaxPyramidLevelName = "inMaxPyramidLevel";
    private const string EdgeMagnitudeThresholdName = "inEdgeMagnitudeThreshold";
    private const string EdgeHysteresisName = "inEdgeHysteresis";
    private const string MinAngleName = "inMinAngle";
    private const string MaxAngleName = "inMaxAngle";
    private const string AnglePrecisionName = "inAnglePrecision";
    private const string MinScaleName = "inMinScale";
    private const string MaxScaleName = "inMaxScale";
    private const string ScalePrecisionName = "inScalePrecision";
    private const string EdgeCompletenessName = "inEdgeCompleteness";
    private const string SmoothingStdDevName = "inSmoothingStdDev";

    /// <summary>
    /// Source of both the default and the current parameter sets and target of user edits; its
    /// model type decides which properties exist.
    /// </summary>
    private readonly ModelManager _modelManager;
    /// <summary>
    /// Created by FillPropertyControl and later refreshed by UpdateProperties; the four edge-only
    /// ones stay null unless the model type is EdgeModel2.
    /// </summary>
    private BaseProperty _minPyramidLevelProperty;
    private BaseProperty _maxPyramidLevelProperty;
    private BaseProperty _edgeMagnitudeThresholdProperty;
    private BaseProperty _edgeHysteresisProperty;
    private BaseProperty _minAngleProperty;
    private BaseProperty _maxAngleProperty;
    private BaseProperty _anglePrecisionProperty;
    private BaseProperty _minScaleProperty;
    private BaseProperty _maxScaleProperty;
    private BaseProperty _scalePrecisionProperty;
    private BaseProperty _edgeCompletenessProperty;
    private BaseProperty _smoothingStdDevProperty;


    /// <summary>
    /// Tooltips are translated when the instance is created, since field initializers run before
    /// the constructor body.
    /// </summary>
    private string MinPyramidLevelTip = Translator.Tr("Defines the index of the lowest reduced resolution level used to speed up computations");
    private string MaxPyramidLevelTip = Translator.Tr("Defines the number of reduced resolution levels used to speed up computations");
    private string EdgeMagnitudeThresholdTip = Translator.Tr("Higher threshold for edge magnitude");
    private string EdgeHysteresisTip = Translator.Tr("Threshold hysteresis value for edge magnitude");
    private string MinAngleTip = Translator.Tr("Start of range of possible rotations");
    private string MaxAngleTip = Translator.Tr("End of range of possible rotations");
    private string AnglePrecisionTip = Translator.Tr("Defines angular resolution of the matching process");
    private string MinScaleTip = Translator.Tr("Start of range of possible scales");
    private string MaxScaleTip = Translator.Tr("End of range of possible scales");
    private string ScalePrecisionTip = Translator.Tr("Defines scale resolution of the matching process");
    private string EdgeCompletenessTip = Translator.Tr("Determines what fraction of the edges will be present in the created model");
    private string SmoothingStdDevTip = Translator.Tr("Standard deviation of the gaussian smoothing applied before edge extraction");

    /// <summary>
    /// Working copy, refreshed from the current parameters before each fill or update; the second
    /// instance holds the defaults read once in the constructor and supplies each property's
    /// default value.
    /// </summary>
    private readonly PropertiesGarmetraParameters _propertiesData = new PropertiesGarmetraParameters();
    private readonly PropertiesGarmetraParameters _propertiesDefauldData = new PropertiesGarmetraParameters();


    public PropertiesDataManager(ModelManager modelManager, PropertiesControl properties)
    {
      // The help-page handler is wired only outside the designers, which matches SetHelp passing
      // no help topic there.
      if (!BravaRexDesignersHelpers.IsPartOfBravaRexDesigners())
      {
        properties.RequestHelpPage += (sender, url) => { WelreVio.TallaRoHelp.Show(url); };
      }
      // Must be assigned before ReadValues and FillPropertyControl, which both read parameters
      // through it.
      _modelManager = modelManager;
      ReadValues(_propertiesDefauldData, _modelManager.Parameters.DefaultParameters);
      FillPropertyControl(properties);
      SetHelp(properties);
    }

    /// <summary>
    /// Typed containers, one per parameter, whose constructor arguments set the allowed range, e.g.
    /// pyramid levels 0 to 12 and edge completeness 0.01 to 1; the maximum pyramid level is
    /// optional so it can hold no value.
    /// </summary>
    private class PropertiesGarmetraParameters
    {
      public readonly Garmetra.Data MinPyramidLevel = new IntType(0, 12).NewData();
      public readonly Garmetra.Data MaxPyramidLevel = new OptionalType(new IntType(0, 12)).NewData();
      public readonly Garmetra.Data EdgeMagnitudeThreshold = new FloatType(0, float.MaxValue).NewData();
      public readonly Garmetra.Data EdgeHysteresis = new FloatType(0, float.MaxValue).NewData();
      public readonly Garmetra.Data MinAngle = Garmetra.Type.Env.NewData("Real"); //not a float because angles are cyclic, so no range
      public readonly Garmetra.Data MaxAngle = Garmetra.Type.Env.NewData("Real"); //not a float because angles are cyclic, so no range
      public readonly Garmetra.Data AnglePrecision = new FloatType(0.001f, 10f, 0.1f).NewData();
      public readonly Garmetra.Data MinScale = new FloatType(0, float.MaxValue, 0.1f).NewData();
      public readonly Garmetra.Data MaxScale = new FloatType(0, float.MaxValue, 0.1f).NewData();
      public readonly Garmetra.Data ScalePrecision = new FloatType(0.001f, 10f, 0.1f).NewData();
      public readonly Garmetra.Data EdgeCompleteness = new FloatType(0.01f, 1f).NewData();
      public readonly Garmetra.Data SmoothingStdDev = new FloatType(0f, float.MaxValue, 0.1f).NewData();
    }

    /// <summary>
    /// Event handler that reloads the current parameters and writes each one into its existing
    /// property, so the grid shows changes made elsewhere.
    /// </summary>
    public void UpdateProperties(object sender, EventArgs e)
    {
      ReadCurrentValues();
      _minPyramidLevelProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.MinPyramidLevel));
      _maxPyramidLevelProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.MaxPyramidLevel));
      // Same condition as in FillPropertyControl; the edge-only properties are null for other
      // model types, so updating them without this check would throw.
      if (_modelManager.Parameters.ModelType == ModelType.EdgeModel2)
      {
        _edgeMagnitudeThresholdProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.EdgeMagnitudeThreshold));
        _edgeHysteresisProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.EdgeHysteresis));
        _edgeCompletenessProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.EdgeCompleteness));
        _smoothingStdDevProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.SmoothingStdDev));
      }
      // Angle and scale properties exist for every model type, so they are updated
      // unconditionally.
      _minAngleProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.MinAngle));
      _maxAngleProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.MaxAngle));
      _anglePrecisionProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.AnglePrecision));
      _minScaleProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.MinScale));
      _maxScaleProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.MaxScale));
      _scalePrecisionProperty.UpdateValue(Garmetra.Type.WriteDataToRValue(_propertiesData.ScalePrecision));
    }

    /// <summary>
    /// Applies one edited property to the model parameters; the port name picks the parameter, and
    /// names not listed are ignored.
    /// </summary>
    public void DataChanged(object sender, PropertyChangedArgs e)
    {
      var parameters = _modelManager.Parameters;
      // The edited value arrives as a struct whose second element is a union; its content is taken
      // once up front and used by every case except the maximum pyramid level.
      Garmetra.Data prop = e.Value.asStruct()[1].asUnion().Value;
      switch (e.PortName)
      {
        case MinPyramidLevelName:
          parameters.MinPyramidLevel = prop.asInt().Value;
          break;
        case MaxPyramidLevelName:
          // The optional maximum level is rebuilt from the whole value with the optional integer
          // type, so nil becomes null and, for example, 5 stays 5.
          Garmetra.Data maxPyramidLevel = Garmetra.Type.CreateDataFromRValue(Garmetra.Type.Env.GetType("Integer*"), e.Value);
          parameters.MaxPyramidLevel = maxPyramidLevel.asOptional().IsNil ? null : maxPyramidLevel.asOptional().Value.asInt().Value;
          break;
        case EdgeMagnitudeThresholdName:
          parameters.EdgeMagnitudeThreshold = prop.asReal().Value;
          break;
        case EdgeHysteresisName:
          parameters.EdgeHysteresis = prop.asReal().Value;
          break;
        case MinAngleName:
          parameters.MinAngle = prop.asReal().Value;
          break;
        case MaxAngleName:
          parameters.MaxAngle = prop.asReal().Value;
          break;
        case AnglePrecisionName:
          parameters.AnglePrecision = prop.asReal().Value;
          break;
        case MinScaleName:
          parameters.MinScale = prop.asReal().Value;
          break;
        case MaxScaleName:
          parameters.MaxScale = prop.asReal().Value;
          break;
        case ScalePrecisionName:
          parameters.ScalePrecision = prop.asReal().Value;
          break;
        case EdgeCompletenessName:
          parameters.EdgeCompleteness = prop.asReal().Value;
          break;
        case SmoothingStdDevName:
          parameters.SmoothingStdDev = prop.asReal().Value;
          break;
      }
    }

    private void SetHelp(PropertiesControl properties)
    {
      properties.HelpButtonVisible = true;
      const string helpUrl = @"machine_vision_guide/TemplateMatching.html";
      // Inside the designers the topic is null, so no help page is linked.
      var topic = BravaRexDesignersHelpers.IsPartOfBravaRexDesigners() ? null : helpUrl;
      // Any model type other than EdgeModel2 gets the gray-model title and text.
      if (_modelManager.Parameters.ModelType == ModelType.EdgeModel2)
      {
        properties.ShowHelp(Translator.Tr("Creating Edge Model"), Translator.Tr("Creates a model for edge-based template matching."), topic, Resources.CreateModel);
      }
      else
      {
        properties.ShowHelp(Translator.Tr("Creating Gray Model"), Translator.Tr("Creates a model for NCC or SAD template matching."), topic, Resources.CreateModel);
      }
    }

    /// <summary>
    /// Rebuilds the grid from scratch: it clears it, reloads current values, then adds properties
    /// in display order, including the edge-only ones only for EdgeModel2.
    /// </summary>
    private void FillPropertyControl(PropertiesControl properties)
    {
      // Redrawing is suspended for the rebuild and resumed in the finally block, so a failure
      // partway still leaves the control drawing.
      properties.SuspendRedrawing();
      try
      {
        properties.ClearProperties(true);
        // Current values must be loaded before they are serialized below, or the properties would
        // start from stale data.
        ReadCurrentValues();

        // Each property goes through the same steps: serialize the current value, produce the
        // property from type, value, default and tooltip, add it, then label it with the
        // translated port name. The label step casts to RValue and would throw if the factory
        // returned anything else.
        Garmetra.Struct data = Garmetra.Type.WriteDataToRValue(_propertiesData.MinPyramidLevel);
        _minPyramidLevelProperty = PropertiesFactory.Produce(properties, MinPyramidLevelName,
          _propertiesData.MinPyramidLevel.Type, data, _propertiesDefauldData.MinPyramidLevel, MinPyramidLevelTip);
        properties.AddProperty(_minPyramidLevelProperty);
        ((_minPyramidLevelProperty as RValue)).AlternativeName = Translate(MinPyramidLevelName);

        data = Garmetra.Type.WriteDataToRValue(_propertiesData.MaxPyramidLevel);
        // The default passed here is an empty Null rather than the value in the defaults
        // container, so this property's default is the unset state.
        _maxPyramidLevelProperty = PropertiesFactory.Produce(properties, MaxPyramidLevelName,
          _propertiesData.MaxPyramidLevel.Type, data, new Garmetra.Null(), MaxPyramidLevelTip);
        properties.AddProperty(_maxPyramidLevelProperty);
        ((_maxPyramidLevelProperty as RValue)).AlternativeName = Translate(MaxPyramidLevelName);

        if (_modelManager.Parameters.ModelType == ModelType.EdgeModel2)
        {
          // Smoothing and the two edge thresholds come right after the pyramid levels for edge
          // models.
          data = Garmetra.Type.WriteDataToRValue(_propertiesData.SmoothingStdDev);
          _smoothingStdDevProperty = PropertiesFactory.Produce(properties, SmoothingStdDevName,
            _propertiesData.SmoothingStdDev.Type, data, _propertiesDefauldData.SmoothingStdDev, SmoothingStdDevTip);
          properties.AddProperty(_smoothingStdDevProperty);
          ((_smoothingStdDevProperty as RValue)).AlternativeName = Translate(SmoothingStdDevName);
  
          data = Garmetra.Type.WriteDataToRValue(_propertiesData.EdgeMagnitudeThreshold);
          _edgeMagnitudeThresholdProperty = PropertiesFactory.Produce(properties, EdgeMagnitudeThresholdName,
            _propertiesData.EdgeMagnitudeThreshold.Type, data, _propertiesDefauldData.EdgeMagnitudeThreshold, EdgeMagnitudeThresholdTip);
          properties.AddProperty(_edgeMagnitudeThresholdProperty);
          ((_edgeMagnitudeThresholdProperty as RValue)).AlternativeName = Translate(EdgeMagnitudeThresholdName);

          data = Garmetra.Type.WriteDataToRValue(_propertiesData.EdgeHysteresis);
          _edgeHysteresisProperty = PropertiesFactory.Produce(properties, EdgeHysteresisName,
            _propertiesData.EdgeHysteresis.Type, data, _propertiesDefauldData.EdgeHysteresis, EdgeHysteresisTip);
          properties.AddProperty(_edgeHysteresisProperty);
          ((_edgeHysteresisProperty as RValue)).AlternativeName = Translate(EdgeHysteresisName);
        }

        data = Garmetra.Type.WriteDataToRValue(_propertiesData.MinAngle);
        _minAngleProperty = PropertiesFactory.Produce(properties, MinAngleName,
          _propertiesData.MinAngle.Type, data, _propertiesDefauldData.MinAngle, MinAngleTip);
        properties.AddProperty(_minAngleProperty);
        ((_minAngleProperty as RValue)).AlternativeName = Translate(MinAngleName);

        data = Garmetra.Type.WriteDataToRValue(_propertiesData.MaxAngle);
        _maxAngleProperty = PropertiesFactory.Produce(properties, MaxAngleName,
          _propertiesData.MaxAngle.Type, data, _propertiesDefauldData.MaxAngle, MaxAngleTip);
        properties.AddProperty(_maxAngleProperty);
        ((_maxAngleProperty as RValue)).AlternativeName = Translate(MaxAngleName);

        data = Garmetra.Type.WriteDataToRValue(_propertiesData.AnglePrecision);
        _anglePrecisionProperty = PropertiesFactory.Produce(properties, AnglePrecisionName,
          _propertiesData.AnglePrecision.Type, data, _propertiesDefauldData.AnglePrecision, AnglePrecisionTip);
        properties.AddProperty(_anglePrecisionProperty);
        ((_anglePrecisionProperty as RValue)).AlternativeName = Translate(AnglePrecisionName);

        data = Garmetra.Type.WriteDataToRValue(_propertiesData.MinScale);
        _minScaleProperty = PropertiesFactory.Produce(properties, MinScaleName,
          _propertiesData.MinScale.Type, data, _propertiesDefauldData.MinScale, MinScaleTip);
        properties.AddProperty(_minScaleProperty);
        ((_minScaleProperty as RValue)).AlternativeName = Translate(MinScaleName);
        
        data = Garmetra.Type.WriteDataToRValue(_propertiesData.MaxScale);
        _maxScaleProperty = PropertiesFactory.Produce(properties, MaxScaleName,
          _propertiesData.MaxScale.Type, data, _propertiesDefauldData.MaxScale, MaxScaleTip);
        properties.AddProperty(_maxScaleProperty);
        ((_maxScaleProperty as RValue)).AlternativeName = Translate(MaxScaleName);

        data = Garmetra.Type.WriteDataToRValue(_propertiesData.ScalePrecision);
        _scalePrecisionProperty = PropertiesFactory.Produce(properties, ScalePrecisionName,
          _propertiesData.ScalePrecision.Type, data, _propertiesDefauldData.ScalePrecision, ScalePrecisionTip);
        properties.AddProperty(_scalePrecisionProperty);
        ((_scalePrecisionProperty as RValue)).AlternativeName = Translate(ScalePrecisionName);

        // Edge completeness is added last, in a second edge-only block, so it appears after the
        // scale settings.
        if (_modelManager.Parameters.ModelType == ModelType.EdgeModel2)
        {
          data = Garmetra.Type.WriteDataToRValue(_propertiesData.EdgeCompleteness);
          _edgeCompletenessProperty = PropertiesFactory.Produce(properties, EdgeCompletenessName,
            _propertiesData.EdgeCompleteness.Type, data, _propertiesDefauldData.EdgeCompleteness, EdgeCompletenessTip);
          properties.AddProperty(_edgeCompletenessProperty);
          ((_edgeCompletenessProperty as RValue)).AlternativeName = Translate(EdgeCompletenessName);
        }
      }
      finally
      {
        properties.ResumeRedrawing();
      }
    }

    /// <summary>
    /// The port name itself serves as the text passed to Translator.Tr.
    /// </summary>
    private string Translate(string text)
    {
      return Translator.Tr(text);
    }

    /// <summary>
    /// Copies the parameters into the typed containers. A null MaxPyramidLevel becomes an Garmetra.Null
    /// inside the optional value. All fields are copied regardless of model type.
    /// </summary>
    private void ReadValues(PropertiesGarmetraParameters properties, InternalModelParameters parameters)
    {
      properties.MinPyramidLevel.asInt().Value = parameters.MinPyramidLevel;
      // For example, a MaxPyramidLevel of 4 is stored as Int(4) inside the optional container.
      properties.MaxPyramidLevel.asOptional().Value =
        parameters.MaxPyramidLevel != null ? new Int(parameters.MaxPyramidLevel.Value) : new Garmetra.Null();
      properties.EdgeMagnitudeThreshold.asFloat().Value = parameters.EdgeMagnitudeThreshold;
      properties.EdgeHysteresis.asFloat().Value = parameters.EdgeHysteresis;
      properties.MinAngle.asFloat().Value = parameters.MinAngle;
      properties.MaxAngle.asFloat().Value = parameters.MaxAngle;
      properties.AnglePrecision.asFloat().Value = parameters.AnglePrecision;
      properties.MinScale.asFloat().Value = parameters.MinScale;
      properties.MaxScale.asFloat().Value = parameters.MaxScale;
      properties.ScalePrecision.asFloat().Value = parameters.ScalePrecision;
      properties.EdgeCompleteness.asFloat().Value = parameters.EdgeCompleteness;
      properties.SmoothingStdDev.asFloat().Value = parameters.SmoothingStdDev;
    }

    /// <summary>
    /// Fills only the working container; the defaults container is filled once in the constructor
    /// and never reread here.
    /// </summary>
    private void ReadCurrentValues()
    {
      ReadValues(_propertiesData, _modelManager.Parameters.CurrentParameters);
    }
  }
}
