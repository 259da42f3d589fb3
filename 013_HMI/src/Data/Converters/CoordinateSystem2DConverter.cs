/*
 * Converts a CoordinateSystem to and from the Garmetra struct named "CoordinateSystem2D". The two
 * reals of Origin become Translation, Angle becomes RotationAngle and Scale becomes Scale. Reals
 * are narrowed to float when read. Default data is created by type name from the type environment
 * and then filled.
 */
using System;
using System.Drawing;
using Garmetra;
using HMI.Controls;

namespace HMI.Data.Converters
{
	internal class CoordinateSystem2DConverter : IGarmetraConverter
	{
		public System.Type GetConverterType()
		{
			return typeof(CoordinateSystem);
		}

		public string GetTypeName()
		{
			return "CoordinateSystem2D";
		}

		public bool ShouldDispose(object data)
		{
			return false;
		}

		/// <summary>
		/// Requires both a STRUCT root and the exact type name "CoordinateSystem2D", so a struct of
		/// the same layout under another name is rejected.
		/// </summary>
		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			if (type.GetRootType().Kind == TypeKind.STRUCT && type.Name == "CoordinateSystem2D")
				return GarmetraConversionMode.DirectConversion;
			return GarmetraConversionMode.NoConversion;
		}

		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			return CheckConversionFrom(type);
		}

		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			Garmetra.Struct garmetraCs = sourceData.asStruct();
			// Origin is read by position: item 0 becomes X and item 1 becomes Y, whatever their
			// field names are.
			Garmetra.Struct garmetraOrig = garmetraCs["Origin"].asStruct();
			CoordinateSystem cs = new CoordinateSystem() { Translation = new PointF((float)garmetraOrig[0].asReal().Value, (float)garmetraOrig[1].asReal().Value), RotationAngle = (float)garmetraCs["Angle"].asReal().Value, Scale = (float)garmetraCs["Scale"].asReal().Value };
			// Returns false without touching the destination when the new value equals the one it
			// already holds.
			if (destinationData != null && cs.Equals(destinationData))
				return false;

			destinationData = cs;
			return true;
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			CoordinateSystem cs = (CoordinateSystem)sourceData;

			// A non-struct destination is left untouched and no exception is thrown, unlike the
			// other converters here.
			if (destinationData.GetRootType().Kind == TypeKind.STRUCT)
			{
				Garmetra.Struct garmetraCs = destinationData.asStruct();
				Garmetra.Struct garmetraOrig = garmetraCs["Origin"].asStruct();
				garmetraOrig[0].asReal().Value = cs.Translation.X;
				garmetraOrig[1].asReal().Value = cs.Translation.Y;
				garmetraCs["Angle"].asReal().Value = cs.RotationAngle;
				garmetraCs["Scale"].asReal().Value = cs.Scale;
			}
		}

		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			// Depends on the type environment knowing "CoordinateSystem2D"; the new data is then
			// filled by ConvertToGarmetra.
			Garmetra.Data result = Garmetra.Type.Env.NewData("CoordinateSystem2D");
			ConvertToGarmetra(data, ref result);
			return result;
		}
	}
}
