/*
 * Turns progress reports from XML into a stage name, a current/total phase, an optional step, and
 * free-form extras and statistics. It also offers a direct constructor, numeric lookup into the
 * extras, and translated labels for the stage.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TallaRo.Data.Dialogs.DeepLearning.Communication
{
    /// <summary>
    /// A current/total pair. It is a mutable struct used as a field, so members such as
    /// Phase.Current can be assigned in place.
    /// </summary>
    public struct Advancement
    {
        public int Current;
        public int Total;

        internal Advancement(int current, int total)
        {
            Current = current;
            Total = total;
        }
    }

    public class ProgressInfo
    {
        public string Stage;
        /// <summary>
        /// Phase is progress of the current stage.
        /// </summary>
        public Advancement Phase;
        /// <summary>
        /// Null unless the Phase element contains a Step child.
        /// </summary>
        public Advancement? Step;
        public readonly Dictionary<string, string> Other = new Dictionary<string, string>();
        public readonly Dictionary<string, string> Statistics = new Dictionary<string, string>();

        /// <summary>
        /// Convert.ToInt32 throws on non-numeric text, so a malformed Current or Total aborts the
        /// whole construction.
        /// </summary>
        internal ProgressInfo(XmlElement root)
        {
            Stage = root.GetFirstChild("Stage").InnerText;

            foreach (XmlNode phase_item in root.GetFirstChild("Phase").ChildNodes)
            {
                var node_name = phase_item.LocalName;
                if (node_name == "Current")
                {
                    Phase.Current = Convert.ToInt32(phase_item.InnerText);
                }
                else if (node_name == "Total")
                {
                    Phase.Total = Convert.ToInt32(phase_item.InnerText);
                }
                else if (node_name == "Step")
                {
                    var current = Convert.ToInt32(phase_item.GetFirstChild("Current").InnerText);
                    var total = Convert.ToInt32(phase_item.GetFirstChild("Total").InnerText);
                    Step = new Advancement(current, total);
                }
                else
                {
                    // Any other Phase child is kept by its local name, and a repeated name keeps
                    // the last value.
                    Other[node_name] = phase_item.InnerText;
                }
            }

            foreach (XmlNode item in root.GetFirstChild("Statistics").ChildNodes)
            {
                // Statistics are keyed by the qualified name and trimmed, unlike Other, which
                // keeps untrimmed text.
                Statistics[item.Name] = item.InnerText.Trim();
            }
        }

        internal ProgressInfo(string stage, int currentPhase, int totalPhases)
        {
            Stage = stage;
            Phase.Current = currentPhase;
            Phase.Total = totalPhases;
        }

        internal bool ReadOtherParameterDouble(string key, out double value)
        {
            // NaN is reported only when the key is missing. If the text is present but fails to
            // parse, TryParse leaves the value at 0 and the method returns false.
            value = Double.NaN;
            if (!Other.TryGetValue(key, out string valueAsText) || !double.TryParse(
                valueAsText, System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat,
                out value))
            {
                return false;
            }
            return true;
        }

        internal bool IsInValidationPhase()
        {
            // Only the presence of a Validation element under Phase matters; its content is
            // ignored.
            return Other.ContainsKey("Validation");
        }

        internal string GetStageName()
        {
            switch (Stage)
            {
                case "training_classify":
                    return Translator.Tr("Computing scores");
                case "preparing":
                    return Translator.Tr("Preparing");
                case "initializing":
                    return Translator.Tr("Initializing training");
                case "training":
                    return IsInValidationPhase() ?
                        Translator.Tr("Training (validation)") :
                        Translator.Tr("Training");
                case "saving_model":
                    return Translator.Tr("Saving model");
                case "classify":
                    return Translator.Tr("Classifying");
                case "saving_reports":
                    return Translator.Tr("Saving reports");
                // Any unlisted stage, including an empty one, is shown as "Other".
                default:
                    return Translator.Tr("Other");
            }
        }
    }
}
