/*
 * Converts BravaRex profiles, edges, ridges, sections and stripes to and from Garmetra.Data and
 * byte arrays by passing them through an in-memory Garmetra binary stream. Each conversion to or
 * from Data writes the source into a BravaRex.Garmetra.BinaryWriter, then reads that writer's
 * Buffer back with a BinaryReader. The binary layout is therefore the only thing the two sides
 * share. The deepCopy flag picks BinaryMode.External when true and Internal when false, for writer
 * and reader alike. The byte-array methods first build a Data, then write it again with the type
 * named by typeName into a fresh writer and export the result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Writes the whole list with WriteProfileList, then parses those bytes as the Garmetra type
	/// named typeName, so the list layout has to be one that type's ReadDataFromBinary can read.
	/// </summary>
	internal static Garmetra.Data ProfilesToData(System.Collections.Generic.IList<BravaRex.Profile> value,[MarshalAs(UnmanagedType.U1)] bool deepCopy,string typeName)
	{
		// deepCopy true selects BinaryMode.External and false selects Internal; the reader below
		// repeats the same choice so both sides use one mode.
		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			WriteProfileList(dataWriter, value);

			// The reader works over the writer's Buffer inside the writer's using block, so
			// parsing finishes before the writer is disposed.
			using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				// GetType is resolved on every call, so typeName must name a type registered in
				// Garmetra.Type.Env.
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(dataReader);
			}
		}
	}
	/// <summary>
	/// Works in two passes: ProfileToData turns the profile into Garmetra.Data, and the type named
	/// typeName then serializes that Data again into a new writer whose exported bytes are
	/// returned. The same typeName and deepCopy feed both passes.
	/// </summary>
	internal static byte[] ProfileToBytes(BravaRex.Profile value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data garmetraData = ProfileToData(value, deepCopy, typeName);

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(dataWriter, garmetraData);

			// ExportData runs inside the using block, before the writer is disposed, so the
			// returned array is taken while the writer is still alive.
			return dataWriter.ExportData();
		}
	}
	/// <summary>
	/// List version of ProfileToBytes: ProfilesToData builds the Data, and the named type writes it
	/// out a second time to produce the bytes.
	/// </summary>
	internal static byte[] ProfilesToBytes(System.Collections.Generic.IList<BravaRex.Profile> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data garmetraData = ProfilesToData(value, deepCopy, typeName);

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(dataWriter, garmetraData);

			return dataWriter.ExportData();
		}
	}

	/// <summary>
	/// Runs the opposite direction. The Data's own Type writes it to binary, and ReadProfileEdge
	/// parses a single edge from the start of that buffer. A null data is rejected before any
	/// writer is created.
	/// </summary>
	internal static BravaRex.ProfileEdge DataToProfileEdge(Garmetra.Data data,[MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			// Because data.Type is used instead of a name, the type the Data carries decides the
			// byte layout that ReadProfileEdge must accept.
			data.Type.WriteDataToBinary(dataWriter, data);

			using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return ReadProfileEdge(dataReader);
			}
		}
	}
	/// <summary>
	/// Fills the caller's list rather than returning one. Both arguments are checked for null
	/// first, so nothing is written or read when either is missing; ReadProfileEdgeList decides how
	/// items are added to the list.
	/// </summary>
	internal static void DataToProfileEdges(Garmetra.Data data,[MarshalAs(UnmanagedType.U1)] bool deepCopy,System.Collections.Generic.IList<BravaRex.ProfileEdge> value)
	{
		if(data == null)
			throw new ArgumentNullException("data");
		if(value == null)
			throw new ArgumentNullException("value");

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(dataWriter, data);

			using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				ReadProfileEdgeList(dataReader, value);
			}
		}
	}

	/// <summary>
	/// A single edge is written through the writer's native handle: NativeWriter is turned into a
	/// raw pointer and passed to BravaRex.Serialization.Serializer.Write, which is why the body
	/// sits in an unsafe block.
	/// </summary>
	internal static Garmetra.Data ProfileEdgeToData(BravaRex.ProfileEdge value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		unsafe
		{
			using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				// The pointer comes from the live writer inside its using block, so it is only
				// used while the writer exists.
				IntPtr pDataWriter = dataWriter.NativeWriter;
				BravaRex.Serialization.Serializer.Write(pDataWriter.ToPointer(), value);

				using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
				{
					// The bytes that Serializer.Write produced are parsed here as the named type,
					// so the type has to read the layout the serializer writes.
					return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(dataReader);
				}
			}
		}
	}
	/// <summary>
	/// List counterpart of ProfileEdgeToData. WriteProfileEdgeList writes the edges, and the named
	/// type parses the whole buffer into one Data.
	/// </summary>
	internal static Garmetra.Data ProfileEdgesToData(System.Collections.Generic.IList<BravaRex.ProfileEdge> value,[MarshalAs(UnmanagedType.U1)] bool deepCopy,string typeName)
	{
		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			WriteProfileEdgeList(dataWriter, value);

			using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(dataReader);
			}
		}
	}
	/// <summary>
	/// Builds the intermediate Data with ProfileEdgeToData, then writes it with the named type into
	/// a fresh writer. deepCopy sets the mode for both writers.
	/// </summary>
	internal static byte[] ProfileEdgeToBytes(BravaRex.ProfileEdge value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data garmetraData = ProfileEdgeToData(value, deepCopy, typeName);

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(dataWriter, garmetraData);

			return dataWriter.ExportData();
		}
	}
	/// <summary>
	/// Same two passes as ProfileEdgeToBytes, with ProfileEdgesToData building the Data from the
	/// list.
	/// </summary>
	internal static byte[] ProfileEdgesToBytes(System.Collections.Generic.IList<BravaRex.ProfileEdge> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data garmetraData = ProfileEdgesToData(value, deepCopy, typeName);

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(dataWriter, garmetraData);

			return dataWriter.ExportData();
		}
	}

	/// <summary>
	/// Mirrors DataToProfileEdge for ridges: a null check, a write through data.Type, then a single
	/// read with ReadProfileRidge.
	/// </summary>
	internal static BravaRex.ProfileRidge DataToProfileRidge(Garmetra.Data data,[MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(dataWriter, data);

			using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return ReadProfileRidge(dataReader);
			}
		}
	}
	/// <summary>
	/// Mirrors DataToProfileEdges. Both data and value must be non-null, and ReadProfileRidgeList
	/// fills the caller's list from the buffer.
	/// </summary>
	internal static void DataToProfileRidges(Garmetra.Data data,[MarshalAs(UnmanagedType.U1)] bool deepCopy,System.Collections.Generic.IList<BravaRex.ProfileRidge> value)
	{
		if(data == null)
			throw new ArgumentNullException("data");
		if(value == null)
			throw new ArgumentNullException("value");

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(dataWriter, data);

			using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				ReadProfileRidgeList(dataReader, value);
			}
		}
	}

	/// <summary>
	/// A single ridge goes through the native writer pointer and Serializer.Write, just like
	/// ProfileEdgeToData, before the named type parses it.
	/// </summary>
	internal static Garmetra.Data ProfileRidgeToData(BravaRex.ProfileRidge value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		unsafe
		{
			using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				IntPtr pDataWriter = dataWriter.NativeWriter;
				BravaRex.Serialization.Serializer.Write(pDataWriter.ToPointer(), value);

				using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
				{
					return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(dataReader);
				}
			}
		}
	}
	/// <summary>
	/// WriteProfileRidgeList writes all ridges into one stream, which the named type reads back as
	/// a single Data.
	/// </summary>
	internal static Garmetra.Data ProfileRidgesToData(System.Collections.Generic.IList<BravaRex.ProfileRidge> value,[MarshalAs(UnmanagedType.U1)] bool deepCopy,string typeName)
	{
		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			WriteProfileRidgeList(dataWriter, value);

			using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(dataReader);
			}
		}
	}
	/// <summary>
	/// Two passes: ProfileRidgeToData gives the Data, and the named type re-serializes it into the
	/// returned bytes.
	/// </summary>
	internal static byte[] ProfileRidgeToBytes(BravaRex.ProfileRidge value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data garmetraData = ProfileRidgeToData(value, deepCopy, typeName);

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(dataWriter, garmetraData);

			return dataWriter.ExportData();
		}
	}
	/// <summary>
	/// List version: ProfileRidgesToData builds the Data, and a second writer in the same mode
	/// produces the exported bytes.
	/// </summary>
	internal static byte[] ProfileRidgesToBytes(System.Collections.Generic.IList<BravaRex.ProfileRidge> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data garmetraData = ProfileRidgesToData(value, deepCopy, typeName);

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(dataWriter, garmetraData);

			return dataWriter.ExportData();
		}
	}

	/// <summary>
	/// Same pattern as the other DataTo methods. data.Type writes the Data, and ReadProfileSection
	/// reads one section from the start of the buffer, so the Data has to hold a layout that reader
	/// accepts.
	/// </summary>
	internal static BravaRex.ProfileSection DataToProfileSection(Garmetra.Data data,[MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(dataWriter, data);

			using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return ReadProfileSection(dataReader);
			}
		}
	}
	/// <summary>
	/// Null checks on both arguments come before any stream work; ReadProfileSectionList then fills
	/// the caller-supplied list.
	/// </summary>
	internal static void DataToProfileSections(Garmetra.Data data,[MarshalAs(UnmanagedType.U1)] bool deepCopy,System.Collections.Generic.IList<BravaRex.ProfileSection> value)
	{
		if(data == null)
			throw new ArgumentNullException("data");
		if(value == null)
			throw new ArgumentNullException("value");

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(dataWriter, data);

			using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				ReadProfileSectionList(dataReader, value);
			}
		}
	}

	/// <summary>
	/// Serializes one section through the writer's native pointer inside an unsafe block, then
	/// parses the bytes as the type named typeName.
	/// </summary>
	internal static Garmetra.Data ProfileSectionToData(BravaRex.ProfileSection value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		unsafe
		{
			using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				IntPtr pDataWriter = dataWriter.NativeWriter;
				BravaRex.Serialization.Serializer.Write(pDataWriter.ToPointer(), value);

				using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
				{
					return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(dataReader);
				}
			}
		}
	}
	/// <summary>
	/// WriteProfileSectionList writes the list, and the named type parses the resulting buffer into
	/// one Data.
	/// </summary>
	internal static Garmetra.Data ProfileSectionsToData(System.Collections.Generic.IList<BravaRex.ProfileSection> value,[MarshalAs(UnmanagedType.U1)] bool deepCopy,string typeName)
	{
		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			WriteProfileSectionList(dataWriter, value);

			using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(dataReader);
			}
		}
	}
	/// <summary>
	/// Converts through ProfileSectionToData first, then writes that Data again with the named type
	/// and exports the bytes before the writer is disposed.
	/// </summary>
	internal static byte[] ProfileSectionToBytes(BravaRex.ProfileSection value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data garmetraData = ProfileSectionToData(value, deepCopy, typeName);

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(dataWriter, garmetraData);

			return dataWriter.ExportData();
		}
	}
	/// <summary>
	/// List form of ProfileSectionToBytes. The deepCopy mode chosen here is also passed into
	/// ProfileSectionsToData.
	/// </summary>
	internal static byte[] ProfileSectionsToBytes(System.Collections.Generic.IList<BravaRex.ProfileSection> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName)
	{
		Garmetra.Data garmetraData = ProfileSectionsToData(value, deepCopy, typeName);

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(dataWriter, garmetraData);

			return dataWriter.ExportData();
		}
	}
	
	/// <summary>
	/// Rejects a null data, writes it through its own Type, and returns the single stripe that
	/// ReadProfileStripe parses from the buffer, all before the writer is disposed.
	/// </summary>
	internal static BravaRex.ProfileStripe DataToProfileStripe(Garmetra.Data data,[MarshalAs(UnmanagedType.U1)] bool deepCopy)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		using(BravaRex.Garmetra.BinaryWriter dataWriter = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
		{
			data.Type.WriteDataToBinary(dataWriter, data);

			using(var dataReader = new BravaRex.Garmetra.BinaryReader(dataWriter.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal))
			{
				return ReadProfileStripe(dataReader);
			}
		}
	}
}
