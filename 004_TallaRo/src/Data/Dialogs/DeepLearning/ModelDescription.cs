/*
 * Describes one stored model and round-trips it through XML. Only GUID, Name, Version, SaveDate
 * and Results are written. The XmlIgnore properties carry runtime details, such as whether model,
 * config and answer files exist, the model path and the size, and they come back from a file with
 * default values until other code fills them.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    [DebuggerDisplay("Model {Name}: {IsCurrent}")]
    public class ModelDescription
    {
        /// <summary>
        /// Built once for the type and shared by all instances, since creating an XmlSerializer is
        /// expensive.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ModelDescription));

        public Guid GUID { get; set; }

        public string Name { get; set; }

        public int Version { get; set; }

        public DateTime SaveDate { get; set; }

        [XmlIgnore()]
        public bool IsCurrent { get; set; }

        [Browsable(false)]
        public TrainingResultsBase Results { get; set; }

        [XmlIgnore()]
        public string TrainingParameters { get; set; }

        [XmlIgnore()]
        public string PluginConfig { get; set; }

        [XmlIgnore()]
        public bool ModelExists { get; set; }

        [XmlIgnore()]
        public bool ConfigExists { get; set; }

        [XmlIgnore()]
        public bool AnswerExists { get; set; }

        [XmlIgnore()]
        public string ModelPath { get; set; }

        [XmlIgnore()]
        public long Size { get; set; }


        public static ModelDescription DeserializeFromFile(string path)
        {
            // Reads the whole file into a string first, so the file is closed before parsing
            // starts.
            using (StringReader reader = new StringReader(File.ReadAllText(path)))
            {
                return (ModelDescription)serializer.Deserialize(reader);
            }
        }

        public void SerializeToFile(string path)
        {
            // FileMode.Create overwrites an existing file, truncating it first.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                serializer.Serialize(fs, this);
            }
        }
    }
}
