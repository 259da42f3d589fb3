/*
 * Converts MlpModel, Object2D, OcrCandidate and OcrDeployHint values, and lists of them, into
 * Garmetra Data or byte arrays, and turns Data back into Object2D, OcrCandidate and OcrDeployHint
 * values or caller-supplied lists. Every conversion round-trips through a binary buffer. A
 * BinaryWriter is filled from the source, a BinaryReader is built over that writer's Buffer, and
 * the reader produces the target. The byte-array forms first build the Data, then encode it again
 * with a second writer and export the bytes. Within one call, deepCopy picks the same mode value
 * for writer and reader, and each reader is disposed before the writer it was built on.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Serializes one MlpModel through the writer's native handle and parses the bytes back as the
	/// Garmetra type named by typeName. The returned Data therefore holds the model in that type's
	/// binary layout. The method needs an unsafe context only because the native handle is passed
	/// on as a raw pointer. value is not null-checked here.
	/// </summary>
	internal static unsafe global::Garmetra.Data ConvertMlpModelToData(global::BravaRex.MlpModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		// Both locals start null and are assigned only after their constructors return. When a
		// later finally block disposes them, each refers to an object that was actually created.
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		int writerModeValue;
		// deepCopy true maps to 1 and false to 0. For example, deepCopy = false gives
		// writerModeValue 0, which becomes BinaryMode 0 for the writer. The reader gets the same
		// value below, so both sides of the round trip share one mode.
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::Garmetra.Data result;
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		IntPtr nativeWriter;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		// writerSucceeded becomes true only as the last step inside the try. The finally therefore
		// disposes the writer only after an exception. On success the writer is disposed once
		// after the try, later than the reader.
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// NativeWriter exposes the handle behind the managed writer as an IntPtr. ToPointer
			// turns it into the raw pointer the serializer takes, which is what requires unsafe.
			nativeWriter = binaryWriter.NativeWriter;
			// The write finishes before the reader is constructed, so the reader is built over a
			// buffer that already holds the serialized model.
			global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			// The reader is created over the writer's Buffer and disposed before the writer, so
			// the writer outlives every read made through it.
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				// Env.GetType(typeName) looks up the target type by name, and that type's
				// ReadDataFromBinary parses the buffer into a Data. typeName therefore has to name
				// a type whose binary form matches what the serializer wrote.
				result = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
				readerSucceeded = true;
			}
			finally
			{
				// readerSucceeded is set only after the read returns, so this finally disposes the reader
				// only when the read threw. On success the reader is disposed once, just after the
				// try. Either way it is disposed exactly once.
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			// This is set only after the reader has been disposed. An exception from the read, or
			// from the reader's disposal, reaches the outer finally with writerSucceeded still
			// false, and the writer is released there.
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		// result is definitely assigned here, because every path that skips the read throws out of
		// the method before this point.
		return result;
	}

	/// <summary>
	/// List form of the MlpModel conversion. The whole list is written through the WriteMlpModels
	/// helper on the managed writer instead of the native serializer, so no unsafe context is
	/// needed. The read then turns the single buffer into one Data of the named type. The list is
	/// passed on without a null check.
	/// </summary>
	internal static global::Garmetra.Data ConvertMlpModelListToData(global::System.Collections.Generic.IList<global::BravaRex.MlpModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::Garmetra.Data result;
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// All items go into the same buffer, so the one ReadDataFromBinary call below consumes
			// the complete list rather than a single element.
			WriteMlpModels(binaryWriter, value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			// This is built only after WriteMlpModels returns, so the reader sees every item the
			// helper wrote.
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				// The named type parses the whole list buffer in one call; its result is the only
				// Data this method returns.
				result = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			// As in the single-value form, the writer is marked done only once the reader is gone,
			// so a failure anywhere above still releases the writer in the finally.
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Produces bytes in two passes. ConvertMlpModelToData builds a Data of the named type and has
	/// already disposed its own writer and reader when it returns. A fresh writer then encodes that
	/// Data with the same type's WriteDataToBinary, and ExportData hands back the bytes.
	/// </summary>
	internal static byte[] ConvertMlpModelToBytes(global::BravaRex.MlpModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		byte[] result;
		// Runs before the local writer exists. If the first pass throws, nothing in this method
		// has been allocated that would need disposing.
		global::Garmetra.Data data = global::Module1.ConvertMlpModelToData(value, deepCopy, typeName);
		// The same 0/1 mapping used inside ConvertMlpModelToData, so the second writer runs in the
		// same mode as the first pass. For example, deepCopy = true gives mode 1 in both.
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		global::BravaRex.Garmetra.BinaryWriter newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// The type is looked up by name again, the same lookup the first pass parsed with, so
			// encoding and parsing use one type.
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			// ExportData is called while the writer is still undisposed, and before
			// writerSucceeded is set. If it throws, the finally releases the writer.
			result = binaryWriter.ExportData();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Same two-pass scheme as ConvertMlpModelToBytes, starting from the list conversion. The bytes
	/// are the named type's encoding of the whole list as one Data.
	/// </summary>
	internal static byte[] ConvertMlpModelListToBytes(global::System.Collections.Generic.IList<global::BravaRex.MlpModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		byte[] result;
		// A failure in the list conversion propagates before this method creates its own writer.
		global::Garmetra.Data data = global::Module1.ConvertMlpModelListToData(value, deepCopy, typeName);
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		global::BravaRex.Garmetra.BinaryWriter newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// data came from a read with this same typeName, so the writer here re-encodes it with
			// the type that produced it.
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			result = binaryWriter.ExportData();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Reverse direction. The Data is encoded with its own Type, and ReadObject2D parses the
	/// Object2D back out of those bytes, so no type name is needed. data must be non-null because
	/// its Type is dereferenced.
	/// </summary>
	internal static global::BravaRex.Object2D ConvertDataToObject2D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		// Checked before any writer is created, so a null argument throws ArgumentNullException
		// with nothing to dispose.
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Object2D result;
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// data.Type chooses the encoding, so ReadObject2D below has to understand whatever
			// layout that type writes.
			data.Type.WriteDataToBinary(binaryWriter, data);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			// Built over the buffer that now holds data's encoding. As elsewhere, this reader is
			// disposed before the writer.
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				// result is assigned only if ReadObject2D returns. If it throws, the exception
				// propagates after both reader and writer have been disposed.
				result = global::Module1.ReadObject2D(binaryReader);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Fills the caller's list instead of returning a value. data is encoded with its own Type,
	/// then ReadObject2DList reads from that encoding into value. Both arguments are checked before
	/// any writer is created.
	/// </summary>
	internal static void ReadDataIntoObject2DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, global::System.Collections.Generic.IList<global::BravaRex.Object2D> value)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// value is validated up front, so a null list fails here and not partway through the
		// encoding work.
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// The encoding step is the same as in ConvertDataToObject2D; only the reading helper
			// differs.
			data.Type.WriteDataToBinary(binaryWriter, data);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				// value is handed straight to ReadObject2DList, which does the filling. This
				// method neither clears the list nor returns it.
				global::Module1.ReadObject2DList(binaryReader, value);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
	}

	/// <summary>
	/// Same steps as ConvertMlpModelToData applied to an Object2D: the native serializer writes the
	/// value, then the named type parses it into Data.
	/// </summary>
	internal static unsafe global::Garmetra.Data ConvertObject2DToData(global::BravaRex.Object2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::Garmetra.Data result;
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		IntPtr nativeWriter;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// The raw handle is taken from the writer assigned just above, so the serializer and
			// the reader below work on the same writer.
			nativeWriter = binaryWriter.NativeWriter;
			// Serializer.Write gets the Object2D here. Everything it writes ends up in the Buffer
			// that the reader below is built from.
			global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				// typeName has to name a type whose binary form matches the serializer's Object2D
				// output for this parse to line up.
				result = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// List counterpart for Object2D. WriteObject2DList writes the items on the managed writer, and
	/// a single read by the named type turns the buffer into one Data. value is not null-checked
	/// here.
	/// </summary>
	internal static global::Garmetra.Data ConvertObject2DListToData(global::System.Collections.Generic.IList<global::BravaRex.Object2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::Garmetra.Data result;
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// The reader is created only after this helper returns, so the parse below covers the
			// complete list.
			global::Module1.WriteObject2DList(binaryWriter, value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				result = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Two-pass byte conversion for one Object2D. ConvertObject2DToData produces the Data, then a
	/// second writer re-encodes it with the named type and exports the bytes.
	/// </summary>
	internal static byte[] ConvertObject2DToBytes(global::BravaRex.Object2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		byte[] result;
		// Called before the local writer exists, so a failure here leaves nothing of this method
		// to release.
		global::Garmetra.Data data = global::Module1.ConvertObject2DToData(value, deepCopy, typeName);
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		global::BravaRex.Garmetra.BinaryWriter newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// Uses the same type lookup as the first pass, so the encoding matches the type the
			// Data was parsed with.
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			// ExportData runs while the writer is still undisposed and before writerSucceeded is
			// set.
			result = binaryWriter.ExportData();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Two-pass byte conversion for a list of Object2D, built on ConvertObject2DListToData.
	/// </summary>
	internal static byte[] ConvertObject2DListToBytes(global::System.Collections.Generic.IList<global::BravaRex.Object2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		byte[] result;
		// The first pass writes the whole list and parses it into one Data, so the bytes below
		// encode the list as a unit.
		global::Garmetra.Data data = global::Module1.ConvertObject2DListToData(value, deepCopy, typeName);
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		global::BravaRex.Garmetra.BinaryWriter newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// Re-encoding with the named type; the mode matches the first pass because both derive
			// it from the same deepCopy.
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			result = binaryWriter.ExportData();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Turns a Data back into one OcrCandidate. The Data is encoded with its own Type, then
	/// ReadOcrCandidate parses the candidate from those bytes. A null data throws before anything
	/// is allocated.
	/// </summary>
	internal static global::BravaRex.OcrCandidate ConvertDataToOcrCandidate(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.OcrCandidate result;
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// Because data.Type chooses the encoding, ReadOcrCandidate has to understand whatever
			// layout that type writes.
			data.Type.WriteDataToBinary(binaryWriter, data);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				// result is assigned only if ReadOcrCandidate returns. Both reader and writer have
				// been disposed by the time any exception from it leaves the method.
				result = global::Module1.ReadOcrCandidate(binaryReader);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Fills the caller's OcrCandidate list from a Data. The Data is encoded with its own Type and
	/// then read into value by ReadOcrCandidates. Both data and value must be non-null.
	/// </summary>
	internal static void ReadDataIntoOcrCandidateList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, global::System.Collections.Generic.IList<global::BravaRex.OcrCandidate> value)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// Checked before the writer is created, so a null list throws without allocating anything.
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			data.Type.WriteDataToBinary(binaryWriter, data);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				// ReadOcrCandidates does all the filling of value. This method passes the list
				// through unchanged and returns nothing.
				global::Module1.ReadOcrCandidates(binaryReader, value);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
	}

	/// <summary>
	/// Single OcrCandidate to Data. The native serializer writes the candidate, then the named type
	/// parses the bytes. This follows the same order as ConvertMlpModelToData, and the same
	/// writer-outlives-reader rule applies.
	/// </summary>
	internal static unsafe global::Garmetra.Data ConvertOcrCandidateToData(global::BravaRex.OcrCandidate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::Garmetra.Data result;
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		IntPtr nativeWriter;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// The handle comes from the writer just assigned, so serializer output and the
			// reader's Buffer belong to one writer.
			nativeWriter = binaryWriter.NativeWriter;
			global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				// The parse interprets the serialized candidate with the type named by typeName. A
				// mismatched name changes how the bytes are read.
				result = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// List counterpart for OcrCandidate. WriteOcrCandidates writes the whole list on the managed
	/// writer, and the named type reads the result as one Data.
	/// </summary>
	internal static global::Garmetra.Data ConvertOcrCandidateListToData(global::System.Collections.Generic.IList<global::BravaRex.OcrCandidate> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::Garmetra.Data result;
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// value is passed on without a null check. The reader below is built only after this
			// write has finished.
			global::Module1.WriteOcrCandidates(binaryWriter, value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				result = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Bytes for one OcrCandidate in two passes. First the Data comes from
	/// ConvertOcrCandidateToData, then a second writer encodes it with the named type and exports
	/// the bytes.
	/// </summary>
	internal static byte[] ConvertOcrCandidateToBytes(global::BravaRex.OcrCandidate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		byte[] result;
		// Any exception from the first pass leaves this method before the second writer exists.
		global::Garmetra.Data data = global::Module1.ConvertOcrCandidateToData(value, deepCopy, typeName);
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		global::BravaRex.Garmetra.BinaryWriter newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// Re-encodes with the same type the first pass parsed with. deepCopy feeds both
			// passes, so the modes match; for example, false gives mode 0 in each.
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			result = binaryWriter.ExportData();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Bytes for a list of OcrCandidate, built on ConvertOcrCandidateListToData and then re-encoded
	/// and exported.
	/// </summary>
	internal static byte[] ConvertOcrCandidateListToBytes(global::System.Collections.Generic.IList<global::BravaRex.OcrCandidate> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		byte[] result;
		// The whole list arrives here as one Data, so the bytes below encode the list as a unit.
		global::Garmetra.Data data = global::Module1.ConvertOcrCandidateListToData(value, deepCopy, typeName);
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		global::BravaRex.Garmetra.BinaryWriter newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			// Exported before the writer is disposed. If this throws, the finally releases the
			// writer.
			result = binaryWriter.ExportData();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Turns a Data back into one OcrDeployHint. The Data is encoded with its own Type, and
	/// ReadOcrDeployHint parses the hint from those bytes. A null data throws ArgumentNullException
	/// first.
	/// </summary>
	internal static global::BravaRex.OcrDeployHint ConvertDataToOcrDeployHint(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.OcrDeployHint result;
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// Because data.Type chooses the layout, ReadOcrDeployHint has to understand the bytes
			// that type writes.
			data.Type.WriteDataToBinary(binaryWriter, data);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				// result is assigned only when ReadOcrDeployHint returns. Both disposables are
				// released before any exception leaves the method.
				result = global::Module1.ReadOcrDeployHint(binaryReader);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Fills the caller's OcrDeployHint list from a Data. The Data is encoded with its own Type,
	/// and ReadOcrDeployHints reads from that encoding into value. Both arguments are checked for
	/// null up front.
	/// </summary>
	internal static void ReadDataIntoOcrDeployHintList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, global::System.Collections.Generic.IList<global::BravaRex.OcrDeployHint> value)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			data.Type.WriteDataToBinary(binaryWriter, data);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				// ReadOcrDeployHints fills value. This method neither clears the list nor returns
				// it.
				global::Module1.ReadOcrDeployHints(binaryReader, value);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
	}

	/// <summary>
	/// Single OcrDeployHint to Data. The native serializer writes the hint, then the named type
	/// parses it. The order of steps and the disposal order are the same as for the other
	/// single-value conversions.
	/// </summary>
	internal static unsafe global::Garmetra.Data ConvertOcrDeployHintToData(global::BravaRex.OcrDeployHint value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::Garmetra.Data result;
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		IntPtr nativeWriter;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			nativeWriter = binaryWriter.NativeWriter;
			// The write finishes before the reader is built, so the reader's Buffer already holds
			// the serialized hint.
			global::BravaRex.Serialization.Serializer.Write(nativeWriter.ToPointer(), value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				// typeName has to name a type whose binary form matches the serialized hint for
				// this parse to line up.
				result = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// List counterpart for OcrDeployHint. WriteOcrDeployHints writes all items on the managed
	/// writer, and the named type reads them as one Data.
	/// </summary>
	internal static global::Garmetra.Data ConvertOcrDeployHintListToData(global::System.Collections.Generic.IList<global::BravaRex.OcrDeployHint> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		global::BravaRex.Garmetra.BinaryReader binaryReader = null;

		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::Garmetra.Data result;
		global::BravaRex.Garmetra.BinaryReader newReader;
		global::BravaRex.Garmetra.BinaryWriter newWriter;
		global::BravaRex.Garmetra.BinaryMode readerMode;
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// value goes to the helper without a null check. The reader is created only after the
			// whole list is written.
			global::Module1.WriteOcrDeployHints(binaryWriter, value);
			int readerModeValue;
			if (!deepCopy)
			{
				readerModeValue = 0;
			}
			else
			{
				readerModeValue = 1;
			}
			readerMode = (global::BravaRex.Garmetra.BinaryMode)readerModeValue;
			newReader = new global::BravaRex.Garmetra.BinaryReader(binaryWriter.Buffer, readerMode);
			var readerSucceeded = false;
			try
			{
				binaryReader = newReader;
				result = global::Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(binaryReader);
				readerSucceeded = true;
			}
			finally
			{
				if (!readerSucceeded)
				{
					((IDisposable)binaryReader).Dispose();
				}
			}
			((IDisposable)binaryReader).Dispose();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Bytes for one OcrDeployHint in two passes. ConvertOcrDeployHintToData first builds the Data,
	/// then a second writer re-encodes it with the named type and exports the bytes.
	/// </summary>
	internal static byte[] ConvertOcrDeployHintToBytes(global::BravaRex.OcrDeployHint value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		byte[] result;
		// Runs before the local writer exists, so a failure here leaves nothing of this method to
		// dispose.
		global::Garmetra.Data data = global::Module1.ConvertOcrDeployHintToData(value, deepCopy, typeName);
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		global::BravaRex.Garmetra.BinaryWriter newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// Uses the same type lookup as the first pass, so encoding matches the type the Data
			// was parsed with.
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			result = binaryWriter.ExportData();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		return result;
	}

	/// <summary>
	/// Bytes for a list of OcrDeployHint, built on ConvertOcrDeployHintListToData.
	/// </summary>
	internal static byte[] ConvertOcrDeployHintListToBytes(global::System.Collections.Generic.IList<global::BravaRex.OcrDeployHint> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		global::BravaRex.Garmetra.BinaryWriter binaryWriter = null;

		byte[] result;
		// The list has already been turned into one Data here, so the exported bytes encode it as
		// a unit.
		global::Garmetra.Data data = global::Module1.ConvertOcrDeployHintListToData(value, deepCopy, typeName);
		int writerModeValue;
		if (!deepCopy)
		{
			writerModeValue = 0;
		}
		else
		{
			writerModeValue = 1;
		}
		global::BravaRex.Garmetra.BinaryMode writerMode = (global::BravaRex.Garmetra.BinaryMode)writerModeValue;
		global::BravaRex.Garmetra.BinaryWriter newWriter = new global::BravaRex.Garmetra.BinaryWriter(writerMode);
		var writerSucceeded = false;
		try
		{
			binaryWriter = newWriter;
			// Re-encodes with the named type while the writer is live. ExportData follows before
			// any disposal.
			global::Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(binaryWriter, data);
			result = binaryWriter.ExportData();
			writerSucceeded = true;
		}
		finally
		{
			if (!writerSucceeded)
			{
				((IDisposable)binaryWriter).Dispose();
			}
		}
		((IDisposable)binaryWriter).Dispose();
		// result was exported before the writer's Dispose above, so the array returned here does
		// not depend on the disposed writer.
		return result;
	}
}
