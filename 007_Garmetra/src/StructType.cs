using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Garmetra
{
    /// <summary>
    /// Represents a structure type containing multiple named fields of various types.
    /// Structures are similar to structs in C and can contain optional default values
    /// for each field. They support operations like field access, modification, and 
    /// binary serialization.
    /// </summary>
    public class StructType : Type
    {
        /// <summary>
        /// List of field definitions included in the struct type, including names, types, default values, and descriptions.
        /// </summary>
        private List<FieldType> fieldTypes = new List<FieldType>();

        /// <summary>
        /// Sets the environment context for all field types in the struct.
        /// </summary>
        /// <param name="env">The environment to be set.</param>
        public override void SetEnvironment(Environment env)
        {
            foreach (FieldType k in fieldTypes)
            {
                k.Type.SetEnvironment(env);
            }
        }
        /// <summary>
        /// Add a new field to the structure using a Struct for the default value.
        /// </summary>
        /// <param name="name">The name of the field to be added.</param>
        /// <param name="type">The type of the field to be added.</param>
        /// <param name="tip">Additional information about the field.</param>
        /// <param name="defaultValue">The default value for the field, wrapped in a Struct.</param>
        public void AddField(string name, Type type, string tip, Struct defaultValue)
        {
            // The default struct is stored by reference, not copied, so later changes to the
            // caller's struct also change this field's default.
            fieldTypes.Add(new FieldType(name, type, tip, defaultValue));
        }
        /// <summary>
        /// Add a new field to the structure with an integer default value.
        /// </summary>
        /// <param name="name">The name of the field to be added.</param>
        /// <param name="type">The type of the field to be added.</param>
        /// <param name="tip">Additional information about the field.</param>
        /// <param name="defaultValue">The default value for the field, given as an integer.</param>
        public void AddField(string name, Type type, string tip, Int defaultValue)
        {
            // The default is stored as an RValue struct rather than as raw data, so every default
            // on a field has the same shape whatever its type. GetFieldDefault and the data form
            // read it back in that shape.
            Struct s = WriteDataToRValue(defaultValue);
            fieldTypes.Add(new FieldType(name, type, tip, s));
        }
        /// <summary>
        /// Add a new field to the structure with a long default value.
        /// </summary>
        /// <param name="name">The name of the field to be added.</param>
        /// <param name="type">The type of the field to be added.</param>
        /// <param name="tip">Additional information about the field.</param>
        /// <param name="defaultValue">The default value for the field, given as a long.</param>
        public void AddField(string name, Type type, string tip, Long defaultValue)
        {
            Struct s = WriteDataToRValue(defaultValue);
            fieldTypes.Add(new FieldType(name, type, tip, s));
        }
        /// <summary>
        /// Add a new field to the structure with a float default value.
        /// </summary>
        /// <param name="name">The name of the field to be added.</param>
        /// <param name="type">The type of the field to be added.</param>
        /// <param name="tip">Additional information about the field.</param>
        /// <param name="defaultValue">The default value for the field, given as a real number.</param>
        public void AddField(string name, Type type, string tip, Float defaultValue)
        {
            Struct s = WriteDataToRValue(defaultValue);
            fieldTypes.Add(new FieldType(name, type, tip, s));
        }
        /// <summary>
        /// Add a new field to the structure with a double default value.
        /// </summary>
        /// <param name="name">The name of the field to be added.</param>
        /// <param name="type">The type of the field to be added.</param>
        /// <param name="tip">Additional information about the field.</param>
        /// <param name="defaultValue">The default value for the field, given as a double.</param>
        public void AddField(string name, Type type, string tip, Double defaultValue)
        {
            Struct s = WriteDataToRValue(defaultValue);
            fieldTypes.Add(new FieldType(name, type, tip, s));
        }
        /// <summary>
        /// Add a new field to the structure with a boolean default value.
        /// </summary>
        /// <param name="name">The name of the field to be added.</param>
        /// <param name="type">The type of the field to be added.</param>
        /// <param name="tip">Additional information about the field.</param>
        /// <param name="defaultValue">The default value for the field, given as a boolean.</param>
        public void AddField(string name, Type type, string tip, Bool defaultValue)
        {
            Struct s = WriteDataToRValue(defaultValue);
            fieldTypes.Add(new FieldType(name, type, tip, s));
        }
        /// <summary>
        /// Add a new field with a string default value that represents an option identifier.
        /// </summary>
        /// <param name="name">The name of the field to be added.</param>
        /// <param name="type">The type of the field to be added.</param>
        /// <param name="tip">Additional information about the field.</param>
        /// <param name="option">The string representing the default option.</param>
        public void AddField(string name, Type type, string tip, string option)
        {
            // An identifier default is built by hand because there is no data value to convert.
            // The first field receives the field type's name, and the literal becomes an
            // Identifier holding the option text, which CreateDataFromRValue later resolves
            // against an enum type.
            Struct s = Env.GetType("RValue").NewData().asStruct();
            s[0].asString().Value = type.Name;
            s["Literal"].asUnion().Set("Identifier", new String(option));
            fieldTypes.Add(new FieldType(name, type, tip, s));
        }
        /// <summary>
        /// Add a new field to the structure without specifying a default value.
        /// </summary>
        /// <param name="name">The name of the field to be added.</param>
        /// <param name="type">The type of the field to be added.</param>
        /// <param name="tip">Information about the field, often for UI or documentation purposes.</param>
        public void AddField(string name, Type type, string tip)
        {
            fieldTypes.Add(new FieldType(name, type, tip));
        }
        /// <summary>
        /// Add a new field to the structure without a default value and an empty tip.
        /// </summary>
        /// <param name="name">The name of the field to be added.</param>
        /// <param name="type">The type of the field to be added.</param>
        public void AddField(string name, Type type)
        {
            // The tip is an empty string, never null, so Equals and WriteTypeToData see a real
            // value for it.
            fieldTypes.Add(new FieldType(name, type, ""));
        }
        /// <summary>
        /// Remove a field from the structure by its index.
        /// </summary>
        /// <param name="k">The index of the field to be removed.</param>
        public void RemoveField(int k)
        {
            fieldTypes.RemoveAt(k);
        }
        /// <summary>
        /// Remove a field from the structure by its name. This method first finds the index of the 
        /// field by its name and then removes it.
        /// </summary>
        /// <param name="name">The name of the field to be removed.</param>
        public void RemoveField(string name)
        {
            // IndexOf returns -1 for an unknown name, and RemoveAt(-1) then throws
            // ArgumentOutOfRangeException. The name overload of SetFieldDefault throws Error in
            // that case instead.
            int i = IndexOf(name);
            RemoveField(i);
        }
        /// <summary>
        /// Gets the number of fields in the structure.
        /// </summary>
        public int FieldCount { get { return fieldTypes.Count; } }
        /// <summary>
        /// Gets an enumerable collection of fields in the struct type.
        /// </summary>
        public IEnumerable<FieldType> Fields { get { return fieldTypes; } }
        /// <summary>
        /// Gets a value indicating whether all field types have a constant binary size.
        /// </summary>
        public override bool HasConstBinarySize
        {
            // Checks if all fields have a constant binary size.
            get
            {
                // All returns true for a struct with no fields, so an empty struct counts as
                // having a constant size of zero.
                return fieldTypes.All(t => t.Type.HasConstBinarySize);
            }
        }
        /// <summary>
        /// Calculates the total data size required to store all fields in this struct type.
        /// </summary>
        /// <returns>The total size in bytes needed to store this struct's data in binary format.</returns>
        protected override int GetDataSizeInternal()
        {
            // Fields are summed in declaration order with no padding, so a struct of two 4-byte
            // fields reports 8. DefaultIfEmpty makes an empty struct report 0 rather than fail.
            // GetDataSize on any field throws unless that field has a constant size, so call this
            // only when HasConstBinarySize is true.
            return fieldTypes.Select(t => t.Type.GetDataSize()).DefaultIfEmpty().Sum();
        }
        /// <summary>
        /// Gets the name of a field at a specific index.
        /// </summary>
        /// <param name="k">The index of the field.</param>
        /// <returns>The name of the field.</returns>
        public string GetFieldName(int k)
        {
            return fieldTypes[k].Name;
        }
        /// <summary>
        /// Retrieves the type of a field at the specified index.
        /// </summary>
        /// <param name="k">The index of the field to retrieve.</param>
        /// <returns>The type of the field.</returns>
        public Type GetFieldType(int k)
        {
            return fieldTypes[k].Type;
        }
        /// <summary>
        /// Retrieves the additional information about a field at the specified index.
        /// </summary>
        /// <param name="k">The index of the field whose description is to be retrieved.</param>
        /// <returns>The description or additional information of the field.</returns>
        public string GetFieldTip(int k)
        {
            return fieldTypes[k].Tip;
        }
        /// <summary>
        /// Gets the default value for a field at the specified index.
        /// </summary>
        /// <param name="k">The index of the field.</param>
        /// <returns>The default value of the field if set, otherwise null.</returns>
        public Struct GetFieldDefault(int k)
        {
            return fieldTypes[k].Default;
        }
        /// <summary>
        /// Sets the default value for a field at the specified index.
        /// </summary>
        /// <param name="fieldIndex">The index of the field whose default value needs to be set.</param>
        /// <param name="value">The new default value to set.</param>
        public void SetFieldDefault(int fieldIndex, Struct value)
        {
            fieldTypes[fieldIndex].Default = value;
        }
        /// <summary>
        /// Sets the default value for a field identified by its name.
        /// </summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="value">The new default value for the field.</param>
        public void SetFieldDefault(string fieldName, Struct value)
        {
            // A missing name is turned into a library Error here rather than an index exception
            // from the list.
            int index = IndexOf(fieldName);
            if (index < 0) throw new Error("Field name not found");
            SetFieldDefault(index, value);
        }
        /// <summary>
        /// Changes the data type of a field at the specified index and attempts to convert the field default
        /// to the new type if one exists.
        /// </summary>
        /// <param name="fieldIndex">Index of the field whose type is to be changed.</param>
        /// <param name="type">The new type to be applied to the field.</param>
        public void SetFieldType(int fieldIndex, Type type)
        {
            // The default has to be converted before the type is replaced, because the old RValue
            // is decoded using the field's current type name.
            FieldType field = fieldTypes[fieldIndex];
            // Check if there is a default value set for the field.
            if (field.Default != null && field.Default["Literal"].asUnion().TypeName != "Null")
            {
                // Convert the RValue to a proper data type.
                Data dueDefTypeData = Type.CreateDataFromRValue(field.Type.Name, field.Default);
                // A reference to the new type's data.
                Data destDefTypeData = type.NewData();
                // Attempt to convert the old default data into the new type.
                if (destDefTypeData.TryAssignFrom(dueDefTypeData))
                {
                    // If successful, assign the converted data to the new default.
                    field.Default = Type.WriteDataToRValue(destDefTypeData);
                }
                else
                {
                    // If unsuccessfull (INCOMPATIBLE TYPES), set the default as null.
                    field.Default = Type.WriteDataToRValue(null);
                }
            }
            // Finally, set the new type for the field.
            field.Type = type;
        }
        /// <summary>
        /// Find the index of a field by its name within the struct.
        /// </summary>
        /// <param name="fieldName">The name of the field whose index is to be found.</param>
        /// <returns>The index of the field if found; otherwise, -1.</returns>
        public int IndexOf(string fieldName)
        {
            // A linear search by name, returning the first match. ReadTypeFromData rejects
            // duplicate names, but AddField does not, so a later field with a repeated name cannot
            // be reached by name.
            for (int k = 0; k < FieldCount; k++)
                if (fieldTypes[k].Name == fieldName)
                    return k;
            return -1;
        }
        /// <summary>
        /// Checks if the struct contains a field with the specified name.
        /// </summary>
        /// <param name="fieldName">The name of the field to check for existence.</param>
        /// <returns>True if the field exists, otherwise false.</returns>
        public bool HasField(string fieldName)
        {
            for (int k = 0; k < FieldCount; k++)
                if (fieldTypes[k].Name == fieldName)
                    return true;
            return false;
        }
        /// <summary>
        /// Determines whether a field with the given name exists and is of the specified root type kind.
        /// </summary>
        /// <param name="fieldName">The name of the field to check for.</param>
        /// <param name="rootKind">The root kind.</param>
        /// <returns>True if the field exists and its root type's kind is equal to the specified rootKind; otherwise, false.</returns>
        public bool HasFieldOfKind(string fieldName, TypeKind rootKind)
        {
            // The check stops at the first field with this name and looks through typedefs to the
            // root type, so a typedef of a struct counts as STRUCT.
            for (int k = 0; k < FieldCount; k++)
                if (fieldTypes[k].Name == fieldName)
                    return fieldTypes[k].Type.GetRootType().Kind == rootKind;
            return false;
        }
        /// <summary>
        /// Gets the type kind for the struct type.
        /// </summary>
        public override TypeKind Kind { get { return TypeKind.STRUCT; } }
        /// <summary>
        /// Gets the name of the structure type as "Struct".
        /// </summary>
        public override string Name
        {
            get { return "Struct"; }
        }
        /// <summary>
        /// Convert the struct and its fields to a string representation.
        /// </summary>
        /// <returns>A string representing the struct type and its fields.</returns>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder("struct {");
            for (int k = 0; k < FieldCount; k++)
            {
                s.Append(GetFieldType(k).ToString() + " " + GetFieldName(k) + ";");
                if (k != FieldCount - 1)
                    s.Append(" ");
            }
            s.Append("}");
            return s.ToString();
        }
        /// <summary>
        /// Creates a deep copy of the StructType instance.
        /// </summary>
        /// <returns>Returns a new StructType instance with cloned fields.</returns>
        public override Type Clone()
        {
            // Settings is copied as a value, and each field's type and default are cloned, so
            // changing the copy leaves this instance untouched.
            StructType type = new StructType();
            type.Settings = Settings;
            // Clone each field and append it to the newly created StructType.
            foreach (FieldType t in fieldTypes)
            {
                // A missing default stays null in the copy instead of being turned into a Null
                // RValue, which keeps Equals true between the original and its clone.
                Struct cloneDefVal = t.Default != null ?
                    Data.Clone(t.Default).asStruct() : null;
                type.AddField(t.Name, t.Type.Clone(), t.Tip, cloneDefVal);
            }
            return type;
        }
        /// <summary>
        /// Determines whether the specified type is equivalent to this struct type.
        /// </summary>
        /// <param name="other">The other type to compare with this struct type.</param>
        /// <returns>True if the types are equivalent; otherwise, false.</returns>
        public override bool Equals(Type other)
        {
            // Check if the other type is null, not equal to STRUCT type kind or settings do not match..
            if (other == null || other.Kind != TypeKind.STRUCT
                || Settings != other.Settings)
                return false;
            // Get the other type as StructType.
            StructType st = other.asStructType();
            // Check if the count of fields are equal.
            if (fieldTypes.Count != st.fieldTypes.Count)
                return false;
            // Loop through each field to check for equality.
            for (int i = 0; i < fieldTypes.Count; i++)
            {
                // Fields are compared by position, so two structs with the same fields in a
                // different order are not equal.
                FieldType field = fieldTypes[i];
                FieldType anotherField = st.fieldTypes[i];
                // Check if the field names and types are equal.
                if (field.Name != anotherField.Name
                    || !field.Type.Equals(anotherField.Type)
                    || field.Tip != anotherField.Tip)
                    return false;
                // Check if the field default values are either equal (includes null nethods).
                if (field.Default != anotherField.Default)
                {
                    // Check if one the deafult values is null while the another is not.
                    // If so, it means that one of related structs does not have a 
                    // value definition while another one has it.
                    if (field.Default == null || anotherField.Default == null)
                        return false;
                    // Check equality.
                    if (!field.Default.Equals(anotherField.Default))
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Computes the hash code for the struct type.
        /// </summary>
        /// <returns>A hash code as an integer.</returns>
        public override int GetHashCode()
        {
            // The hash covers the kind name, the field count, and each field's name and type in
            // order. Tips and defaults are left out, which is consistent with Equals because they
            // can only make unequal types out of equal-hashing ones. Multiplying by 7 makes the
            // result depend on field order.
            int hash = base.GetHashCode() ^ fieldTypes.Count * 117;
            for (int i = 0; i < fieldTypes.Count; i++)
                hash = (hash * 7) ^ fieldTypes[i].Name.GetHashCode() ^
                    fieldTypes[i].Type.GetHashCode();
            return hash;
        }
        /// <summary>
        /// Creates a new instance of a struct data with a specified proper type.
        /// </summary>
        /// <param name="properType">The proper type of the data.</param>
        /// <returns>A new instance of data with the specified proper type.</returns>
        public override Data NewData(Type properType)
        {
            return new Struct(properType);
        }
        /// <summary>
        /// Reads data from a binary reader and constructs a <see cref="Data"/> object 
        /// based on the specified proper type, which should be a structure type.
        /// </summary>
        /// <param name="reader">The binary reader used to read the data from the source.</param>
        /// <param name="properType">The proper type expected for the data, must be a structure type.</param>
        /// <returns>A <see cref="Data"/> object representing the structured data read from the binary reader.</returns>
        public override Data ReadDataFromBinary(IBinaryReader reader, Type properType)
        {
            // Fields are read in declaration order with no count prefix or names, so the writer
            // and reader must use the same field list and order.
            Struct str = new Struct(properType);
            for (int k = 0; k < FieldCount; k++)
            {
                // Each field type creates its own data instance, and the struct receives it at its
                // index.
                Data fieldData = fieldTypes[k].Type.ReadDataFromBinary(reader);
                str.SetField(k, fieldData);
            }
            return str;
        }
        /// <summary>
        /// Writes the specified data to a binary format using the provided binary writer.
        /// </summary>
        /// <param name="writer">The binary writer to write the data to.</param>
        /// <param name="data">The data to write, which must be a structure type.</param>
        public override void WriteDataToBinary(IBinaryWriter writer, Data data)
        {
            // Check if the data is a structure.
            Struct str = data.asStruct();
            // Check if the number of fields in the structure match this type.
            if (str.FieldCount != FieldCount)
                throw new Error("Number of fields in the struct and in its type does not match");
            // Write each field of the structure to the writer.
            for (int k = 0; k < str.FieldCount; k++)
                fieldTypes[k].Type.WriteDataToBinary(writer, str[k]);
        }
        /// <summary>
        /// Reads a structure type from a Data object that describes it.
        /// </summary>
        /// <param name="_typeDescr">Data object containing the structure type description.</param>
        /// <returns>An instance of StructType representing the read type.</returns>
        public new static Type ReadTypeFromData(Data _typeDescr)
        {
            // Each list item describes one field. Field order in the list becomes field order in
            // the type, and therefore in the binary layout.
            List l = _typeDescr.asList();
            StructType st = new StructType();
            for (int k = 0; k < l.Count; k++)
            {
                Struct str = l[k].asStruct();
                string fieldName = str["Name"].asString().Value;
                // Duplicate names are rejected here because IndexOf and the name-based SetField
                // would only ever find the first one.
                if (st.HasField(fieldName))
                    throw new Error("Structure type description contains multiple keys of name: '" + fieldName + "'");
                st.AddField(
                    fieldName,
                    Type.ReadTypeFromData(str["Type"]),
                    str["Tip"].asString().Value,
                    str["Default"].Clone().asStruct()
                );
            }
            return st;
        }
        /// <summary>
        /// Converts a StructType into a Data object that can be used for schema representation.
        /// </summary>
        /// <param name="_type">The StructType instance to be converted.</param>
        /// <returns>A Data object representing the StructType.</returns>
        public new static Data WriteTypeToData(Type _type)
        {
            StructType st = _type.asStructType();
            List l = Type.Env.NewData("StructType").asList();
            for (int k = 0; k < st.FieldCount; k++)
            {
                Struct str = Type.Env.NewData("FieldType").asStruct();
                str.SetField("Name", new String(st.GetFieldName(k)));
                str.SetField("Type", Type.WriteTypeToData(st.GetFieldType(k)));
                str.SetField("Tip", new String(st.GetFieldTip(k)));
                Struct defVal = st.GetFieldDefault(k);
                // A null default leaves the FieldType's Default slot at whatever value NewData
                // created for it.
                if (defVal != null)
                    str.SetField("Default", defVal.Clone());
                l.Add(str);
            }
            return l;
        }
        /// <summary>
        /// Converts the current type instance to a StructType.
        /// </summary>
        /// <returns>A StructType instance representing this type.</returns>
        public override StructType asStructType()
        {
            // This overrides the base cast, which throws Error for every type that is not a
            // struct.
            return this;
        }
    }
}
