using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BravaRex.Garmetra;

/// <summary>
/// Helper class that provides marshaling methods to convert native GARMETRA objects to their C++/CLI (internal) counterparts.
/// </summary>
public partial class Convert
{
	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into an internal <see cref="TextSegmentation" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create an <see cref="TextSegmentation" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static TextSegmentation ToTextSegmentation(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Both byte-array and data-record overloads delegate to the same reader, so
		// TextSegmentation decoding behaves the same whichever form the caller holds; only the
		// argument type picks the overload.
		return Module1.ReadTextSegmentation(data, deepCopy);
	}

	/// <summary>
	/// Converts a data record into a single TextSegmentation; deepCopy is passed through unchanged,
	/// so sharing versus copying is decided by the reader, not here.
	/// </summary>
	public static TextSegmentation ToTextSegmentation(global::Garmetra.Data data,
		[MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// The same call name as the byte-array overload; overload resolution on the static type of
		// data picks which reader runs.
		return Module1.ReadTextSegmentation(data, deepCopy);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:Garmetra.Data" /> into a list of internal <see cref="TextSegmentation" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:Garmetra.Data" /> from which to create a list of <see cref="TextSegmentation" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;TextSegmentation&gt; that will be filled with converting the data.</param>
	public static void ToTextSegmentationList(global::Garmetra.Data data,
		[MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TextSegmentation> collection)
	{
		// Results are added to the caller's collection rather than returned, so the caller owns
		// the list and chooses its type; nothing here clears it first.
		Module1.ReadTextSegmentations(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into a list of internal <see cref="TextSegmentation" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create a list of <see cref="TextSegmentation" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;TextSegmentation&gt; that will be filled with converting the data.</param>
	public static void ToTextSegmentationList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<TextSegmentation> collection)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// The reader only lives for this call: the using block disposes it once the list is
		// filled. With deepCopy false the reader runs in Internal mode over the caller's memory,
		// so that memory has to stay valid for as long as the filled objects may refer to it. The
		// int.MaxValue length means the pointer itself is not bounds-checked here; the encoded
		// data must say where it ends.
		Module1.ReadTextSegmentationList(binaryReader, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into a list of internal <see cref="TextSegmentation" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create a list of <see cref="TextSegmentation" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;TextSegmentation&gt; that will be filled with converting the data.</param>
	public static void ToTextSegmentationList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<TextSegmentation> collection)
	{
		// The byte-array list overload calls the same routine as the data-record overload,
		// differing only in the static type of data.
		Module1.ReadTextSegmentations(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into an internal <see cref="TextSegmentationMethod" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create an <see cref="TextSegmentationMethod" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static TextSegmentationMethod ToTextSegmentationMethod(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// deepCopy true maps to External and false to Internal; reversing that mapping would turn
		// every copy request into shared memory. The reader is disposed when this method returns,
		// so only the returned object may outlive the call.
		return Module1.ReadTextSegmentationMethod(binaryReader);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into an internal <see cref="TextSegmentationMethod" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create an <see cref="TextSegmentationMethod" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static TextSegmentationMethod ToTextSegmentationMethod(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Byte-array form of the single-object conversion; deepCopy is forwarded rather than
		// turned into a BinaryMode as in the IntPtr overload.
		return Module1.ReadTextSegmentationMethod(data, deepCopy);
	}

	/// <summary>
	/// Converts a data record into a single TextSegmentationMethod and forwards deepCopy unchanged.
	/// </summary>
	public static TextSegmentationMethod ToTextSegmentationMethod(global::Garmetra.Data data,
		[MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Shares its reader with the byte-array overload, so a change to one decoding path affects
		// both.
		return Module1.ReadTextSegmentationMethod(data, deepCopy);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:Garmetra.Data" /> into a list of internal <see cref="TextSegmentationMethod" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:Garmetra.Data" /> from which to create a list of <see cref="TextSegmentationMethod" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;TextSegmentationMethod&gt; that will be filled with converting the data.</param>
	public static void ToTextSegmentationMethodList(global::Garmetra.Data data,
		[MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TextSegmentationMethod> collection)
	{
		// Appends the decoded TextSegmentationMethod values to collection; a null or read-only
		// collection can only fail inside the reader, not here.
		Module1.ReadTextSegmentationMethods(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into a list of internal <see cref="TextSegmentationMethod" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create a list of <see cref="TextSegmentationMethod" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;TextSegmentationMethod&gt; that will be filled with converting the data.</param>
	public static void ToTextSegmentationMethodList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<TextSegmentationMethod> collection)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// Same pattern as every IntPtr overload: the reader is built over native memory with no
		// length limit (int.MaxValue) and disposed right after the list is read. Objects read in
		// Internal mode can depend on that memory outliving the call.
		Module1.ReadTextSegmentationMethodList(binaryReader, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into a list of internal <see cref="TextSegmentationMethod" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create a list of <see cref="TextSegmentationMethod" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;TextSegmentationMethod&gt; that will be filled with converting the data.</param>
	public static void ToTextSegmentationMethodList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<TextSegmentationMethod> collection)
	{
		// Byte-array input goes through the same routine as the data-record overload.
		Module1.ReadTextSegmentationMethods(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into an internal <see cref="TextThresholdingMethod" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create an <see cref="TextThresholdingMethod" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static TextThresholdingMethod ToTextThresholdingMethod(IntPtr data,
		[MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// The single-object IntPtr reader takes the BinaryReader directly, unlike the byte-array
		// path, which receives deepCopy and chooses its own handling.
		return Module1.ReadTextThresholdingMethod(binaryReader);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into an internal <see cref="TextThresholdingMethod" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create an <see cref="TextThresholdingMethod" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static TextThresholdingMethod ToTextThresholdingMethod(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Byte-array path for one TextThresholdingMethod; deepCopy is forwarded unchanged.
		return Module1.ReadTextThresholdingMethod(data, deepCopy);
	}

	/// <summary>
	/// Converts a data record into one TextThresholdingMethod.
	/// </summary>
	public static TextThresholdingMethod ToTextThresholdingMethod(global::Garmetra.Data data,
		[MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// The same reader as the byte-array overload.
		return Module1.ReadTextThresholdingMethod(data, deepCopy);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:Garmetra.Data" /> into a list of internal <see cref="TextThresholdingMethod" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:Garmetra.Data" /> from which to create a list of <see cref="TextThresholdingMethod" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;TextThresholdingMethod&gt; that will be filled with converting the data.</param>
	public static void ToTextThresholdingMethodList(global::Garmetra.Data data,
		[MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<TextThresholdingMethod> collection)
	{
		// Fills collection from a data record; how many items are added is decided entirely by the
		// encoded data.
		Module1.ReadTextThresholdingMethods(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into a list of internal <see cref="TextThresholdingMethod" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create a list of <see cref="TextThresholdingMethod" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;TextThresholdingMethod&gt; that will be filled with converting the data.</param>
	public static void ToTextThresholdingMethodList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<TextThresholdingMethod> collection)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// The reader is scoped to this call; in Internal mode the native buffer must outlive the
		// objects added to collection.
		Module1.ReadTextThresholdingMethodList(binaryReader, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into a list of internal <see cref="TextThresholdingMethod" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create a list of <see cref="TextThresholdingMethod" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;TextThresholdingMethod&gt; that will be filled with converting the data.</param>
	public static void ToTextThresholdingMethodList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<TextThresholdingMethod> collection)
	{
		// Byte-array list overload, sharing its routine with the data-record overload.
		Module1.ReadTextThresholdingMethods(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into an internal <see cref="ValueLimits" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create an <see cref="ValueLimits" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static ValueLimits ToValueLimits(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// deepCopy chooses External (copy) or Internal (share) for the reader. The int.MaxValue
		// limit means the caller must pass a pointer to a complete encoded value.
		return Module1.ReadValueLimits(binaryReader);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into an internal <see cref="ValueLimits" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create an <see cref="ValueLimits" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static ValueLimits ToValueLimits(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// The ValueLimits readers use the DataTo prefix instead of Read, but they are called the
		// same way: data and deepCopy in, one object out.
		return Module1.DataToValueLimits(data, deepCopy);
	}

	/// <summary>
	/// Converts a data record into one ValueLimits.
	/// </summary>
	public static ValueLimits ToValueLimits(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Shares DataToValueLimits with the byte-array overload.
		return Module1.DataToValueLimits(data, deepCopy);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:Garmetra.Data" /> into a list of internal <see cref="ValueLimits" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:Garmetra.Data" /> from which to create a list of <see cref="ValueLimits" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;ValueLimits&gt; that will be filled with converting the data.</param>
	public static void ToValueLimitsList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<ValueLimits> collection)
	{
		// The list form calls FillValueLimitsFromData, which adds results to the caller's
		// collection.
		Module1.FillValueLimitsFromData(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into a list of internal <see cref="ValueLimits" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create a list of <see cref="ValueLimits" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;ValueLimits&gt; that will be filled with converting the data.</param>
	public static void ToValueLimitsList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<ValueLimits> collection)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// A reader over native memory, disposed after filling. Objects shared in Internal mode
		// depend on the caller keeping that memory alive.
		Module1.ReadValueLimitsList(binaryReader, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into a list of internal <see cref="ValueLimits" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create a list of <see cref="ValueLimits" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;ValueLimits&gt; that will be filled with converting the data.</param>
	public static void ToValueLimitsList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<ValueLimits> collection)
	{
		// Byte-array input reaches the same filler as the data-record overload.
		Module1.FillValueLimitsFromData(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into an internal <see cref="ValueLimits_f64" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create an <see cref="ValueLimits_f64" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static ValueLimits_f64 ToValueLimits_f64(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// ValueLimits_f64 has its own readers, separate from ValueLimits; the two encodings are
		// not interchangeable.
		return Module1.ReadValueLimits_f64(binaryReader);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into an internal <see cref="ValueLimits_f64" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create an <see cref="ValueLimits_f64" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static ValueLimits_f64 ToValueLimits_f64(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Byte-array path for one ValueLimits_f64; deepCopy is forwarded unchanged.
		return Module1.DataToValueLimitsF64(data, deepCopy);
	}

	/// <summary>
	/// Converts a data record into one ValueLimits_f64.
	/// </summary>
	public static ValueLimits_f64 ToValueLimits_f64(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Same routine as the byte-array overload.
		return Module1.DataToValueLimitsF64(data, deepCopy);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:Garmetra.Data" /> into a list of internal <see cref="ValueLimits_f64" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:Garmetra.Data" /> from which to create a list of <see cref="ValueLimits_f64" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;ValueLimits_f64&gt; that will be filled with converting the data.</param>
	public static void ToValueLimits_f64List(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<ValueLimits_f64> collection)
	{
		// Adds the decoded ValueLimits_f64 items to the caller's collection.
		Module1.FillValueLimitsF64FromData(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into a list of internal <see cref="ValueLimits_f64" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create a list of <see cref="ValueLimits_f64" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;ValueLimits_f64&gt; that will be filled with converting the data.</param>
	public static void ToValueLimits_f64List(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<ValueLimits_f64> collection)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// The reader is disposed after the list is read; the pointer must remain valid for any
		// objects shared in Internal mode.
		Module1.ReadValueLimitsF64List(binaryReader, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into a list of internal <see cref="ValueLimits_f64" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create a list of <see cref="ValueLimits_f64" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;ValueLimits_f64&gt; that will be filled with converting the data.</param>
	public static void ToValueLimits_f64List(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<ValueLimits_f64> collection)
	{
		// Byte-array input reaches the same filler as the data-record overload.
		Module1.FillValueLimitsF64FromData(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into an internal <see cref="Vector2D" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create an <see cref="Vector2D" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static Vector2D ToVector2D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// Reads one Vector2D through a reader scoped to this call; deepCopy false leaves the
		// result sharing the caller's memory.
		return Module1.ReadVector2D(binaryReader);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into an internal <see cref="Vector2D" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create an <see cref="Vector2D" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static Vector2D ToVector2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Byte-array path for one Vector2D.
		return Module1.DataToVector2D(data, deepCopy);
	}

	/// <summary>
	/// Converts a data record into one Vector2D.
	/// </summary>
	public static Vector2D ToVector2D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Same routine as the byte-array overload.
		return Module1.DataToVector2D(data, deepCopy);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:Garmetra.Data" /> into a list of internal <see cref="Vector2D" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:Garmetra.Data" /> from which to create a list of <see cref="Vector2D" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;Vector2D&gt; that will be filled with converting the data.</param>
	public static void ToVector2DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<Vector2D> collection)
	{
		// Adds the decoded vectors to the caller's collection.
		Module1.FillVector2DFromData(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into a list of internal <see cref="Vector2D" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create a list of <see cref="Vector2D" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;Vector2D&gt; that will be filled with converting the data.</param>
	public static void ToVector2DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Vector2D> collection)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// There is no length limit on the native buffer, so the encoded data alone bounds how many
		// Vector2D items are read.
		Module1.ReadVector2DList(binaryReader, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into a list of internal <see cref="Vector2D" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create a list of <see cref="Vector2D" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;Vector2D&gt; that will be filled with converting the data.</param>
	public static void ToVector2DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Vector2D> collection)
	{
		// Byte-array input reaches the same filler as the data-record overload.
		Module1.FillVector2DFromData(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into an internal <see cref="Vector3D" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create an <see cref="Vector3D" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static Vector3D ToVector3D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// Reads one Vector3D; the same mode mapping and disposal rules apply as for the other
		// IntPtr overloads.
		return Module1.ReadVector3D(binaryReader);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into an internal <see cref="Vector3D" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create an <see cref="Vector3D" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static Vector3D ToVector3D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Byte-array path for one Vector3D.
		return Module1.DataToVector3D(data, deepCopy);
	}

	/// <summary>
	/// Converts a data record into one Vector3D.
	/// </summary>
	public static Vector3D ToVector3D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Same routine as the byte-array overload.
		return Module1.DataToVector3D(data, deepCopy);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:Garmetra.Data" /> into a list of internal <see cref="Vector3D" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:Garmetra.Data" /> from which to create a list of <see cref="Vector3D" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;Vector3D&gt; that will be filled with converting the data.</param>
	public static void ToVector3DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<Vector3D> collection)
	{
		// Adds the decoded Vector3D items to the caller's collection.
		Module1.FillVector3DFromData(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts an <see cref="T:System.IntPtr" /> into a list of internal <see cref="Vector3D" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create a list of <see cref="Vector3D" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;Vector3D&gt; that will be filled with converting the data.</param>
	public static void ToVector3DList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<Vector3D> collection)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// The reader is disposed once the list is filled; shared results rely on the native memory
		// outliving them.
		Module1.ReadVector3DList(binaryReader, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into a list of internal <see cref="Vector3D" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create a list of <see cref="Vector3D" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;Vector3D&gt; that will be filled with converting the data.</param>
	public static void ToVector3DList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<Vector3D> collection)
	{
		// Byte-array input reaches the same filler as the data-record overload.
		Module1.FillVector3DFromData(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into an internal <see cref="WeaverModelId" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create an <see cref="WeaverModelId" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static WeaverModelId ToWeaverModelId(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// Reads one WeaverModelId; deepCopy selects copying (External) or sharing (Internal).
		return Module1.ReadWeaverModelId(binaryReader);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into an internal <see cref="WeaverModelId" /> object.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create an <see cref="WeaverModelId" /> object.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <returns>The converted object.</returns>
	public static WeaverModelId ToWeaverModelId(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Byte-array path for one WeaverModelId.
		return Module1.DataToWeaverModelId(data, deepCopy);
	}

	/// <summary>
	/// Converts a data record into one WeaverModelId.
	/// </summary>
	public static WeaverModelId ToWeaverModelId(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		// Same routine as the byte-array overload.
		return Module1.DataToWeaverModelId(data, deepCopy);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:Garmetra.Data" /> into a list of internal <see cref="WeaverModelId" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:Garmetra.Data" /> from which to create a list of <see cref="WeaverModelId" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;WeaverModelId&gt; that will be filled with converting the data.</param>
	public static void ToWeaverModelIdList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<WeaverModelId> collection)
	{
		// Adds the decoded WeaverModelId items to the caller's collection.
		Module1.DataToWeaverModelIdList(data, deepCopy, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:System.IntPtr" /> into a list of internal <see cref="WeaverModelId" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:System.IntPtr" /> from which to create a list of <see cref="WeaverModelId" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;WeaverModelId&gt; that will be filled with converting the data.</param>
	public static void ToWeaverModelIdList(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<WeaverModelId> collection)
	{
		using BinaryReader binaryReader = new BinaryReader(data,
			deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue);
		// The reader exists only for this call; in Internal mode the filled objects may depend on
		// the caller's native buffer.
		Module1.ReadWeaverModelIdList(binaryReader, collection);
	}

	/// <summary>
	/// Helper method that converts a <see cref="T:byte[]" /> into a list of internal <see cref="WeaverModelId" /> objects.
	/// </summary>
	/// <param name="data">A <see cref="T:byte[]" /> from which to create a list of <see cref="WeaverModelId" /> objects.</param>
	/// <param name="deepCopy">Whether to deep copy <i>data</i> into a new object.</param>
	/// <param name="collection">An IList&lt;WeaverModelId&gt; that will be filled with converting the data.</param>
	public static void ToWeaverModelIdList(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy,
		IList<WeaverModelId> collection)
	{
		// Byte-array input reaches the same routine as the data-record overload.
		Module1.DataToWeaverModelIdList(data, deepCopy, collection);
	}
}
