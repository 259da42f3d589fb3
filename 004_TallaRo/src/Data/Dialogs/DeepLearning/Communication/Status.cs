/*
 * Models the status reply to a request and the parameter blocks it can carry.
 * RequestAnswer.Deserialize reads the whole reply and returns null on failure, unlike the other
 * readers, which return empty objects. Preprocessing parameters arrive as raw XML and can be read
 * or written with their own serializer.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using static TallaRo.Data.Dialogs.DeepLearning.Communication.RequestAnswer;

namespace TallaRo.Data.Dialogs.DeepLearning.Communication
{
    /// <summary>
    /// Has no members, so within a reply only its presence matters: an Ok element gives a non-null
    /// object.
    /// </summary>
    public class Answer
    {
    }


    [XmlRoot("Status")]
    [XmlType(TypeName = "Status")]
    public class RequestAnswer
    {
        public string Error { get; set; }
        public Answer Ok { get; set; }
        public ModelVersion ModelVersion { get; set; }
        public RequestParameters Parameters { get; set; }
        public SerializingRoi Roi { get; set; }

        static XmlSerializer serializer = new XmlSerializer(typeof(RequestAnswer));

        /// <summary>
        /// Error starts empty rather than null, so an absent Error element leaves "".
        /// </summary>
        public RequestAnswer()
        {
            Error = "";
        }

        public static RequestAnswer Deserialize(string text)
        {
            using (var stringReader = new System.IO.StringReader(text))
            {
                try
                {
                    return (RequestAnswer)serializer.Deserialize(stringReader);
                }
                catch
                {
                    return null;
                }
            }
        }
    }

    [DebuggerDisplay("version {Major}.{Minor}")]
    public class ModelVersion
    {
        public int Major { get; set; }
        public int Minor { get; set; }

        public ModelVersion() { }
        public ModelVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        /// <summary>
        /// Compares Major first, then Minor: 2.9 &lt; 3.0 and 3.0 &lt; 3.2 are both true. Equality
        /// is not overloaded, so == still compares references, and a null operand throws.
        /// </summary>
        public static bool operator <(ModelVersion lhs, ModelVersion rhs)
        {
            if (lhs.Major != rhs.Major)
            {
                return lhs.Major < rhs.Major;
            }
            else
            {
                return lhs.Minor < rhs.Minor;
            }
        }

        public static bool operator >(ModelVersion lhs, ModelVersion rhs)
        {
            if (lhs.Major != rhs.Major)
            {
                return lhs.Major > rhs.Major;
            }
            else
            {
                return lhs.Minor > rhs.Minor;
            }
        }
    }

    [XmlRoot("Postprocessing")]
    [XmlType(TypeName = "Postprocessing")]
    public class SerializationPostprocessingParameters
    {
        public SerializingBool Open { get; set; }
        public SerializingBool Blur { get; set; }
        public float? Threshold { get; set; }

        /// <summary>
        /// Both flags start as false wrappers, so a missing Open or Blur element still converts to
        /// bool without throwing.
        /// </summary>
        public SerializationPostprocessingParameters()
        {
            Open = new SerializingBool();
            Blur = new SerializingBool();
        }
    }

    [DebuggerDisplay("({Width}, {Value})")]
    public class Margin
    {
        public int Width { get; set; }
        public int Value { get; set; }
    }

    [XmlRoot("Preprocessing")]
    [XmlType(TypeName = "Preprocessing")]
    public class SerializationPreprocessingParameters
    {
        public SerializingBool ToGrayscale { get; set; }
        [XmlElement("Clear")]
        public SerializingBool ClearToRoi { get; set; }
        public Size Size { get; set; }

        /// <summary>
        /// ToGrayscale and ClearToRoi are left null here and stay null when their elements are
        /// missing, so converting them to bool would then throw.
        /// </summary>
        public SerializationPreprocessingParameters()
        {
        }

        static readonly XmlSerializer Serializer
            = new XmlSerializer(typeof(SerializationPreprocessingParameters));

        /// <summary>
        /// Returns the XML text, or null if serialization throws.
        /// </summary>
        public string Serialize()
        {
            using (var stringWriter = new StringWriter())
            {
                try
                {
                    Serializer.Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
                catch
                {
                    return null;
                }
            }
        }
    }

    [XmlRoot("Parameters")]
    [XmlType(TypeName = "Parameters")]
    public class RequestParameters
    {
        public SerializationPostprocessingParameters Postprocessing { get; set; }
        /// <summary>
        /// Catches any child element that has no other mapping, so the preprocessing block is kept
        /// as raw XML instead of being typed.
        /// </summary>
        [XmlAnyElement]
        public XmlElement Preprocessing { get; set; }
    }

    [DebuggerDisplay("({X}, {Y}, {FrameWidth}, {FrameHeight})")]
    public class SerializingRoi
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int FrameWidth { get; set; }
        public int FrameHeight { get; set; }
    }
}
