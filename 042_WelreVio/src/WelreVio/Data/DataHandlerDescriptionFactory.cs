/*
 * Turns plugin types found by reflection into descriptions the handler manager can keep.
 * CreateDescription sends types implementing IDataView down the view path and all others down the
 * editor path. Each path checks for a public static capability method with a fixed signature and
 * returns null when it is absent. View descriptions bind that method to a delegate, and editor
 * descriptions call it through reflection. Dialog and inline editor descriptions create new plugin
 * instances on request.
 */
using TallaRo.Data.Dialogs;
using TallaRo.Data.InlineEditors;
using System;
using System.Reflection;
using System.Windows.Forms;
using WelreVio.Program;

namespace WelreVio.Data
{
    /// <summary>
    /// Base for all descriptions. Every name and assembly property is read from the wrapped handler
    /// type.
    /// </summary>
    public abstract class DataHandlerDescription
    {
        private Type dataHandlerType;

        public string Name { get { return dataHandlerType.Name; } }
        public string FullName { get { return dataHandlerType.FullName; } }
        public Assembly Assembly { get { return dataHandlerType.Assembly; } }
        public Type HandlerType { get { return dataHandlerType; } }

        protected DataHandlerDescription(Type type)
        {
            this.dataHandlerType = type;
        }
    }

    internal static class DataHandlerDescriptionFactory
    {
        private static DataHandlerDescription CreateEditorDescription(Type type, MethodInfo isTypeSupportedMethod)
        {
            // The dialog interface is checked first, so a type implementing both IDataDialog and
            // IEditPlugin becomes a dialog description. A type implementing neither gives null.
            if (type.GetInterface(typeof(IDataDialog).ToString()) != null)
                return new DataDialogDescription(type, isTypeSupportedMethod);
            if (type.GetInterface(typeof(IEditPlugin).ToString()) != null)
                return new DataInlineEditorDescription(type, isTypeSupportedMethod);
            return null;
        }

        public static DataHandlerDescription CreateViewDescription(Type type)
        {
            // Requires a public static GetPortSupportLevel(Port) returning PortSupportType on a
            // concrete Control type. Any mismatch yields null.
            var getPortSupportLevelMethodInfo = type.GetMethod("GetPortSupportLevel", new Type[] { typeof(Port) });
            if (getPortSupportLevelMethodInfo != null &&
                getPortSupportLevelMethodInfo.IsStatic &&
                getPortSupportLevelMethodInfo.ReturnType == typeof(PortSupportType) &&
                !type.IsAbstract &&
                typeof(Control).IsAssignableFrom(type))
            {
                return new DataViewDescription(type, getPortSupportLevelMethodInfo);
            }
            return null;
        }

        public static DataHandlerDescription CreateEditorDescription(Type type)
        {
            var isTypeSupportedMethodInfo = type.GetMethod("IsTypeSupported", new Type[] { typeof(string) });
            if (isTypeSupportedMethodInfo != null &&
                isTypeSupportedMethodInfo.IsStatic &&
                isTypeSupportedMethodInfo.ReturnType == typeof(bool) &&
                !type.IsAbstract)
            {
                return CreateEditorDescription(type, isTypeSupportedMethodInfo);
            }

            return null;
        }

        public static DataHandlerDescription CreateDescription(Type type)
        {
            // A view type that fails the view checks is not retried as an editor; it yields null.
            if (type.GetInterface(typeof(IDataView).ToString()) != null)
                return CreateViewDescription(type);

            return CreateEditorDescription(type);
        }
    }

    public class DataViewDescription : DataHandlerDescription
    {
        private delegate PortSupportType GetPortSupportLevelDelegate(Port port);

        private GetPortSupportLevelDelegate GetPortSupportLevelMethod;

        internal DataViewDescription(Type type, MethodInfo getPortSupportLevelMethodInfo)
            : base(type)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            // Rejects any type that is not a concrete, non-generic class implementing IDataView.
            if (!type.IsClass || type.IsGenericTypeDefinition || type.IsAbstract || !typeof(IDataView).IsAssignableFrom(type))
                throw new ArgumentException("Invalid type definition for view plugin type.");

            // Binds the static method once, so each later query is a direct delegate call.
            GetPortSupportLevelMethod = (GetPortSupportLevelDelegate)Delegate.CreateDelegate(typeof(GetPortSupportLevelDelegate), getPortSupportLevelMethodInfo);
        }

        public PortSupportType GetPortSupportLevel(Port port)
        {
            // Invalid or generic port data types get None here without asking the plugin.
            if (!port.DataType.IsValid || port.DataType.IsGeneric)
                return PortSupportType.None;
            return GetPortSupportLevelMethod(port);
        }
    }

    internal class DataEditorDescription : DataHandlerDescription
    {
        private MethodInfo isTypeSupportedMethod;

        internal DataEditorDescription(Type type, MethodInfo isTypeSupportedMethod)
            : base(type)
        {
            this.isTypeSupportedMethod = isTypeSupportedMethod;
        }

        public bool IsTypeSupported(string typeName)
        {
            // Null, empty or whitespace names return false before the plugin's static method is
            // invoked with a null target.
            if (string.IsNullOrWhiteSpace(typeName))
                return false;

            return (bool)isTypeSupportedMethod.Invoke(null, new[] { (object)typeName });
        }
    }

    internal class DataDialogDescription : DataEditorDescription
    {
        public DataDialogDescription(Type type, MethodInfo isTypeSupportedMethod)
            : base(type, isTypeSupportedMethod)
        { }

        public IDataDialog GetDialog()
        {
            // Creates a new instance on every call through the public parameterless constructor.
            return HandlerType.GetConstructor(Type.EmptyTypes).Invoke(null) as IDataDialog;
        }
    }

    internal class DataInlineEditorDescription : DataEditorDescription
    {
        public DataInlineEditorDescription(Type type, MethodInfo isTypeSupportedMethod)
            : base(type, isTypeSupportedMethod)
        { }

        public IEditPlugin GetEditor()
        {
            // Like GetDialog, each call yields a separate editor instance.
            return HandlerType.GetConstructor(Type.EmptyTypes).Invoke(null) as IEditPlugin;
        }
    }
}
