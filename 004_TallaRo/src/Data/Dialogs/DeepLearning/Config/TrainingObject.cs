using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using BravaRex;
using System.Xml;
using System.Xml.Serialization;


namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
	/// <summary>
	/// Describes objects which are subject of training (can be assigned to element)
	/// </summary>
	[XmlInclude(typeof(ObjectMask))]
	[XmlInclude(typeof(RectangleObject))]
	[XmlInclude(typeof(LocationObject))]
	public abstract class TrainingObject : IDisposable
	{
		/// <summary>
		/// Class of shape
		/// </summary>
		[XmlIgnore]
		public TrainingClass Class { get; set; }

		[XmlIgnore]
		public TrainingElementObjects Parent { get; set; }

		/// <summary>
		/// The class is stored by its key; Class itself is not serialized and must be resolved from
		/// this name after loading.
		/// </summary>
		[XmlElement("ClassName")]
		public string ClassNameKey { get; set; }

		public float Score { get; set; }

		public abstract TrainingObject Clone();

		public abstract void InitFromTrainingObjectData(TrainingObjectData data);

		public virtual void Dispose()
		{
		}

		internal abstract bool ContainsPoint(float x, float y);
	}

	/// <summary>
	/// Base to define any additional data TrainingObject can have unused by DL Editor
	/// </summary>
	public abstract class TrainingObjectData : IDisposable
	{
		public virtual void Dispose()
		{

		}
	}

	/// <summary>
	/// Stores objects which has been assigned to a element image.
	/// </summary>
	[DebuggerDisplay("Element: {Element} Objects: {Objects.Count}")]
	public class TrainingElementObjects
	{
		[XmlIgnore]
		public TrainingElement Element { get; set; }

		public string ElementKey { get; set; }
		
		public List<TrainingObject> Objects { get; set; } = new List<TrainingObject>();

		public AveragePrecisionResults MeanAveragePrecision { get; set; }
	}
}
