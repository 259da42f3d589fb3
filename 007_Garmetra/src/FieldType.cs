using System;
using System.Diagnostics;

namespace Garmetra
{
    /// <summary>
    /// Represents a field type within a data structure, encapsulating its name, data type,
    /// optional tip for UI display or documentation, and a default value.
    /// </summary>
    [DebuggerDisplay("{Name}: {Type}")]
    public class FieldType
    {
        /// <summary>
        /// Gets the name of the field.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the type of the field.
        /// </summary>
        public Type Type { get; internal set; }
        /// <summary>
        /// Gets the description of the field.
        /// </summary>
        public string Tip { get; private set; }
        /// <summary>
        /// Gets the default value assigned to this field.
        /// May be nil for some types.
        /// </summary>
        public Struct Default { get; internal set; }
        /// <summary>
        /// Initializes a new instance of the FieldType class with specified name, type, tip, and default value.
        /// </summary>
        /// <param name="name">Name of the field.</param>
        /// <param name="type">Type of the field.</param>
        /// <param name="tip">Tip or description for the field.</param>
        /// <param name="defaultValue">Default value for the field.</param>
        public FieldType(string name, Type type, string tip, Struct defaultValue)
        {
            // The default is kept as an RValue struct, whose Literal union may be Null. A null
            // reference here means no default was given at all.
            Name = name;
            Type = type;
            Tip = tip;
            Default = defaultValue;
        }
        /// <summary>
        /// Initializes a new instance of the FieldType class with specified name, type, and tip, but with a null default value.
        /// </summary>
        /// <param name="name">Name of the field.</param>
        /// <param name="type">Type of the field.</param>
        /// <param name="tip">Description for the field.</param>
        public FieldType(string name, Type type, string tip)
        {
            Name = name;
            Type = type;
            Tip = tip;
            Default = null;
        }
    }
}
