/*
 * Selection rules that allow resizing by the left and right edges only, never by the top or
 * bottom.
 */
using System.Windows.Forms.Design;
namespace HMI.Design.Designers
{
	class FixedHeightControlDesigner : ControlDesigner
	{
		public override SelectionRules SelectionRules
		{
			get { return base.SelectionRules & ~SelectionRules.TopSizeable & ~SelectionRules.BottomSizeable; }
		}
	}
}
