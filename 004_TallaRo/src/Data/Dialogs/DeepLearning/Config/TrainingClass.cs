/*
 * Models a training class as a name plus a Pixel color. It also provides XML output, display
 * helpers and three shared built-in instances (Good, Bad, Not set) that are read-only. The Name
 * and Color setters throw once IsReadonly is true, so the built-ins cannot change. Key, FromBool
 * and ToBoolConditional recognise those built-ins by reference, not by name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BravaRex;
using Common;


namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
	/// <summary>
	/// Represents training class.
	/// </summary>
	public class TrainingClass
	{
		/// <summary>
		/// A fixed palette of preset colors exposed to callers; nothing in this class reads it.
		/// </summary>
		public static readonly System.Drawing.Color[] SuggestedColors =
		{
			System.Drawing.Color.FromArgb(024, 168, 254),
			System.Drawing.Color.FromArgb(255, 139, 023),
			System.Drawing.Color.FromArgb(000, 187, 047),
			System.Drawing.Color.FromArgb(194, 106, 242),
			System.Drawing.Color.FromArgb(138, 255, 255),
			System.Drawing.Color.FromArgb(255, 094, 094),
			System.Drawing.Color.FromArgb(242, 214, 013),
			System.Drawing.Color.FromArgb(078, 040, 255),
			System.Drawing.Color.FromArgb(199, 131, 063),
			System.Drawing.Color.FromArgb(102, 255, 167),
			System.Drawing.Color.FromArgb(145, 015, 015),
			System.Drawing.Color.FromArgb(254, 000, 255),
			System.Drawing.Color.FromArgb(000, 191, 168),
			System.Drawing.Color.FromArgb(115, 180, 064),
			System.Drawing.Color.FromArgb(177, 062, 143),
			System.Drawing.Color.FromArgb(065, 080, 242),
			System.Drawing.Color.FromArgb(238, 111, 090),
			System.Drawing.Color.FromArgb(009, 071, 019),
			System.Drawing.Color.FromArgb(255, 242, 216),
			System.Drawing.Color.FromArgb(096, 096, 019),
			System.Drawing.Color.FromArgb(018, 096, 096),
			System.Drawing.Color.FromArgb(064, 008, 039),
			System.Drawing.Color.FromArgb(128, 129, 128),
		};

		private Pixel color;
		private string name;

		[DisplayName("Color")]
		[Description("Color used to visualize a class.")]
		[XmlElement("Pixel")]
		public Pixel Color
		{
			get { return color; }
			set
			{
				if (IsReadonly)
					throw new InvalidOperationException();

				this.color = value;
			}
		}

		/// <summary>
		/// Truncates each Pixel component to int, clamps it to 0..255 and forces full opacity, e.g.
		/// X = 300, Y = -5, Z = 12.7 gives RGB 255, 0, 12.
		/// </summary>
		public System.Drawing.Color AsColor
		{
			get
			{
				return System.Drawing.Color.FromArgb(
					255,
					Math.Max(0, Math.Min(255, (int)Color.X)),
					Math.Max(0, Math.Min(255, (int)Color.Y)),
					Math.Max(0, Math.Min(255, (int)Color.Z)));
			}
		}

		[Description("Name used to identify classes.")]
		public string Name
		{
			get { return name; }
			set
			{
				if (IsReadonly)
					throw new InvalidOperationException();

				this.name = value;
			}
		}

		public string Key
		{
			get
			{
				// This is a reference comparison, since no == operator is defined here. Only the
				// shared None instance maps to the empty key, which the matching code compares via
				// Class.Key; another class named Not set keeps its name as its key.
				if (this == None)
					return "";
				return Name;
			}
		}

		#region Serialization

		/// <summary>
		/// Starts with an empty name so that ShortClassName and Serialize never meet a null name;
		/// IsReadonly stays false.
		/// </summary>
		public TrainingClass()
		{
			this.Name = "";
			this.Color = Pixel.Black;
		}

		public TrainingClass(string name, System.Drawing.Color c, bool isReadonly = false)
		{
			this.Name = name;
			this.Color = new Pixel(c.R, c.G, c.B, 0);
			// IsReadonly is set last, so the Name and Color setters above run while it is still
			// false; swapping the order would make them throw.
			this.IsReadonly = isReadonly;
		}

		public override string ToString()
		{
			return this.Name;
		}
		[XmlIgnore]
		public string ShortClassName
		{
			get
			{
				// Names over 15 characters keep their first 15 plus two dots, e.g. a 20-character
				// name becomes 17 characters.
				if (Name.Length <= 15)
					return this.Name;
				else
					return Name.Substring(0, 15) + "..";
			}
		}

		public void Serialize(XmlElement node)
		{
			var element = node.OwnerDocument.CreateElement("Class");
			element.AddNode("Name", this.Name);
			// Writes only the three components as truncated integers joined by semicolons, e.g.
			// 10.9, 20, 30 gives 10;20;30.
			element.AddNode("Color", string.Format("{0}{1}{2}{3}{4}", (int)Color.X, ';', (int)Color.Y, ';', (int)Color.Z));
			node.AppendChild(element);
		}

		/// <summary>
		/// Conversiion from bool value to TrainingClass.
		/// </summary>
		/// <param name="b">bool value</param>
		/// <returns>TrainingClass.False for false or TrainingClass.True for true</returns>
		public static TrainingClass FromBool(bool b)
		{
			return b ? TrueClass : FalseClass;
		}

		/// <summary>
		/// Conversion from TrainingClass to bool value
		/// </summary>
		/// <param name="result">TrainingClass</param>
		/// <returns>If result == TrainingClass.True - returns true. If result == TrainingClass.False - returns false. Returns null otherwise.</returns>
		public static bool? ToBoolConditional(TrainingClass result)
		{
			// Matches the shared instances by reference, so a separately built class named Good
			// yields null.
			if (result == TrainingClass.TrueClass)
				return true;
			else if (result == TrainingClass.FalseClass)
				return false;
			else
				return null;
		}

		public static readonly TrainingClass TrueClass = new TrainingClass("Good", System.Drawing.Color.Green, true);
		public static readonly TrainingClass FalseClass = new TrainingClass("Bad", System.Drawing.Color.Red, true);
		public static readonly TrainingClass None = new TrainingClass("Not set", System.Drawing.Color.Gray, true);
		
		#endregion

		public static bool IsClassNameValid(string text)
		{
			// && binds tighter than ||, so a character fails when it is not a letter, digit,
			// underscore or hyphen, or when its code exceeds 128. An empty string passes and null
			// throws.
			return !text.Any(c => !Char.IsLetterOrDigit(c) && c != '_' && c != '-' || c > 128);
		}

		[XmlIgnore]
		public bool IsReadonly { get; }
	}
}
