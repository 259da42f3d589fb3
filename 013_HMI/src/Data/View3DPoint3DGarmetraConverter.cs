/*
 * Converts in both directions between the Garmetra Point3D struct and View3D.Point3D, reading and
 * writing the first three struct fields as X, Y and Z floats.
 */
using System;

namespace HMI.Data
{
	class View3DPoint3DGarmetraConverter : IGarmetraConverter
	{
		public Type GetConverterType()
		{
			return typeof(View3D.Point3D);
		}

		public string GetTypeName()
		{
			return "Point3D";
		}

		public bool ShouldDispose(object data)
		{
			return false;
		}

		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			return type.GetRootType().Kind == Garmetra.TypeKind.STRUCT && type.Name == "Point3D" ?GarmetraConversionMode.Full : GarmetraConversionMode.None;
		}

		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			return type.GetRootType().Kind == Garmetra.TypeKind.STRUCT && type.Name == "Point3D" ? GarmetraConversionMode.Full : GarmetraConversionMode.None;
		}

		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			var str = sourceData.asStruct();
			var point = new HMI.View3D.Point3D(str[0].asFloat().Value, str[1].asFloat().Value, str[2].asFloat().Value);
			// A change is reported only when the new point differs from the current destination;
			// an equal value returns false and leaves destinationData as it was.
			if (destinationData != null && point.Equals(destinationData))
				return false;
			destinationData = point;
			return true;
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			var p3d = (View3D.Point3D)sourceData;
			var str = destinationData.asStruct();
			str[0].asFloat().Value = p3d.X;
			str[1].asFloat().Value = p3d.Y;
			str[2].asFloat().Value = p3d.Z;
		}

		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			// Creates a fresh Point3D value from the type environment and fills it through
			// ConvertToGarmetra.
			var result = Garmetra.Type.Env.NewData("Point3D");
			ConvertToGarmetra(data, ref result);
			return result;
		}
	}
}
