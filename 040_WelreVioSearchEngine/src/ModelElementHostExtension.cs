/*
 * Extension methods that give a ModelElementHost a display name, a location detail text, a removed
 * flag and an icon. Each one switches on element.Type and reads the matching typed property of the
 * host, and the default branch falls back to element.Port when IsPort is set. IsRemoved checks
 * whether the element can still be reached through its parent module or macrofilter collections.
 * Port cases go to IsPortRemoved, which scans every place in the parent macrofilter that may
 * reference the port.
 */
using System.Drawing;
using System.Linq;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.SearchEngine.Properties;
using ZENLEVIO.Common;

namespace WelreVio.SearchEngine
{
	using Resources = WelreVio.SearchEngine.Properties.Resources;
	public static class ModelElementHostExtension
	{
		/// <summary>
		/// Most types return their own Name; connection roots use the source port's name, data
		/// sources their label, and non-port elements of unlisted types an empty string.
		/// </summary>
		public static string GetFriendlyName(this ModelElementHost element)
		{
			switch (element.Type)
			{
			case ProgramElementType.FilterInstance:
				// Queue access blocks show the type name followed by the queue name in
				// parentheses, so a type named Q with queue A gives "Q(A)".
				if (element.FilterInstance.FilterType.FilterKind == FilterKind.QueueAccessBlock)
				{
					return element.FilterInstance.FilterType.Name + "(" + (element.FilterInstance.FilterType as QueueAccessRepoItem).QueueName + ")";
				}
				return element.FilterInstance.Name;
			case ProgramElementType.Macrofilter:
				return element.Macrofilter.Name;
			case ProgramElementType.MacrofilterVariant:
				return element.MacrofilterVariant.Name;
			case ProgramElementType.Queue:
				return element.Port.Name;
			case ProgramElementType.GlobalParameter:
				return element.GlobalParameter.Name;
			case ProgramElementType.ConnectionsRoot:
				return element.ConnectionSourcePort.Name;
			case ProgramElementType.ConnectionLabel:
				return element.Connection.Name;
			case ProgramElementType.UserType:
				return element.UserType.Name;
			case ProgramElementType.DataConnectionSource:
				return element.DataSource.DataSourceLabel;
			case ProgramElementType.MacrofilterRegister:
				return element.MacrofilterRegister.Name;
			default:
				if (!element.IsPort)
				{
					return string.Empty;
				}
				return element.Port.Name;
			}
		}

		/// <summary>
		/// Returns text that locates the element: the owning module or macrofilter name, or a full
		/// location description for filter instances and ports. A global parameter without a
		/// module, or a user type that is not a ModuleUserType, gives null rather than an empty
		/// string.
		/// </summary>
		public static string GetDetailsInfo(this ModelElementHost element)
		{
			switch (element.Type)
			{
			case ProgramElementType.FilterInstance:
				return element.FilterInstance.FullLocationDescription;
			case ProgramElementType.Macrofilter:
				return element.Macrofilter.ParentModule.Name;
			case ProgramElementType.MacrofilterVariant:
				return element.MacrofilterVariant.ParentMacro.Name;
			case ProgramElementType.Queue:
				return element.QueuePort.ParentModule.Name;
			case ProgramElementType.GlobalParameter:
				return element.GlobalParameter.ParentModule?.Name;
			case ProgramElementType.ConnectionsRoot:
				// Translated prefix followed by the name of the macrofilter that owns the
				// connection's destination port.
				return Translator.Tr("As a Fiche in") + ": " + element.Connection.DestinationPort.ParentMacro.Name;
			case ProgramElementType.UserType:
				return (element.UserType as ModuleUserType)?.Module.Name;
			case ProgramElementType.DataConnectionSource:
				return element.Port.FullLocationDescription;
			case ProgramElementType.MacrofilterRegister:
				return element.MacrofilterRegister.ParentMacro.Name;
			default:
				if (!element.IsPort)
				{
					return string.Empty;
				}
				return element.Port.FullLocationDescription;
			}
		}

