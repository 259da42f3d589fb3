/*
 * Toolbox item that allows at most one instance of its type per designer container. If a component
 * of that type already exists, it selects that component instead of creating a new one.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace HMI
{
	/// <summary>
	/// Ensures that only one component instance will be created when dragged from toolbox.
	/// </summary>
	class SingletonToolboxItem : ToolboxItem
	{
		public SingletonToolboxItem(Type toolType)
			: base(toolType)
		{
		}

		protected override IComponent[] CreateComponentsCore(IDesignerHost host)
		{
			if (host != null)
			{
				string tn = this.TypeName;
				foreach (object o in host.Container.Components)
				{
					// The full type name must match exactly, so a subclass instance does not
					// count. Returning an empty array creates nothing.
					if (o.GetType().FullName == tn)
					{
						ISelectionService ss = (ISelectionService)host.GetService(typeof(ISelectionService));
						if (ss != null)
							ss.SetSelectedComponents(new object[] { o }, SelectionTypes.Replace);
						return new IComponent[0];
					}
				}
			}
			return base.CreateComponentsCore(host);
		}
	}
}
