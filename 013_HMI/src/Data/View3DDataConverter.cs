/*
 * Converts Garmetra values into View3DBox DataItem primitives. The conversion runs one way only:
 * CheckConversionTo reports None and both to-Garmetra writers throw NotSupportedException.
 * CheckConversionFrom accepts a struct with one of the listed names, or a list of such structs,
 * after stripping one conditional or optional layer. ConvertFromGarmetra strips the same layer and
 * hands single shapes to SetStructData and lists to SetArrayData, which fill the item through its
 * setters. Blob-backed shapes use the blob's native pointer when it is set, otherwise pin its
 * managed byte array, otherwise clear the primitive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static HMI.Controls.View3DBox;

namespace HMI.Data
{
	class View3DDataConverter : IGarmetraConverter
	{
		public Type GetConverterType()
		{
			return typeof(DataItem);
		}

		public string GetTypeName()
		{
			return "View3DData";
		}

		public bool ShouldDispose(object data)
		{
			return false;
		}

		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			return GarmetraConversionMode.None;
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			throw new NotSupportedException();
		}

		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Unwraps one CONDITIONAL or OPTIONAL layer and returns its item type; any other type
		/// comes back unchanged, and nested wrappers are not stripped further.
		/// </summary>
		static Garmetra.Type GetNonNillableType(Garmetra.Type type)
		{
			if (type.GetRootType().Kind == Garmetra.TypeKind.CONDITIONAL)
				type = type.GetRootType().asConditionalType().ItemType;
			else if (type.GetRootType().Kind == Garmetra.TypeKind.OPTIONAL)
				type = type.GetRootType().asOptionalType().ItemType;
			return type;
		}

		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			type = GetNonNillableType(type);

			// Lists accept fewer names than single structs: Plane3D, Point3DGrid and Surface
			// convert only as single values. Element names are checked after unwrapping, so a list
			// of optional Point3D is accepted too.
			if (type.GetRootType().Kind == Garmetra.TypeKind.LIST)
			{
				type = GetNonNillableType(type.GetRootType().asListType().ItemsType);
				switch (type.Name)
				{
					case "Point3D":
					case "Segment3D":
					case "Segment2D":
					case "Line3D":
					case "Circle3D":
					case "Sphere3D":
					case "Box3D":
					case "Path":
					case "Region":
					case "SurfaceStripe1D":
					case "Stripe1D":
						return GarmetraConversionMode.Full;
				}
			}
			else if (type.GetRootType().Kind == Garmetra.TypeKind.STRUCT)
			{
				switch (type.Name)
				{
					case "Point3D":
					case "Segment3D":
					case "Segment2D":
					case "Line3D":
					case "Circle3D":
					case "Sphere3D":
					case "Box3D":
					case "Plane3D":
					case "Point3DGrid":
					case "Surface":
					case "Path":
					case "Region":
					case "SurfaceStripe1D":
					case "Stripe1D":
						return GarmetraConversionMode.Full;
				}
			}
			return GarmetraConversionMode.None;
		}

		/// <summary>
		/// Flattens to interleaved floats, so two points give [x0, y0, z0, x1, y1, z1].
		/// </summary>
		float[] Point3DListToArray(Garmetra.List list)
		{
			var array = new float[list.Count * 3];
			for (int i = 0; i < list.Count; i++)
			{
				var p = list[i].asStruct();
				array[i * 3 + 0] = p[0].asFloat().Value;
				array[i * 3 + 1] = p[1].asFloat().Value;
				array[i * 3 + 2] = p[2].asFloat().Value;
			}
			return array;
		}

		/// <summary>
		/// Dispatches on the struct's type name to the matching DataItem setter; unsupported names
		/// throw BadGarmetraConversionException.
		/// </summary>
		unsafe void SetStructData(DataItem item, Garmetra.Struct str)
		{
			switch (str.TypeName)
			{
			case "Point3DGrid":
				{
					var w = str["Width"].asInt().Value;
					var h = str["Height"].asInt().Value;
					var data = str["Data"].asBlob();
					// A non-zero native pointer is used first. Otherwise the managed array is
					// pinned with fixed, but only when it is non-empty and holds at least Size
					// bytes, so the pointer stays valid for the whole setter call. With neither,
					// the point cloud is cleared.
					if (data.Pointer != IntPtr.Zero)
						item.SetPointCloud((void*)data.Pointer, data.Size, w, h);
					else if (data.Data != null && data.Data.Length > 0 && data.Data.Length >= data.Size)
						fixed (byte* pointer = &data.Data[0])
							item.SetPointCloud(pointer, data.Size, w, h);
					else
						item.SetPointCloud(null, 0, 0, 0);
					break;
				}
			case "Surface":
				{
					var data = str["Data"].asBlob();
					// Surface passes its Width, Height, the selected Type enum value, Pitch and
					// per-axis offset and scale doubles alongside the blob, using the same
					// pointer-or-pinned-array choice.
					if (data.Pointer != IntPtr.Zero)
						item.SetSurface(
							str["Width"].asInt().Value,
							str["Height"].asInt().Value,
							str["Type"].asEnum().SelectedValue,
							str["Pitch"].asInt().Value,
							(void*)data.Pointer,
							data.Size,
							str["XOffset"].asDouble().Value,
							str["XScale"].asDouble().Value,
							str["YOffset"].asDouble().Value,
							str["YScale"].asDouble().Value,
							str["ZOffset"].asDouble().Value,
							str["ZScale"].asDouble().Value
						);
					else if (data.Data != null && data.Data.Length > 0 && data.Data.Length >= data.Size)
						fixed (byte* pointer = &data.Data[0])
							item.SetSurface(
								str["Width"].asInt().Value,
								str["Height"].asInt().Value,
								str["Type"].asEnum().SelectedValue,
								str["Pitch"].asInt().Value,
								pointer,
								data.Size,
								str["XOffset"].asDouble().Value,
								str["XScale"].asDouble().Value,
								str["YOffset"].asDouble().Value,
								str["YScale"].asDouble().Value,
								str["ZOffset"].asDouble().Value,
								str["ZScale"].asDouble().Value
							);
					else
						item.SetPointCloud(null, 0, 0, 0);
					break;
				}
			case "Path":
				{
					// The count argument is the blob size divided by 2 and then by 4, so a 64-byte
					// blob passes 8.
					var data = str["Points"].asBlob();
					if (data.Pointer != IntPtr.Zero)
						item.SetPath((void*)data.Pointer, data.Size / 2 / 4, str["Closed"].asBool().Value);
					else if (data.Data != null && data.Data.Length > 0 && data.Data.Length >= data.Size)
						fixed (byte* pointer = &data.Data[0])
							item.SetPath(pointer, data.Size / 2 / 4, str["Closed"].asBool().Value);
					else
						item.SetPath(null, 0, false);
					break;
				}
			case "Region":
				{
					var w = str["FrameWidth"].asInt().Value;
					var h = str["FrameHeight"].asInt().Value;
					var data = str["Data"].asBlob();
					if (data.Pointer != IntPtr.Zero)
						item.SetRegion((void*)data.Pointer, data.Size, w, h);
					else if (data.Data != null && data.Data.Length > 0 && data.Data.Length >= data.Size)
						fixed (byte* pointer = &data.Data[0])
							item.SetRegion(pointer, data.Size, w, h);
					else
						item.SetRegion(null, 0, 0, 0);
					break;
				}
			case "Plane3D":
				item.SetPlane(str["A"].asFloat().Value, str["B"].asFloat().Value, str["C"].asFloat().Value, str["D"].asFloat().Value);
				break;
			case "Circle3D":
				{
					// Orientation comes from the A, B, C fields of the Plane struct, while center
					// and radius are read as reals rather than floats.
					var c = str["Center"].asStruct();
					var n = str["Plane"].asStruct();
					item.SetCircle(
						n["A"].asFloat().Value, n["B"].asFloat().Value, n["C"].asFloat().Value,
						c[0].asReal().Value, c[1].asReal().Value, c[2].asReal().Value,
						str["Radius"].asReal().Value
					);
					break;
				}
			case "Sphere3D":
				{
					var c = str["Center"].asStruct();
					item.SetSphere(c[0].asReal().Value, c[1].asReal().Value, c[2].asReal().Value, str["Radius"].asReal().Value);
					break;
				}
			// Point3D, Box3D and Line3D are read by field position, not by field name.
			case "Point3D":
				item.SetPoint(str[0].asFloat().Value, str[1].asFloat().Value, str[2].asFloat().Value);
				break;
			// SurfaceStripe1D is read through the same Point1 and Point2 fields as Segment3D and
			// becomes a 3D segment.
			case "Segment3D":
			case "SurfaceStripe1D":
				{
					var p1 = str["Point1"].asStruct();
					var p2 = str["Point2"].asStruct();
					item.SetSegment(
						p1[0].asFloat().Value, p1[1].asFloat().Value, p1[2].asFloat().Value,
						p2[0].asFloat().Value, p2[1].asFloat().Value, p2[2].asFloat().Value
					);
					break;
				}
			// Stripe1D shares the Segment2D handling and keeps only the first two coordinates of
			// each point.
			case "Segment2D":
			case "Stripe1D":
				{
					var p1 = str["Point1"].asStruct();
					var p2 = str["Point2"].asStruct();
					item.SetSegment2D(
						p1[0].asFloat().Value, p1[1].asFloat().Value,
						p2[0].asFloat().Value, p2[1].asFloat().Value
					);
					break;
				}
			case "Box3D":
				item.SetBox(
					str[0].asFloat().Value, str[1].asFloat().Value, str[2].asFloat().Value,
					str[3].asFloat().Value, str[4].asFloat().Value, str[5].asFloat().Value
				);
				break;
			case "Line3D":
				item.SetLine(
					str[0].asFloat().Value, str[1].asFloat().Value, str[2].asFloat().Value,
					str[3].asFloat().Value, str[4].asFloat().Value, str[5].asFloat().Value
				);
				break;
			default:
				throw new BadGarmetraConversionException("Unable to use specified data type as primitive for View3D.");
			}
		}

		/// <summary>
		/// Sizes the item's array primitive of the given type, then calls op once per element with
		/// a dense index. Plain struct lists map index to index. For CONDITIONAL or OPTIONAL
		/// elements, nil entries are counted out and skipped, so [p, nil, q] sets a count of 2 and
		/// calls op(0, p) then op(1, q). Any other element kind resets the primitive.
		/// </summary>
		private void LoadArrayData(DataItem item, Garmetra.List list, global::View3D.Primitive3DType type, Action<int, Garmetra.Struct> op)
		{
			int count = list.Count;
			Garmetra.Type itemType = list.ItemType.GetRootType();
			if (itemType.Kind == Garmetra.TypeKind.STRUCT)
			{
				item.SetArrayItemsCount(type, count);
				for (int i = 0; i < count; i++)
					op(i, list[i].asStruct());
				return;
			}
			if (itemType.Kind == Garmetra.TypeKind.CONDITIONAL || itemType.Kind == Garmetra.TypeKind.OPTIONAL)
			{
				if (GetNonNillableType(itemType).GetRootType().Kind == Garmetra.TypeKind.STRUCT)
				{
					int validItems = 0;
					for (int i = 0; i < count; i++)
					{
						if (!list[i].IsNil)
							validItems++;
					}
					item.SetArrayItemsCount(type, validItems);
					validItems = 0;
					if (itemType.Kind == Garmetra.TypeKind.CONDITIONAL)
					{
						for (int i = 0; i < count; i++)
						{
							if (!list[i].IsNil)
								op(validItems++, list[i].asConditional().Value.asStruct());
						}
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							if (!list[i].IsNil)
								op(validItems++, list[i].asOptional().Value.asStruct());
						}
					}
					return;
				}
			}
			item.ResetPrimitive();
		}

		unsafe void SetArrayData(DataItem item, Garmetra.List list)
		{
			// Lists whose unwrapped elements are not structs leave the item unchanged.
			var TypeOfElement = GetNonNillableType(list.ItemType);
			if (TypeOfElement.GetRootType().Kind != Garmetra.TypeKind.STRUCT)
				return;
			switch (TypeOfElement.Name)
			{
				case "Point3D":
					// Up to 300 points become a PointArray primitive filled element by element.
					if (list.Count <= 300)
					{
						LoadArrayData(
							item,
							list,
							global::View3D.Primitive3DType.PointArray,
							(i, p) => item.SetPointArrayItem(i,
								p[0].asFloat().Value, p[1].asFloat().Value, p[2].asFloat().Value)
						);
					}
					else if (list.Count < 4194304 && list.ItemType.GetRootType().Kind == Garmetra.TypeKind.STRUCT)
					{
						// Larger plain-struct lists below 4194304 entries are flattened into a
						// point cloud of width Count and height 1. For example, 1000 points give
						// 3000 floats, or 12000 bytes. Nillable lists over 300 points, and lists
						// that large, throw.
						var array = Point3DListToArray(list);
						fixed (float* pointer = &array[0])
							item.SetPointCloud(pointer, array.Length * sizeof(float), list.Count, 1);
					}
					else
						throw new InvalidOperationException("Invalid array size for Point3D array primitive of view 3D.");
					break;
				case "Path":
					LoadArrayData(
						item,
						list,
						global::View3D.Primitive3DType.PathArray,
						(i, str) =>
						{
							// Uses the same blob choice and point count as the single Path case,
							// but fills slot i of the path array.
							var data = str["Points"].asBlob();
							if (data.Pointer != IntPtr.Zero)
								item.SetPathArrayItem(i, (void*)data.Pointer, data.Size / 2 / 4, str["Closed"].asBool().Value);
							else if (data.Data != null && data.Data.Length > 0 && data.Data.Length >= data.Size)
								fixed (byte* pointer = &data.Data[0])
									item.SetPathArrayItem(i, pointer, data.Size / 2 / 4, str["Closed"].asBool().Value);
							else
								item.SetPathArrayItem(i, null, 0, false);
						}
					);
					break;
				case "Region":
					LoadArrayData(
						item,
						list,
						global::View3D.Primitive3DType.RegionArray,
						(i, str) =>
						{
							// Region elements use the single Region case's logic, with frame width
							// and height read per element.
							var w = str["FrameWidth"].asInt().Value;
							var h = str["FrameHeight"].asInt().Value;
							var data = str["Data"].asBlob();
							if (data.Pointer != IntPtr.Zero)
								item.SetRegionArrayItem(i, (void*)data.Pointer, data.Size, w, h);
							else if (data.Data != null && data.Data.Length > 0 && data.Data.Length >= data.Size)
								fixed (byte* pointer = &data.Data[0])
									item.SetRegionArrayItem(i, pointer, data.Size, w, h);
							else
								item.SetRegionArrayItem(i, null, 0, 0, 0);
						}
					);
					break;
				case "Segment3D":
				case "SurfaceStripe1D":
					LoadArrayData(
						item,
						list,
						global::View3D.Primitive3DType.SegmentArray,
						(i, str) =>
						{
							var p1 = str["Point1"].asStruct();
							var p2 = str["Point2"].asStruct();
							item.SetSegmentArrayItem(i,
								p1[0].asFloat().Value, p1[1].asFloat().Value, p1[2].asFloat().Value,
								p2[0].asFloat().Value, p2[1].asFloat().Value, p2[2].asFloat().Value
							);
						}
					);
					break;
				case "Segment2D":
				case "Stripe1D":
					LoadArrayData(
						item,
						list,
						global::View3D.Primitive3DType.Segment2DArray,
						(i, str) =>
						{
							var p1 = str["Point1"].asStruct();
							var p2 = str["Point2"].asStruct();
							item.SetSegment2DArrayItem(i,
								p1[0].asFloat().Value, p1[1].asFloat().Value,
								p2[0].asFloat().Value, p2[1].asFloat().Value
							);
						}
					);
					break;
				case "Circle3D":
					LoadArrayData(
						item,
						list,
						global::View3D.Primitive3DType.CircleArray,
						(i, str) =>
						{
							var c = str["Center"].asStruct();
							var p = str["Plane"].asStruct();
							item.SetCircleArrayItem(i,
								p["A"].asFloat().Value, p["B"].asFloat().Value, p["C"].asFloat().Value,
								c[0].asReal().Value, c[1].asReal().Value, c[2].asReal().Value,
								str["Radius"].asReal().Value
							);
						}
					);
					break;
				case "Sphere3D":
					LoadArrayData(
						item,
						list,
						global::View3D.Primitive3DType.SphereArray,
						(i, str) =>
						{
							var c = str["Center"].asStruct();
							item.SetSphereArrayItem(i, c[0].asReal().Value, c[1].asReal().Value, c[2].asReal().Value, str["Radius"].asReal().Value);
						}
					);
					break;
				case "Box3D":
					LoadArrayData(
						item,
						list,
						global::View3D.Primitive3DType.BoxArray,
						(i, str) =>
						{
							item.SetBoxArrayItem(i,
								str[0].asFloat().Value, str[1].asFloat().Value, str[2].asFloat().Value,
								str[3].asFloat().Value, str[4].asFloat().Value, str[5].asFloat().Value
							);
						}
					);
					break;
				case "Line3D":
					LoadArrayData(
						item,
						list,
						global::View3D.Primitive3DType.LineArray,
						(i, str) =>
						{
							item.SetLineArrayItem(i,
								str[0].asFloat().Value, str[1].asFloat().Value, str[2].asFloat().Value,
								str[3].asFloat().Value, str[4].asFloat().Value, str[5].asFloat().Value
							);
						}
					);
					break;
				default:
					throw new BadGarmetraConversionException("Unable to use specified data type as primitive for View3D.");
			}
		}

		public bool ConvertFromGarmetra(Garmetra.Data data, ref object destinationData)
		{
			// The destination must already be a DataItem; it is updated in place and never
			// replaced.
			var item = (DataItem)destinationData;
			// Nil input clears the primitive instead of failing.
			if (data == null || data.IsNil)
			{
				item.ResetPrimitive();
				return false;
			}
			// Only one wrapper layer is stripped, so a doubly wrapped value fails both kind checks
			// and throws.
			if (data.TypeKind == Garmetra.TypeKind.CONDITIONAL)
				data = data.asConditional().Value;
			else if (data.TypeKind == Garmetra.TypeKind.OPTIONAL)
				data = data.asOptional().Value;
			if (data.TypeKind == Garmetra.TypeKind.LIST)
				SetArrayData(item, data.asList());
			else if (data.TypeKind == Garmetra.TypeKind.STRUCT)
				SetStructData(item, data.asStruct());
			else
				throw new BadGarmetraConversionException("Unable to use specified data type as primitive for View3D.");
			// Returns false in every path, even after the item was updated.
			return false;
		}
	}
}
