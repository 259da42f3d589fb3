/*
 * Output connector that, when its port's label source has a label, stores that label's text and a
 * colour from the view's data source colour provider. The visualizer uses them to size and tint
 * the port.
 */
using System.Drawing;
using System.Windows.Forms;

using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	internal partial class DataSourceBlockPort : BlockOutputConnector, IHotElement
	{
		public Color Color { get; }
		public Color SelectionColor { get; }
		
		public string Label { get; }
		/// <summary>
		/// Read from the port every time, while Label and Color are set only once in the
		/// constructor.
		/// </summary>
		public bool HasLabel => DataSourceHelper.GetLabelSource(Port)?.HasLabel ?? false;
		
		bool IHotElement.IsHot { get; set; }
		bool IHotElement.Visible { get; set; }
		bool IHotElement.CanHide { get; set; }
		Cursor IHotElement.Cursor => Cursors.Default;
		string IHotElement.Text => Label;
		
		public int ZIndex { get; set; }
		
		public DataSourceBlockPort(Port port, Block parentContainer) : this(port, parentContainer, null)
		{
		}

		public DataSourceBlockPort(Port port, Block parentContainer, ArraySyncGroupVisualization arraySyncVisualization)
			: base(port, parentContainer, arraySyncVisualization)
		{
			// Without a label, Label stays null and Color keeps its default value.
			if (DataSourceHelper.GetLabelSource(port) is ILabelablePort labelable && labelable.HasLabel)
			{
				Label = labelable.DataSourceLabel;
				Color = parentContainer.View.DataSourceColorProvider.GetLabelColor(labelable);
			}
		}
	}
}
