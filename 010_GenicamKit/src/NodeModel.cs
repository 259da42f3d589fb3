namespace GenicamKit
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using GenicamLib.GenApi;

    public partial class GenNodeSet
    {
        /// <summary>
        /// One wrapper per native node, so a node looked up twice is the same object.
        /// </summary>
        readonly ConcurrentDictionary<IntPtr, Node> m_Nodes = new ConcurrentDictionary<IntPtr, Node>();

        internal unsafe GenNodeSet(IGenNodeSet* nodeSet)
        {
            m_NodeSet = new NodeSetHandle(nodeSet);
        }

        public unsafe Node GetNode(String name)
        {
            SByte* nativeName = NativeHelper.ToNative(name);
            try
            {
                return GetNode(nativeName);
            }
            finally
            {
                NativeHelper.FreeString(nativeName);
            }
        }

        internal unsafe Node PeekNode(SByte* name)
        {
            INode* node = m_NodeSet.Get()->GetNode(name);
            if (node == null)
                return null;
            return m_Nodes.GetOrAdd((IntPtr)node, p => Node.Create(this, (INode*)p));
        }

        public unsafe Boolean IsCacheEnabled()
        {
            return m_NodeSet.Get()->IsCacheEnabled();
        }
    }

    public partial class Node
    {
        internal unsafe Node(GenNodeSet parent, INode* node)
        {
            m_Parent = parent;
            m_BaseNode = node;
            m_Name = node->GetName();
            m_DisplayName = node->GetDisplayName();
            m_ToolTip = node->GetToolTip();
            m_Description = node->GetDescription();
        }

        /// <summary>
        /// Wraps the native node in the class of its principal interface.
        /// </summary>
        internal static unsafe Node Create(GenNodeSet parent, INode* node)
        {
            switch (node->GetPrincipalInterfaceType())
            {
                case EInterfaceType.ICategory: return new CategoryNode(parent, node);
                case EInterfaceType.IInteger: return new IntegerNode(parent, node);
                case EInterfaceType.IFloat: return new FloatNode(parent, node);
                case EInterfaceType.IBoolean: return new BooleanNode(parent, node);
                case EInterfaceType.ICommand: return new CommandNode(parent, node);
                case EInterfaceType.IString: return new StringNode(parent, node);
                case EInterfaceType.IEnumeration: return new EnumerationNode(parent, node);
                default: return new Node(parent, node);
            }
        }

        public String Description { get { return m_Description; } }

        internal unsafe INode* BaseNode
        {
            get
            {
                EnsureNotDisposed();
                return m_BaseNode;
            }
        }

        public unsafe NodeAccessMode GetAccessMode()
        {
            return (NodeAccessMode)BaseNode->GetAccessMode();
        }

        public Boolean IsImplemented()
        {
            return GetAccessMode() != NodeAccessMode.NI;
        }

        public Boolean IsAvailable()
        {
            NodeAccessMode mode = GetAccessMode();
            return mode != NodeAccessMode.NI && mode != NodeAccessMode.NA;
        }

        public Boolean IsReadable()
        {
            NodeAccessMode mode = GetAccessMode();
            return mode == NodeAccessMode.RO || mode == NodeAccessMode.RW;
        }

        public Boolean IsWriteable()
        {
            NodeAccessMode mode = GetAccessMode();
            return mode == NodeAccessMode.WO || mode == NodeAccessMode.RW;
        }

        public unsafe NodeVisibility GetVisibility()
        {
            return (NodeVisibility)BaseNode->GetVisibility();
        }

        /// <summary>
        /// True when the node shows at the given level: Guru shows all but invisible nodes.
        /// </summary>
        public Boolean IsVisible(NodeVisibility requiredVisibility)
        {
            return GetVisibility() <= requiredVisibility;
        }

        public unsafe CacheMode GetCacheMode()
        {
            return (CacheMode)BaseNode->GetCachingMode();
        }

        public unsafe Boolean IsAccessModeCacheable()
        {
            return BaseNode->IsAccessModeCacheable();
        }

        /// <summary>
        /// GenApi name of the node's principal interface, e.g. "IInteger".
        /// </summary>
        public unsafe String GetPrimaryInterfaceName()
        {
            return BaseNode->GetPrincipalInterfaceType().ToString();
        }

        unsafe IList<Node> CreateSelectorsList()
        {
            List<Node> selectors = new List<Node>();
            foreach (String name in m_BaseNode->GetSelectingFeatures())
                selectors.Add(m_Parent.GetNode(name));
            return selectors.AsReadOnly();
        }
    }

    public sealed partial class CategoryNode
    {
        internal unsafe CategoryNode(GenNodeSet parent, INode* node) : base(parent, node)
        {
            m_Elements = Array.AsReadOnly(node->GetFeatures());
        }
    }

    public sealed partial class IntegerNode
    {
        internal unsafe IntegerNode(GenNodeSet parent, INode* node) : base(parent, node)
        {
            m_Node = (IInteger*)node;
        }

        internal unsafe IInteger* Native
        {
            get
            {
                EnsureNotDisposed();
                return m_Node;
            }
        }

        public unsafe long GetValue()
        {
            long value;
            NativeHelper.Check(Native->GetValue(out value));
            return value;
        }

        public unsafe void SetValue(long value)
        {
            NativeHelper.Check(Native->SetValue(value));
        }

        public unsafe long GetMin()
        {
            long value;
            NativeHelper.Check(Native->GetMin(out value));
            return value;
        }

        public unsafe long GetMax()
        {
            long value;
            NativeHelper.Check(Native->GetMax(out value));
            return value;
        }

        public unsafe long GetInc()
        {
            long value;
            NativeHelper.Check(Native->GetInc(out value));
            return value;
        }

        /// <summary>
        /// A limit the description leaves open reads as the type's own limit.
        /// </summary>
        public Boolean HasMin()
        {
            return GetMin() != long.MinValue;
        }

        public Boolean HasMax()
        {
            return GetMax() != long.MaxValue;
        }

        public unsafe String GetUnit()
        {
            return Native->GetUnit();
        }

        public unsafe IntegerRepresentation GetRepresentation()
        {
            IntegerRepresentation representation;
            return Enum.TryParse(Native->GetRepresentation(), out representation) ? representation : IntegerRepresentation.Undefined;
        }
    }

    public sealed partial class FloatNode
    {
        internal unsafe FloatNode(GenNodeSet parent, INode* node) : base(parent, node)
        {
            m_Node = (IFloat*)node;
        }

        internal unsafe IFloat* Native
        {
            get
            {
                EnsureNotDisposed();
                return m_Node;
            }
        }

        public unsafe double GetValue()
        {
            double value;
            NativeHelper.Check(Native->GetValue(out value));
            return value;
        }

        public unsafe void SetValue(double value)
        {
            NativeHelper.Check(Native->SetValue(value));
        }

        public unsafe double GetMin()
        {
            double value;
            NativeHelper.Check(Native->GetMin(out value));
            return value;
        }

        public unsafe double GetMax()
        {
            double value;
            NativeHelper.Check(Native->GetMax(out value));
            return value;
        }

        public Boolean HasMin()
        {
            return GetMin() != -double.MaxValue;
        }

        public Boolean HasMax()
        {
            return GetMax() != double.MaxValue;
        }

        public unsafe Boolean HasInc()
        {
            return Native->HasInc();
        }

        public unsafe double GetInc()
        {
            double value;
            NativeHelper.Check(Native->GetInc(out value));
            return value;
        }

        public unsafe String GetUnit()
        {
            return Native->GetUnit();
        }

        public unsafe long GetDisplayPrecision()
        {
            return Native->GetDisplayPrecision();
        }
    }

    public sealed partial class BooleanNode
    {
        internal unsafe BooleanNode(GenNodeSet parent, INode* node) : base(parent, node)
        {
            m_Node = (IBoolean*)node;
        }
    }

    public sealed partial class CommandNode
    {
        internal unsafe CommandNode(GenNodeSet parent, INode* node) : base(parent, node)
        {
            m_Node = (ICommand*)node;
        }
    }

    public sealed partial class StringNode
    {
        internal unsafe StringNode(GenNodeSet parent, INode* node) : base(parent, node)
        {
            m_Node = (IString*)node;
        }

        internal unsafe IString* Native
        {
            get
            {
                EnsureNotDisposed();
                return m_Node;
            }
        }

        public unsafe String GetValue()
        {
            String value;
            NativeHelper.Check(Native->GetValue(out value));
            return value;
        }

        public unsafe void SetValue(String value)
        {
            NativeHelper.Check(Native->SetValue(value));
        }

        public unsafe int GetMaxLength()
        {
            long value;
            NativeHelper.Check(Native->GetMaxLength(out value));
            return (int)Math.Min(value, int.MaxValue);
        }
    }

    public sealed partial class EnumerationNode
    {
        public partial class Entry
        {
            internal Entry(EnumEntryInfo info)
            {
                m_Name = info.Name;
                m_DisplayName = info.DisplayName;
                m_Description = info.Description;
                m_ToolTip = info.ToolTip;
                m_Value = info.Value;
            }
        }

        internal unsafe EnumerationNode(GenNodeSet parent, INode* node) : base(parent, node)
        {
            m_Node = (IEnumeration*)node;
        }

        internal unsafe IEnumeration* Native
        {
            get
            {
                EnsureNotDisposed();
                return m_Node;
            }
        }

        /// <summary>
        /// Entries that are implemented and available now, in description order.
        /// </summary>
        public unsafe Entry[] GetAvailableEntries()
        {
            EnumEntryInfo[] entries;
            NativeHelper.Check(Native->GetEntries(out entries));
            List<Entry> available = new List<Entry>();
            foreach (EnumEntryInfo info in entries)
            {
                if (info.IsAvailable)
                    available.Add(new Entry(info));
            }
            return available.ToArray();
        }

        public unsafe long GetIntValue()
        {
            long value;
            NativeHelper.Check(Native->GetIntValue(out value));
            return value;
        }

        public unsafe void SetIntValue(long value)
        {
            NativeHelper.Check(Native->SetIntValue(value));
        }
    }
}
