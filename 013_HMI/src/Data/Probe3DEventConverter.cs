/*
 * Exposes a probe event's point to Garmetra as one parameter named Point of type Point3D.
 */
using System;
using System.Collections.Generic;

namespace HMI.Data
{
	class Probe3DEventConverter : IGarmetraEventConverter
	{
		public IList<EventParameterDescription> ParametersDescription { get; private set; }

		public Probe3DEventConverter()
		{
			ParametersDescription = Array.AsReadOnly(new[]
			{
				new EventParameterDescription("Point", Garmetra.Type.Env.GetType("Point3D"), "Coordinates of the probed point."),
			});
		}

		public Type GetEventArgsType()
		{
			return typeof(Controls.Probe3DEventArgs);
		}

		public void ConvertParameter(EventArgs args, int parameterIndex, Garmetra.Data data)
		{
			var caa = (Controls.Probe3DEventArgs)args;
			// Only index 0 exists; it copies X, Y and Z into the first three fields of the target
			// struct, and any other index throws.
			if (parameterIndex == 0)
			{
				var str = data.asStruct();
				str[0].asFloat().Value = caa.Point.X;
				str[1].asFloat().Value = caa.Point.Y;
				str[2].asFloat().Value = caa.Point.Z;
			}
			else
				throw new ArgumentOutOfRangeException();
		}
	}
}
