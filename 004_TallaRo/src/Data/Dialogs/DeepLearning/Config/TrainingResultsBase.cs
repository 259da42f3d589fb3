/*
 * Base for saved training results and the per-element records they hold. One shared XmlSerializer,
 * built for the base type, reads and writes every kind of result; the XmlInclude lists let it
 * handle the derived result and element classes named there. Derived results can override the
 * visualizer list and the two score methods, whose base versions return null.
 */
namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    using TallaRo.Data.Dialogs.DeepLearning.Config.Classification;
    using TallaRo.Data.Dialogs.DeepLearning.Config.Supervised;
    using TallaRo.Data.Dialogs.DeepLearning.Config.Unsupervised;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ComponentModel;
    using System.Xml.Serialization;

    [XmlInclude(typeof(SupervisedResults))]
    [XmlInclude(typeof(UnsupervisedResults))]
    [XmlInclude(typeof(ClassificationResults))]
    [XmlInclude(typeof(TrainingConfigWithObjectsResults))]
    public class TrainingResultsBase
    {
        /// <summary>
        /// Static, so the serializer is built once and reused by every load and save.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(TrainingResultsBase), new XmlAttributeOverrides());

        [Browsable(false)]
        public DateTime SaveTime { get; set; }

        [Browsable(false)]
        public List<ElementResultsBase> Elements { get; set; }

        [XmlIgnore, Browsable(false)]
        public virtual List<FieldVisualizer> FieldVisualizers
        {
            get { return null; }
        }

        public TrainingResultsBase()
        {
            Elements = new List<ElementResultsBase>();
        }

        public static TrainingResultsBase DeserializeFromString(string data)
        {
            using (var stringReader = new StringReader(data))
            {
                // The cast succeeds for the base type and for each XmlInclude type, since the
                // serializer produces whichever of them the XML names.
                return (TrainingResultsBase)serializer.Deserialize(stringReader);
            }
        }

        public string SerializeToFile(string path)
        {
            // FileMode.Create makes a new file, or truncates an existing one, before writing.
            using (var stream = new FileStream(path, FileMode.Create))
            {
                serializer.Serialize(stream, this);
                return stream.ToString();
            }
        }

        public virtual double? GetAllImagesScore()
        {
            return null;
        }

        public virtual double? GetTestSetScore()
        {
            return null;
        }
    }

    public class ComparisionMethodAttribute : Attribute
    {
        public ComparisionMethod Value { get; set; }

        public ComparisionMethodAttribute(ComparisionMethod value)
        {
            Value = value;
        }
    }

    [XmlInclude(typeof(SupervisedElementResults))]
    public class ElementResultsBase
    {
        public byte[] BinaryHash { get; set; }

        public string Hash { get; set; }

        public TypeOfSet TypeOfSet { get; set; }
    }

    public class FieldVisualizer
    {
        public string Name { get; }

        public string Title { get; }

        public List<string> Parameters { get; }

        public bool IsCumulative { get; set; }

        public string Group { get; set; }

        public FieldVisualizer(string name, string title, params string[] parameters)
        {
            Name = name;
            Title = title;
            // The params array is copied into a list, so later changes to the caller's array do
            // not affect Parameters.
            Parameters = parameters.ToList();
        }
    }

    public class CumulativeROCCurve : FieldVisualizer
    {
        /// <summary>
        /// The visualizer name is fixed as "cumulative_roc" and the field name is its only
        /// parameter; the constructor also marks it cumulative and sets its group.
        /// </summary>
        public CumulativeROCCurve(string fieldName, string title, string group) : base("cumulative_roc", title, fieldName)
        {
            Group = group;
            IsCumulative = true;
        }
    }
}
