/*
 * Turns Garmetra data values into drawing commands on a View2DBoxPrimitive; the reverse direction
 * is not supported. ConvertFromGarmetra strips one conditional or optional wrapper and then sends
 * the value on by kind: structs go to SetStructData, lists go to SetArrayData, and unions go to
 * SetUnionData, which hands its inner struct to SetStructData. Both SetStructData and SetArrayData
 * switch on the struct type name, read fields by position or by field name, and call the matching
 * Set method on the primitive. Lists go through LoadArrayData, which sizes the primitive's array
 * first and then fills it. CheckConversionFrom holds the list of accepted type names, so it has to
 * stay in step with both switches.
 */
using Garmetra;
using HMI.Controls;
using System;
using VideoBoxBase;
using ShapeRegionType = BravaRex.ShapeRegionType;

namespace HMI.Data {
	internal class View2DPrimitiveConverter : IGarmetraConverter {
		/// <summary>
		/// Reports the destination type this converter fills; ConvertFromGarmetra casts its
		/// destination object to this same type.
		/// </summary>
		public virtual System.Type GetConverterType() {
			return typeof(View2DBoxPrimitive);
		}

		public string GetTypeName() { return "Primitive2DData"; }

		/// <summary>
		/// Returns false for any object, so the caller is never asked to dispose the destination
		/// data.
		/// </summary>
		public bool ShouldDispose(object data) {
			return false;
		}

		/// <summary>
		/// Strips at most one conditional or optional wrapper from the root type and returns its
		/// item type; any other type is returned unchanged. Only one level is removed, so an
		/// optional wrapping a conditional still comes back as the conditional. Callers call
		/// GetRootType on the result again, because ItemType itself may be an alias.
		/// </summary>
		protected static Garmetra.Type GetNonNillableType(Garmetra.Type type) {
			if (type.GetRootType().Kind == TypeKind.CONDITIONAL) {
				type = type.GetRootType().asConditionalType().ItemType;
			} else if (type.GetRootType().Kind == TypeKind.OPTIONAL) {
				type = type.GetRootType().asOptionalType().ItemType;
			}
			return type;
		}

		/// <summary>
		/// Sizes the primitive's array for the given primitive type and calls op once per item to
		/// draw, with a dense index starting at 0. For example, an optional-struct list [A, nil, B]
		/// sets the count to 2, calls op(0, A) and op(1, B), and on a pass/fail primitive records
		/// item indices [0, 2] so each drawn item maps back to its list position. When the item
		/// type is neither a struct nor a nillable struct, the primitive is reset instead.
		/// </summary>
		private void LoadArrayData(View2DBoxPrimitive primitive, Garmetra.List list, VideoBoxPrimitiveType type, Action<int, Garmetra.Struct> op) {
			int count = list.Count;
			Garmetra.Type itemType = list.ItemType.GetRootType();

			// This stays null for plain primitives; only pass/fail primitives track source indices
			// and a status color.
			View2DBoxPassFailPrimitive passFail = primitive as View2DBoxPassFailPrimitive;
			
			// Plain struct items are never nil, so every element is drawn and its draw index
			// equals its list position.
			if (itemType.Kind == TypeKind.STRUCT) {
				// The count must be set before any op call, because the per-item Set methods write
				// into slots sized by this call.
				primitive.SetArrayItemsCount(type, count);

				for (int i = 0; i < count; i++) {
					op(i, list[i].asStruct());
				}

				// Drawn indices match list positions one to one here, so the index buffer is reset
				// rather than filled, and the status color is computed only after all items are
				// written.
				if (passFail != null) {
					passFail.ResetArrayItemIndices();
					passFail.UpdateStatusColor();
				}

				return;
			}

			// Covers lists whose items are a conditional or optional around a struct, where nil
			// entries must be skipped.
			if ((itemType.Kind == TypeKind.CONDITIONAL || itemType.Kind == TypeKind.OPTIONAL) && GetNonNillableType(itemType).GetRootType().Kind == TypeKind.STRUCT) {
				// The first pass counts non-nil items so the array can be sized exactly before the
				// second pass fills it.
				int numberOfNonNilItems = 0;
				for (int i = 0; i < count; i++) {
					if (!list[i].IsNil) {
						numberOfNonNilItems++;
					}
				}
				primitive.SetArrayItemsCount(type, numberOfNonNilItems);

				if (passFail == null) {
					// index advances only on non-nil items, so drawn items are packed with no
					// gaps.
					int index = 0;
					// The wrapper kind is checked once outside the loop, because it decides
					// whether asConditional or asOptional unwraps each element.
					if (itemType.Kind == TypeKind.CONDITIONAL) {
						for (int i = 0; i < count; i++) {
							if (!list[i].IsNil) {
								op(index++, list[i].asConditional().Value.asStruct());
							}
						}
						return;
					} else {
						for (int i = 0; i < count; i++) {
							if (!list[i].IsNil) {
								op(index++, list[i].asOptional().Value.asStruct());
							}
						}
						return;
					}
				} else {
					int index = 0;
					// The buffer holds numberOfNonNilItems entries; entry k receives the list
					// position of the k-th drawn item.
					int[] itemIndices = passFail.InitArrayItemIndicesBuffer(numberOfNonNilItems);
					for (int i = 0; i < count; i++) {
						if (!list[i].IsNil) {
							itemIndices[index] = i;
							if (itemType.Kind == TypeKind.CONDITIONAL) {
								op(index, list[i].asConditional().Value.asStruct());
							} else {
								op(index, list[i].asOptional().Value.asStruct());
							}
							index++;
						}
					}

					// The status color is updated only once both the items and their index map are
					// complete.
					passFail.UpdateStatusColor();
					return;
				}
			}
			
			//nothing matched, reset the primitive
			primitive.ResetPrimitive();
		}

