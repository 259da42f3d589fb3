/*
 * A compact block for a filter instance that always reports having extra actions. When the
 * instance's filter type is a global parameter access item, those extra commands are the
 * selectable global parameter items from the context menu builder.
 */
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;
using FilterInstance = WelreVio.Program.FilterInstance;
using ToolStripItem = System.Windows.Forms.ToolStripItem;

namespace WelreVio.Controls.ProgramEditor
{
	internal class MinimalGlobalParameterAccessBlock : MinimalInstanceBlock
	{
		public MinimalGlobalParameterAccessBlock(IProgramView view, IBlockLayoutManager layoutManager, FilterInstance filterInstance) : base(view, layoutManager, filterInstance)
		{

		}

		protected override bool HasAdditionalActions => true;

		protected override IEnumerable<ToolStripItem> OnGetAdditionalCommands()
		{
			if (this.FilterInstance.FilterType is GlobalParameterAccessRepoItem)
			{
				foreach (var item in this.View.ViewController.ContextMenuBuilder.GetSelectableGlobalParameterItems(FilterInstance).ToArray())
				{
					yield return item;
				}
			}
		}
	}
}
