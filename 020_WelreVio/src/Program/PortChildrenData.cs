/*
 * Holds a child port attribute node named by bracketed indices and keeps those indices in order
 * among siblings. Assigning Name parses the numbers into an index list; IsAfter and IsSameBranch
 * compare lists level by level, and SiblingRemoved and SiblingAdded shift one level and rebuild
 * the name. Attribute work is delegated to PortAttributesContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TallaRo;
using Garmetra;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    public class PortChildrenData : IPortAttributesContainer
    {
        #region fields

        private static Regex namePattern;
        private readonly List<int> indices = new List<int>();
        private readonly IPortAttributesContainer parent;
        private string cachedName = "";

        #endregion

        #region constructors

        public PortChildrenData(string name, IPortAttributesContainer parent = null)
        {
            if (string.IsNullOrEmpty(name))
                throw new Exception("Invalid attribute port name.");

            Name = name;
            this.parent = parent;
        }

        #endregion

        #region public methods

        public void ReadAttributes(List attributes)
        {
        }

        public void WriteAttributes(List attributes)
        {
            // Needs a non-null parent, whose name is prefixed to this node's name to form the
            // written key.
            PortAttributesContainer.WriteAttributes(this, parent.Name + Name, attributes);
        }

        public bool ContainsIdentifier(string identifier)
        {
            return PortAttributesContainer.ContainsIdentifier(this, identifier);
        }

        public void CopyAttributesFrom(IPortAttributesContainer source)
        {
            PortAttributesContainer.CopyAttributesFrom(this, source);
        }

        public void InitAttributes()
        {
        }

        public void ParseAttribute(Attribute attribute)
        {
            PortAttributesContainer.ParseAttribute(this, attribute);
        }

        #endregion

        #region properties

        public string Name
        {
            get { return cachedName; }
            set { ParseName(value); }
        }

        public string BackgroundImage { get; set; }
        public string CoordinateSystem { get; set; }
        public Attribute PluginConfig { get; set; }

        public List<PortChildrenData> ChildrenAttributes
        {
            // Returns a fresh empty list on each read and discards assignments, so no children are
            // held under this node.
            get { return new List<PortChildrenData>(); }
            set { }
        }

        #endregion

        #region methods

        public void ParseName(string name)
        {
            indices.Clear();
            if (namePattern == null)
                namePattern = new Regex(@"\A([_A-Za-z0-9]*)(\[(\d+)\])*(\.[_A-Za-z0-9]+)*\Z",
                    RegexOptions.Singleline | RegexOptions.Compiled);
            // Group 3 collects each bracketed number: "Out[2][5].x" gives 2 and 5. A value beyond
            // the Int16 range makes Convert.ToInt16 throw, which empties the list and logs a
            // warning; the name is stored either way.
            var match = namePattern.Match(name);
            if (match.Success && match.Captures.Count > 0)
                try
                {
                    for (var i = 0; i < match.Groups[3].Captures.Count; i++)
                        indices.Add(Convert.ToInt16(match.Groups[3].Captures[i].Value));
                }
                catch
                {
                    indices.Clear();
                    ZENLEVIO.Common.Log.Instance.WriteMessage(LogLevel.Warning, "Invalid data indices. Check avcode for errors.");
                }

            cachedName = name;
        }

        public bool IsAfter(PortChildrenData other, bool acceptEqual = false)
        {
            if (other == null || other.indices.Count == 0)
                return false;
            var idx = other.indices.Count - 1;
            var value = other.indices.Last();
            if (other.indices.Count > indices.Count)
                return false;
            for (var i = 0; i < other.indices.Count - 1; i++)
                if (other.indices[i] != indices[i])
                    return false;
            // Because | binds tighter than &&, this holds when this node's index at the other's
            // last level is greater, or equal with this node deeper or acceptEqual set. Example:
            // [1,3] is after [1,2]; [1,2,0] is after [1,2]; [1,2] is after [1,2] only with
            // acceptEqual.
            return indices[idx] > value ||
                   indices[idx] == value && indices.Count > other.indices.Count |
                   acceptEqual;
        }


        public bool IsSameBranch(PortChildrenData other)
        {
            if (other == null || other.indices.Count == 0)
                return false;
            var idx = other.indices.Count - 1;
            var value = other.indices.Last();
            if (other.indices.Count > indices.Count)
                return false;
            for (var i = 0; i < other.indices.Count - 1; i++)
                if (other.indices[i] != indices[i])
                    return false;
            // True when this node sits at or below the other in the same branch: [1,2,4] against
            // [1,2] matches.
            return indices[idx] == value;
        }

        public void SiblingRemoved(PortChildrenData sibling)
        {
            var cmpIndex = sibling.indices.Count - 1;
            // Example: [3,1] with a depth-one sibling becomes [2,1]; a sibling without indices, or
            // deeper than this node, puts the index out of range.
            indices[cmpIndex]--;
            RebuildName();
        }

        public void SiblingAdded(PortChildrenData sibling)
        {
            var cmpIndex = sibling.indices.Count - 1;
            indices[cmpIndex]++;
            RebuildName();
        }

        private void RebuildName()
        {
            // The rebuilt name contains only the bracketed indices, e.g. "[2][1]"; any text before
            // or after them is not kept.
            cachedName = "";
            foreach (var idx in indices)
                cachedName += "[" + idx + "]";
        }

        public static Tuple<string, string> SplitName(string name)
        {
            // Splits at the first bracket: "Out[1][2]" gives "Out" and "[1][2]"; without a bracket
            // the second part is empty.
            var idx = name.IndexOf('[');
            if (idx == -1)
                return new Tuple<string, string>(name, "");
            return new Tuple<string, string>(name.Substring(0, idx), name.Substring(idx));
        }

        #endregion
    }
}