		/// <summary>
		/// An element counts as removed when a link up to its module is null or the containing
		/// collection no longer holds it. For example, a macrofilter whose ParentModule is set but
		/// missing from ParentModule.Macrofilters returns true. Non-port elements of unlisted types
		/// return false.
		/// </summary>
		public static bool IsRemoved(this ModelElementHost element)
		{
			switch (element.Type)
			{
			case ProgramElementType.FilterInstance:
				if (element.FilterInstance.ParentMacro != null && element.FilterInstance.ParentMacro.ParentModule != null)
				{
					return !element.FilterInstance.ParentMacro.ParentModule.Macrofilters.Contains(element.FilterInstance.ParentMacro);
				}
				return true;
			case ProgramElementType.Macrofilter:
				if (element.Macrofilter.ParentModule != null)
				{
					return !element.Macrofilter.ParentModule.Macrofilters.Contains(element.Macrofilter);
				}
				return true;
			case ProgramElementType.MacrofilterVariant:
				// A variant is checked only while its parent macrofilter is still in its module;
				// after that, it must also appear in that macrofilter's Variants.
				if (element.ParentMacrofilter != null && element.ParentMacrofilter.ParentModule != null && element.ParentMacrofilter.ParentModule.Macrofilters.Contains(element.ParentMacrofilter))
				{
					return !element.ParentMacrofilter.Variants.Contains(element.MacrofilterVariant);
				}
				return true;
			case ProgramElementType.Queue:
				if (element.QueuePort.ParentModule != null)
				{
					return !element.QueuePort.ParentModule.Externals.Contains<Port>(element.Port);
				}
				return true;
			case ProgramElementType.GlobalParameter:
				if (element.GlobalParameter.ParentModule != null)
				{
					return !element.GlobalParameter.ParentModule.Externals.Contains(element.GlobalParameter);
				}
				return true;
			case ProgramElementType.UserType:
				// A user type that is not a ModuleUserType has no module and counts as removed.
				if ((element.UserType as ModuleUserType)?.Module != null)
				{
					return !(element.UserType as ModuleUserType).Module.UserTypeNames.Contains(element.UserType.Name);
				}
				return true;
			case ProgramElementType.ConnectionsRoot:
				// Connection roots are judged only by whether the connection still has a source
				// port.
				return element.Connection.SourcePort == null;
			case ProgramElementType.DataConnectionSource:
				// A data source is removed if its port is removed or it no longer has a label.
				if (!IsPortRemoved(element.Port))
				{
					return !element.DataSource.HasLabel;
				}
				return true;
			case ProgramElementType.MacrofilterRegister:
				// Requires the module to still list the host's ParentMacrofilter and the register
				// to have a ParentMacro, which must still list the register.
				if (element.MacrofilterRegister.ParentModule != null && element.MacrofilterRegister.ParentModule.Macrofilters.Contains(element.ParentMacrofilter) && element.MacrofilterRegister.ParentMacro != null)
				{
					return !element.MacrofilterRegister.ParentMacro.Registers.Contains(element.MacrofilterRegister);
				}
				return true;
			default:
				if (element.IsPort)
				{
					return IsPortRemoved(element.Port);
				}
				return false;
			}
		}

		/// <summary>
		/// A port is live only if its macrofilter is still in its module, has at least one variant,
		/// and some part of that macrofilter still references the port. For example, a port whose
		/// macrofilter has zero variants is always reported as removed.
		/// </summary>
		private static bool IsPortRemoved(Port port)
		{
			if (port.ParentMacro != null && port.ParentModule != null && port.ParentModule.Macrofilters.Contains(port.ParentMacro) && port.ParentMacro.Variants.Any())
			{
				// Looks at the port lists of instances in every variant, plus the instances of the
				// port's macro section when it has one.
				bool usedByInstance = port.ParentMacro.Variants.Any((MacrofilterVariant v) => v.Instances.Any((FilterInstance instance) => instance.Ports.Contains(port))) || (port.ParentMacroSection != null && port.ParentMacroSection.Instances.Any((FilterInstance instance) => instance.Ports.Contains(port)));
				bool usedAsVariantInput = port.ParentMacro.Variants.Any((MacrofilterVariant v) => v.Inputs.Any((MacrofilterVariantInput i) => i == port));
				// Matches when the port is a variant start port property whose Parent is among the
				// macrofilter's StartPortProperties; for other port kinds the as-cast yields null.
				bool usedAsStartProperty = port.ParentMacro.StartPortProperties.Any((MacrofilterStartPortProperty p) => p == (port as MacrofilterVariantStartPortProperty)?.Parent);
				bool usedAsVariantOutput = port.ParentMacro.Variants.Any((MacrofilterVariant v) => v.Outputs.Any((MacrofilterVariantOutput o) => o == port));
				bool usedAsEndProperty = port.ParentMacro.Variants.Any((MacrofilterVariant v) => v.EndPortProperties.Any((MacrofilterVariantEndPortProperty p) => p == port));
				// A register references the port through its start port, any variant of its end
				// port, a start port property tied to its start port, or the end port resolved for
				// any variant of the macrofilter.
				bool usedByRegister = port.ParentMacro.Registers.Any(delegate(MacrofilterRegister r)
				{
					if ((r.StartPort != null && ((VariantableStartPort)r.StartPort).Port == port) || (r.EndPort != null && r.EndPort.Variants.Any((VariantEndPort v) => v == port)) || MacrofilterInputsHelper.PortProperties(r).Any((MacrofilterStartPortProperty p) => port is MacrofilterVariantStartPortProperty && p.Equals((port as MacrofilterVariantStartPortProperty).Parent)))
					{
						return true;
					}
					if (r.EndPort != null)
					{
						return r.ParentMacro.Variants.Any((MacrofilterVariant v) => r.EndPort.GetVariantPort(v) == port);
					}
					return false;
				});
				return !(usedByInstance || usedAsVariantInput || usedAsStartProperty || usedAsEndProperty || usedAsVariantOutput || usedByRegister);
			}
			return true;
		}

