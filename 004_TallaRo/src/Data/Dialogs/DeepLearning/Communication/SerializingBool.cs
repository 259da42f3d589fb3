/*
 * Defines the result payload that comes back for an image, and a bool wrapper with custom XML
 * text. SolutionResult.Deserialize reads the XML into confidences, instances, points and
 * rectangles. It then parses each compact "x;y;class;score" string from Points2 into a ResultPoint
 * added to Points. The other classes are plain shapes whose XML element names come from their
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.DeepLearning.Communication
{
    [DebuggerDisplay("{" + nameof(Value) + "}")]
    public class SerializingBool : IXmlSerializable
    {
        bool Value { get; set; }
        public SerializingBool()
        {
        }
        SerializingBool(bool value)
        {
            Value = value;
        }

        /// <summary>
        /// Converting a null reference throws, because Value is read with no null check.
        /// </summary>
        public static implicit operator bool(SerializingBool v)
        {
            return v.Value;
        }

        public static implicit operator SerializingBool(bool value)
        {
            return new SerializingBool(value);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Only the text "true" in any letter case gives true; "1", an empty element or any other
        /// text gives false. The final Read moves past the element so the serializer carries on
        /// with the next sibling.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var value = reader.ReadString();
            Value = String.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
            reader.Read();
        }

        /// <summary>
        /// Writes "True" or "False", which ReadXml reads back correctly because its comparison
        /// ignores case.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (Value)
            {
                writer.WriteString("True");
            }
            else
            {
                writer.WriteString("False");
            }
        }
    }

   

    [DebuggerDisplay("ClassId = {ClassId}, ClassName = {ClassName}, Score = {Score} {BoundingBox}")]
    public class Instance
    {
        public BravaRex.Box BoundingBox { get; set; }
        public int ClassId { get; set; }
        public string ClassName { get; set; }
        public float Score { get; set; }
    }

    /// <summary>
    /// Serialized under the element name Confidence.
    /// </summary>
    [XmlRoot(ElementName = "Confidence")]
    [XmlType(TypeName = "Confidence")]
    [DebuggerDisplay("{Class}={Value}")]
    public class Confidence2
    {
        public string Class { get; set; }
        public float Value { get; set; }

        public Confidence2()
        {
            Value = 0;
        }
    }


    [XmlRoot(ElementName = "Point")]
    [XmlType(TypeName = "Point")]
    [DebuggerDisplay("({X},{Y}) Score: {Score}")]
    public class ResultPoint
    {
        /// <summary>
        /// Position, X coordinate of image where object was detected
        /// </summary>
        public int X { get; set; }
        /// <summary>
        /// Position, Y coordinate of image where object was detected.
        /// </summary>
        public int Y { get; set; }
        public int ClassId { get; set; }
        public string ClassName { get; set; }

        public float Score { get; set; }
    }

    [XmlRoot("Result")]
    public class SolutionResult
    {
        /// <summary>
        /// Number of solution instances which were attached to an images
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// Confidences per class used for classification 
        /// </summary>
        public List<Confidence2> Confidences { get; set; }
        public List<Instance> Instances { get; set; }
        /// <summary>
        /// Entropy computed over whole image
        /// </summary>
        public float Entropy { get; set; }
        public List<ResultPoint> Points { get; set; } = new List<ResultPoint>();

        /// <summary>
        /// Positions of detected objects
        /// </summary>
        [XmlArrayItem("P")]
        public List<string> Points2 { get; set; } = new List<string>();
        [XmlArrayItem("R")]
        public List<string> Rectangles { get; set; } = new List<string>();


        static readonly XmlSerializer serializer
            = new XmlSerializer(typeof(SolutionResult));

        /// <summary>
        /// On any failure it returns a new SolutionResult with empty point and rectangle lists, but
        /// Confidences and Instances are null.
        /// </summary>
        public static SolutionResult Deserialize(XmlDocument document)
        {
            using (var stringReader = new System.IO.StringReader(document.OuterXml))
            {
                try
                {
                    var result = (SolutionResult)serializer.Deserialize(stringReader);
                    // Example: "12;40;A;0.87" gives X 12, Y 40, ClassName A and Score 0.87, while
                    // ClassId stays 0. The new points are appended after any read from Points
                    // elements.
                    foreach (var point in result.Points2)
                    {
                        try
                        {
                            var parts = point.Split(';');
                            var x = int.Parse(parts[0]);
                            var y = int.Parse(parts[1]);
                            var cls = parts[2];
                            // The score is parsed with the invariant culture, so a period is
                            // always the decimal mark.
                            var score = float.Parse(parts[3], System.Globalization.CultureInfo.InvariantCulture);
                            var newPoint = new ResultPoint()
                            {
                                ClassName = cls,
                                Score = score,
                                X = x,
                                Y = y
                            };
                            result.Points.Add(newPoint);
                        }
                        catch
                        {
                            continue;
                        }
                    }
                    return result;
                }
                catch
                {
                    return new SolutionResult();
                }
            }
        }
    }
}
