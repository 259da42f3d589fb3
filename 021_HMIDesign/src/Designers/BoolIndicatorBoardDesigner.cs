/*
 * Seeds a newly created BoolIndicatorBoard with three placeholder variables, but only if its
 * Variables list is still empty.
 */
using HMI.Controls;
using System.Collections;
using System.Windows.Forms.Design;
namespace HMI.Design.Designers
{
	class BoolIndicatorBoardDesigner : ControlDesigner
	{
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);
			BoolIndicatorBoard control = Control as BoolIndicatorBoard;
			if ((control != null) && (control.Variables.Count == 0))
			{
				control.Variables.Add("Variable 1");
				control.Variables.Add("Variable 2");
				control.Variables.Add("Variable 3");
			}
		}
	}
}
