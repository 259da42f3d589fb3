/*
 * Loads and serializes the HMI canvas in the designer. HMILoader keeps the root "HMI" XML element
 * given through SetHMIDocument. When loading begins, it creates the HMICanvas root component and
 * switches on tray auto-arrange for its designer. It then either resets the canvas to defaults or
 * deserializes the window properties and then the controls. DesignerSerializationService adapts
 * the host's ComponentSerializationService to IDesignerSerializationService through serialization
 * stores. HMICanvas is the root control: it holds the runtime window settings and acts as a
 * container for non-visual components kept in its own list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using ZENLEVIO.Common;
using HMI.Data;
using HMI.Design.Data;
using HMI.Design.Properties;

namespace HMI.Design
{
	internal class HMILoader : DesignerLoader
	{
		private XmlElement xmlDescriptor;

		/// <summary>
		/// A null document clears the descriptor, so the next load resets the canvas to defaults.
		/// Otherwise the root element must be named "HMI", or an ApplicationException is thrown and
		/// the previous descriptor is kept.
		/// </summary>
		public void SetHMIDocument(XmlDocument document)
		{
			if (document == null)
			{
				xmlDescriptor = null;
				return;
			}

			if (document.DocumentElement == null || document.DocumentElement.Name != "HMI")
				throw new ApplicationException("No main \"HMI\" element in hmi definition file.");
			xmlDescriptor = document.DocumentElement;
		}

		/// <summary>
		/// Resets every property to its default through its property descriptor, then sets Size and
		/// Name explicitly. They are set after the loop because the loop resets them too.
		/// </summary>
		public static void ResetRootControl(Control rootControl)
		{
			foreach (PropertyDescriptor pDesc in TypeDescriptor.GetProperties(rootControl))
				// Mono's MaximumSize gives its reset value (AmbientValue) as the text "{Width=0, Height=0}",
				// which ResetValue cannot set: it takes the empty size, its default.
				if (pDesc.Name == nameof(Control.MaximumSize))
					rootControl.MaximumSize = Size.Empty;
				else
					pDesc.ResetValue(rootControl);
            rootControl.Size = HMIGlobalOptions.DefaultClientSize;
            rootControl.Name = "HMICanvas";
		}

		/// <summary>
		/// With no descriptor the canvas is only reset. Otherwise each root property is read from
		/// the child element of the same name, except Size, which is read from the ClientSize
		/// element.
		/// </summary>
		private void LoadControls(Control rootControl, IServiceProvider serviceProvider)
		{
			if (xmlDescriptor == null)
			{
				ResetRootControl(rootControl);
				return;
			}

			var deserialization = new HMIDesignerDeserialization((HMIControlsService)serviceProvider.GetService(typeof(HMIControlsService)));
			var properties = TypeDescriptor.GetProperties(rootControl);

			// Layout is suspended for the whole deserialization and resumed in finally without
			// forcing a layout pass.
			rootControl.SuspendLayout();
			try
			{
				deserialization.DeserializeProperty(properties["WindowMode"], rootControl, xmlDescriptor["WindowMode"]);
				deserialization.DeserializeProperty(properties["Size"], rootControl, xmlDescriptor["ClientSize"]);
				deserialization.DeserializeProperty(properties["WindowTitle"], rootControl, xmlDescriptor["WindowTitle"]);
				deserialization.DeserializeProperty(properties["WindowIcon"], rootControl, xmlDescriptor["WindowIcon"]);
				deserialization.DeserializeProperty(properties["ToolbarVisible"], rootControl, xmlDescriptor["ToolbarVisible"]);
				deserialization.DeserializeProperty(properties["ProgramControllerVisible"], rootControl, xmlDescriptor["ProgramControllerVisible"]);
				deserialization.DeserializeProperty(properties["PreventWindowClose"], rootControl, xmlDescriptor["PreventWindowClose"]);
				deserialization.DeserializeProperty(properties["ConsoleEnabled"], rootControl, xmlDescriptor["ConsoleEnabled"]);
				deserialization.DeserializeProperty(properties["Font"], rootControl, xmlDescriptor["Font"]);
				deserialization.DeserializeProperty(properties["BackColor"], rootControl, xmlDescriptor["BackColor"]);
				deserialization.DeserializeProperty(properties["ForeColor"], rootControl, xmlDescriptor["ForeColor"]);
				deserialization.DeserializeProperty(properties["BackgroundImage"], rootControl, xmlDescriptor["BackgroundImage"]);
				deserialization.DeserializeProperty(properties["BackgroundImageLayout"], rootControl, xmlDescriptor["BackgroundImageLayout"]);
			    deserialization.DeserializeProperty(properties["ScaleControlsOnDifferentDPI"], rootControl, xmlDescriptor["ScaleControlsOnDifferentDPI"]);

				// Controls deserialization MUST BE the last operation because it involves operations on macrofilter converters which
				// may use descriptions from HMICanvas (e.g. ToolbarVisible)
				var controlsElement = xmlDescriptor["Controls"];
                if (controlsElement != null)
                {
                    deserialization.DeserializeControls(rootControl, controlsElement);
                    // The flag is read from the canvas after it was deserialized above, so the
                    // loaded document decides whether DPI scaling runs. Scaling is skipped when
                    // there is no Controls element.
                    if ((bool)properties["ScaleControlsOnDifferentDPI"].GetValue(rootControl))
                    {                        
                        Loader.PerformDPIScaling(xmlDescriptor, rootControl);
                    }
	                deserialization.ResumeControlsLayout();
                }
			}
			finally
			{
				rootControl.ResumeLayout(false);
			}
			// Reached only when the try block completed; if an exception propagates, suspended
			// macrofilters are not resumed.
			deserialization.ResumeSuspendedMacrofilters();
		}

		/// <summary>
		/// Creates the root component first so that its designer exists, then loads into it and
		/// reports a successful load to the host with no error list.
		/// </summary>
		public override void BeginLoad(IDesignerLoaderHost loaderHost)
		{
			var rootControl = (Control) loaderHost.CreateComponent(typeof (HMICanvas), "HMICanvas");
			var designer = loaderHost.GetDesigner(rootControl) as DocumentDesigner;
			if (designer != null)
			{
				// TrayAutoArrange is non-public, so it is set through reflection; if the property
				// is not found, it is left unchanged.
				PropertyInfo trayAutoArrange = typeof (DocumentDesigner).GetProperty("TrayAutoArrange", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance);
				if (trayAutoArrange != null)
					trayAutoArrange.SetValue(designer, true);
			}

			LoadControls(rootControl, loaderHost);
			loaderHost.EndLoad(typeof(HMICanvas).FullName, true, null);
		}

		public override void Dispose()
		{
		}
	}

	/// <summary>
	/// Connects IDesignerSerializationService to the host's ComponentSerializationService, which is
	/// fetched once at construction.
	/// </summary>
	internal class DesignerSerializationService : IDesignerSerializationService
	{
		private readonly ComponentSerializationService componentSerialization;

		public DesignerSerializationService(IServiceProvider serviceProvider)
		{
			componentSerialization = (ComponentSerializationService) serviceProvider.GetService(typeof (ComponentSerializationService));
		}

		/// <summary>
		/// Anything other than a SerializationStore yields null instead of an exception.
		/// </summary>
		public ICollection Deserialize(object serializationData)
		{
			var data = serializationData as SerializationStore;
			if (data == null)
				return null;
			return componentSerialization.Deserialize(data);
		}

		public object Serialize(ICollection objects)
		{
			// Every object is serialized into one new store, which is closed before it is
			// returned. A null collection gives an empty, closed store.
			SerializationStore serializationData = componentSerialization.CreateStore();

			if (objects != null)
				foreach (object component in objects)
					componentSerialization.Serialize(serializationData, component);

			serializationData.Close();
			return serializationData;
		}
	}

	[ToolboxBitmap(typeof(Panel))]
	[Description("Main HMI control.")]
	public class HMICanvas : UserControl, IContainer
    {
        private bool toolbarVisible = true;
        private bool programControllerVisible = true;
        private bool consoleEnabled = true;
        private bool scaleControlsOnDifferentDPI = true;
		private HMIWindowMode windowMode;
		private string windowTitle;
		private HmiIcon windowIcon;
		private bool preventWindowClose;

		/// <summary>
		/// Non-visual components held by the canvas as a container; they are disposed with it.
		/// </summary>
		private readonly List<IComponent> components;

		public HMICanvas()
		{
			// The default title, also used by ShouldSerializeWindowTitle and ResetWindowTitle; all
			// three must stay equal.
			windowTitle = "TallaRo - %projectpath%";
			windowIcon = Loader.DefaultHmiIcon;
			components = new List<IComponent>();
		}

		protected override Size DefaultSize
		{
			get { return HMIGlobalOptions.DefaultClientSize; }
		}

		[Category("AVExecutor Behavior")]
		[Description("Determines mode of TallaRo Executor window when running this program.")]
		[DefaultValue(HMIWindowMode.HostedMode)]
		public HMIWindowMode WindowMode
		{
			get { return windowMode; }
			set { windowMode = value; }
		}

		[Category("AVExecutor Behavior")]
		[Description("Title of the executor window.\nUse %projectpath% keyword to include project full path that will be opened,\nor %projectname% to include only its name.")]
		public string WindowTitle
		{
			get { return windowTitle; }
			set { windowTitle = value; }
		}

		/// <summary>
		/// The component model finds ShouldSerialize and Reset methods by name, so the title is
		/// saved only when it differs from the default.
		/// </summary>
		private bool ShouldSerializeWindowTitle()
		{
			return windowTitle != "TallaRo - %projectpath%";
		}

		private void ResetWindowTitle()
		{
			windowTitle = "TallaRo - %projectpath%";
		}

		[Category("AVExecutor Behavior")]
		[Description("Icon of the executor window.")]
		public HmiIcon WindowIcon
		{
			get { return windowIcon; }
			// Assigning null stores the default icon instead.
			set { windowIcon = value ?? Loader.DefaultHmiIcon; }
		}

		private bool ShouldSerializeWindowIcon()
		{
			// Compares icon bytes, not references, so an icon whose content matches the default is
			// not saved.
			return !windowIcon.IconData.SequenceEqual(Loader.DefaultHmiIcon.IconData);
		}

		private void ResetWindowIcon()
		{
			windowIcon = Loader.DefaultHmiIcon;
		}

		[Category("AVExecutor Behavior")]
        [Description("Sets visibility of the runtime application toolbar.")]
        [DefaultValue(true)]
		public bool ToolbarVisible
        {
			get { return toolbarVisible; }
			set { toolbarVisible = value; }
		}

		[Category("AVExecutor Behavior")]
        [Description("Enables or disables console in runtime application.")]
        [DefaultValue(true)]
        public bool ConsoleEnabled
        {
            get { return consoleEnabled; }
            set { consoleEnabled = value; }
        }

		[Category("AVExecutor Behavior")]
        [Description("Sets visibility of program control buttons on runtime application toolbar.")]
        [DefaultValue(true)]
		public bool ProgramControllerVisible
        {
			get { return programControllerVisible; }
			set { programControllerVisible = value; }
		}

		[Category("AVExecutor Behavior")]
        [Description("When set to True prevents the user from closing the TallaRo Executor window when the program is running.")]
        [DefaultValue(false)]
		public bool PreventWindowClose
        {
			get { return preventWindowClose; }
			set { preventWindowClose = value; }
		}

        [Category("Layout")]
        [Description("When set to True, location and size of controls will be scaled according to DPI of development and runtime computer. Scaling is performed during project loading.")]
        [DefaultValue(true)]
        public bool ScaleControlsOnDifferentDPI
        {
            get { return scaleControlsOnDifferentDPI; }
            set { scaleControlsOnDifferentDPI = value; }
        }

		/// <summary>
		/// The base control is disposed first. Contained components are disposed and the list
		/// cleared only when disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				foreach (var component in components)
					component.Dispose();
				components.Clear();
			}
		}

		/// <summary>
		/// Returns a new collection over a copy of the list, so later Add or Remove calls do not
		/// change a collection already handed out.
		/// </summary>
		public ComponentCollection Components
		{
			get { return new ComponentCollection(components.ToArray()); }
		}

		/// <summary>
		/// Throws if a component already in the list is sited under this name. The name is used
		/// only for this check, and the component is stored without being sited.
		/// </summary>
		public void Add(IComponent component, string name)
		{
			if (components.Any(c => c.Site != null && c.Site.Name == name))
				throw new ArgumentException(string.Format("Component with name \"{0}\" already exists in the container", name));
			components.Add(component);
		}

		public void Add(IComponent component)
		{
			components.Add(component);
		}

		/// <summary>
		/// Removes the first matching entry; a component not in the list is ignored.
		/// </summary>
		public void Remove(IComponent component)
		{
			components.Remove(component);
		}
    }
}
