/*
 * Turns serialized data into single values, or into caller-supplied lists, of Position3D, Profile,
 * ProfileEdge, ProfileRidge, ProfileSection, ProfileStripe, QRCode, QuadraticFunction, Range,
 * ReadCharactersModelId, Rectangle2D, RectificationMap and RectificationTransform. Input comes in
 * three forms: a Data object, a byte array or a raw IntPtr. Data and byte[] inputs are passed to
 * Module1 unchanged, together with the deepCopy flag. Pointer inputs are first wrapped in a
 * BinaryReader whose mode comes from deepCopy, and Module1's reader-based Read method then runs
 * inside a using block. The members are static and keep no state between calls, so any overload
 * can be called in any order.
 */
using System;
using System.Collections.Generic;
using Garmetra;

namespace BravaRex.Garmetra
{
  public partial class Convert
  {
    /// <summary>
    /// The deepCopy flag goes straight to Module1. In the pointer overloads, true selects
    /// BinaryMode.External and false selects BinaryMode.Internal.
    /// </summary>
    public static Position3D ToPosition3D(Data data, bool deepCopy) { return Module1.DataToPosition3D(data, deepCopy); }
    /// <summary>
    /// The list overloads return nothing. Results go into the collection the caller passes, so the
    /// caller picks the list type and can reuse one instance. A null collection is not checked here
    /// and is forwarded to Module1 as it is.
    /// </summary>
    public static void ToPosition3DList(Data data, bool deepCopy, IList<Position3D> collection) { Module1.FillPosition3DsFromData(data, deepCopy, collection); }
    /// <summary>
    /// Unlike the Data and byte[] forms, the pointer form does not pass its input to Module1. It
    /// builds a BinaryReader over the pointer and calls Module1's reader-based list method instead.
    /// </summary>
    public static void ToPosition3DList(IntPtr data, bool deepCopy, IList<Position3D> collection)
    {
      // Every pointer overload in this class passes int.MaxValue as the third constructor
      // argument. The using block disposes the reader whether the Module1 call returns or throws.
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        // Module1 decides whether items are appended to collection or replace what it holds; this
        // method adds no clearing or checking of its own.
        Module1.ReadPosition3DList(reader, collection);
      }
    }
    /// <summary>
    /// The byte[] and Data list overloads call the same Module1 method name. Module1 therefore
    /// needs an overload for each input type, and a new type added here needs both.
    /// </summary>
    public static void ToPosition3DList(byte[] data, bool deepCopy, IList<Position3D> collection) { Module1.FillPosition3DsFromData(data, deepCopy, collection); }
    /// <summary>
    /// Profile through RectificationMap each follow the same six-member order: pointer single,
    /// byte[] single, Data single, Data list, pointer list, byte[] list.
    /// </summary>
    public static Profile ToProfile(IntPtr data, bool deepCopy)
    {
      // For example, ToProfile(ptr, false) reads in BinaryMode.Internal and ToProfile(ptr, true)
      // reads in BinaryMode.External.
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        // Returning from inside the using block still runs Dispose before the caller receives the
        // Profile. The returned object therefore cannot rely on the reader staying open.
        return Module1.ReadProfile(reader);
      }
    }
    /// <summary>
    /// deepCopy is passed through as a bool here and is not turned into a BinaryMode. The mode
    /// mapping happens only in the pointer overloads.
    /// </summary>
    public static Profile ToProfile(byte[] data, bool deepCopy) { return Module1.DataToProfile(data, deepCopy); }
    public static Profile ToProfile(Data data, bool deepCopy) { return Module1.DataToProfile(data, deepCopy); }
    /// <summary>
    /// Profile lists from a Data object use FillProfilesFromData, the same name that the byte[]
    /// list overload calls.
    /// </summary>
    public static void ToProfileList(Data data, bool deepCopy, IList<Profile> collection) { Module1.FillProfilesFromData(data, deepCopy, collection); }
    /// <summary>
    /// The reader is created fresh for each call, so two calls on the same pointer each start
    /// reading from the pointer itself.
    /// </summary>
    public static void ToProfileList(IntPtr data, bool deepCopy, IList<Profile> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        Module1.ReadProfileList(reader, collection);
      }
    }
    /// <summary>
    /// Any exception from Module1 reaches the caller unchanged, since none of these forwarding
    /// overloads catch anything.
    /// </summary>
    public static void ToProfileList(byte[] data, bool deepCopy, IList<Profile> collection) { Module1.FillProfilesFromData(data, deepCopy, collection); }
    /// <summary>
    /// ProfileEdge's non-pointer members use the DataTo naming: DataToProfileEdge for single values
    /// and DataToProfileEdges for lists.
    /// </summary>
    public static ProfileEdge ToProfileEdge(IntPtr data, bool deepCopy)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        return Module1.ReadProfileEdge(reader);
      }
    }
    public static ProfileEdge ToProfileEdge(byte[] data, bool deepCopy) { return Module1.DataToProfileEdge(data, deepCopy); }
    public static ProfileEdge ToProfileEdge(Data data, bool deepCopy) { return Module1.DataToProfileEdge(data, deepCopy); }
    /// <summary>
    /// The plural DataToProfileEdges handles both the Data and byte[] list overloads of this type.
    /// </summary>
    public static void ToProfileEdgeList(Data data, bool deepCopy, IList<ProfileEdge> collection) { Module1.DataToProfileEdges(data, deepCopy, collection); }
    public static void ToProfileEdgeList(IntPtr data, bool deepCopy, IList<ProfileEdge> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        // ReadProfileEdgeList fills the caller's collection straight from the reader. No
        // intermediate list is built in this class.
        Module1.ReadProfileEdgeList(reader, collection);
      }
    }
    public static void ToProfileEdgeList(byte[] data, bool deepCopy, IList<ProfileEdge> collection) { Module1.DataToProfileEdges(data, deepCopy, collection); }
    /// <summary>
    /// ProfileRidge mirrors ProfileEdge: it uses DataToProfileRidge and DataToProfileRidges for the
    /// non-pointer forms and Read methods for the pointer forms.
    /// </summary>
    public static ProfileRidge ToProfileRidge(IntPtr data, bool deepCopy)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        return Module1.ReadProfileRidge(reader);
      }
    }
    public static ProfileRidge ToProfileRidge(byte[] data, bool deepCopy) { return Module1.DataToProfileRidge(data, deepCopy); }
    public static ProfileRidge ToProfileRidge(Data data, bool deepCopy) { return Module1.DataToProfileRidge(data, deepCopy); }
    public static void ToProfileRidgeList(Data data, bool deepCopy, IList<ProfileRidge> collection) { Module1.DataToProfileRidges(data, deepCopy, collection); }
    public static void ToProfileRidgeList(IntPtr data, bool deepCopy, IList<ProfileRidge> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        Module1.ReadProfileRidgeList(reader, collection);
      }
    }
    public static void ToProfileRidgeList(byte[] data, bool deepCopy, IList<ProfileRidge> collection) { Module1.DataToProfileRidges(data, deepCopy, collection); }
    /// <summary>
    /// ProfileSection uses the same pairing, with ReadProfileSection and ReadProfileSectionList on
    /// the pointer path.
    /// </summary>
    public static ProfileSection ToProfileSection(IntPtr data, bool deepCopy)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        return Module1.ReadProfileSection(reader);
      }
    }
    public static ProfileSection ToProfileSection(byte[] data, bool deepCopy) { return Module1.DataToProfileSection(data, deepCopy); }
    public static ProfileSection ToProfileSection(Data data, bool deepCopy) { return Module1.DataToProfileSection(data, deepCopy); }
    public static void ToProfileSectionList(Data data, bool deepCopy, IList<ProfileSection> collection) { Module1.DataToProfileSections(data, deepCopy, collection); }
    public static void ToProfileSectionList(IntPtr data, bool deepCopy, IList<ProfileSection> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        Module1.ReadProfileSectionList(reader, collection);
      }
    }
    public static void ToProfileSectionList(byte[] data, bool deepCopy, IList<ProfileSection> collection) { Module1.DataToProfileSections(data, deepCopy, collection); }
    public static ProfileStripe ToProfileStripe(IntPtr data, bool deepCopy)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        return Module1.ReadProfileStripe(reader);
      }
    }
    public static ProfileStripe ToProfileStripe(byte[] data, bool deepCopy) { return Module1.DataToProfileStripe(data, deepCopy); }
    public static ProfileStripe ToProfileStripe(Data data, bool deepCopy) { return Module1.DataToProfileStripe(data, deepCopy); }
    /// <summary>
    /// ProfileStripe, QRCode, QuadraticFunction and Range use Fill-prefixed Module1 methods for
    /// their lists, such as FillProfileStripes, while their single values still use DataTo names.
    /// </summary>
    public static void ToProfileStripeList(Data data, bool deepCopy, IList<ProfileStripe> collection) { Module1.FillProfileStripes(data, deepCopy, collection); }
    public static void ToProfileStripeList(IntPtr data, bool deepCopy, IList<ProfileStripe> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        Module1.ReadProfileStripeList(reader, collection);
      }
    }
    public static void ToProfileStripeList(byte[] data, bool deepCopy, IList<ProfileStripe> collection) { Module1.FillProfileStripes(data, deepCopy, collection); }
    /// <summary>
    /// A QRCode read from a pointer goes through ReadQRCode. The byte[] and Data forms go through
    /// DataToQRCode.
    /// </summary>
    public static QRCode ToQRCode(IntPtr data, bool deepCopy)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        return Module1.ReadQRCode(reader);
      }
    }
    public static QRCode ToQRCode(byte[] data, bool deepCopy) { return Module1.DataToQRCode(data, deepCopy); }
    public static QRCode ToQRCode(Data data, bool deepCopy) { return Module1.DataToQRCode(data, deepCopy); }
    public static void ToQRCodeList(Data data, bool deepCopy, IList<QRCode> collection) { Module1.FillQRCodes(data, deepCopy, collection); }
    public static void ToQRCodeList(IntPtr data, bool deepCopy, IList<QRCode> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        Module1.ReadQRCodeList(reader, collection);
      }
    }
    public static void ToQRCodeList(byte[] data, bool deepCopy, IList<QRCode> collection) { Module1.FillQRCodes(data, deepCopy, collection); }
    /// <summary>
    /// QuadraticFunction follows the same three-input pattern. Only the pointer forms pick a
    /// BinaryMode.
    /// </summary>
    public static QuadraticFunction ToQuadraticFunction(IntPtr data, bool deepCopy)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        return Module1.ReadQuadraticFunction(reader);
      }
    }
    public static QuadraticFunction ToQuadraticFunction(byte[] data, bool deepCopy) { return Module1.DataToQuadraticFunction(data, deepCopy); }
    public static QuadraticFunction ToQuadraticFunction(Data data, bool deepCopy) { return Module1.DataToQuadraticFunction(data, deepCopy); }
    public static void ToQuadraticFunctionList(Data data, bool deepCopy, IList<QuadraticFunction> collection) { Module1.FillQuadraticFunctions(data, deepCopy, collection); }
    public static void ToQuadraticFunctionList(IntPtr data, bool deepCopy, IList<QuadraticFunction> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        Module1.ReadQuadraticFunctionList(reader, collection);
      }
    }
    public static void ToQuadraticFunctionList(byte[] data, bool deepCopy, IList<QuadraticFunction> collection) { Module1.FillQuadraticFunctions(data, deepCopy, collection); }
    /// <summary>
    /// Range is referred to by its bare name, so it binds to whichever Range type the using
    /// directives in this file bring into scope.
    /// </summary>
    public static Range ToRange(IntPtr data, bool deepCopy)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        return Module1.ReadRange(reader);
      }
    }
    public static Range ToRange(byte[] data, bool deepCopy) { return Module1.DataToRange(data, deepCopy); }
    public static Range ToRange(Data data, bool deepCopy) { return Module1.DataToRange(data, deepCopy); }
    public static void ToRangeList(Data data, bool deepCopy, IList<Range> collection) { Module1.FillRanges(data, deepCopy, collection); }
    public static void ToRangeList(IntPtr data, bool deepCopy, IList<Range> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        Module1.ReadRangeList(reader, collection);
      }
    }
    public static void ToRangeList(byte[] data, bool deepCopy, IList<Range> collection) { Module1.FillRanges(data, deepCopy, collection); }
    /// <summary>
    /// The Module1 reader method for this type is literally named ReadReadCharactersModelId, and it
    /// must be called by that exact name.
    /// </summary>
    public static ReadCharactersModelId ToReadCharactersModelId(IntPtr data, bool deepCopy)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        return Module1.ReadReadCharactersModelId(reader);
      }
    }
    /// <summary>
    /// From here on the single-value non-pointer calls use a FromData suffix, for example
    /// ReadCharactersModelIdFromData and ReadRectangle2DFromData, instead of a DataTo prefix.
    /// </summary>
    public static ReadCharactersModelId ToReadCharactersModelId(byte[] data, bool deepCopy) { return Module1.ReadCharactersModelIdFromData(data, deepCopy); }
    public static ReadCharactersModelId ToReadCharactersModelId(Data data, bool deepCopy) { return Module1.ReadCharactersModelIdFromData(data, deepCopy); }
    /// <summary>
    /// The list call for this type is FillCharactersModelIdListFromData; it has no "Read" in its
    /// name, unlike the single-value call.
    /// </summary>
    public static void ToReadCharactersModelIdList(Data data, bool deepCopy, IList<ReadCharactersModelId> collection) { Module1.FillCharactersModelIdListFromData(data, deepCopy, collection); }
    public static void ToReadCharactersModelIdList(IntPtr data, bool deepCopy, IList<ReadCharactersModelId> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        Module1.ReadReadCharactersModelIdList(reader, collection);
      }
    }
    public static void ToReadCharactersModelIdList(byte[] data, bool deepCopy, IList<ReadCharactersModelId> collection) { Module1.FillCharactersModelIdListFromData(data, deepCopy, collection); }
    /// <summary>
    /// Rectangle2D uses ReadRectangle2D for pointers, ReadRectangle2DFromData for single values
    /// from byte[] or Data, and FillRectangle2DListFromData for lists.
    /// </summary>
    public static Rectangle2D ToRectangle2D(IntPtr data, bool deepCopy)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        return Module1.ReadRectangle2D(reader);
      }
    }
    public static Rectangle2D ToRectangle2D(byte[] data, bool deepCopy) { return Module1.ReadRectangle2DFromData(data, deepCopy); }
    public static Rectangle2D ToRectangle2D(Data data, bool deepCopy) { return Module1.ReadRectangle2DFromData(data, deepCopy); }
    public static void ToRectangle2DList(Data data, bool deepCopy, IList<Rectangle2D> collection) { Module1.FillRectangle2DListFromData(data, deepCopy, collection); }
    public static void ToRectangle2DList(IntPtr data, bool deepCopy, IList<Rectangle2D> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        Module1.ReadRectangle2DList(reader, collection);
      }
    }
    public static void ToRectangle2DList(byte[] data, bool deepCopy, IList<Rectangle2D> collection) { Module1.FillRectangle2DListFromData(data, deepCopy, collection); }
    /// <summary>
    /// RectificationMap keeps the six-member layout, and its pointer overloads use the same mode
    /// mapping as the rest.
    /// </summary>
    public static RectificationMap ToRectificationMap(IntPtr data, bool deepCopy)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        return Module1.ReadRectificationMap(reader);
      }
    }
    public static RectificationMap ToRectificationMap(byte[] data, bool deepCopy) { return Module1.ReadRectificationMapFromData(data, deepCopy); }
    public static RectificationMap ToRectificationMap(Data data, bool deepCopy) { return Module1.ReadRectificationMapFromData(data, deepCopy); }
    public static void ToRectificationMapList(Data data, bool deepCopy, IList<RectificationMap> collection) { Module1.FillRectificationMapListFromData(data, deepCopy, collection); }
    public static void ToRectificationMapList(IntPtr data, bool deepCopy, IList<RectificationMap> collection)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        Module1.ReadRectificationMapList(reader, collection);
      }
    }
    public static void ToRectificationMapList(byte[] data, bool deepCopy, IList<RectificationMap> collection) { Module1.FillRectificationMapListFromData(data, deepCopy, collection); }
    /// <summary>
    /// RectificationTransform has pointer, byte[] and Data single-value overloads and a Data list
    /// overload. All of them go through the FromData or Read methods of Module1.
    /// </summary>
    public static RectificationTransform ToRectificationTransform(IntPtr data, bool deepCopy)
    {
      using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
      {
        return Module1.ReadRectificationTransform(reader);
      }
    }
    public static RectificationTransform ToRectificationTransform(byte[] data, bool deepCopy) { return Module1.ReadRectificationTransformFromData(data, deepCopy); }
    public static RectificationTransform ToRectificationTransform(Data data, bool deepCopy) { return Module1.ReadRectificationTransformFromData(data, deepCopy); }
    /// <summary>
    /// The Data list overload calls FillRectificationTransformListFromData, which fills the
    /// caller's collection in the same way as the other Fill-style list calls.
    /// </summary>
    public static void ToRectificationTransformList(Data data, bool deepCopy, IList<RectificationTransform> collection) { Module1.FillRectificationTransformListFromData(data, deepCopy, collection); }
  }
}
