/*
 * Static helpers for the studio's Garmetra data: reading and writing AVDATA files through the
 * native executor, naming hashed data files, checking and making identifiers, deciding which pin
 * types can drive a fork and what default variant labels it gets, converting between Garmetra
 * values and byte buffers, and building display names for repository items. The methods keep no
 * state of their own; they share only NameCharacterLimit and chain through SerializeGarmetra and
 * DeserializeGarmetra. The fork checks call down from the macro-aware overload to the PinDataType
 * overload and then to the TypeKind overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using ZENLEVIO.Common;
using System.Runtime.InteropServices;
using Garmetra;
using String = System.String;

namespace WelreVio
{
	public static partial class DataHelper
	{
        #region consts

        /// <summary>
        /// Upper bound used by IsValidIdentifier: a 100-character name passes and a 101-character
        /// name fails.
        /// </summary>
        public static int NameCharacterLimit { get { return 100; } }

        #endregion
        
        #region avdata files

		/// <summary>
		/// Reads the whole file into memory and lets the native executor parse it for the named
		/// type. A zero pointer, or an exception while the Garmetra reader decodes the returned
		/// block, gives null. The native block is freed in the finally clause whether decoding
		/// succeeds or throws.
		/// </summary>
		public static unsafe Garmetra.Data LoadFromFile ( string fileName, Garmetra.Type type ) {
			byte[] buffer = System.IO.File.ReadAllBytes ( fileName );			
			string typeNameString = type.Name;
            IntPtr avDataPtr = ZENLEVIO.Common.Executor.ReadAvdataFileData ( buffer, typeNameString, fileName );
			if (avDataPtr != IntPtr.Zero) {
				try
				{
					// int.MaxValue is passed as the reader's limit because only a pointer, and no
					// size, comes back from the executor.
					Garmetra.Reader reader = new Garmetra.Reader ( (byte*)avDataPtr, int.MaxValue );
					return type.ReadDataFromBinary ( reader );
				}
				catch { }
				finally
				{
					ZENLEVIO.Common.Executor.FreeMemory ( avDataPtr );
				}
			}
			return null;
		}

        /// <summary>
        /// Builds an AVDATA image in memory, little-endian as BinaryWriter writes it: the six ASCII
        /// bytes AVDATA, a UInt16 format number 1, Int32 major, minor and build of the assembly, a
        /// UInt32 type name length in characters, the name as UTF-16 (so "Integer" gives 7, then 14
        /// bytes), a UInt32 payload length and the serialized payload. data must not be null, since
        /// its TypeName is read first.
        /// </summary>
        public static byte[] CreateAvdataFile(Garmetra.Data data) {
           string typeNameString = data.TypeName;
           byte[] inplacedata = SerializeGarmetra(data);
           using (MemoryStream memAvDataStream = new MemoryStream()) {
               using (BinaryWriter writer = new BinaryWriter(memAvDataStream))  {
                   writer.Write(Encoding.ASCII.GetBytes("AVDATA"));
                   writer.Write((UInt16)1);
                   writer.Write(AssemblyVersion.Major);
                   writer.Write(AssemblyVersion.Minor);
                   writer.Write(AssemblyVersion.Build);
                   writer.Write((UInt32)typeNameString.Length);
                   writer.Write(Encoding.Unicode.GetBytes(typeNameString));
                   writer.Write((UInt32)inplacedata.Length);
                   writer.Write(inplacedata);

                   // ToArray returns only the written bytes, without the stream's unused
                   // capacity.
                   return memAvDataStream.ToArray();
               }
           }
       }
			
		/// <summary>
		/// Deep-clones data before serializing it, then passes the bytes, target path, type name
		/// and compression level to the native executor and returns its result; this path does not
		/// use CreateAvdataFile.
		/// </summary>
		public static  bool ExportToAvdataFile ( string fileName, Garmetra.Data data, Garmetra.Type type, int compressionLevel ) {
            return ZENLEVIO.Common.Executor.SaveAvdataToFile(SerializeGarmetra(data.CloneDepth()), fileName, type.Name, compressionLevel);
		}
	
        #endregion

        #region Hash

        /// <summary>
        /// Takes the first eight characters of a new GUID's default string form, which are
        /// hexadecimal digits, so repeats are possible and GenerateHash checks for them.
        /// </summary>
        public static string GetRandomHash() {
            return Guid.NewGuid().ToString().Substring(0, 8);
        }

        /// <summary>
        /// Produces "name.hash.coreType.avdata"; fileName "scene" with hash "0a1b2c3d" gives
        /// "scene.0a1b2c3d.", then the core type name, then ".avdata".
        /// </summary>
        public static string GetHashedDataFileName(string fileName, PinDataType dataType, string hash)
        {
            return string.Format("{0}.{1}.{2}.avdata", fileName, hash, dataType.GetCoreType());
        }

		/// <summary>
		/// Draws random hashes until one neither names an existing file for this name and type nor
		/// appears in hashList; the result is not added to hashList here, so the caller must add
		/// it.
		/// </summary>
		public static string GenerateHash ( List<string> hashList, string filename, PinDataType dataType )
		{
			string hash;
			do {
				hash = GetRandomHash();
			} while ( System.IO.File.Exists ( GetHashedDataFileName ( filename, dataType, hash ) ) || hashList.Contains ( hash ) );
			return hash;
		}

		/// <summary>
		/// Creates data assignable to type. If value is not assignable then data of type Null is returned.
		/// </summary>
		public static Garmetra.Data ToNilableDataOfType ( this Garmetra.Data value, PinDataType type ) {
			// Null and Garmetra.Null both give a fresh Garmetra.Null; other values are copied with
			// AssignFrom into new data of the target type.
			if ( value == null || value is Garmetra.Null ) 
				return new Garmetra.Null ();
			Garmetra.Data nilableData = type.ToGarmetraType().NewData ();
			nilableData.AssignFrom ( value );
			return nilableData;
		}

		/// <summary>
		/// Searches an RValue list for a literal struct with a Hash field. A nested list as the
		/// first element is searched recursively, and a struct element must be an RValue. A Null
		/// literal moves on to the next index, up to the last one. An empty list, a non-RValue
		/// struct or a literal without Hash gives null.
		/// </summary>
		public static string GetHashFromFirstElement( Garmetra.List garmetraList, int index = 0) {
			if ( garmetraList.Count < 1 ) return null;
			if ( garmetraList[0].TypeKind == Garmetra.TypeKind.LIST ) return GetHashFromFirstElement ( garmetraList[index].asList() );
			if ( garmetraList[0].TypeKind == Garmetra.TypeKind.STRUCT ) {
				Garmetra.Data garmetraLiteral;
				if ( garmetraList[index].asStruct().Type.Name == "RValue" ) garmetraLiteral = garmetraList[index].asStruct() ["Literal"]; 
				else return null;

				Garmetra.Data value = garmetraLiteral.asUnion().Value;

				if ( value.TypeKind == Garmetra.TypeKind.NULL &&  index < garmetraList.Count - 1 ) return GetHashFromFirstElement ( garmetraList, index + 1 );

				if ( value.TypeKind == Garmetra.TypeKind.STRUCT && value.asStruct().HasField( "Hash" ) ) {
					return value.asStruct()["Hash"].ToString ();
				}
			}
			return null;
		}
        #endregion

        /// <summary>
        /// Builds an RValue whose Literal union holds the value as an Identifier string;
        /// IsValidVariantLabel catches any exception thrown while building it.
        /// </summary>
        public static Garmetra.Struct WriteIdentifierToRValue(string value)
        {
            Garmetra.Struct rValue = Garmetra.Type.Env.NewData("RValue").asStruct();
            rValue["Literal"].asUnion().Set("Identifier", new Garmetra.String(value));
            return rValue;
        }

        #region label and fork

        /// <summary>
        /// A null label is accepted; any other label is valid only if building an identifier RValue
        /// from it finishes without an exception.
        /// </summary>
        public static bool IsValidVariantLabel(string label) {
            if (label == null) {
                return true;
            }
            try {
                return WriteIdentifierToRValue(label) != null;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Unwraps one Conditional or Optional layer and checks the inner root type's kind. Unlike
        /// IsForkDataTypeValid, it does not consult IsValid or IsGeneric, and a wrapper passes only
        /// if its item kind is a fork kind.
        /// </summary>
        public static bool IsForkLabellable(PinDataType dataType) {
            if (dataType == null) {
                return false;
            }
            Garmetra.Type actualType = dataType.ToGarmetraType().GetRootType();
            if (actualType.Kind == TypeKind.CONDITIONAL) {
                actualType = actualType.asConditionalType().ItemType.GetRootType();
            }
            else if (actualType.Kind == TypeKind.OPTIONAL) {
                actualType = actualType.asOptionalType().ItemType.GetRootType();
            }
            return IsForkDataTypeValid(actualType.Kind);
        }

        public static bool IsForkDataTypeValid(PinDataType dataType, Program.Macrofilter macro) {
            if (dataType == null || !dataType.IsValid || dataType.IsGeneric)
                return false;
            Garmetra.Type actualType = dataType.ToGarmetraType().GetRootType();
            // In a variant step, a variant labelled Nil requires a Conditional or Optional fork
            // type; otherwise the general check decides.
            if (macro.Structure == Program.MacroStructure.VariantStep) {
                if (macro.Variants.Any(v => v.Label.IsNil) && actualType.Kind != TypeKind.CONDITIONAL && actualType.Kind != TypeKind.OPTIONAL)
                    return false;
            }
            return IsForkDataTypeValid(dataType);
        }

        public static bool IsForkDataTypeValid(PinDataType dataType) {
            if (dataType == null || !dataType.IsValid || dataType.IsGeneric)
                return false;
            Garmetra.Type actualType = dataType.ToGarmetraType().GetRootType();
            // Any Conditional or Optional root type passes here without its item type being
            // checked.
            if (actualType.Kind == TypeKind.CONDITIONAL || actualType.Kind == TypeKind.OPTIONAL)
                return true;
            return IsForkDataTypeValid(actualType.Kind);
        }

		/// <summary>
		/// Only these five kinds can drive a fork; any other kind is refused.
		/// </summary>
		public static bool IsForkDataTypeValid( TypeKind typeKind ) {
			return typeKind == Garmetra.TypeKind.BOOL
				|| typeKind == Garmetra.TypeKind.INT  
				|| typeKind == Garmetra.TypeKind.LONG
				|| typeKind == Garmetra.TypeKind.STRING
				|| typeKind == Garmetra.TypeKind.ENUM;
		}

		public static bool IsForkValid( Program.IForkablePort port ) {
			return IsForkDataTypeValid(port.DataType);
		}

		/// <summary>
		/// Bool forks get true and false, with Nil appended when the type is nillable. Every other
		/// type gets only Default, with Nil placed before it when nillable, so Nil comes last for
		/// Bool and first otherwise.
		/// </summary>
		public static Program.VariantLabel[] GetDefaultVariants( PinDataType forkType ) {
			if ( forkType.GetBasicTypeName() == "Bool" ) {
                if (forkType.IsNillable) {
                    return new[] { new Program.VariantLabel(new Garmetra.Bool(true), forkType), new Program.VariantLabel(new Garmetra.Bool(false), forkType), Program.VariantLabel.Nil };
                }
                else {
                    return new[] { new Program.VariantLabel(new Garmetra.Bool(true), forkType), new Program.VariantLabel(new Garmetra.Bool(false), forkType) };
                }
			}
		
            if (forkType.IsNillable) {
                return new[] { Program.VariantLabel.Nil, Program.VariantLabel.Default };
			} else {
                return new[] { Program.VariantLabel.Default };
			}
		}

		#endregion

		#region identifiers

		/// <summary>
		/// The checks run in a fixed order and the first failure sets the translated reason: empty,
		/// too long, forbidden character, then bad first character. So "9a" fails only on the
		/// first-character rule and "a-b" on forbidden characters. char.IsLetterOrDigit also
		/// accepts non-Latin letters and digits.
		/// </summary>
		public static bool IsValidIdentifier( string value, out string failureReason ) {
			if ( string.IsNullOrEmpty(value) ) {
				failureReason = Translator.Tr ( "Identifier must not be an empty string." );
				return false;
			}
			if ( value.Length > NameCharacterLimit ) {
				failureReason = Translator.Tr ( "Identifier length must not exceed {0}.", NameCharacterLimit );
				return false;
			}
			if ( value.Any ( c => ! char.IsLetterOrDigit ( c ) && c !='_' ) ) {
				failureReason = Translator.Tr ( "Identifier contains forbidden characters. Only letters, digits and underscores are allowed." );
				return false;
			}
			var firstChar = value[0];
			if ( ! char.IsLetter( firstChar ) && firstChar != '_' ) {
				failureReason = Translator.Tr ( "Identifier must start with either a letter or an underscore." );
				return false;
			}
			failureReason = null;
			return true;
		}

		/// <summary>
		/// Throwing form of IsValidIdentifier; the FormatException carries the same reason.
		/// </summary>
		public static void ValidateIdentifier( string value ) {
			string reason;
			if ( ! IsValidIdentifier ( value, out reason ) )
				throw new System.FormatException ( reason );
		}

		/// <summary>
		/// Strips trailing digits, keeping at least one character, then appends a three-digit
		/// counter from 001 to 999 and returns the first candidate the predicate reports unused.
		/// "Image12" tries "Image001", "Image002" and so on, while "123" is cut to "1" and tries
		/// "1001". After 999 used candidates it throws.
		/// </summary>
		public static string MakeUniqueIdentifier( string usedIdentifier, System.Predicate<string> identifierUsedPredicate ) {
			while ( usedIdentifier.Length > 1 && char.IsNumber ( usedIdentifier, usedIdentifier.Length - 1 ) )
				usedIdentifier = usedIdentifier.Substring ( 0, usedIdentifier.Length - 1 );

			for ( int i = 1; i < 1000; ++i ) {
				string result = usedIdentifier + i.ToString ( "000" );
				if ( identifierUsedPredicate ( result ) == false ) {
					return result;
				}
			}
			throw new System.InvalidOperationException ( "Unable to find unique identifier." );
		}

		#endregion

		#region garmetra binary helpers

		/// <summary>
		/// Serializes with the value's own type; a null value gives a null result.
		/// </summary>
		public static byte[] SerializeGarmetra ( Garmetra.Data data ) {
			if ( data == null ) return null;
            Garmetra.Type type = data.Type;
			Garmetra.Writer writer = new Garmetra.Writer ();
			type.WriteDataToBinary ( writer, data );
			return writer.ExportData ();
		}

        /// <summary>
        /// A zero pointer or a null array gives an Garmetra.Null and not an exception.
        /// </summary>
        public static unsafe Garmetra.Data DeserializeGarmetra(Garmetra.Type type, IntPtr dataPtr) {
            if (dataPtr == IntPtr.Zero)
                return new Garmetra.Null();
            return DeserializeGarmetra(type, (byte*)dataPtr);
        }

        /// <summary>
        /// Reads with no length bound, so the pointer must address a complete serialized value of
        /// the given type.
        /// </summary>
        public static unsafe Garmetra.Data DeserializeGarmetra(Garmetra.Type type, byte* data) {
            return type.ReadDataFromBinary(new Garmetra.Reader(data));
        }

        public static unsafe Garmetra.Data DeserializeGarmetra(Garmetra.Type type, byte[] data) {
            if (data == null)
                return new Garmetra.Null();
            // Pins the array so the garbage collector cannot move it while the reader walks it.
            fixed (byte* dataPtr = data) {
                return DeserializeGarmetra(type, dataPtr);
            }
        }

        /// <summary>
        /// Resolves the type by name through the global Garmetra environment; a null or empty name
        /// throws ArgumentNullException before any lookup.
        /// </summary>
        public static Garmetra.Data DeserializeGarmetra(string typeName, byte[] data) {
            if (String.IsNullOrEmpty(typeName))
                throw new System.ArgumentNullException("typeName");
            return DeserializeGarmetra(Garmetra.Type.Env.GetType(typeName), data);
        }

        public static Garmetra.Data CreateDefaultFromRValue(PinDataType type, Garmetra.Struct rValue) {
            // Generic types and Null literals give Garmetra.Null without asking the type to parse.
            if (type.IsGeneric || rValue["Literal"].asUnion().TypeName == "Null")
                return new Garmetra.Null();
            // Other literals are parsed by Garmetra against the pin type after it is converted to
            // a Garmetra type.
            return Garmetra.Type.CreateDataFromRValue(type.ToGarmetraType(), rValue);
		}

		#endregion

		public static PinDataType GetPinDataTypeOfRValue ( Garmetra.Struct rValue ) {
			// A declared type is used only if it parses and converts to an Garmetra type; otherwise the
			// literal's kind decides.
			string type = rValue["Type"].asString().Value;
			if ( string.IsNullOrEmpty ( type ) == false ) {
				try {
					PinDataType result = new PinDataType( type );
					// Called only to prove that the declared type converts; if it throws, the
					// literal's kind is used instead.
					result.ToGarmetraType();
					return result;
				}
				catch (Exception) { }
			}
            string literalType = rValue["Literal"].asUnion().TypeName;
			// Only Bool, Integer, Real and String literals map to a pin type. Any other literal,
			// or a failed construction, gives UnknownType.
			if ( Array.IndexOf(new[] { "Bool", "Integer", "Real", "String" }, literalType ) != -1 )
				try {
					return new PinDataType( literalType );
				}
				catch ( Exception ) { }
			return PinDataType.UnknownType;
		}

		/// <summary>
		/// Returns the item type of a Conditional or Optional root type as declared, without taking
		/// its root; any other type throws InvalidCastException. IsWrappedType tests the same
		/// condition without throwing.
		/// </summary>
		public static Garmetra.Type GetWrappedType(Garmetra.Type type) {
            Garmetra.Type rootType = type.GetRootType();
			if (rootType is Garmetra.ConditionalType)
				return rootType.asConditionalType().ItemType;
			if (rootType is Garmetra.OptionalType)
				return rootType.asOptionalType().ItemType;
			throw new System.InvalidCastException("Type is not Conditional nor Optional.");
		}

        public static bool IsWrappedType(Garmetra.Type type) {
            Garmetra.Type rootType = type.GetRootType();
            return rootType is Garmetra.ConditionalType ||
                   rootType is Garmetra.OptionalType;
        }

		/// <summary>
		/// Tests the data object itself, not its type's root, and returns the inner value; other
		/// data throws.
		/// </summary>
		public static Garmetra.Data GetWrappedData(Garmetra.Data data) {
			if (data is Garmetra.Conditional)
				return data.asConditional().Value;
			if (data is Garmetra.Optional)
				return data.asOptional().Value;
			throw new System.InvalidCastException("Data type is not Conditional nor Optional.");
		}

		/// <summary>
		/// True only when the basic types differ by exactly one array rank and the item type of the
		/// higher-rank type fully equals the other type. Integer[] against Integer gives true,
		/// Integer[][] against Integer gives false, and equal types give false.
		/// </summary>
		public static bool AreTypesDifferentByArrayRank( PinDataType type1, PinDataType type2 ) {
			if ( type1 == type2 ) 
				return false;
			type1 = type1.GetBasicType();
			type2 = type2.GetBasicType();
			if ( type1.ArrayRank == type2.ArrayRank + 1 ) 
				return type1.GetArrayItemType().Equals( type2, PinDataType.TypeEquality.FullTypeEquality );
			if ( type1.ArrayRank + 1 == type2.ArrayRank ) 
				return type1.Equals( type2.GetArrayItemType(), PinDataType.TypeEquality.FullTypeEquality );
			return false;
		}

		/// <summary>
		/// Template items get a "&lt;T&gt;" suffix.
		/// </summary>
		public static string VisualizeFilterName ( Repository.IRepoItem repoItem ) {
			if ( repoItem.IsTemplate ) {
				return repoItem.Name + "<T>";
			}
			return repoItem.Name;
		}

		/// <summary>
		/// Group labels end with "...", so a template group "Math" shows as "Math&lt;T&gt;..."; a
		/// null group name throws.
		/// </summary>
		public static string VisualizeGroupName ( Repository.IRepoItem item ) {
			string name = item.Group.Name;
			if ( item.Group.Name == null )
				throw new Exception("Invalid group name");
			if ( item.IsTemplate ) {
				name += "<T>";
			}
			return name + "...";
		}
	}
}
