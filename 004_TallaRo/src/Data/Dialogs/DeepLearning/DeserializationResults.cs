/*
 * Deserialization results: notes to show after an upgrade (left out of XML), the source version,
 * and a first-model-version flag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class DeserializationResults
    {
        [XmlIgnore]
        public List<String> PostUpgradeNotifications { get; set; } = new List<string>();

        public Int32 OriginalVersion { get; set; }

        public Boolean CreateFirstModelVersion { get; set; }
    }
}
