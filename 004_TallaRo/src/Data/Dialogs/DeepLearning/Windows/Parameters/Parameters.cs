/*
 * Defines the training parameter sets for each deep learning mode: a shared base with nullable
 * image augmentation settings, and one subclass per mode that adds network options. AssignFacade
 * copies properties marked IsParameter onto a training facade by matching names through
 * reflection, and fills null values from a default parameter object. ImportFromFacade copies
 * values the other way. Each subclass keeps its own static XmlSerializer for string round trips
 * and extends IsValid with cross-field rules that depend on the chosen network type.
 * ParametersTypeFactory maps a TrainingMode to the matching subclass, so callers can create
 * instances, messages and binding lists without naming the type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.GridSearch;
using WelreVio.GridSearch;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows.Parameters
{
    /// <summary>
    /// Every setting here is nullable, and null means "not set": AssignFacade then takes the
    /// same-named property of the default parameter object instead. Subclasses override CopyFrom
    /// and call the base version first, so that Clone and DeserializeFromString carry both the
    /// shared and the mode-specific values.
    /// </summary>
    public abstract class DLBaseParameter : BaseParameter
    {
        [IsParameter]
        public virtual bool? ToGrayscale { get; set; }

        [IsParameter]
        [InRange(0, 180)]
        public virtual int? RotationAngle { get; set; }

        [IsParameter]
        public virtual bool? FlipUpDown { get; set; }

        [IsParameter]
        public virtual bool? FlipLeftRight { get; set; }

        [IsParameter]
        [InRange(0, 50)]
        public virtual int? Translation { get; set; }

        [IsParameter]
        [InRange(10, 100)]
        public virtual int? MinScale { get; set; }

        [IsParameter]
        [InRange(100, 1000)]
        public virtual int? MaxScale { get; set; }

        [IsParameter]
        [InRange(0, 45)]
        public virtual int? ShearVerticalAngle { get; set; }

        [IsParameter]
        [InRange(0, 45)]
        public virtual int? ShearHorizontalAngle { get; set; }

        [IsParameter]
        [InRange(0, 50)]
        public virtual int? Noise { get; set; }

        [IsParameter]
        [InRange(0, 50)]
        public virtual int? Luminance { get; set; }

        [IsParameter]
        [InRange(0, 100)]
        public virtual int? GaussianBlurKernel { get; set; }

        /// <summary>
        /// dataToSet must be a PropertyFacade that is also a CommonTrainingFacade, because
        /// AssignFacade casts it to both before writing anything.
        /// </summary>
        public override void Assign(object dataToSet, object defaultParameter, int? maxIterations, int? maxTime, int? noImprovement, float? validation)
        {
            AssignFacade(dataToSet as PropertyFacade, defaultParameter, maxIterations, maxTime, noImprovement, validation);
        }

        /// <summary>
        /// Writes this object's IsParameter properties onto the facade by property name.
        /// defaultParameter must not be null, because its type is read before the loop.
        /// maxIterations is never written directly; it only fills a null MaximumIterationCount.
        /// </summary>
        internal virtual void AssignFacade(PropertyFacade propertyFacade, object defaultParameter,
            int? maxIterations, int? maxTime, int? noImprovement, float? validation)
        {
            CommonTrainingFacade v = (CommonTrainingFacade)(object)propertyFacade;
            v.CustomParameters = CustomParameters;

            // The stopping conditions come straight from the arguments, nulls included, so they
            // replace whatever the facade held, but only on facades that implement
            // IFacadeWithStoppingConditions.
            if (propertyFacade is IFacadeWithStoppingConditions)
            {
                var facade = propertyFacade as IFacadeWithStoppingConditions;
                facade.MaximumIterationsWithoutImprovement = noImprovement;
                facade.MaximumTimeInMinutes = maxTime;
                facade.TargetValidationScore = validation;
            }

            Type defaultParameterType = defaultParameter.GetType();
            // GetType() is the runtime subclass, so mode-specific properties such as NetworkType
            // or PatchSize are visited along with the shared augmentation ones.
            foreach (var localProperty in GetType().GetProperties())
            {
                var localPropertyAttribute = localProperty.GetCustomAttributes(true).OfType<IsParameter>();

                if (localPropertyAttribute.Any())
                {

                    var externalProperty = propertyFacade.GetType().GetProperty(localProperty.Name);
                    // Every IsParameter property must exist on the facade under the same name. A
                    // missing one aborts with a plain Exception, after earlier properties may
                    // already have been written.
                    if (externalProperty == null)
                        throw new Exception();

                    object localPropertyValue = localProperty.GetValue(this, null);
                    
                    // Example: with MaximumIterationCount null and maxIterations 500, the facade
                    // gets 500. If maxIterations is null, or for any other property, the value
                    // comes from defaultParameter, and stays null if that type has no such
                    // property. A non-null local value always wins over both.
                    if (localPropertyValue == null)
                    {
                        // The property is matched by its name string because the base class does
                        // not declare MaximumIterationCount; only subclasses that declare it get
                        // the maxIterations fallback.
                        if (localProperty.Name == "MaximumIterationCount" && maxIterations.HasValue)
                            localPropertyValue = maxIterations.Value;
                        else
                            localPropertyValue = defaultParameterType.GetProperty(localProperty.Name)?.GetValue(defaultParameter);
                    }

                    // Enumerator case
                    var isValid = localProperty.GetCustomAttributes(true).OfType<IsValidEnumValue>().FirstOrDefault();
                    // For string-held enum settings, a non-empty name goes through Enum.Parse,
                    // which is case-sensitive and throws for an unknown name. A null or empty
                    // string becomes the enum's zero value via Activator.CreateInstance. The
                    // continue makes sure the parsed enum, not the raw string, reaches the facade.
                    if (isValid != null)
                    {
                        object enumValue;
                        if (!string.IsNullOrEmpty(localPropertyValue as string))
                            enumValue = Enum.Parse(isValid.EnumType, localPropertyValue as string);
                        else
                            enumValue = Activator.CreateInstance(isValid.EnumType);
                        externalProperty.SetValue(v, enumValue, null);
                        continue;
                    }
                    // default case > copy value        
                    externalProperty.SetValue(v, localPropertyValue, null);
                }
            }
        }

        /// <summary>
        /// Imports parameters from facade
        /// </summary>
        internal virtual void ImportFromFacade(PropertyFacade baseFacade, bool ignoreDefault)
        {
            // Copies each facade property onto the same-named property of this object. Facade
            // properties with no counterpart here are skipped, so the facade may expose more than
            // this class holds.
            foreach (var externalProperty in baseFacade.GetType().GetProperties())
            {
                var localProperty = GetType().GetProperty(externalProperty.Name);
                if (localProperty == null)
                    continue;
                var value = externalProperty.GetValue(baseFacade, null);
                // With ignoreDefault set, values that look like defaults are not imported, and the
                // current local value (often null) stays. Skipped values include one equal to the
                // facade property's DefaultValueAttribute, an int or float of 0, and a bool false.
                // Example: a facade Noise of 0 leaves Noise here unchanged.
                if (ignoreDefault)
                {
                    DefaultValueAttribute defaultValue =
                        externalProperty.GetCustomAttributes(true)
                            .OfType<DefaultValueAttribute>()
                            .FirstOrDefault();

                    if (defaultValue != null && defaultValue.Value.Equals(value))
                        continue;

                    Type type = externalProperty.GetType();

                    if (type.IsValueType && Activator.CreateInstance(type) == value)
                       continue;

                    if (value is int && (int)value == 0) continue;
                    if (value is float && (float)value == 0) continue;
                    if (value is bool && (bool)value == false) continue;
                }

                try
                {
                    // Enum values are stored as their names when the local property is a string.
                    // This matches how the IsValidEnumValue properties hold enums and how
                    // AssignFacade parses them back.
                    if (value != null && value.GetType().IsEnum && localProperty.PropertyType == typeof(string))
                    {
                        localProperty.SetValue(this, value.ToString());
                    }
                    else
                    {
                        localProperty.SetValue(this, value);
                    }
                }
                catch
                {
                    // This fallback runs when the direct set rejects the value's type, and
                    // converts the value to the local property type with Convert.ChangeType.
                    // Exceptions from the final attempt are swallowed, so one unconvertible value
                    // does not stop the import of the remaining properties.
                    try
                    {
                        localProperty.SetValue(this, Convert.ChangeType(value, localProperty.PropertyType));
                    }
                    catch
                    {
                        try
                        {
                            localProperty.SetValue(this, Enum.Parse(localProperty.GetType(), value as string));
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Runs IsPropertyValid on every public property of the runtime type, so subclass
        /// properties are checked here too. It gathers every message instead of stopping at the
        /// first failure. errorMessage is written only when something fails; on success the
        /// caller's string is left as it was.
        /// </summary>
        public override bool IsValid(ref string errorMessage, BaseParameter defaultValue,
            Dictionary<string, FieldDescription> namesMap)
        {
            StringBuilder errorMessageBuilder = new StringBuilder();

            Type type = GetType();

            bool result = true;


            object value;

            foreach (PropertyInfo propertyInfo in type.GetProperties())
            {
                value = propertyInfo.GetValue(this, null);

                List<string> localMessages;
                if (!IsPropertyValid(type, propertyInfo.Name, namesMap, value, out localMessages))
                {
                    foreach (var localMessage in localMessages)
                        errorMessageBuilder.AppendLine(localMessage);
                    result = false;
                }
            }

            if (!result)
                errorMessage = errorMessageBuilder.ToString();
            return result;
        }

        /// <summary>
        /// Bridges the untyped object returned by XmlSerializer to the typed CopyFrom. The cast
        /// throws if that object is not a DLBaseParameter, and DeserializeFromString swallows the
        /// exception.
        /// </summary>
        private void CopyFromObject(object rhs)
        {
            CopyFrom((DLBaseParameter)rhs);
        }


        /// <summary>
        /// Copies parameters
        /// </summary>
        public virtual void CopyFrom(DLBaseParameter rhs)
        {
            // Run bookkeeping such as status, scores, times, model path and report file is copied
            // along with the settings, so a Clone carries results as well as configuration.
            Status = rhs.Status;
            Score = rhs.Score;
            RawTestSetScore = rhs.RawTestSetScore;
            StartTime = rhs.StartTime;
            EndTime = rhs.EndTime;
            ModelPath = rhs.ModelPath;
            ReportFile = rhs.ReportFile;

            // These are the augmentation settings shared by every mode; each subclass copies its
            // own fields after calling this.
            ToGrayscale = rhs.ToGrayscale;
            RotationAngle = rhs.RotationAngle;
            FlipUpDown = rhs.FlipUpDown;
            FlipLeftRight = rhs.FlipLeftRight;
            Translation = rhs.Translation;
            MinScale = rhs.MinScale;
            MaxScale = rhs.MaxScale;
            ShearVerticalAngle = rhs.ShearVerticalAngle;
            ShearHorizontalAngle = rhs.ShearHorizontalAngle;
            Noise = rhs.Noise;
            Luminance = rhs.Luminance;
            GaussianBlurKernel = rhs.GaussianBlurKernel;
        }

        /// <summary>
        /// Overwrites this object's values with those read by the given serializer; null or empty
        /// data returns at once. A deserialization error is swallowed and leaves the current values
        /// as they were. Because CopyFrom is virtual, the subclass fields are copied too.
        /// </summary>
        protected void DeserializeFromString(XmlSerializer serializer, string data)
        {
            if (string.IsNullOrEmpty(data)) return;
            try
            {
                using (var reader = new StringReader(data))
                {
                    var dp = serializer.Deserialize(reader);
                    CopyFromObject(dp);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Holds the settings for TrainingMode.Supervised, as mapped by ParametersTypeFactory.
    /// NetworkType holds a SupervisedTrainingNetworkType name as a string; AssignFacade parses it,
    /// and an empty value becomes the enum's zero value.
    /// </summary>
    public class DFParameters : DLBaseParameter
    {
        [IsParameter]
        [IsGreaterOrEqual(1)]
        public int? MaximumIterationCount { get; set; }

        [IsParameter]
        [HasEmptyValue]
        [IsValidEnumValue(typeof(SupervisedTrainingNetworkType))]
        public string NetworkType { get; set; }

        [IsParameter]
        [InRange(1, 5)]
        public int? NetworkDepth { get; set; }

        [IsParameter]
        [IsDividable(8)]
        [IsGreaterOrEqual(16)]
        [InRange(2, 2048)]
        public int? PatchSize { get; set; }

        [IsParameter]
        [IsGreaterOrEqual(0)]
        public int? Downsample { get; set; }


        /// <summary>
        /// Each subclass has one serializer, built once per type with that subclass as the XML root
        /// type.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(DFParameters));

        /// <summary>
        /// rhs must be a DFParameters: the as cast gives null for any other type, and the first
        /// field read then throws.
        /// </summary>
        public override void CopyFrom(DLBaseParameter rhs)
        {
            base.CopyFrom(rhs);

            DFParameters item = rhs as DFParameters;

            MaximumIterationCount = item.MaximumIterationCount;
            NetworkDepth = item.NetworkDepth;
            PatchSize = item.PatchSize;
            Downsample = item.Downsample;
            NetworkType = item.NetworkType;
        }

        /// <summary>
        /// Builds a fresh instance and fills it through CopyFrom, so the clone includes the run
        /// status, scores and paths as well as every setting.
        /// </summary>
        public override BaseParameter Clone()
        {
            DFParameters result = new DFParameters();
            result.CopyFrom(this);
            return result;
        }

        /// <summary>
        /// Uses the base helper with this type's static serializer; DeserializeFromString reads the
        /// result back.
        /// </summary>
        public override string SerializeToString()
        {
            return base.SerializeToString(serializer);
        }

        public override void DeserializeFromString(string data)
        {
            DeserializeFromString(serializer, data);
        }

        /// <summary>
        /// Adds a rule on top of the base checks: with NetworkType DetectFeatures2, PatchSize and
        /// NetworkDepth must both stay null, and each one that is set adds its own message.
        /// Example: DetectFeatures2 with PatchSize 64 and NetworkDepth null fails with one
        /// PatchSize message. result starts from the base check, so a base failure keeps it false
        /// even when this rule passes.
        /// </summary>
        public override bool IsValid(ref string errorMessage, BaseParameter defaultValue,
            Dictionary<string, FieldDescription> namesMap)
        {
            StringBuilder errorMessageBuilder = new StringBuilder();

            string baseErrorMessage = "";
            bool result = base.IsValid(ref baseErrorMessage, defaultValue, namesMap);
            if (!result)
            {
                errorMessageBuilder.AppendLine(baseErrorMessage);
            }

            if (NetworkType == SupervisedTrainingNetworkType.DetectFeatures2.ToString())
            {
                if (PatchSize != null)
                {
                    result = false;
                    errorMessageBuilder.AppendLine(
                        Translator.Tr("{0}: {0} is not available for {1}: '{2}'.", GetMappedName(namesMap, "PatchSize"),
                            GetMappedName(namesMap, "NetworkType"),
                            SupervisedTrainingNetworkType.DetectFeatures2.ToString()));
                }

                if (NetworkDepth != null)
                {
                    result = false;
                    errorMessageBuilder.AppendLine(
                        Translator.Tr("{0}: {0} is not available for {1}: '{2}'.", GetMappedName(namesMap, "NetworkDepth"),
                            GetMappedName(namesMap, "NetworkType"),
                            SupervisedTrainingNetworkType.DetectFeatures2.ToString()));
                }
            }

            if (!result)
                errorMessage = errorMessageBuilder.ToString();
            return result;
        }

        /// <summary>
        /// Under DetectFeatures2, NetworkDepth and PatchSize report a custom default, which matches
        /// IsValid requiring them to be null there. Other names, and other network types, defer to
        /// the base.
        /// </summary>
        public override bool HasCustomDefaultValue(string name)
        {
            if (NetworkType == SupervisedTrainingNetworkType.DetectFeatures2.ToString())
            {
                if (name == "NetworkDepth" || name == "PatchSize")
                    return true;
            }

            return base.HasCustomDefaultValue(name);
        }

        /// <summary>
        /// Returns null for every name, so this type supplies no per-field default values of its
        /// own.
        /// </summary>
        public override object GetDefaultValue(string name)
        {
            return null;
        }
    }

    /// <summary>
    /// Holds the settings for TrainingMode.Unsupervised. NetworkType, NetworkApproach and Density
    /// are enum names stored as strings, and IsValid checks which combinations of them are allowed.
    /// </summary>
    public class DA1Parameters : DLBaseParameter
    {
        [IsParameter]
        [IsGreaterOrEqual(1)]
        public int? MaximumIterationCount { get; set; }
        
        [IsParameter]
        [IsValidEnumValue(typeof(UnsupervisedNetwork))]
        public string NetworkType { get; set; }

        [IsParameter]
        [HasEmptyValue]
        [IsValidEnumValue(typeof(LocalNetworkApproach))]
        public string NetworkApproach { get; set; }

        [IsParameter] 
        [HasEmptyValue]
        [IsValidEnumValue(typeof(LocalNetworkDensity))]
        public string Density { get; set; }

        [IsParameter]
        [InRange(1, 5)]
        public int? NetworkDepth { get; set; }

        [IsParameter]
        [IsDividable(2)]
        [IsGreaterOrEqual(8)]
        public int? PatchSize { get; set; }

        [IsParameter]
        [IsGreaterOrEqual(0)]
        public int? Downsample { get; set; }

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(DA1Parameters));

        public override void CopyFrom(DLBaseParameter rhs)
        {
            base.CopyFrom(rhs);

            DA1Parameters item = rhs as DA1Parameters;

            MaximumIterationCount = item.MaximumIterationCount;
            NetworkType = item.NetworkType;
            NetworkApproach = item.NetworkApproach;
            Density = item.Density;
            NetworkDepth = item.NetworkDepth;
            PatchSize = item.PatchSize;
            Downsample = item.Downsample;
        }

        public override BaseParameter Clone()
        {
            DA1Parameters result = new DA1Parameters();
            result.CopyFrom(this);
            return result;
        }
        
        public override string SerializeToString()
        {
            return base.SerializeToString(serializer);
        }

        public override void DeserializeFromString(string data)
        {
            DeserializeFromString(serializer, data);
        }

        /// <summary>
        /// "Empty" here covers both null and the empty string.
        /// </summary>
        private bool IsNetworkTypeEmpty { get { return string.IsNullOrEmpty(NetworkType); } }
        private bool IsApproachEmpty { get { return string.IsNullOrEmpty(NetworkApproach); } }
        private bool IsSamplingDensityEmpty { get { return string.IsNullOrEmpty(Density); } }

        /// <summary>
        /// An empty NetworkType counts as Local, so the Local-only rules also apply when no network
        /// type is chosen.
        /// </summary>
        private bool IsNetworkTypeLocal { get { return IsNetworkTypeEmpty || NetworkType == "Local"; } }
        private bool IsNetworkTypeGlobal { get { return NetworkType == "Global"; } }
        

        /// <summary>
        /// Collects every broken rule instead of stopping at the first. Approach is required
        /// exactly when the network is Local, PatchSize is refused for Global, and Density is
        /// allowed and required only for Local with Featurewise or Denoising. Example: NetworkType
        /// null, NetworkApproach Featurewise and Density null give one error, saying that Sampling
        /// Density must be set.
        /// </summary>
        public override bool IsValid(ref string errorMessage, BaseParameter defaultValue,
            Dictionary<string, FieldDescription> namesMap)
        {
            StringBuilder errorMessageBuilder = new StringBuilder();
            bool result = true;

            string errorMessage_ = "";
            if (!base.IsValid(ref errorMessage_, defaultValue, namesMap))
            {
                errorMessageBuilder.Append(errorMessage_);
                result = false;
            }

            if (!IsNetworkTypeLocal && !IsApproachEmpty)
            {
                errorMessageBuilder.AppendLine(Translator.Tr("{0}: 'Approach' is valid only in 'Local' mode.", GetMappedName(namesMap, "NetworkApproach")));
                result = false;
            }

            if (IsNetworkTypeLocal && IsApproachEmpty)
            {
                errorMessageBuilder.AppendLine(Translator.Tr("{0}: Network of 'Local' type needs the value of 'Approach' to be set.", GetMappedName(namesMap, "NetworkApproach")));
                result = false;
            }

            if (IsNetworkTypeGlobal)
            {
                if (PatchSize != null)
                {
                    errorMessageBuilder.AppendLine(Translator.Tr("{0}: Network of 'Global' type has no 'Feature Size' option.", GetMappedName(namesMap, "PatchSize")));
                    result = false;
                }
            }

            if (!IsSamplingDensityEmpty)
            {
                // A set Density fails both for a non-Local network and for any Local approach
                // other than Featurewise or Denoising. The string comparison is exact, so a name
                // in different case counts as another approach.
                if (!IsNetworkTypeLocal || (NetworkApproach != "Featurewise" && NetworkApproach != "Denoising"))
                {
                    errorMessageBuilder.AppendLine(Translator.Tr("{0}: 'Sampling Density' is only valid for 'Local', 'Denoising' and 'FeatureWise' approaches.", GetMappedName(namesMap, "SamplingDensity")));
                    result = false;
                }
            }

            if (IsSamplingDensityEmpty && IsNetworkTypeLocal && NetworkApproach == "Featurewise")
            {
                errorMessageBuilder.AppendLine(Translator.Tr("{0}: 'Sampling Density' must be set for 'Local' and 'FeatureWise' approaches.", GetMappedName(namesMap, "SamplingDensity")));
                result = false;
            }

            if (IsSamplingDensityEmpty && IsNetworkTypeLocal && NetworkApproach == "Denoising")
            {
                errorMessageBuilder.AppendLine(Translator.Tr("{0}: 'Sampling Density' must be set for 'Local' and 'Denoising' approaches.", GetMappedName(namesMap, "SamplingDensity")));
                result = false;
            }


            if (!result)
                errorMessage = errorMessageBuilder.ToString();
            return result;
        }
    }

    /// <summary>
    /// Holds the settings for TrainingMode.Unsupervised2. MaxTranslation and ModelComplexity are
    /// accepted only with the GoldenTemplate network type.
    /// </summary>
    public class DA2Parameters : DLBaseParameter
    {
        [IsParameter]
        [IsValidEnumValue(typeof(Unsupervised2NetworkType))]
        public string NetworkType { get; set; }

        [IsParameter]
        [InRange(0, 1024)]
        [IsDividable(16)]
        public int? MaxTranslation { get; set; }

        [IsParameter]
        [InRange(1, 28)]
        public int? ModelComplexity { get; set; }

        [IsParameter]
        [InRange(1, 5)]
        public int? NetworkDepth { get; set; }

        [IsParameter]
        [IsValidEnumValue(typeof(LocalNetworkDensity))]
        public string Density { get; set; }

        [IsParameter]
        [IsDividable(2)]
        [InRange(32, 2048)]
        public int? PatchSize { get; set; }

        [IsParameter]
        [IsGreaterOrEqual(0)]
        public int? Downsample { get; set; }

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(DA2Parameters));

        public override void CopyFrom(DLBaseParameter rhs)
        {
            base.CopyFrom(rhs);

            DA2Parameters item = rhs as DA2Parameters;

            NetworkType = item.NetworkType;
            MaxTranslation = item.MaxTranslation;
            ModelComplexity = item.ModelComplexity;
            NetworkDepth = item.NetworkDepth;
            Density = item.Density;
            PatchSize = item.PatchSize;
            Downsample = item.Downsample;
        }
        public override BaseParameter Clone()
        {
            DA2Parameters result = new DA2Parameters();
            result.CopyFrom(this);
            return result;
        }

        public override string SerializeToString()
        {
            return base.SerializeToString(serializer);
        }

        public override void DeserializeFromString(string data)
        {
            DeserializeFromString(serializer, data);
        }


        /// <summary>
        /// Returns at once when the base checks fail, so the GoldenTemplate rules are reported only
        /// after all per-property checks pass. A null NetworkType is not GoldenTemplate, so setting
        /// MaxTranslation or ModelComplexity with no network type is rejected.
        /// </summary>
        public override bool IsValid(ref string errorMessage, BaseParameter defaultValue,
            Dictionary<string, FieldDescription> namesMap)
        {

            bool result = base.IsValid(ref errorMessage, defaultValue, namesMap);
            if (!result)
            {
                return false;
            }

            StringBuilder errorMessageBuilder = new StringBuilder();
            if (NetworkType != Unsupervised2NetworkType.GoldenTemplate.ToString())
            {
                if (MaxTranslation != null)
                {
                    errorMessageBuilder.AppendLine(Translator.Tr("{0}' is valid only in '{1}' mode.",
                        GetMappedName(namesMap, "MaxTranslation"), Unsupervised2NetworkType.GoldenTemplate.ToString()));
                    result = false;
                }
            }

            if (NetworkType != Unsupervised2NetworkType.GoldenTemplate.ToString())
            {
                if (ModelComplexity != null)
                {
                    errorMessageBuilder.AppendLine(Translator.Tr("{0}' is valid only in '{1}' mode.",
                        GetMappedName(namesMap, "ModelComplexity"), Unsupervised2NetworkType.GoldenTemplate.ToString()));
                    result = false;
                }
            }

            if (!result)
                errorMessage = errorMessageBuilder.ToString();
            return result;
        }
    }

    /// <summary>
    /// Holds the settings for TrainingMode.PointLocalization. It adds no cross-field rules, so only
    /// the base per-property checks apply.
    /// </summary>
    public class PLParameters : DLBaseParameter
    {
        [IsParameter]
        [IsGreaterOrEqual(1)]
        public int? MaximumIterationCount { get; set; }

        [IsParameter]
        [InRange(1, 5)]
        public int? NetworkDepth { get; set; }

        [IsParameter]
        [IsDividable(8)]
        [InRange(8, 2048)]
        public int? FeatureSize { get; set; }

        [IsParameter]
        [IsGreaterOrEqual(0)]
        public int? Downsample { get; set; }

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(PLParameters));

        public override void CopyFrom(DLBaseParameter rhs)
        {
            base.CopyFrom(rhs);

            PLParameters item = rhs as PLParameters;

            MaximumIterationCount = item.MaximumIterationCount;
            NetworkDepth = item.NetworkDepth;
            FeatureSize = item.FeatureSize;
            Downsample = item.Downsample;
        }

        public override BaseParameter Clone()
        {
            PLParameters result = new PLParameters();
            result.CopyFrom(this);
            return result;
        }

        public override string SerializeToString()
        {
            return base.SerializeToString(serializer);
        }

        public override void DeserializeFromString(string data)
        {
            DeserializeFromString(serializer, data);
        }
    }

    /// <summary>
    /// Holds the settings for TrainingMode.RectangleLocalization.
    /// </summary>
    public class LRParameters : DLBaseParameter
    {
        [IsParameter]
        [IsGreaterOrEqual(1)]
        public int? MaximumIterationCount { get; set; }

        /// <summary>
        /// The flip settings are overridden only to add Browsable(false), which hides them from
        /// property-grid style editors. The base CopyFrom still copies their values.
        /// </summary>
        [Browsable(false)]
        public override bool? FlipUpDown { get; set; }

        [Browsable(false)]
        public override bool? FlipLeftRight { get; set; }

        [IsParameter]
        [InRange(1, 5)]
        public int? DetailLevel { get; set; }

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(LRParameters));

        public override void CopyFrom(DLBaseParameter rhs)
        {
            base.CopyFrom(rhs);

            // This is a direct cast, so a wrong rhs type throws InvalidCastException here, where
            // the as casts in the other subclasses lead to a NullReferenceException.
            LRParameters item = (LRParameters)rhs;

            MaximumIterationCount = item.MaximumIterationCount;
            DetailLevel = item.DetailLevel;
        }

        public override BaseParameter Clone()
        {
            LRParameters result = new LRParameters();
            result.CopyFrom(this);
            return result;
        }

        public override string SerializeToString()
        {
            return base.SerializeToString(serializer);
        }

        public override void DeserializeFromString(string data)
        {
            DeserializeFromString(serializer, data);
        }
    }

    /// <summary>
    /// Holds the settings for TrainingMode.InstanceSegmentation: the iteration limit and network
    /// depth on top of the shared augmentation settings.
    /// </summary>
    public class ISParameters : DLBaseParameter
    {
        [IsParameter]
        [IsGreaterOrEqual(1)]
        public int? MaximumIterationCount { get; set; }

        [IsParameter]
        [InRange(1, 5)]
        public int? NetworkDepth { get; set; }



        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ISParameters));

        public override void CopyFrom(DLBaseParameter rhs)
        {
            base.CopyFrom(rhs);

            ISParameters item = rhs as ISParameters;

            MaximumIterationCount = item.MaximumIterationCount;
            NetworkDepth = item.NetworkDepth;
        }

        public override BaseParameter Clone()
        {
            ISParameters result = new ISParameters();
            result.CopyFrom(this);
            return result;
        }

        public override string SerializeToString()
        {
            return base.SerializeToString(serializer);
        }

        public override void DeserializeFromString(string data)
        {
            DeserializeFromString(serializer, data);
        }
    }

    /// <summary>
    /// Holds the settings for TrainingMode.Classification. Its DetailLevel is declared with
    /// InRange(1, 10), while LRParameters declares InRange(1, 5).
    /// </summary>
    public class COParameters : DLBaseParameter
    {
        [IsParameter]
        [IsGreaterOrEqual(1)]
        public int? MaximumIterationCount { get; set; }

        [IsParameter]
        [InRange(1, 5)]
        public int? NetworkDepth { get; set; }

        [IsParameter]
        [InRange(1, 10)]
        public int? DetailLevel { get; set; }

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(COParameters));

        public override void CopyFrom(DLBaseParameter rhs)
        {
            base.CopyFrom(rhs);

            COParameters item = rhs as COParameters;

            MaximumIterationCount = item.MaximumIterationCount;
            NetworkDepth = item.NetworkDepth;
            DetailLevel = item.DetailLevel;
        }

        public override BaseParameter Clone()
        {
            COParameters result = new COParameters();
            result.CopyFrom(this);
            return result;
        }

        public override string SerializeToString()
        {
            return base.SerializeToString(serializer);
        }

        public override void DeserializeFromString(string data)
        {
            DeserializeFromString(serializer, data);
        }
    }


    /// <summary>
    /// This is the single mapping from TrainingMode to parameter type; the helpers below go through
    /// it, so a new mode needs a case here before they can serve it.
    /// </summary>
    public static class ParametersTypeFactory
    {
        public static Type GetTypeFromMode(TrainingMode mode)
        {
            switch (mode)
            {
                case TrainingMode.Supervised:
                    return typeof(DFParameters);
                case TrainingMode.Classification:
                    return typeof(COParameters);
                case TrainingMode.Unsupervised:
                    return typeof(DA1Parameters);
                case TrainingMode.Unsupervised2:
                    return typeof(DA2Parameters);
                case TrainingMode.InstanceSegmentation:
                    return typeof(ISParameters);
                case TrainingMode.PointLocalization:
                    return typeof(PLParameters);
                case TrainingMode.RectangleLocalization:
                    return typeof(LRParameters);
                // Any mode without a case, including an out-of-range value cast to TrainingMode,
                // throws InvalidDataException.
                default:
                    throw new InvalidDataException();
            }
        }

        /// <summary>
        /// Creates a throwaway instance of the mode's type and reads its Message property by
        /// reflection. It returns null when the value is not a string, and it throws if the type
        /// has no Message property.
        /// </summary>
        internal static string GetMessage(TrainingMode editorMode)
        {
            var gObject = Activator.CreateInstance(GetTypeFromMode(editorMode));
            return GetTypeFromMode(editorMode).GetProperty("Message")
                .GetValue(gObject, null) as string;
        }

        /// <summary>
        /// Builds an empty BindingList&lt;T&gt;, where T is the mode's parameter type, and returns
        /// it as IBindingList so callers can bind to it without knowing T.
        /// </summary>
        internal static IBindingList ProduceList(TrainingMode mode)
        {
            Type dataToGo = typeof(BindingList<>);

            var ctor = new Type[] { GetTypeFromMode(mode) };
            return (IBindingList)Activator.CreateInstance(dataToGo.MakeGenericType(ctor));
        }
    }
}
