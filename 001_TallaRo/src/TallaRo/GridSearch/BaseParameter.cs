/*
 * Base class for one parameter set in a grid search. It combines attribute-driven validation, XML
 * string serialization and per-run result statistics. IsPropertyValid runs every IValueConstraint
 * attribute on a property and collects its messages. The protected Assert helpers give derived
 * IsValid overrides direct checks with untranslated messages. The result properties are marked
 * IgnoreExporting and, where present, Browsable(false). The display properties turn missing values
 * into "-", and ResetStatistics clears all results while keeping the parameter values.
 */
using TallaRo.Data.Dialogs;
using TallaRo.GridSearch;
using WelreVio.GridSearch;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace TallaRo.GridSearch
{
    public class IgnoreExporting : Attribute
    { }

    public abstract class BaseParameter
    {
        #region template patternization
        public abstract void Assign(object dataToSet,
            object defaultValues,
            int? maxIterations,
            int? maxTime,
            int? noImprove,
            float? validationScore);

        /// <summary>
        /// Returns the map entry's Name when the key exists and the original name otherwise,
        /// including when the map is null.
        /// </summary>
        protected static string GetMappedName(Dictionary<string, FieldDescription> namesMap, string name)
        {
            if (namesMap != null)
                if (namesMap.TryGetValue(name, out FieldDescription fd))
                    name = fd.Name;
            return name;
        }

        /// <summary>
        /// Returns false with an empty error list when the property does not exist. Otherwise it
        /// runs every constraint instead of stopping at the first failure. For example, value 7 on
        /// a property with InRange(10,20) and IsDividable(2) produces two errors.
        /// </summary>
        public static bool IsPropertyValid(Type type, string propertyName, Dictionary<string, FieldDescription> namesMap, object value, out List<string> errors)
        {
            errors = new List<string>();
            var prop = type.GetProperty(propertyName);
            if (prop == null)
                return false;

            var propName = prop.Name;

            if (namesMap != null)
                propName = GetMappedName(namesMap, propName);

            bool ret = true;
            foreach (var constrain in prop.GetCustomAttributes(true).OfType<IValueConstraint>())
            {
                var error = "";
                if (!constrain.IsValid(value, propName, ref error))
                {
                    // Each message uses the mapped name, so errors show the name from namesMap
                    // rather than the property name when a mapping exists.
                    errors.Add(propName + ": " + error + " " + Translator.Tr("(Current: {0})", value.ToString()));
                    ret = false;
                }
            }
            return ret;
        }
        
        public abstract bool IsValid(ref string errorMessage, BaseParameter defaultValue, Dictionary<string, FieldDescription> namesMap = null);

        /// <summary>
        /// Despite the name, a value equal to min passes: value 5 with min 5 returns true. A null
        /// value always passes.
        /// </summary>
        protected static bool AssertValueGreaterThan(int? value, int min, string name, ref string errorMessage)
        {
            if ((value != null) && (value < min))
            {
                errorMessage = $"{name} < {min}";
                return false;
            }
            return true;
        }
        /// <summary>
        /// factor must be nonzero, or the modulo throws. Negative values follow C# remainder rules:
        /// -6 with factor 3 passes, and -4 gives -1 and fails.
        /// </summary>
        protected bool AssertValueIsDividable(int? value, int factor, string name, ref string errorMessage)
        {
            if (value != null)
            {
                if (value.Value % factor != 0)
                {
                    errorMessage = $"{name} % {factor} != 0";
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Both bounds are inclusive. The maximum is checked first, so only one message is
        /// produced. A null value passes.
        /// </summary>
        protected bool AssertValueInRange(int? value, int min, int max, string name, ref string errorMessage)
        {
            if (value != null)
            {
                if (value > max)
                {
                    errorMessage = $"{name} > {max}";
                    return false;
                }
                if (value < min)
                {
                    errorMessage = $"{name} < {min}";
                    return false;
                }
            }
            return true;
        }

        public abstract BaseParameter Clone();

        public abstract string SerializeToString();
        /// <summary>
        /// Any serialization exception turns into a null return, so callers must handle null rather
        /// than catch.
        /// </summary>
        protected string SerializeToString(XmlSerializer serializer)
        {
            try
            {
                using (StringWriter value = new StringWriter())
                {
                    serializer.Serialize(value, this);
                    return value.ToString();
                }
            }
            catch
            {
                return null;
            }
        }

        public abstract void DeserializeFromString(string data);

        /// <summary>
        /// Clears only the run results and the status. The parameter values and CustomParameters
        /// are kept, so the same set can be run again.
        /// </summary>
        internal void ResetStatistics()
        {
            StartTime = null;
            EndTime = null;
            ReportFile = null;
            ModelPath = null;
            Score = null;
            RawTestSetScore = null;
            Status = Status.None;
            Message = null;
        }

        [IgnoreExporting]
        [Browsable(false)]
        public virtual Status Status { get; set; }

        [IgnoreExporting]
        [Browsable(false)]
        public virtual string Message { get; set; }

        [IgnoreExporting]
        [Browsable(false)]
        public float? Score { get; set; }
        [IgnoreExporting]
        [Browsable(false)]
        public float? RawTestSetScore { get; set; }
        public string CustomParameters { get; set; }

        /// <summary>
        /// Formats with two decimals in the current culture, so 0.756 is shown as "0.76". A missing
        /// score is shown as "-".
        /// </summary>
        [IgnoreExporting]
        public string OverallScore => Score.HasValue ? Score.Value.ToString("F2") : "-";
        [IgnoreExporting]
        public string TestSetScore => RawTestSetScore.HasValue ? RawTestSetScore.Value.ToString("F2") : "-";

        [IgnoreExporting]
        [Browsable(false)]
        public DateTime? StartTime { get; set; }
        [IgnoreExporting]
        [Browsable(false)]
        public DateTime? EndTime { get; set; }

        [IgnoreExporting]
        [Browsable(false)]
        public string ModelPath { get; set; }
        [IgnoreExporting]
        [Browsable(false)]
        public string ReportFile { get; set; }

        /// <summary>
        /// Returns null unless both timestamps are set. The int cast truncates toward zero, so 90.9
        /// seconds becomes 90, and an EndTime earlier than StartTime gives a negative value.
        /// </summary>
        internal int? GetTimeInSeconds()
        {
            if (!this.StartTime.HasValue || !this.EndTime.HasValue)
                return null;
            else
            {
                int time = (int)(this.EndTime.Value - this.StartTime.Value).TotalSeconds;
                return time;
            }
        }

        [IgnoreExporting]
        public string Time => (GetTimeInSeconds()?.ToString()) ?? "-";

        [IgnoreExporting]
        public string ModelName => string.IsNullOrEmpty(ModelPath) ? "-" : Path.GetFileName(ModelPath);

        #endregion

        /// <summary>
        /// The base implementation reports no custom defaults. Derived sets override this together
        /// with GetDefaultValue.
        /// </summary>
        public virtual bool HasCustomDefaultValue(string name) => false;
        
        public virtual object GetDefaultValue(string columnName) => null;
    }
}
