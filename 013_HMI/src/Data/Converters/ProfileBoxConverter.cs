/*
 * Feeds Garmetra values, in one direction only, into a ProfileBoxDataSlot: scalars, a fixed set of
 * named geometry and profile structs, and lists of numbers or of those structs.
 * ConvertFromGarmetra picks a path from the source's kind. It calls setters on the slot directly
 * for scalars, uses ConvertFromStructPrimitive for single structs, and uses ConvertFromArray for
 * lists. A Profile struct is handled by ConvertFromProfile, which reads its samples from a blob.
 * The slot must already be passed in as destinationData, because the converter writes into it and
 * never creates one. Conversion to Garmetra is not offered: CheckConversionTo answers NONE and
 * both writing methods throw NotSupportedException.
 */
using System;
using System.Runtime.CompilerServices;
using Garmetra;
using HMI.Controls;
using static HMI.Controls.ProfileBox;



namespace HMI.Data.Converters
{
	internal class ProfileBoxConverter : IGarmetraConverter
	{
		public System.Type GetConverterType()
		{
			return typeof(ProfileBoxDataSlot);
		}
		public string GetTypeName()
		{
			return "ProfileData";
		}

		/// <summary>
		/// Structs are matched by type name, not by their fields. Lists of numbers get COPY because
		/// their values are copied into a new float array, and lists of the named structs get
		/// Native. Profile is accepted only as a single value, never as a list item.
		/// </summary>
		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type)
		{
			switch (type.GetRootType().Kind)
			{
			case TypeKind.INT:
			case TypeKind.FLOAT:
			case TypeKind.DOUBLE:
				return GarmetraConversionMode.Native;
			case TypeKind.STRUCT:
				switch (type.Name) {
				case "Point2D":
				case "Segment2D":
				case "Circle2D":
				case "ProfileEdge":
				case "ProfileRidge":
				case "ProfileStripe":
				case "ProfileSection":
				case "Profile":
					return GarmetraConversionMode.Native;
				default:
					return GarmetraConversionMode.NONE;
				}
			case TypeKind.LIST:
				switch (type.GetRootType().asListType().ItemsType.GetRootType().Kind)
				{
				case TypeKind.FLOAT:
				case TypeKind.DOUBLE:
				case TypeKind.INT:
					return GarmetraConversionMode.COPY;
				case TypeKind.STRUCT:
					switch (type.GetRootType().asListType().ItemsType.Name) {
					case "Point2D":
					case "Segment2D":
					case "Circle2D":
					case "ProfileEdge":
					case "ProfileRidge":
					case "ProfileStripe":
					case "ProfileSection":
						return GarmetraConversionMode.Native;
					default:
						return GarmetraConversionMode.NONE;
					}
				default:
					return GarmetraConversionMode.NONE;
				}
			default:
				return GarmetraConversionMode.NONE;
			}
		}

		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type)
		{
			return GarmetraConversionMode.NONE;
		}

		public bool ShouldDispose(object data)
		{
			return false;
		}
	
		/// <summary>
		/// Reads XOffset, XScale and the Data blob, treating the blob as packed floats. The count
		/// is Size / sizeof(float), so a 10-byte blob gives 2 samples and its last 2 bytes are
		/// ignored.
		/// </summary>
		private unsafe void ConvertFromProfile(Garmetra.Struct src, ProfileBoxDataSlot dst)
		{
			try
			{
				float xOffset = src["XOffset"].asReal().Value;
				float xScale = src["XScale"].asReal().Value;
				Blob blob = src["Data"].asBlob();
				int count = blob.Size / sizeof(float);
				// Prefers the blob's native pointer and falls back to pinning its managed byte
				// array. When there are no samples, or neither buffer is set, SetData receives
				// null with the scale values.
				if (count > 0 && blob.Pointer != IntPtr.Zero)
				{
					dst.SetData(blob.Pointer, count, xOffset, xScale);
				}
				else if (count > 0 && blob.Data != null)
				{
					// The pinned pointer is valid only inside this fixed block, that is, only for
					// the duration of this SetData call.
					fixed (byte* pData = blob.Data)
					{
						dst.SetData(new IntPtr(pData), count, xOffset, xScale);
					}
				}
				else
				{
					dst.SetData(null, xOffset, xScale);
				}
			}
			catch (Exception e)
			{
				// Any failure, such as a missing field, is rethrown as InvalidOperationException
				// with the original exception kept as its inner exception.
				throw new InvalidOperationException("Unable to perform ProfileBox data conversion from Profile structure. " + e.Message, e);
			}
		}

		/// <summary>
		/// For struct items, each setter receives the item count and a callback that takes an index
		/// and a handler. Fields are read by position, not by name. For example, Segment2D reads
		/// both floats of its start struct at field 0, then both floats of its end struct at field
		/// 1.
		/// </summary>
		private void ConvertFromArray(Garmetra.List src, ProfileBoxDataSlot dst)
		{
			Garmetra.Type itemType = src.ItemType;
			if (itemType.GetRootType().Kind == TypeKind.STRUCT)
			{
			switch (itemType.Name)
			{
				case "Point2D":
				{
					// These callbacks capture src, so the list is read whenever the slot invokes
					// them.
					dst.SetPoint2DArray(src.Count, (int i, IPoint2DDataHandler p) =>
					{
						Garmetra.Struct data = src[i].asStruct();
						p.SetData(data[0].asFloat().Value, data[1].asFloat().Value);
					});
					break;
				}
				case "ProfileEdge":
				case "ProfileRidge":
				{
					dst.SetDomainScalarValuesArray(src.Count, (int i, IScalarFloatDataHandler p) => 
					{
						Garmetra.Struct data = src[i].asStruct();
						p.SetData(data[0].asFloat().Value);
					});
					break;
				}
				case "ProfileSection":
				case "ProfileStripe":
				{
					dst.SetDomainRangeValuesArray(src.Count, (int i, IFloatRangeDataHandler p) =>
					{
						Garmetra.Struct data = src[i].asStruct();
						p.SetData(data[0].asFloat().Value, data[1].asFloat().Value);
					});
					break;
				}
				case "Circle2D":
				{
					dst.SetCircle2DArray(src.Count, (int i, ICircle2DDataHandler p) =>
					{
						Garmetra.Struct data = src[i].asStruct();
						Garmetra.Struct center = data[0].asStruct();
						p.SetData(center[0].asFloat().Value, center[1].asFloat().Value, data[1].asFloat().Value);
					});
					break;
				}
				case "Segment2D":
				{
					dst.SetSegment2DArray(src.Count, (int i, ISegment2DDataHandler p) =>
					{
						Garmetra.Struct data = src[i].asStruct();
						Garmetra.Struct start = data[0].asStruct();
						Garmetra.Struct end = data[1].asStruct();
						p.SetData(start[0].asFloat().Value, start[1].asFloat().Value, end[0].asFloat().Value, end[1].asFloat().Value);
					});
					break;
				}
				default:
					throw new BadGarmetraConversionException(this, src);
			}
			}
			else if (src.Count > 5000000)
            {
                dst.SetOverflow();
            }
			else
			{
                // Every numeric kind is narrowed to float, so double and long values can lose
                // precision; for example, the long 16777217 becomes 16777216.
                float[] dataBuffer = new float[src.Count];
                switch (itemType.GetRootType().Kind)
                {
                    case TypeKind.DOUBLE:
                        {
                            for (int i = 0; i < dataBuffer.Length; ++i)
                                dataBuffer[i] = (float)src[i].asDouble().Value;
                            break;
                        }
                    case TypeKind.FLOAT:
                        {
                            for (int i = 0; i < dataBuffer.Length; ++i)
                                dataBuffer[i] = src[i].asFloat().Value;
                            break;
                        }
                    case TypeKind.INT:
                        {
                            for (int i = 0; i < dataBuffer.Length; ++i)
                                dataBuffer[i] = src[i].asInt().Value;
                            break;
                        }
                    case TypeKind.LONG:
                        {
                            for (int i = 0; i < dataBuffer.Length; ++i)
                                dataBuffer[i] = src[i].asLong().Value;
                            break;
                        }
                    default:
                        throw new BadGarmetraConversionException(this, src);
                }

                dst.SetData(dataBuffer);
            }
		}

		private void ConvertFromStructPrimitive(Garmetra.Struct src, ProfileBoxDataSlot dst)
		{
			// Picks the setter from the value's TypeName, and names outside this set throw
			// BadGarmetraConversionException.
			string typeName = src.TypeName;
			switch (typeName)
			{
			case "Profile":
				ConvertFromProfile(src, dst);	
				break;
			case "Point2D":
				dst.SetPoint2D(src[0].asFloat().Value, src[1].asFloat().Value);
				break;
			case "ProfileEdge":
			case "ProfileRidge":
				dst.SetDomainScalarValue(src[0].asFloat().Value);
				break;
			case "ProfileSection":
			case "ProfileStripe":
				dst.SetDomainRangeValue(src[0].asFloat().Value, src[1].asFloat().Value);
				break;
			case "Circle2D":
				// Field 0 is a nested struct whose two floats come first in the call, and field 1
				// is a float passed as the third argument.
				Garmetra.Struct center = src[0].asStruct();
				dst.SetCircle2D(center[0].asFloat().Value, center[1].asFloat().Value, src[1].asFloat().Value);
				break;
			case "Segment2D":
				Garmetra.Struct start = src[0].asStruct();
				Garmetra.Struct end = src[1].asStruct();
				dst.SetSegment2D(start[0].asFloat().Value, start[1].asFloat().Value, end[0].asFloat().Value, end[1].asFloat().Value);
				break;
			default:
				throw new BadGarmetraConversionException(this, src);
			}
		}

		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData)
		{
			// destinationData must already hold a ProfileBoxDataSlot. A null passes the cast, but
			// the first setter call then throws NullReferenceException.
			ProfileBoxDataSlot dst = (ProfileBoxDataSlot)destinationData;
			// Switches on the data's TypeKind, not on a root type as the Check method does.
			switch (sourceData.TypeKind)
			{
				case TypeKind.INT:
				{
					dst.SetScalarValue(sourceData.asInt().Value);
					break;
				}
				case TypeKind.LONG:
				{
					dst.SetScalarValue(sourceData.asLong().Value);
					break;
				}
				case TypeKind.FLOAT:
				{
					dst.SetScalarValue(sourceData.asFloat().Value);
					break;
				}
				case TypeKind.DOUBLE:
				{
					dst.SetScalarValue(sourceData.asDouble().Value);
					break;
				}
				case TypeKind.STRUCT:
				{
					ConvertFromStructPrimitive(sourceData.asStruct(), dst);
					break;
				}
				case TypeKind.LIST:
				{
					ConvertFromArray(sourceData.asList(), dst);
					break;
				}
				default:
				{
					throw new BadGarmetraConversionException(this, sourceData);
				}
			}
			// Always reports a change, because nothing here compares the new value with the slot's
			// previous contents.
			return true;
		}

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData)
		{
			throw new NotSupportedException();
		}

		public Garmetra.Data ConvertToDefaultGarmetra(object data)
		{
			throw new NotSupportedException();
		}
	}
}
