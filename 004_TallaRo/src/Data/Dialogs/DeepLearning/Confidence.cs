using TallaRo.Data.Dialogs.DeepLearning.Config;
using System.Xml;

namespace TallaRo.Data.Dialogs.DeepLearning {
  /// <summary>
  /// Confidence definition.
  /// </summary>
  public class Confidence {
    /// <summary>
    /// Class name.
    /// </summary>
    public string ClassName { get; set; }

    /// <summary>
    /// Confidence value.
    /// </summary>
    public float Value { get; set; }

    /// <summary>
    /// Class reference.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public TrainingClass Class { get; set; }

    /// <summary>
    /// <see cref="Confidence"/> constructor.
    /// </summary>
    public Confidence() {
      // The parameterless constructor leaves ClassName and Class null.
      Value = 0f;
    }

    /// <summary>
    /// <see cref="Confidence"/> constructor.
    /// </summary>
    /// <param name="_class">Class.</param>
    /// <param name="value">Confidence value.</param>
    public Confidence(TrainingClass _class, float value) {
      // ClassName is not filled from the class here, and Class is excluded from XML, so
      // serialising this instance writes no class name.
      Class = _class;
      Value = value;
    }
  }
}
