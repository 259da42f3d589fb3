/*
 * Keeps the Attribute objects of one owner. Each attribute's Parameter names the owner itself
 * ("Owner"), one of its properties ("Owner.Prop") or an array element ("Owner[1][2]"). Add, Insert
 * and the int indexer setter first drop entries with the same Type and Parameter, so entries added
 * through them don't pile up per pair. The typed indexers build the expected Parameter from
 * OwnerName and reject any value whose Parameter differs. The named string and flag properties
 * read and write owner-level entries through those indexers, and FromGarmetra/ToGarmetra move
 * entries to and from a Garmetra list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace WelreVio.Program
{
    public class AttributeCollection : IList<Attribute>
    {
        /// <summary>
        /// Entries in insertion order; Add appends, so re-adding a key moves it to the end.
        /// </summary>
        readonly List<Attribute> attributes;

        /// <summary>
        /// Prefix from which every parameter built by GetAttributeParameter starts.
        /// </summary>
        string ownerName;

        public AttributeCollection(string ownerName)
        {
            attributes = new List<Attribute>();
            this.ownerName = ownerName;
        }

        public string OwnerName
        {
            get
            {
                return ownerName;
            }
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
            set
            {
                // string.Equals is static, so a null old or new name compares without throwing; an
                // unchanged name rewrites nothing.
                if (!string.Equals(ownerName, value))
                {
                    foreach (var attr in attributes)
                    {
                        if (!string.IsNullOrEmpty(attr.Parameter))
                        {
                            // Renaming "Foo" to "Bar" turns "Foo" into "Bar", "Foo.Width" into
                            // "Bar.Width" and "Foo[2]" into "Bar[2]", while "FooX" stays because
                            // the prefix must be followed by '.' or '['.
                            if (string.Equals(attr.Parameter, ownerName))
                                attr.Parameter = value;
                            else if (attr.Parameter.StartsWith(ownerName + "."))
                                attr.Parameter = value + "." + attr.Parameter.Substring(ownerName.Length + 1);
                            else if (attr.Parameter.StartsWith(ownerName + "["))
                                attr.Parameter = value + attr.Parameter.Substring(ownerName.Length);
                        }
                    }
                    // Stored only after the loop, because the loop matches parameters against the
                    // old name.
                    ownerName = value;
                }
            }
        }

        /// <summary>
        /// Copies each attribute with CloneDeep and adds it in source order under the same owner
        /// name.
        /// </summary>
        public AttributeCollection Clone()
        {
            var result = new AttributeCollection(OwnerName);
            foreach (var item in attributes)
                result.Add(item.CloneDeep());
            return result;
        }

        #region IList<Attribute>

        public Attribute this[int index]
        {
            get
            {
                return attributes[index];
            }
            set
            {
                // Assigning null removes the entry at index instead of storing a null.
                if (value == null)
                {
                    attributes.RemoveAt(index);
                    return;
                }
                // The entry at index is replaced first, then same-key duplicates at other positions
                // are removed.
                attributes[index] = value;
                // Walks from the end so each removal leaves the indexes not yet visited unchanged;
                // removing a duplicate below index shifts the new value down by one.
                for (int i = attributes.Count - 1; i >= 0; i--)
                    if ((i != index) && attributes[i].Type.Equals(value.Type) && attributes[i].Parameter.Equals(value.Parameter))
                        attributes.RemoveAt(i);
            }
        }

        public int Count
        {
            get
            {
                return attributes.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Removes every entry whose Type and Parameter both equal the item's and reports whether
        /// any was removed.
        /// </summary>
        private bool RemoveAttributes(Attribute item)
        {
            return (attributes.RemoveAll(a => a.Type.Equals(item.Type) && a.Parameter.Equals(item.Parameter)) > 0);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void Add(Attribute item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            // Dropping the older entry with the same key first keeps one entry per key on this
            // path.
            RemoveAttributes(item);
            attributes.Add(item);
        }

        public void Clear()
        {
            attributes.Clear();
        }

        public bool Contains(Attribute item)
        {
            // Uses the list's own equality for Attribute, not the Type/Parameter key used by Add.
            return attributes.Contains(item);
        }

        public void CopyTo(Attribute[] array, int arrayIndex)
        {
            attributes.CopyTo(array, arrayIndex);
        }

        public IEnumerator<Attribute> GetEnumerator()
        {
            return attributes.GetEnumerator();
        }

        public int IndexOf(Attribute item)
        {
            return attributes.IndexOf(item);
        }

        public void Insert(int index, Attribute item)
        {
            // If the removal shortened the list, an index that was valid before may now be past
            // the end, so it is clamped to the end of the list.
            if (RemoveAttributes(item) && (index >= attributes.Count))
                index = attributes.Count;
            attributes.Insert(index, item);
        }

        public bool Remove(Attribute item)
        {
            // Removes only the first equal item, without the key-based cleanup Add does.
            return attributes.Remove(item);
        }

        public void RemoveAt(int index)
        {
            attributes.RemoveAt(index);
        }

        public int RemoveAll(Predicate<Attribute> match)
        {
            return attributes.RemoveAll(match);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return attributes.GetEnumerator();
        }

        #endregion

        #region AttributeParameters

        /// <summary>
        /// With OwnerName "Arr" and indexes {1, 2} this gives "Arr[1][2]"; no indexes gives just
        /// "Arr".
        /// </summary>
        string GetAttributeParameter(params int[] indexes)
        {
            var sb = new StringBuilder(OwnerName);
            for (int i = 0; i < indexes.Length; i++)
                sb.AppendFormat("[{0}]", indexes[i]);
            return sb.ToString();
        }

        /// <summary>
        /// A null or empty property name addresses the owner itself, so this[type, ""] reaches the
        /// same entry as this[type].
        /// </summary>
        string GetAttributeParameter(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                return OwnerName;
            return OwnerName + "." + propertyName;
        }

        #endregion

        #region this[]

        Attribute GetAttribute(AttributeType type, string parameter)
        {
            // Returns the first entry matching both type and parameter, or null.
            return attributes.FirstOrDefault(a => type.Equals(a.Type) && parameter.Equals(a.Parameter));
        }

        /// <summary>
        /// Gets or sets the attribute by type.
        /// </summary>
        /// <param name="type">The type of the attribute.</param>
        /// <returns>Result attribute or null.</returns>
        /// <exception cref="System.ArgumentException"/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public Attribute this[AttributeType type]
        {
            get
            {
                // Only owner-level entries, whose Parameter equals OwnerName, are seen here;
                // property or element entries of the same type are not.
                return attributes.FirstOrDefault(a => type.Equals(a.Type) && OwnerName.Equals(a.Parameter));
            }
            set
            {
                // Null is allowed and means clear; a non-null value must already carry OwnerName
                // as its Parameter.
                if ((value != null) && !string.Equals(OwnerName, value.Parameter))
                    throw new ArgumentException("Incompatible attribute parameter '" + value.Parameter + "'");
                // Storing an instance that is already in the list changes nothing, so it keeps its
                // position.
                if (attributes.Contains(value))
                    return;

                // Clears owner-level entries of the requested type; Add then keys on the value's
                // own Type.
                attributes.RemoveAll(a => type.Equals(a.Type) && OwnerName.Equals(a.Parameter));
                if (value != null)
                    Add(value);
            }
        }

        /// <summary>
        /// Gets or sets the specified attribute of the filter's property.
        /// </summary>
        /// <param name="type">The type of the attribute.</param>
        /// <param name="propertyName">The property name to which this attribute relates.</param>
        /// <exception cref="System.ArgumentException"/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="1")]
        public Attribute this[AttributeType type, string propertyName]
        {
            get
            {
                return GetAttribute(type, GetAttributeParameter(propertyName));
            }
            set
            {
                if ((value != null) && !string.Equals(GetAttributeParameter(propertyName), value.Parameter))
                    throw new ArgumentException("Incompatible attribute parameter '" + value.Parameter + "'");
                if (attributes.Contains(value))
                    return;

                // Looks up the current entry through the getter so the same parameter string is
                // used for the lookup and the check above.
                var att = this[type, propertyName];
                if (att != null)
                    Remove(att);
                if (value != null)
                    Add(value);
            }
        }

        /// <summary>
        /// Gets or sets the specified attribute of the filter's array element.
        /// </summary>
        /// <param name="type">The type of the attribute.</param>
        /// <param name="indexes">Indexes of array element.</param>
        /// <exception cref="System.ArgumentException"/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="1")]
        public Attribute this[AttributeType type, params int[] indexes]
        {
            get
            {
                return GetAttribute(type, GetAttributeParameter(indexes));
            }
            set
            {
                if ((value != null) && !string.Equals(GetAttributeParameter(indexes), value.Parameter))
                    throw new ArgumentException("Incompatible attribute parameter '" + value.Parameter + "'");
                if (attributes.Contains(value))
                    return;

                // Same replace-or-clear sequence as the property indexer, keyed by the element's
                // bracketed parameter.
                var att = this[type, indexes];
                if (att != null)
                    Remove(att);
                if (value != null)
                    Add(value);
            }
        }

        #endregion

        #region Common properties

        private bool GetFlag(AttributeType type)
        {
            bool result;
            // A missing attribute gives an empty string, which fails TryParse, so an unset flag
            // reads false; "TRUE" parses case-insensitively to true.
            return bool.TryParse(GetValue(type), out result) && result;
        }

        /// <summary>
        /// True is stored as "TRUE"; false is stored as "FALSE" only when explicitValue is set,
        /// otherwise the attribute is removed so the flag is false by absence.
        /// </summary>
        private void SetFlag(bool value, AttributeType type, bool explicitValue = false)
        {
            if (value || explicitValue)
            {
                this[type] = new Attribute(type, OwnerName, value.ToString().ToUpperInvariant());
                return;
            }
            
            var attr = this[type];
            if (attr != null)
                attributes.Remove(attr);
        }

        private string GetValue(AttributeType type)
        {
            // Missing attribute or null Value both give an empty string.
            return this[type]?.Value ?? string.Empty;
        }

        private string GetValue(AttributeType type, string property)
        {
            return this[type, property]?.Value ?? string.Empty;
        }

        private string GetValue(AttributeType type, params int[] indexes)
        {
            return this[type, indexes]?.Value ?? string.Empty;
        }

        /// <summary>
        /// Checks whether this collection has an attribute of given type.
        /// </summary>
        /// <param name="type">Attribute type to be checked for.</param>
        /// <returns><c>True</c> if <c>this</c> collection has a matching attribute, otherwise <c>false</c>.</returns>
        public bool HasValue(AttributeType type)
        {
            // Matches any parameter, unlike this[type]: with only a "Foo.Width" attribute of type
            // X, HasValue(X) is true while this[X] is null.
            return attributes.Where(att => att.Type == type).Any();
        }

        private void SetValue(string value, AttributeType type)
        {
            // Null, empty or whitespace-only text clears the attribute instead of storing it.
            if (!string.IsNullOrWhiteSpace(value))
                this[type] = new Attribute(type, OwnerName, value);
            else
                this[type] = null;
        }

        private void SetValue(string value, AttributeType type, string property)
        {
            if (!string.IsNullOrWhiteSpace(value))
                this[type, property] = new Attribute(type, GetAttributeParameter(property), value);
            else
                this[type, property] = null;
        }

        private void SetValue(string value, AttributeType type, params int[] indexes)
        {
            if (!string.IsNullOrWhiteSpace(value))
                this[type, indexes] = new Attribute(type, GetAttributeParameter(indexes), value);
            else
                this[type, indexes] = null;
        }

        #endregion

        /// <summary>
        /// Attribute containing name of image to be used as a post-stage background.
        /// </summary>
        public string BackgroundImage
        {
            get { return GetValue(AttributeType.BackgroundImage); }
            set { SetValue(value, AttributeType.BackgroundImage); }
        }

        /// <summary>
        /// Attribute containing name of the used coordinate system.
        /// </summary>
        public string CoordinateSystem
        {
            get { return GetValue(AttributeType.CoordinateSystem); }
            set { SetValue(value, AttributeType.CoordinateSystem); }
        }

        public string LabelDataSource
        {
            get { return GetValue(AttributeType.LabelDataSource); }
            set { SetValue(value, AttributeType.LabelDataSource); }
        }

        /// <summary>
        /// Attribute (flag) indicating if port/property should be hidden in UI.
        /// </summary>
        public bool IsHidden
        {
            // Read through GetFlag, so only a stored value parsing as true makes this true.
            get { return GetFlag(AttributeType.HiddenPort); }
            set { SetFlag(value, AttributeType.HiddenPort); }
        }

        /// <summary>
        /// Attribute (flag) indicating if port contains intermediate data only.
        /// </summary>
        public bool IsInternal
        {
            get { return GetFlag(AttributeType.InternalPort); }
            set { SetFlag(value, AttributeType.InternalPort); }
        }

        /// <summary>
        /// Used for explicitly defining (with <see cref="AttributeType.HiddenPort"/>) that element should be 
        /// hidden or not. If unset <see cref="AttributeType.HiddenPort"/> is determined be input's <see cref="PinUsageType"/>.
        /// </summary>
        /// <param name="hidden">If true port becomes explicitly hidden, otherwise it becomes explicitly unhidden.</param>
        public void SetExplicitHidden(bool hidden)
        {
            // Unlike IsHidden = false, this keeps a "FALSE" entry, so HasValue(HiddenPort) can
            // tell an explicit unhide from an unset flag.
            SetFlag(hidden, AttributeType.HiddenPort, true);
        }

        /// <summary>
        /// Exposes the whole owner-level attribute, so setting it goes through the parameter check
        /// of this[type].
        /// </summary>
        public Attribute Limit
        {
            get { return this[AttributeType.LimitedPort]; }
            set { this[AttributeType.LimitedPort] = value; }
        }

        public Attribute ElementLimit
        {
            get { return this[AttributeType.LimitedPortArrayElement]; }
            set { this[AttributeType.LimitedPortArrayElement] = value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        static public AttributeCollection FromGarmetra(Garmetra.List list, string name)
        {
            var result = new AttributeCollection(name);
            // Entries are kept only when their Parameter equals name exactly; "name.Prop" or
            // "name[0]" entries are skipped, and a later entry with the same key replaces an
            // earlier one through Add.
            for (int i = 0; i < list.Count; i++)
            {
                var attribute = Attribute.FromStruct(list[i].asStruct());
                if (name.Equals(attribute.Parameter))
                    result.Add(attribute);
            }
            return result;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void ToGarmetra(Garmetra.List list)
        {
            // Appends every entry in list order without clearing the target list first.
            foreach (var attribute in attributes)
                list.Add(attribute.ToStruct());
        }
    }
}