		/// <summary>
		/// Reads one struct by its type name and sets the primitive to that single shape. Most
		/// shapes read fields by position, so a change to a Garmetra struct layout has to be
		/// mirrored here. The method is unsafe only for pinning managed blob arrays. Any name not
		/// handled throws BadGarmetraConversionException.
		/// </summary>
		private unsafe void SetStructData(View2DBoxPrimitive primitive, Garmetra.Struct str) {
			switch (str.TypeName) {
			case "Box": {
					int x = str[0].asInt().Value;
					int y = str[1].asInt().Value;
					int width = str[2].asInt().Value;
					int height = str[3].asInt().Value;
					primitive.SetBox(x, y, width, height);
				}
				break;
			// The center is a nested struct of two reals at field 0, and the radius is at field 1.
			case "Circle2D": {
					Garmetra.Struct center = str[0].asStruct();
					double xc = center[0].asReal().Value;
					double yc = center[1].asReal().Value;
					double radius = str[1].asReal().Value;
					primitive.SetCircle(xc, yc, radius);
				}
				break;
			// The layout is center, angle, width, height, so theta is read from field 1 even
			// though it is passed last.
			case "Ellipse2D": {
					Garmetra.Struct center = str[0].asStruct();
					double xc = center[0].asReal().Value;
					double yc = center[1].asReal().Value;
					double w = str[2].asReal().Value;
					double h = str[3].asReal().Value;
					double theta = str[1].asReal().Value;
					primitive.SetEllipse(xc, yc, w, h, theta);
				}
				break;
			case "Ring2D": {
					Garmetra.Struct center = str[0].asStruct();
					double xc = center[0].asReal().Value;
					double yc = center[1].asReal().Value;
					double radius = str[1].asReal().Value;
					double width = str[2].asReal().Value;
					primitive.SetRing(xc, yc, radius, width);
				}
				break;
			case "Arc2D": {
					Garmetra.Struct center = str[0].asStruct();
					double xc = center[0].asReal().Value;
					double yc = center[1].asReal().Value;
					double radius = str[1].asReal().Value;
					double startPhi = str[2].asReal().Value;
					double extentPhi = str[3].asReal().Value;
					primitive.SetArc(xc, yc, radius, startPhi, extentPhi);
				}
				break;
			// Same field layout as Ellipse2D: the angle is at index 1, and width and height are at
			// indices 2 and 3.
			case "Rectangle2D": {
					Garmetra.Struct center = str[0].asStruct();
					double xc = center[0].asReal().Value;
					double yc = center[1].asReal().Value;
					double w = str[2].asReal().Value;
					double h = str[3].asReal().Value;
					double theta = str[1].asReal().Value;
					primitive.SetRectangle(xc, yc, w, h, theta);
				}
				break;
			// The Frame field has the same layout as Rectangle2D, and the Mask enum is cast to
			// ShapeRegionType by its numeric selected value.
			case "ShapeRegionDeprecated": {
					Garmetra.Struct frame = str["Frame"].asStruct();

					Garmetra.Struct center = frame[0].asStruct();
					double xc = center[0].asReal().Value;
					double yc = center[1].asReal().Value;
					double w = frame[2].asReal().Value;
					double h = frame[3].asReal().Value;
					double theta = frame[1].asReal().Value;
					ShapeRegionType type = (ShapeRegionType)str["Mask"].asEnum().SelectedValue;

					primitive.SetShapeRegion(xc, yc, w, h, theta, type);
				}
				break;
			// Here width and height sit directly after the center at indices 1 and 2, with no
			// angle.
			case "CoordinateSystem2D": {
					Garmetra.Struct center = str[0].asStruct();
					double xc = center[0].asReal().Value;
					double yc = center[1].asReal().Value;
					double width = str[1].asReal().Value;
					double height = str[2].asReal().Value;
					primitive.SetCoordinateSystem(xc, yc, width, height);
				}
				break;
			// These three type names share one layout (begin point at field 0, end point at field
			// 1) and are all drawn as a line segment.
			case "Segment2D":
			case "Stripe1D":
			case "Gap1D": {
					Garmetra.Struct begin = str[0].asStruct();
					double x1 = begin[0].asReal().Value;
					double y1 = begin[1].asReal().Value;
					Garmetra.Struct end = str[1].asStruct();
					double x2 = end[0].asReal().Value;
					double y2 = end[1].asReal().Value;
					primitive.SetSegment(x1, y1, x2, y2);
				}
				break;
			case "Point2D": {
					double x = str[0].asReal().Value;
					double y = str[1].asReal().Value;
					primitive.SetPoint(x, y);
				}
				break;
			// Location carries integer coordinates; they are widened to float and drawn through
			// the same SetPoint as Point2D.
			case "Location": {
					float x = str[0].asInt().Value;
					float y = str[1].asInt().Value;
					primitive.SetPoint(x, y);
				}
				break;
			// Edges and ridges are drawn only as their named Point field, and their other fields
			// are not read.
			case "Edge1D":
			case "Ridge1D": {
					Garmetra.Struct point = str["Point"].asStruct();
					double x = point[0].asReal().Value;
					double y = point[1].asReal().Value;
					primitive.SetPoint(x, y);
				}
				break;
			// The line is passed on as row, column and angle without converting it to x/y.
			case "Line2D": {
					double row = str[0].asReal().Value;
					double column = str[1].asReal().Value;
					double phi = str[2].asReal().Value;
					primitive.SetLine(row, column, phi);
				}
				break;
			// FrameWidth and FrameHeight give the frame size that goes with the raw region bytes
			// in Data.
			case "Region": {
					int frameWidth = str["FrameWidth"].asInt().Value;
					int frameHeight = str["FrameHeight"].asInt().Value;
					Garmetra.Blob blob = str["Data"].asBlob();
					// Blob bytes live either behind a native pointer or in a managed byte array.
					// When there is no pointer but there is an array, the array is pinned with
					// fixed, so its address holds only for the duration of the SetRegion call.
					// Otherwise blob.Pointer is passed as it stands.
					if (blob.Pointer == IntPtr.Zero && blob.Data != null) {
						fixed (byte* dataPtr = blob.Data) {
							primitive.SetRegion(frameWidth, frameHeight, dataPtr, blob.Size);
						}
					} else {
						primitive.SetRegion(frameWidth, frameHeight, blob.Pointer.ToPointer(), blob.Size);
					}
				}
				break;
			case "Path": {
					Garmetra.Blob blob = str["Points"].asBlob();
					bool closed = str["Closed"].asBool().Value;
					// The same pinning rule as Region applies to the packed point data of the
					// path.
					if (blob.Pointer == IntPtr.Zero && blob.Data != null) {
						fixed (byte* dataPtr = blob.Data) {
							primitive.SetPath(dataPtr, blob.Size, closed);
						}
					} else {
						primitive.SetPath(blob.Pointer.ToPointer(), blob.Size, closed);
					}
				}
				break;
			// The position is read as floats, unlike the reals used by most other shapes.
			case "StringLabel": {
					Garmetra.String text = str["Text"].asString();
					Garmetra.Struct pos = str["Position"].asStruct();
					primitive.SetStringLabel(pos[0].asFloat().Value, pos[1].asFloat().Value, text.Value);
				}
				break;
			// Reads the image description and three thresholds, then hands the pixel data to the
			// primitive.
			case "Heatmap": {
					Garmetra.Struct image = str["Image"].asStruct();
					int width = image["Width"].asInt().Value;
					int height = image["Height"].asInt().Value;
					int depth = image["Depth"].asInt().Value;
					ImagePixelType type = (ImagePixelType)image["Type"].asEnum().SelectedValue;
					int pitch = image["Pitch"].asInt().Value;
					Garmetra.Blob blob = image["Data"].asBlob();
					int lowerThreshold = str["LowerThreshold"].asInt().Value;
					int middleThreshold = str["MiddleThreshold"].asInt().Value;
					int upperThreshold = str["UpperThreshold"].asInt().Value;
					// Falls back to an empty heatmap when dimensions or pitch are not positive, or
					// when the blob holds fewer than height full rows. For example, pitch 100 and
					// size 950 give 9 rows, so a height of 10 fails this check. Pitch is tested
					// before the division, so a zero pitch short-circuits instead of dividing. The
					// thresholds are still passed in the fallback.
					if (width <= 0 || height <= 0 || pitch <= 0 || blob.Size / pitch < height) {
						primitive.SetHeatmap(0, 0, 1, ImagePixelType.IMAGE_PIXEL_U8, 0, IntPtr.Zero, lowerThreshold, middleThreshold, upperThreshold);
					} else {
						// A native pointer takes precedence; otherwise the overload that takes the
						// managed byte array is used.
						if (blob.Pointer != IntPtr.Zero) {
							primitive.SetHeatmap(width, height, depth, type, pitch, blob.Pointer, lowerThreshold, middleThreshold, upperThreshold);
						} else {
							primitive.SetHeatmap(width, height, depth, type, pitch, blob.Data, lowerThreshold, middleThreshold, upperThreshold);
						}
					}
				}
				break;
			default:
				throw new BadGarmetraConversionException(this, str);
			}
		}

