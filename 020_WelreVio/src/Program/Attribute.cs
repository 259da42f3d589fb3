using System;
using System.Diagnostics;
using System.Linq;

using Garmetra;

using Array = System.Array;

namespace WelreVio.Program
{
	/// <summary>
	/// Represents an attribute that can be attached to an script element.
	/// </summary>
	[DebuggerDisplay("{Type.Name}[{Parameter}] = {Value}")]
	public class Attribute : IEquatable<Attribute>
	{
		/// <summary>
		/// Gets the type of the attribute.
		/// </summary>
		public AttributeType Type { get; private set; }

		/// <summary>
		/// Gets the parameter of the attribute.
		/// </summary>
		public string Parameter { get; set; }

		/// <summary>
		/// Gets the value of the attribute.
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// Optional binary payload; null means none, and Equals treats null differently from a
		/// zero-length array.
		/// </summary>
		public byte[] AdditionalData { get; set; }

		/// <summary>
		/// Creates a new attribute.
		/// </summary>
		/// <param name="type">The type of the attribute.</param>
		/// <param name="parameter">The parameter of the attribute.</param>
		/// <param name="value">The value of the attribute.</param>
		/// <param name="additionalData">Additional data of the attribute.</param>
		public Attribute(AttributeType type, string parameter, string value, byte[] additionalData)
		{
			this.Type = type;
			this.Parameter = parameter;
			this.Value = value;

			this.AdditionalData = additionalData;
		}

		/// <summary>
		/// Creates a new attribute.
		/// </summary>
		/// <param name="type">The type of the attribute.</param>
		/// <param name="parameter">The parameter of the attribute.</param>
		/// <param name="value">The value of the attribute.</param>
		public Attribute(AttributeType type, string parameter, string value)
			: this(type, parameter, value, null)
		{
		}

		/// <summary>
		/// Creates new instance of <see cref="Attribute"/> suitable for script containers copy operation.
		/// </summary>
		/// <param name="stencil">Stencil attribute for data source.</param>
		public Attribute(Attribute stencil)
			: this(stencil.Type, stencil.Parameter, stencil.Value, null)
		{
			// Copies the array so the copy and the stencil never share a mutable buffer.
			if (stencil.AdditionalData != null)
				AdditionalData = (byte[])stencil.AdditionalData.Clone();
		}

		/// <summary>
		/// Takes type and value from the prototype but uses a new parameter; AdditionalData is not
		/// carried over and stays null.
		/// </summary>
		public Attribute(Attribute prototype, string parameter)
			: this(prototype.Type, parameter, prototype.Value)
		{
		}

		/// <summary>
		/// Converts the attribute into an GARMETRA struct.
		/// </summary>
		/// <returns>Resulting struct.</returns>
		public Struct ToStruct()
		{
			// Field order 0 type, 1 parameter, 2 value, 3 data must match FromStruct and
			// MakeStruct.
			var st = Garmetra.Type.Env.NewData("Attribute").asStruct();

			st.SetField(0, new Garmetra.String(Type.Name));
			st.SetField(1, new Garmetra.String(Parameter));
			st.SetField(2, new Garmetra.String(Value));

			// Field 3 is left unset when there is no data, so readers must expect it to be absent.
			if (AdditionalData != null)
			{
				// The blob gets its own copy, so later edits to AdditionalData do not change the
				// stored struct.
				var data = new byte[AdditionalData.Length];
				Array.Copy(AdditionalData, data, AdditionalData.Length);
				st.SetField(3, new Blob(data));
			}

			return st;
		}

		/// <summary>
		/// Restores an attribute from given struct.
		/// </summary>
		/// <param name="attributeStruct">Struct to unpack.</param>
		/// <returns>Resulting attribute.</returns>
		public static Attribute FromStruct(Struct attributeStruct)
		{
			// Reads field 3 unconditionally as a blob, in the same field order that ToStruct
			// writes.
			return new Attribute(new AttributeType(attributeStruct[0].asString().Value),
				attributeStruct[1].asString().Value, attributeStruct[2].asString().Value, attributeStruct[3].asBlob().Data);
		}

		/// <summary>
		/// Converts an attribute into an GARMETRA struct.
		/// </summary>
		/// <param name="type">The type of the attribute.</param>
		/// <param name="parameter">The parameter of the attribute.</param>
		/// <param name="value">The value of the attribute.</param>
		/// <param name="additionalData">Additional data of the attribute.</param>
		/// <returns>Resulting struct.</returns>
		public static Struct MakeStruct(AttributeType type, string parameter, string value, byte[] additionalData = null)
		{
			// Same layout as ToStruct; the two must be kept in step.
			var st = Garmetra.Type.Env.NewData("Attribute").asStruct();

			st.SetField(0, new Garmetra.String(type.Name));
			st.SetField(1, new Garmetra.String(parameter));
			st.SetField(2, new Garmetra.String(value));

			if (additionalData != null)
			{
				var data = new byte[additionalData.Length];
				Array.Copy(additionalData, data, additionalData.Length);
				st.SetField(3, new Blob(data));
			}

			return st;
		}

		/// <summary>
		/// Returns a clone of the attribute.
		/// </summary>
		/// <returns></returns>
		public Attribute CloneDeep()
		{
			return new Attribute(this);
		}

		/// <summary>
		/// Clears the attribute to the state specific to new objects.
		/// </summary>
		public void Clear()
		{
			// Clear is the only member that can change Type once the attribute is constructed.
			Type = AttributeType.Empty;
			Parameter = string.Empty;
			Value = string.Empty;
			AdditionalData = null;
		}

		public bool Equals(Attribute other)
		{
			if (other == null) return false;
			// Two attributes are equal only when type, parameter, value and data bytes all match,
			// compared element by element.
			return (
				Type.Equals(other.Type) &&
				string.Equals(Parameter, other.Parameter) &&
				string.Equals(Value, other.Value) &&
				(AdditionalData == null && other.AdditionalData == null ||
				AdditionalData != null && other.AdditionalData != null && AdditionalData.SequenceEqual(other.AdditionalData))
			);
		}

		public override bool Equals(object obj)
		{
			var attr = obj as Attribute;
			if (attr != null) return Equals(attr);
			return false;
		}

		public override int GetHashCode()
		{
			// Hashes by type only, which is consistent with Equals because equal attributes always
			// have the same type.
			return -1684321 ^ (Type.GetHashCode());
		}

	}
}
