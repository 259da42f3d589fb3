using System;
using System.Drawing;


namespace WelreVio.Data
{
    #region Class DataViewToolEventArgs
    /// <summary>
    /// Event args of a data view tool event.
    /// </summary>
    public class DataViewToolEventArgs : EventArgs
    {
        /// <summary>
        /// The data view tool.
        /// </summary>
        public IDataViewTool Tool { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataViewToolEventArgs"/> class.
        /// </summary>
        public DataViewToolEventArgs(IDataViewTool tool)
        {
            Tool = tool;
        }
    }
    #endregion // Class DataViewToolEventArgs


    #region Class DataViewToolsetProvider
    /// <summary>
    /// Provides static registry of data view toolsets.
    /// </summary>
    public sealed class DataViewToolsetProvider
    {
        /// <summary>
        /// Gets the data view toolset for a specific data view type.
        /// </summary>
        /// <param name="type">Type of the data view whose tools to provide.</param>
        /// <returns>The data view toolset for the specified view type or null if none is registered.</returns>
        public static IDataViewToolset GetDataViewToolset(Type type)
        {
            IDataViewToolset toolset;
            // A null type gives null rather than the exception Dictionary would throw on a null
            // key.
            if (type == null || !toolsets.TryGetValue(type, out toolset))
                toolset = null;

            return toolset;
        }

        /// <summary>
        /// Adds a toolset.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="toolset">The toolset.</param>
        internal static void AddDataViewToolset(Type type, IDataViewToolset toolset)
        {
            // Overwrites any earlier toolset for the same type; the dictionary is not
            // synchronised, so registration is meant for one thread.
            toolsets[type] = toolset;
        }

        /// <summary>
        /// Removes the data view state associated with a data view from it's toolset.
        /// </summary>
        /// <param name="dataView">The data view to remove the state for.</param>
        public static void RemoveDataViewState(IDataView dataView)
        {
            if (dataView == null) return;

            IDataViewToolset toolset = GetDataViewToolset(dataView.GetType());
            if (toolset == null) return;

            foreach (IDataViewTool tool in toolset.Tools)
            {
                // Only tools that keep per-view state are told; other tools are left alone.
                if (tool is IDataViewStateTool stateTool)
                    stateTool.RemoveViewState(dataView);
            }
        }


        /// <summary>
        /// Filled lazily by DataViewToolset&lt;T&gt;.Instance, so a view type's toolset can be
        /// looked up only after that property has been read once.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<Type, IDataViewToolset> toolsets = new System.Collections.Generic.Dictionary<Type, IDataViewToolset>();
    }
    #endregion // Class DataViewToolsetProvider Class


    #region Class DataViewToolsetBase
    /// <summary>
    /// Base class for data view toolsets.
    /// </summary>
    internal abstract class DataViewToolsetBase : IDataViewToolset
    {
        /// <returns>The data view type associated with this toolset.</returns>
        public abstract Type ViewType { get; }

        /// <summary>
        /// Event fired when the current tool is changed.
        /// </summary>
        public event EventHandler CurrentToolChanged;

        /// <summary>
        /// Event fired when a new tool is registered.
        /// </summary>
        public event EventHandler<DataViewToolEventArgs> ToolRegistered;

        /// <returns>The current tool.</returns>
        public IDataViewTool CurrentTool
        {
            get { return currentTool; }
            set
            {
                // Events fire only on a real change, so assigning the current tool again is a
                // no-op.
                if (currentTool != value)
                {
                    currentTool = value;
                    // The field is updated before notifying, so tool strips and handlers see the
                    // new tool.
                    OnCurrentToolChanged();
                }
            }
        }
        IDataViewTool currentTool;

        /// <returns>The toolset tools.</returns>
        public System.Collections.Generic.IEnumerable<IDataViewTool> Tools { get { return tools; } }
        readonly System.Collections.Generic.HashSet<IDataViewTool> tools = new System.Collections.Generic.HashSet<IDataViewTool>();

        /// <summary>
        /// Called when the current tool is changed.
        /// </summary>
        void OnCurrentToolChanged()
        {
            // Tool strips are refreshed before CurrentToolChanged subscribers run.
            PreviewToolStripManager.UpdateAllToolStrips(this);

            if (CurrentToolChanged != null)
                CurrentToolChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when a new tool is registered.
        /// </summary>
        /// <param name="tool"></param>
        void OnToolRegistered(IDataViewTool tool)
        {
            if (ToolRegistered != null)
                ToolRegistered(this, new DataViewToolEventArgs(tool));
        }

        /// <summary>
        /// Registers a new tool.
        /// </summary>
        /// <param name="tool">The tool.</param>
        internal void RegisterTool(IDataViewTool tool)
        {
            // HashSet ignores duplicate tools, yet ToolRegistered is raised on every call,
            // including repeats.
            tools.Add(tool);
            OnToolRegistered(tool);
        }
    }
    #endregion // Class DataViewToolsetBase


    #region Class DataViewToolset
    /// <summary>
    /// Provides static access to toolsets.
    /// </summary>
    /// <typeparam name="T">Type of the view the toolset is for.</typeparam>
    internal sealed class DataViewToolset<T> : DataViewToolsetBase where T : IDataView
    {
        /// <returns>The data view type associated with this toolset.</returns>
        public override Type ViewType { get { return typeof(T); } }
        
        /// <summary>
        /// Gets the singleton toolset instance.
        /// </summary>
        public static DataViewToolset<T> Instance
        {
            get
            {
                if (instance == null)
                {
                    // The lazy check is not thread-safe; concurrent first access could create two
                    // instances, and the last one registered would win in the provider.
                    instance = new DataViewToolset<T>();
                    // Self-registration here is the only way a toolset enters the provider's
                    // registry.
                    DataViewToolsetProvider.AddDataViewToolset(typeof(T), instance);
                }
                return instance;
            }
        }

        static DataViewToolset<T> instance = null;
    }
    #endregion // Class DataViewToolset


    #region Event args classes
    /// <summary>
    /// Event args of a data view event.
    /// </summary>
    public class DataViewEventArgs : EventArgs
    {
        /// <summary>
        /// The data view.
        /// </summary>
        public IDataView View { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataViewEventArgs"/> class.
        /// </summary>
        public DataViewEventArgs(IDataView view)
        {
            View = view;
        }
    }


    /// <summary>
    /// Event args of a data view setting event.
    /// </summary>
    public class DataViewSettingEventArgs : DataViewEventArgs
    {
        /// <summary>
        /// The setting value.
        /// </summary>
        public bool Value { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataViewSettingEventArgs"/> class.
        /// </summary>
        public DataViewSettingEventArgs(IDataView view, bool value)
            : base(view)
        {
            Value = value;
        }
    }
    #endregion // Event args classes


    #region Class OptionToolBase
    abstract class OptionToolBase : IDataViewOptionTool
    {
        public abstract Image Icon { get; }
        public abstract string Tip { get; }

        public abstract bool GetValue(IDataView view);
        public abstract void SetValue(bool value, IDataView view);
    }
    #endregion // Class OptionToolBase
}
