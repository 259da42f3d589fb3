// Stand-in for the GenApi part of GenicamLib: a node map read from a GenICam XML device
// description (schema 1.x). Categories, Integer, Float, Boolean, Command, Enumeration, String and
// the register nodes are parsed; values come from Value / pValue, limits from Min/Max/Inc and their
// p-references, access from AccessMode, ImposedAccessMode, pIsImplemented, pIsAvailable, pIsLocked.
// Register nodes read through a port; a description opened from a file has no device behind its
// ports, so they are not available. Formula nodes (SwissKnife, Converter) are not evaluated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GenicamLib.GenApi
{
    public enum EAccessMode { NI = 0, NA = 1, WO = 2, RO = 3, RW = 4 }

    public enum EVisibility { Beginner = 0, Expert = 1, Guru = 2, Invisible = 3 }

    public enum ECachingMode { NoCache = 0, WriteThrough = 1, WriteAround = 2 }

    public enum EInterfaceType
    {
        IValue, IBase, IInteger, IBoolean, ICommand, IFloat, IString, IRegister, ICategory, IEnumeration, IEnumEntry, IPort
    }

    /// <summary>
    /// Error record of a GenApi call; same layout as GenError.
    /// </summary>
    public unsafe struct GenApiError
    {
        public int Code;
        IntPtr m_Message;

        internal static GenApiError* Create(string message)
        {
            return (GenApiError*)GenError.Create(-1, message);
        }
    }

    /// <summary>
    /// Thrown inside the node model and turned into a GenApiError at the interface boundary.
    /// </summary>
    internal class NodeException : Exception
    {
        public NodeException(string message) : base(message) { }
    }

    internal sealed class NodeMap
    {
        readonly Dictionary<string, FeatureNode> m_Nodes = new Dictionary<string, FeatureNode>();
        readonly Dictionary<FeatureNode, IntPtr> m_Handles = new Dictionary<FeatureNode, IntPtr>();
        public NodeMap(XDocument document)
        {
            XElement root = document.Root;
            if (root == null || root.Name.LocalName != "RegisterDescription")
                throw new NodeException("The file is not a GenICam device description (RegisterDescription element missing).");
            AddNodes(root);
        }

        void AddNodes(XElement parent)
        {
            foreach (XElement element in parent.Elements())
            {
                if (element.Name.LocalName == "Group")
                {
                    AddNodes(element);
                    continue;
                }
                string name = (string)element.Attribute("Name");
                if (name != null)
                    m_Nodes[name] = new FeatureNode(this, element);
            }
        }

        public FeatureNode Find(string name)
        {
            FeatureNode node;
            return m_Nodes.TryGetValue(name, out node) ? node : null;
        }

        public FeatureNode Get(string name)
        {
            FeatureNode node = Find(name);
            if (node == null)
                throw new NodeException(string.Format("Node '{0}' is referenced but not present in the description.", name));
            return node;
        }

        public IEnumerable<FeatureNode> Nodes { get { return m_Nodes.Values; } }

        public unsafe INode* Pointer(FeatureNode node)
        {
            IntPtr p;
            if (!m_Handles.TryGetValue(node, out p))
            {
                p = (IntPtr)Handle.New<INode>(node);
                m_Handles.Add(node, p);
            }
            return (INode*)p;
        }

        public unsafe void Release()
        {
            foreach (IntPtr p in m_Handles.Values)
                Handle.Free((void*)p);
            m_Handles.Clear();
        }
    }

    internal sealed class FeatureNode
    {
        static readonly string[] RegisterKinds = { "IntReg", "MaskedIntReg", "FloatReg", "StringReg", "Register", "StructReg" };

        readonly NodeMap m_Map;
        readonly XElement m_Element;
        public readonly string Kind;
        public readonly string Name;
        public readonly List<FeatureNode> Entries = new List<FeatureNode>();
        /// <summary>Written value of a node whose value is given by a Value element.</summary>
        string m_Value;

        public FeatureNode(NodeMap map, XElement element)
        {
            m_Map = map;
            m_Element = element;
            Kind = element.Name.LocalName;
            Name = (string)element.Attribute("Name");
            m_Value = Text("Value");
            foreach (XElement entry in element.Elements().Where(e => e.Name.LocalName == "EnumEntry"))
                Entries.Add(new FeatureNode(map, entry));
        }

        public string Text(string child)
        {
            XElement e = m_Element.Elements().FirstOrDefault(x => x.Name.LocalName == child);
            return e == null ? null : e.Value.Trim();
        }

        public IEnumerable<string> Texts(string child)
        {
            return m_Element.Elements().Where(x => x.Name.LocalName == child).Select(x => x.Value.Trim());
        }

        public bool IsRegister { get { return RegisterKinds.Contains(Kind); } }

        public string DisplayName { get { return Text("DisplayName") ?? Name; } }
        public string ToolTip { get { return Text("ToolTip") ?? string.Empty; } }
        public string Description { get { return Text("Description") ?? string.Empty; } }

        public EVisibility Visibility
        {
            get { return ParseEnum(Text("Visibility"), EVisibility.Beginner); }
        }

        public ECachingMode CachingMode
        {
            get { return ParseEnum(Text("Cachable"), ECachingMode.WriteThrough); }
        }

        /// <summary>
        /// The access mode can be cached when it depends on no other node.
        /// </summary>
        public bool IsAccessModeCacheable
        {
            get { return Text("pIsImplemented") == null && Text("pIsAvailable") == null && Text("pIsLocked") == null && Text("pValue") == null; }
        }

        public EInterfaceType InterfaceType
        {
            get
            {
                switch (Kind)
                {
                    case "Category": return EInterfaceType.ICategory;
                    case "Integer": case "IntReg": case "MaskedIntReg": case "IntSwissKnife": case "IntConverter": return EInterfaceType.IInteger;
                    case "Float": case "FloatReg": case "SwissKnife": case "Converter": return EInterfaceType.IFloat;
                    case "Boolean": return EInterfaceType.IBoolean;
                    case "Command": return EInterfaceType.ICommand;
                    case "Enumeration": return EInterfaceType.IEnumeration;
                    case "EnumEntry": return EInterfaceType.IEnumEntry;
                    case "String": case "StringReg": return EInterfaceType.IString;
                    case "Register": case "StructReg": return EInterfaceType.IRegister;
                    case "Port": return EInterfaceType.IPort;
                    default: return EInterfaceType.IBase;
                }
            }
        }

        public IEnumerable<string> Features { get { return Texts("pFeature"); } }

        public IEnumerable<FeatureNode> SelectingFeatures
        {
            get { return m_Map.Nodes.Where(n => n.Texts("pSelected").Contains(Name)); }
        }

        #region Access

        bool Flag(string child, bool absent)
        {
            string reference = Text(child);
            return reference == null ? absent : m_Map.Get(reference).GetInteger() != 0;
        }

        public EAccessMode AccessMode
        {
            get
            {
                try
                {
                    if (!Flag("pIsImplemented", true))
                        return EAccessMode.NI;
                    if (!Flag("pIsAvailable", true))
                        return EAccessMode.NA;
                    EAccessMode mode = BaseAccessMode();
                    if (Flag("pIsLocked", false))
                        mode = Combine(mode, EAccessMode.RO);
                    string imposed = Text("ImposedAccessMode");
                    if (imposed != null)
                        mode = Combine(mode, ParseEnum(imposed, EAccessMode.RW));
                    return mode;
                }
                catch (NodeException)
                {
                    return EAccessMode.NA;
                }
            }
        }

        EAccessMode BaseAccessMode()
        {
            if (IsRegister)
                return EAccessMode.NA; // no device is connected to the description's ports
            switch (Kind)
            {
                case "Category":
                case "EnumEntry":
                    return EAccessMode.RO;
                case "Integer":
                case "Float":
                case "Boolean":
                case "Command":
                case "Enumeration":
                case "String":
                    string reference = Text("pValue");
                    if (reference != null)
                        return m_Map.Get(reference).AccessMode;
                    return m_Value != null ? EAccessMode.RW : EAccessMode.NA;
                default:
                    return EAccessMode.NA;
            }
        }

        static EAccessMode Combine(EAccessMode mode, EAccessMode imposed)
        {
            if (mode == EAccessMode.NI || mode == EAccessMode.NA)
                return mode;
            if (imposed == EAccessMode.RO)
                return mode == EAccessMode.WO ? EAccessMode.NA : EAccessMode.RO;
            if (imposed == EAccessMode.WO)
                return mode == EAccessMode.RO ? EAccessMode.NA : EAccessMode.WO;
            if (imposed == EAccessMode.NA || imposed == EAccessMode.NI)
                return imposed;
            return mode;
        }

        void Require(bool write)
        {
            EAccessMode mode = AccessMode;
            bool ok = write ? (mode == EAccessMode.RW || mode == EAccessMode.WO) : (mode == EAccessMode.RW || mode == EAccessMode.RO);
            if (!ok)
                throw new NodeException(string.Format("AccessException: Node is not {0}. : {1}", write ? "writable" : "readable", Name));
        }

        #endregion

        #region Values

        string RawValue()
        {
            string reference = Text("pValue");
            if (reference == null)
                return m_Value;
            FeatureNode target = m_Map.Get(reference);
            return target.Kind == "Float" ? target.GetFloat().ToString("R", CultureInfo.InvariantCulture) : target.GetInteger().ToString(CultureInfo.InvariantCulture);
        }

        void WriteRaw(string value)
        {
            string reference = Text("pValue");
            if (reference == null)
            {
                m_Value = value;
                return;
            }
            FeatureNode target = m_Map.Get(reference);
            if (target.Kind == "Float")
                target.SetFloat(ParseFloat(value));
            else
                target.SetInteger(ParseInteger(value));
        }

        long Limit(string name, long absent)
        {
            string reference = Text("p" + name);
            if (reference != null)
                return m_Map.Get(reference).GetInteger();
            string text = Text(name);
            return text == null ? absent : ParseInteger(text);
        }

        double FloatLimit(string name, double absent)
        {
            string reference = Text("p" + name);
            if (reference != null)
                return m_Map.Get(reference).GetFloat();
            string text = Text(name);
            return text == null ? absent : ParseFloat(text);
        }

        /// <summary>
        /// Integer value of Integer, Boolean and Enumeration nodes, so each can serve as a
        /// pValue, pIsAvailable or limit reference.
        /// </summary>
        public long GetInteger()
        {
            switch (Kind)
            {
                case "Integer":
                case "Enumeration":
                    Require(false);
                    return ParseInteger(RawValue());
                case "Boolean":
                    return GetBoolean() ? 1 : 0;
                case "Float":
                    return (long)GetFloat();
                default:
                    throw new NodeException(string.Format("Node '{0}' of type {1} cannot be evaluated here.", Name, Kind));
            }
        }

        public void SetInteger(long value)
        {
            if (Kind != "Integer" && Kind != "Enumeration")
                throw new NodeException(string.Format("Node '{0}' of type {1} cannot be written here.", Name, Kind));
            Require(true);
            WriteRaw(value.ToString(CultureInfo.InvariantCulture));
        }

        public long Min { get { return Limit("Min", long.MinValue); } }
        public long Max { get { return Limit("Max", long.MaxValue); } }
        public long Inc { get { return Limit("Inc", 1); } }

        public void SetCheckedInteger(long value)
        {
            long min = Min, max = Max, inc = Inc;
            if (value < min)
                throw new NodeException(string.Format("OutOfRangeException: Value = {0} must be equal or greater than Min = {1}. : {2}", value, min, Name));
            if (value > max)
                throw new NodeException(string.Format("OutOfRangeException: Value = {0} must be smaller than or equal Max = {1}. : {2}", value, max, Name));
            if (inc > 1 && (value - min) % inc != 0)
                throw new NodeException(string.Format("OutOfRangeException: Value = {0} must be multiple of Inc = {1} above Min = {2}. : {3}", value, inc, min, Name));
            SetInteger(value);
        }

        public double GetFloat()
        {
            if (Kind != "Float")
                return GetInteger();
            Require(false);
            return ParseFloat(RawValue());
        }

        public double FMin { get { return FloatLimit("Min", -double.MaxValue); } }
        public double FMax { get { return FloatLimit("Max", double.MaxValue); } }
        public bool HasInc { get { return Text("Inc") != null || Text("pInc") != null; } }
        public double FInc { get { return FloatLimit("Inc", 0); } }

        public void SetFloat(double value)
        {
            if (Kind != "Float")
            {
                SetInteger((long)value);
                return;
            }
            Require(true);
            double min = FMin, max = FMax;
            if (value < min || value > max)
                throw new NodeException(string.Format("OutOfRangeException: Value = {0} must be within Min = {1} and Max = {2}. : {3}", value, min, max, Name));
            WriteRaw(value.ToString("R", CultureInfo.InvariantCulture));
        }

        public bool GetBoolean()
        {
            Require(false);
            if (Text("pValue") == null)
                return ParseBoolean(m_Value);
            return m_Map.Get(Text("pValue")).GetInteger() == Limit("OnValue", 1);
        }

        public void SetBoolean(bool value)
        {
            Require(true);
            if (Text("pValue") == null)
                m_Value = value ? "true" : "false";
            else
                m_Map.Get(Text("pValue")).SetInteger(value ? Limit("OnValue", 1) : Limit("OffValue", 0));
        }

        public void Execute()
        {
            Require(true);
            WriteRaw(Limit("CommandValue", 1).ToString(CultureInfo.InvariantCulture));
        }

        public string GetString()
        {
            Require(false);
            return Text("pValue") == null ? m_Value : m_Map.Get(Text("pValue")).GetString();
        }

        public void SetString(string value)
        {
            Require(true);
            if (Text("pValue") == null)
                m_Value = value;
            else
                m_Map.Get(Text("pValue")).SetString(value);
        }

        public long MaxLength
        {
            get { return Kind == "StringReg" ? Limit("Length", 0) : int.MaxValue; }
        }

        public void SetEntry(long value)
        {
            if (!Entries.Any(e => e.EntryValue == value && e.AccessMode == EAccessMode.RO))
                throw new NodeException(string.Format("OutOfRangeException: Value = {0} is not an available entry. : {1}", value, Name));
            SetInteger(value);
        }

        public long EntryValue { get { return ParseInteger(m_Value); } }

        #endregion

        #region Parsing

        static T ParseEnum<T>(string text, T absent) where T : struct
        {
            T value;
            return text != null && Enum.TryParse(text, out value) ? value : absent;
        }

        public static long ParseInteger(string text)
        {
            if (text == null)
                throw new NodeException("Value is missing.");
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return long.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        static double ParseFloat(string text)
        {
            if (text == null)
                throw new NodeException("Value is missing.");
            return double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        static bool ParseBoolean(string text)
        {
            text = (text ?? string.Empty).Trim();
            return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }

    /// <summary>
    /// Node map of one device description.
    /// </summary>
    public unsafe struct IGenNodeSet
    {
        IntPtr m_Handle;

        NodeMap Map { get { return (NodeMap)Handle.Target(m_Handle); } }

        /// <summary>
        /// Reads the description from a "File:///path" URL (or a plain path) and builds its node
        /// map. The device name names the map for port connections, which no floating map has.
        /// </summary>
        public static GenApiError* CreateFromUrl(string url, string deviceName, out IGenNodeSet* nodeSet)
        {
            nodeSet = null;
            const string filePrefix = "file:///";
            string path = url.StartsWith(filePrefix, StringComparison.OrdinalIgnoreCase) ? url.Substring(filePrefix.Length) : url;
            try
            {
                return CreateFromXml(File.ReadAllText(path), out nodeSet);
            }
            catch (IOException e)
            {
                return GenApiError.Create(e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                return GenApiError.Create(e.Message);
            }
        }

        static GenApiError* CreateFromXml(string xml, out IGenNodeSet* nodeSet)
        {
            nodeSet = null;
            try
            {
                nodeSet = Handle.New<IGenNodeSet>(new NodeMap(XDocument.Parse(xml)));
                return null;
            }
            catch (System.Xml.XmlException e)
            {
                return GenApiError.Create(e.Message);
            }
            catch (NodeException e)
            {
                return GenApiError.Create(e.Message);
            }
        }

        /// <summary>
        /// Returns the same pointer for the same node on every call, or null when the node is absent.
        /// </summary>
        public INode* GetNode(sbyte* name)
        {
            FeatureNode node = Map.Find(new string(name));
            return node == null ? null : Map.Pointer(node);
        }

        /// <summary>
        /// GenApi caches node values unless a node says otherwise; nothing turns it off for the map.
        /// </summary>
        public bool IsCacheEnabled()
        {
            return true;
        }

        public void Release()
        {
            Map.Release();
            fixed (IGenNodeSet* self = &this)
                Handle.Free(self);
        }
    }

    public unsafe struct INode
    {
        IntPtr m_Handle;

        internal FeatureNode Node { get { return (FeatureNode)Handle.Target(m_Handle); } }

        internal static GenApiError* Get<T>(Func<T> read, out T value)
        {
            value = default(T);
            try
            {
                value = read();
                return null;
            }
            catch (NodeException e)
            {
                return GenApiError.Create(e.Message);
            }
            catch (FormatException e)
            {
                return GenApiError.Create(e.Message);
            }
            catch (OverflowException e)
            {
                return GenApiError.Create(e.Message);
            }
        }

        internal static GenApiError* Call(Action write)
        {
            bool done;
            return Get(() => { write(); return true; }, out done);
        }

        public string GetName() { return Node.Name; }
        public string GetDisplayName() { return Node.DisplayName; }
        public string GetToolTip() { return Node.ToolTip; }
        public string GetDescription() { return Node.Description; }
        public EAccessMode GetAccessMode() { return Node.AccessMode; }
        public EVisibility GetVisibility() { return Node.Visibility; }
        public ECachingMode GetCachingMode() { return Node.CachingMode; }
        public bool IsAccessModeCacheable() { return Node.IsAccessModeCacheable; }
        public EInterfaceType GetPrincipalInterfaceType() { return Node.InterfaceType; }

        public string[] GetFeatures() { return Node.Features.ToArray(); }

        public string[] GetSelectingFeatures() { return Node.SelectingFeatures.Select(n => n.Name).ToArray(); }
    }

    public unsafe struct IInteger
    {
        IntPtr m_Handle;

        FeatureNode Node { get { return (FeatureNode)Handle.Target(m_Handle); } }

        public GenApiError* GetValue(out long value) { FeatureNode n = Node; return INode.Get(() => n.GetInteger(), out value); }
        public GenApiError* SetValue(long value) { FeatureNode n = Node; return INode.Call(() => n.SetCheckedInteger(value)); }
        public GenApiError* GetMin(out long value) { FeatureNode n = Node; return INode.Get(() => n.Min, out value); }
        public GenApiError* GetMax(out long value) { FeatureNode n = Node; return INode.Get(() => n.Max, out value); }
        public GenApiError* GetInc(out long value) { FeatureNode n = Node; return INode.Get(() => n.Inc, out value); }
        public string GetUnit() { return Node.Text("Unit") ?? string.Empty; }

        /// <summary>Representation name as written in the description, or null.</summary>
        public string GetRepresentation() { return Node.Text("Representation"); }
    }

    public unsafe struct IFloat
    {
        IntPtr m_Handle;

        FeatureNode Node { get { return (FeatureNode)Handle.Target(m_Handle); } }

        public GenApiError* GetValue(out double value) { FeatureNode n = Node; return INode.Get(() => n.GetFloat(), out value); }
        public GenApiError* SetValue(double value) { FeatureNode n = Node; return INode.Call(() => n.SetFloat(value)); }
        public GenApiError* GetMin(out double value) { FeatureNode n = Node; return INode.Get(() => n.FMin, out value); }
        public GenApiError* GetMax(out double value) { FeatureNode n = Node; return INode.Get(() => n.FMax, out value); }
        public bool HasInc() { return Node.HasInc; }
        public GenApiError* GetInc(out double value) { FeatureNode n = Node; return INode.Get(() => n.FInc, out value); }
        public string GetUnit() { return Node.Text("Unit") ?? string.Empty; }

        public long GetDisplayPrecision()
        {
            string text = Node.Text("DisplayPrecision");
            return text == null ? 6 : FeatureNode.ParseInteger(text);
        }

    }

    public unsafe struct IBoolean
    {
        IntPtr m_Handle;

        FeatureNode Node { get { return (FeatureNode)Handle.Target(m_Handle); } }

        public GenApiError* GetValue(out bool value) { FeatureNode n = Node; return INode.Get(() => n.GetBoolean(), out value); }
        public GenApiError* SetValue(bool value) { FeatureNode n = Node; return INode.Call(() => n.SetBoolean(value)); }
    }

    public unsafe struct ICommand
    {
        IntPtr m_Handle;

        FeatureNode Node { get { return (FeatureNode)Handle.Target(m_Handle); } }

        public GenApiError* Execute() { FeatureNode n = Node; return INode.Call(() => n.Execute()); }
    }

    public unsafe struct IString
    {
        IntPtr m_Handle;

        FeatureNode Node { get { return (FeatureNode)Handle.Target(m_Handle); } }

        public GenApiError* GetValue(out string value) { FeatureNode n = Node; return INode.Get(() => n.GetString(), out value); }
        public GenApiError* SetValue(string value) { FeatureNode n = Node; return INode.Call(() => n.SetString(value)); }
        public GenApiError* GetMaxLength(out long value) { FeatureNode n = Node; return INode.Get(() => n.MaxLength, out value); }
    }

    /// <summary>
    /// One entry of an enumeration as the description gives it.
    /// </summary>
    public struct EnumEntryInfo
    {
        public string Name;
        public string DisplayName;
        public string Description;
        public string ToolTip;
        public long Value;
        public bool IsAvailable;
    }

    public unsafe struct IEnumeration
    {
        IntPtr m_Handle;

        FeatureNode Node { get { return (FeatureNode)Handle.Target(m_Handle); } }

        public GenApiError* GetIntValue(out long value) { FeatureNode n = Node; return INode.Get(() => n.GetInteger(), out value); }
        public GenApiError* SetIntValue(long value) { FeatureNode n = Node; return INode.Call(() => n.SetEntry(value)); }

        public GenApiError* GetEntries(out EnumEntryInfo[] entries)
        {
            FeatureNode n = Node;
            return INode.Get(() => n.Entries.Select(e => new EnumEntryInfo
            {
                Name = e.Name,
                DisplayName = e.DisplayName,
                Description = e.Description,
                ToolTip = e.ToolTip,
                Value = e.EntryValue,
                IsAvailable = e.AccessMode == EAccessMode.RO
            }).ToArray(), out entries);
        }
    }
}