		/// <summary>
		/// Accepts a union only when its current value is a non-null struct, which is then drawn
		/// like any single struct; every other case throws.
		/// </summary>
		private void SetUnionData(View2DBoxPrimitive primitive, Garmetra.Union data) {
			Garmetra.Data child = data.Value;
			if (child != null && child.TypeKind == TypeKind.STRUCT) {
				this.SetStructData(primitive, child.asStruct());
			} else {
				throw new BadGarmetraConversionException(this, data);
			}
		}

		/// <summary>
		/// Draws a list of shapes as one array primitive. The total item count is capped at
		/// VideoBoxPrimitive.MaxArrayItems, and going over the cap throws rather than truncating.
		/// </summary>
		private unsafe void SetArrayData(View2DBoxPrimitive primitive, Garmetra.List list) {
			if (list.Count < 0 || list.Count > VideoBoxPrimitive.MaxArrayItems) {
				throw new InvalidOperationException("Too many items in View2DBox array primitive.");
			}

			// One nillable wrapper is stripped from the item type, so lists of optional or
			// conditional structs are matched by their inner struct name.
			Garmetra.Type nonNillableItemType = GetNonNillableType(list.ItemType);

			// Lists whose items are not structs reset the primitive instead of throwing.
			if (nonNillableItemType.GetRootType().Kind != TypeKind.STRUCT) {
				primitive.ResetPrimitive();
				return;
			}

			// Each case picks the array primitive type and supplies a lambda that reads one item
			// with the same field layout as the single-struct case in SetStructData. The lambda
			// writes to the captured primitive at the dense index that LoadArrayData gives it.
			switch (nonNillableItemType.Name) {
			case "Box":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_BOX_ARRAY,
					(int i, Garmetra.Struct str) => {
						int x = str[0].asInt().Value;
						int y = str[1].asInt().Value;
						int width = str[2].asInt().Value;
						int height = str[3].asInt().Value;
						primitive.SetBoxArrayItem(i, x, y, width, height);
					});
				break;
			case "Circle2D":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_CIRCLE_ARRAY,
					(int i, Garmetra.Struct str) => {
						Garmetra.Struct center = str[0].asStruct();
						double xc = center[0].asReal().Value;
						double yc = center[1].asReal().Value;
						double radius = str[1].asReal().Value;
						primitive.SetCircleArrayItem(i, xc, yc, radius);
					});
				break;
			case "Ellipse2D":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_ELLIPSE_ARRAY,
					(int i, Garmetra.Struct str) => {
						Garmetra.Struct center = str[0].asStruct();
						double xc = center[0].asReal().Value;
						double yc = center[1].asReal().Value;
						double w = str[2].asReal().Value;
						double h = str[3].asReal().Value;
						double theta = str[1].asReal().Value;
						primitive.SetEllipseArrayItem(i, xc, yc, w, h, theta);
					});
				break;
			case "Ring2D":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_RING_ARRAY,
					(int i, Garmetra.Struct str) => {
						Garmetra.Struct center = str[0].asStruct();
						double xc = center[0].asReal().Value;
						double yc = center[1].asReal().Value;
						double radius = str[1].asReal().Value;
						double width = str[2].asReal().Value;
						primitive.SetRingArrayItem(i, xc, yc, radius, width);
					});
				break;
			case "Arc2D":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_ARC_ARRAY,
					(int i, Garmetra.Struct str) => {
						Garmetra.Struct center = str[0].asStruct();
						double xc = center[0].asReal().Value;
						double yc = center[1].asReal().Value;
						double radius = str[1].asReal().Value;
						double startPhi = str[2].asReal().Value;
						double extentPhi = str[3].asReal().Value;
						primitive.SetArcArrayItem(i, xc, yc, radius, startPhi, extentPhi);
					});
				break;
			case "Rectangle2D":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_RECTANGLE_ARRAY,
					(int i, Garmetra.Struct str) => {
						Garmetra.Struct center = str[0].asStruct();
						double xc = center[0].asReal().Value;
						double yc = center[1].asReal().Value;
						double w = str[2].asReal().Value;
						double h = str[3].asReal().Value;
						double theta = str[1].asReal().Value;
						primitive.SetRectangleArrayItem(i, xc, yc, w, h, theta);
					});
				break;
			case "ShapeRegionDeprecated":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_SHAPEREGION_ARRAY,
					(int i, Garmetra.Struct str) => {
						Garmetra.Struct frame = str["Frame"].asStruct();

						Garmetra.Struct center = frame[0].asStruct();
						double xc = center[0].asReal().Value;
						double yc = center[1].asReal().Value;
						double w = frame[2].asReal().Value;
						double h = frame[3].asReal().Value;
						double theta = frame[1].asReal().Value;
						ShapeRegionType type = (ShapeRegionType)str["Mask"].asEnum().SelectedValue;

						primitive.SetShapeRegionArrayItem(i, xc, yc, w, h, theta, type);
					});
				break;
			case "CoordinateSystem2D":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_COORDSYSTEM_ARRAY,
					(int i, Garmetra.Struct str) => {
						Garmetra.Struct center = str[0].asStruct();
						double xc = center[0].asReal().Value;
						double yc = center[1].asReal().Value;
						double width = str[1].asReal().Value;
						double height = str[2].asReal().Value;
						primitive.SetCoordinateSystemArrayItem(i, xc, yc, width, height);
					});
				break;
			case "Segment2D":
			case "Stripe1D":
			case "Gap1D":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_LINESEGMENT_ARRAY,
					(int i, Garmetra.Struct str) => {
						Garmetra.Struct begin = str[0].asStruct();
						double x1 = begin[0].asReal().Value;
						double y1 = begin[1].asReal().Value;
						Garmetra.Struct end = str[1].asStruct();
						double x2 = end[0].asReal().Value;
						double y2 = end[1].asReal().Value;
						primitive.SetSegmentArrayItem(i, x1, y1, x2, y2);
					});
				break;
			case "Point2D":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_POINTREAL_ARRAY,
					(int i, Garmetra.Struct str) => {
						double x = str[0].asReal().Value;
						double y = str[1].asReal().Value;
						primitive.SetPointArrayItem(i, x, y);
					});
				break;
			// Location, Point2D, Edge1D and Ridge1D all load into the same real-valued point
			// array, and the integer coordinates are widened to float here.
			case "Location":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_POINTREAL_ARRAY,
					(int i, Garmetra.Struct str) => {
						float x = str[0].asInt().Value;
						float y = str[1].asInt().Value;
						primitive.SetPointArrayItem(i, x, y);
					});
				break;
			case "Edge1D":
			case "Ridge1D":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_POINTREAL_ARRAY,
					(int i, Garmetra.Struct str) => {
						Garmetra.Struct point = str["Point"].asStruct();
						double x = point[0].asReal().Value;
						double y = point[1].asReal().Value;
						primitive.SetPointArrayItem(i, x, y);
					});
				break;
			case "Line2D":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_LINE_ARRAY,
					(int i, Garmetra.Struct str) => {
						double row = str[0].asReal().Value;
						double column = str[1].asReal().Value;
						double phi = str[2].asReal().Value;
						primitive.SetLineArrayItem(i, row, column, phi);
					});
				break;
			case "Region":
				// Region lists have a tighter cap of 5000 items on top of the general
				// MaxArrayItems limit.
				if (list.Count > 5000) {
					throw new InvalidOperationException("Too many items in View2DBox Region array primitive.");
				}
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_REGION_ARRAY,
					(int i, Garmetra.Struct str) => {
						int frameWidth = str["FrameWidth"].asInt().Value;
						int frameHeight = str["FrameHeight"].asInt().Value;
						Garmetra.Blob blob = str["Data"].asBlob();
						// Pinning happens per item and lasts only for that item's
						// SetRegionArrayItem call.
						if (blob.Pointer == IntPtr.Zero && blob.Data != null) {
							fixed (byte* dataPtr = blob.Data) {
								primitive.SetRegionArrayItem(i, frameWidth, frameHeight, dataPtr, blob.Size);
							}
						} else {
							primitive.SetRegionArrayItem(i, frameWidth, frameHeight, blob.Pointer.ToPointer(), blob.Size);
						}
					});
				break;
			case "Path":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_PATH_ARRAY,
					(int i, Garmetra.Struct str) => {
						Garmetra.Blob blob = str["Points"].asBlob();
						bool closed = str["Closed"].asBool().Value;
						if (blob.Pointer == IntPtr.Zero && blob.Data != null) {
							fixed (byte* dataPtr = blob.Data) {
								primitive.SetPathArrayItem(i, dataPtr, blob.Size, closed);
							}
						} else {
							primitive.SetPathArrayItem(i, blob.Pointer.ToPointer(), blob.Size, closed);
						}
					});
				break;
			case "StringLabel":
				LoadArrayData(primitive, list, VideoBoxPrimitiveType.VIDEOBOX_PRIMITIVE_STRINGLABEL_ARRAY,
					(int i, Garmetra.Struct str) => {
						Garmetra.String text = str["Text"].asString();
						Garmetra.Struct pos = str["Position"].asStruct();
						primitive.SetStringLabelArrayItem(i, pos[0].asFloat().Value, pos[1].asFloat().Value, text.Value);
					});
				break;
			default:
				// Item names with no case here throw, even though the item type is a struct.
				throw new BadGarmetraConversionException(this, list);
			}
		}

		/// <summary>
		/// Conversion runs only from Garmetra to the primitive; this returns NotConvertible, and
		/// both ConvertToGarmetra methods throw NotSupportedException.
		/// </summary>
		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type) { return GarmetraConversionMode.NotConvertible; }

		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData) {
			throw new NotSupportedException();
		}

		public Garmetra.Data ConvertToDefaultGarmetra(object data) { throw new NotSupportedException(); }

		/// <summary>
		/// Any single struct or union not named here is reported as not convertible, so
		/// ConvertFromGarmetra should not receive it. Adding a shape means updating this list together
		/// with SetStructData and SetArrayData.
		/// </summary>
		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type) {
			// One conditional or optional wrapper is stripped first, so an optional Box is judged
			// as a Box.
			type = GetNonNillableType(type);

			// The ShapeRegion union and the Heatmap struct are checked before lists are unwrapped,
			// so they are accepted only as single values, not as list items.
			if (type.GetRootType().Kind == TypeKind.UNION && type.Name == "ShapeRegion") {
				return GarmetraConversionMode.BestFit;
			}
			if (type.GetRootType().Kind == TypeKind.STRUCT && type.Name == "Heatmap") {
				return GarmetraConversionMode.BestFit;
			}

			// A list is judged by its item type after one wrapper is stripped; for example, a list
			// of optional Box returns BestFit.
			if (type.GetRootType().Kind == TypeKind.LIST) {
				//for arrays, check the item type
				type = GetNonNillableType(type.GetRootType().asListType().ItemsType);
			}

			if (type.GetRootType().Kind == TypeKind.STRUCT) {
				switch (type.Name) {
				case "Box":
				case "Circle2D":
				case "Ellipse2D":
				case "Ring2D":
				case "Arc2D":
				case "Rectangle2D":
				case "ShapeRegionDeprecated":
				case "Segment2D":
				case "Stripe1D":
				case "Gap1D":
				case "Point2D":
				case "Location":
				case "Edge1D":
				case "Ridge1D":
				case "Line2D":
				case "Region":
				case "Path":
				case "StringLabel":
				case "CoordinateSystem2D":
					return GarmetraConversionMode.BestFit;
				}
			}

			return GarmetraConversionMode.NotConvertible;
		}
		
		/// <summary>
		/// destinationData must already hold a View2DBoxPrimitive, and the cast throws otherwise.
		/// The primitive is updated in place rather than replaced, and the method returns false on
		/// every path that does not throw, including a successful conversion.
		/// </summary>
		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData) {
			View2DBoxPrimitive primitive = (View2DBoxPrimitive)destinationData;

			// A null or nil source clears whatever the primitive showed before.
			if (sourceData == null || sourceData.IsNil) {
				primitive.ResetPrimitive();
				return false;
			}

			// Only one wrapper level is removed here, which matches the single level that
			// CheckConversionFrom strips.
			if (sourceData.TypeKind == TypeKind.CONDITIONAL) {
				sourceData = sourceData.asConditional().Value;
			} else if (sourceData.TypeKind == TypeKind.OPTIONAL) {
				sourceData = sourceData.asOptional().Value;
			}

			switch (sourceData.TypeKind) {
			case TypeKind.STRUCT:
				this.SetStructData(primitive, sourceData.asStruct());
				break;
			case TypeKind.LIST:
				this.SetArrayData(primitive, sourceData.asList());
				break;
			case TypeKind.UNION:
				this.SetUnionData(primitive, sourceData.asUnion());
				break;
			// Any kind other than struct, list or union, including a value still wrapped after one
			// level is removed, throws BadGarmetraConversionException.
			default:
				throw new BadGarmetraConversionException(this, sourceData);
			}
			return false;
		}
	}
}