		/// <summary>
		/// Any element whose object is a repository item with an Icon16 gets a new Bitmap copy of
		/// that image before any type-based choice. Non-port elements of unlisted types get a blank
		/// 16 by 16 bitmap.
		/// </summary>
		public static Image GetIcon(this ModelElementHost element)
		{
			if ((element.Object as IRepoItem)?.Icon16 != null)
			{
				return new Bitmap((element.Object as IRepoItem).Icon16);
			}
			switch (element.Type)
			{
			case ProgramElementType.Macrofilter:
				// Task macrofilters whose use type is neither Normal nor WorkerTask fall through
				// to the plain macrofilter icon, as do unlisted structures.
				switch (element.Macrofilter.Structure)
				{
				case MacroStructure.Task:
					switch (element.Macrofilter.UseType)
					{
					case MacroUseType.Normal:
						return Resources.macrofilter_task;
					case MacroUseType.WorkerTask:
						return Resources.macrofilter_worker;
					}
					break;
				case MacroStructure.Step:
					return Resources.macrofilter;
				case MacroStructure.VariantStep:
					return Resources.macrofilter_variant;
				}
				return Resources.macrofilter;
			case ProgramElementType.MacrofilterVariant:
				// The error handler check comes first, so an error handler variant never gets the
				// default-variant icon.
				if (element.MacrofilterVariant.Structure == VariantStructure.ErrorHandler)
				{
					return Resources.error_handler;
				}
				if (element.MacrofilterVariant.Label.IsDefault)
				{
					return Resources.varinat_default;
				}
				return Resources.variant;
			case ProgramElementType.Queue:
				return Resources.queueparameter;
			case ProgramElementType.GlobalParameter:
			case ProgramElementType.ConnectionsRoot:
				return Resources.globalparameter;
			case ProgramElementType.FilterInstance:
				if (element.FilterInstance.FilterType.FilterKind == FilterKind.QueueAccessBlock)
				{
					return Resources.queueparameter;
				}
				// Filter types without an Icon16 fall back to the generic filter image.
				return (element.FilterInstance.FilterType.Icon16 == null) ? Resources.filter : new Bitmap(element.FilterInstance.FilterType.Icon16);
			case ProgramElementType.UserType:
				return Resources.user_type;
			case ProgramElementType.DataConnectionSource:
				return Resources.fiche;
			case ProgramElementType.MacrofilterRegister:
				return Resources.register;
			default:
				if (element.IsPort)
				{
					// Ports of filters named in Consts.SpecialFilters use the global parameter
					// icon; for ports that are not IFilterInstancePort the name is null and
					// matches neither entry.
					if (Consts.SpecialFilters.Any((string filterName) => filterName == (element.Port as IFilterInstancePort)?.ParentFilter.Name))
					{
						return Resources.globalparameter;
					}
					// The input test runs before the diagnostic test, so a diagnostic input port
					// still gets port_in.
					if (element.Port is InputPort)
					{
						return Resources.port_in;
					}
					if (element.Port.IsDiagnostic)
					{
						return Resources.port_diag;
					}
					return Resources.port_out;
				}
				return new Bitmap(16, 16);
			}
		}
	}
}
