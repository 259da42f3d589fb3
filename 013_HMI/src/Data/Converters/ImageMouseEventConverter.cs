/*
 * Exposes ImageMouseEventArgs to Garmetra as four event parameters: the image-space location as a
 * Point2D, and one bool for each of the left, middle and right buttons. ConvertParameter fills the
 * data for the parameter described at the same position in ParametersDescription.
 */
using System;
using Garmetra;
using HMI.Controls;
using System.Windows.Forms;
using System.Collections.Generic;

namespace HMI.Data.Converters
{
	class ImageMouseEventConverter : IGarmetraEventConverter
	{
		public IList<EventParameterDescription> ParametersDescription { get; private set; }

		/// <summary>
		/// Types are fetched from the type environment at construction, so "Point2D" and "Bool"
		/// must exist by then. The order of this array defines the indexes that ConvertParameter
		/// uses.
		/// </summary>
		public ImageMouseEventConverter()
		{
			ParametersDescription = Array.AsReadOnly(new[] {
				new EventParameterDescription("Location", Garmetra.Type.Env.GetType("Point2D"), "Coordinates of the mouse cursor in image space."),
				new EventParameterDescription("LeftButton", Garmetra.Type.Env.GetType("Bool"), "Indicates whether the left mouse button was pressed."),
				new EventParameterDescription("MiddleButton", Garmetra.Type.Env.GetType("Bool"), "Indicates whether the middle mouse button was pressed."),
				new EventParameterDescription("RightButton", Garmetra.Type.Env.GetType("Bool"), "Indicates whether the right mouse button was pressed.")
			});
		}

		public System.Type GetEventArgsType()
        {
			return typeof(ImageMouseEventArgs);
		}

		public void ConvertParameter(EventArgs args, int parameterIndex, Garmetra.Data data)
		{
			ImageMouseEventArgs ie = (ImageMouseEventArgs)args;
			switch (parameterIndex)
			{
			case 0:
				// The location is written through the struct's "X" and "Y" fields as reals.
				data.asStruct()["X"].asReal().Value = ie.X;
				data.asStruct()["Y"].asReal().Value = ie.Y;
				break;

			case 1:
				// Button is tested as flags, so when several buttons are pressed at once, each one
				// reports true.
				data.asBool().Value = (ie.Button & MouseButtons.Left) != 0;
				break;
			
			case 2:
				data.asBool().Value = (ie.Button & MouseButtons.Middle) != 0;
				break;
			
			case 3:
				data.asBool().Value = (ie.Button & MouseButtons.Right) != 0;
				break;

			default:
				// Any index outside 0..3 throws ArgumentOutOfRangeException.
				throw new ArgumentOutOfRangeException();
			}
		}
	}
}
