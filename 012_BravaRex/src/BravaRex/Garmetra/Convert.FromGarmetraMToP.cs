using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BravaRex.Garmetra
{
	#region data

	/// <summary>
	/// Convert arguments' and return values' base data types of BravaRex.Garmetra in-/to C# classes.
	/// </summary>
	public partial class Convert
    {	/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/MlpModel.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.MlpModel in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.MlpModel ToMlpModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadMlpModel ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/MlpModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.MlpModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.MlpModel ToMlpModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.DeserializeMlpModel(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/MlpModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.MlpModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.MlpModel ToMlpModel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.DeserializeMlpModel(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/MlpModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.MlpModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToMlpModelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.MlpModel> collection)
        {	global::Module1.DeserializeMlpModels ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/MlpModel in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.MlpModel in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToMlpModelList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.MlpModel> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadMlpModels ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/MlpModel in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.MlpModel[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToMlpModelList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.MlpModel> collection )
        {	global::Module1.DeserializeMlpModels ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Object2D.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.Object2D in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.Object2D ToObject2D(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadObject2D ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Object2D.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.Object2D instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.Object2D ToObject2D(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToObject2D(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Object2D.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.Object2D instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.Object2D ToObject2D(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToObject2D(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Object2D.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.Object2D instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToObject2DList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Object2D> collection)
        {	global::Module1.ReadDataIntoObject2DList ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Object2D in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.Object2D in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToObject2DList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.Object2D> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadObject2DList ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Object2D in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.Object2D[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToObject2DList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.Object2D> collection )
        {	global::Module1.ReadDataIntoObject2DList ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrCandidate.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.OcrCandidate in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrCandidate ToOcrCandidate(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadOcrCandidate ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrCandidate.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrCandidate instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrCandidate ToOcrCandidate(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToOcrCandidate(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrCandidate.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrCandidate instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrCandidate ToOcrCandidate(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToOcrCandidate(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrCandidate.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrCandidate instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToOcrCandidateList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrCandidate> collection)
        {	global::Module1.ReadDataIntoOcrCandidateList ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrCandidate in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.OcrCandidate in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrCandidateList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrCandidate> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadOcrCandidates ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrCandidate in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrCandidate[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrCandidateList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrCandidate> collection )
        {	global::Module1.ReadDataIntoOcrCandidateList ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrDeployHint.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.OcrDeployHint in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrDeployHint ToOcrDeployHint(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadOcrDeployHint ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrDeployHint.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrDeployHint instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrDeployHint ToOcrDeployHint(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToOcrDeployHint(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrDeployHint.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrDeployHint instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrDeployHint ToOcrDeployHint(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToOcrDeployHint(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrDeployHint.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrDeployHint instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToOcrDeployHintList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrDeployHint> collection)
        {	global::Module1.ReadDataIntoOcrDeployHintList ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrDeployHint in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.OcrDeployHint in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrDeployHintList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrDeployHint> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadOcrDeployHints ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrDeployHint in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrDeployHint[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrDeployHintList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrDeployHint> collection )
        {	global::Module1.ReadDataIntoOcrDeployHintList ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrMlpModel.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.OcrMlpModel in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrMlpModel ToOcrMlpModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadOcrMlpModel ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrMlpModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrMlpModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrMlpModel ToOcrMlpModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToMlpModel(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrMlpModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrMlpModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrMlpModel ToOcrMlpModel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToMlpModel(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrMlpModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrMlpModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToOcrMlpModelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrMlpModel> collection)
        {	global::Module1.FillMlpModels ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrMlpModel in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.OcrMlpModel in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrMlpModelList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrMlpModel> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadOcrMlpModels ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrMlpModel in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrMlpModel[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrMlpModelList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrMlpModel> collection )
        {	global::Module1.FillMlpModels ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrModel.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.OcrModel in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrModel ToOcrModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadOcrModel ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrModel ToOcrModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToOcrModel(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrModel ToOcrModel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToOcrModel(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToOcrModelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrModel> collection)
        {	global::Module1.FillOcrModels ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrModel in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.OcrModel in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrModelList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrModel> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadOcrModels ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrModel in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrModel[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrModelList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrModel> collection )
        {	global::Module1.FillOcrModels ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrResult.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.OcrResult in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrResult ToOcrResult(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadOcrResult ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrResult.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrResult instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrResult ToOcrResult(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToOcrResult(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrResult.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrResult instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrResult ToOcrResult(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToOcrResult(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrResult.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrResult instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToOcrResultList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrResult> collection)
        {	global::Module1.FillOcrResults ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrResult in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.OcrResult in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrResultList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrResult> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadOcrResults ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrResult in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrResult[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrResultList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrResult> collection )
        {	global::Module1.FillOcrResults ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrSvmModel.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.OcrSvmModel in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrSvmModel ToOcrSvmModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadOcrSvmModel ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrSvmModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrSvmModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrSvmModel ToOcrSvmModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToOcrSvmModel(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrSvmModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrSvmModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OcrSvmModel ToOcrSvmModel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.ConvertDataToOcrSvmModel(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrSvmModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrSvmModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToOcrSvmModelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OcrSvmModel> collection)
        {	global::Module1.FillOcrSvmModels ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrSvmModel in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.OcrSvmModel in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrSvmModelList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrSvmModel> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadOcrSvmModelList ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OcrSvmModel in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OcrSvmModel[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOcrSvmModelList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OcrSvmModel> collection )
        {	global::Module1.FillOcrSvmModels ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OrganicModel.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.OrganicModel in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OrganicModel ToOrganicModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadOrganicModel ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OrganicModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OrganicModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OrganicModel ToOrganicModel(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.DeserializeOrganicModel(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OrganicModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OrganicModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OrganicModel ToOrganicModel(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.DeserializeOrganicModel(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OrganicModel.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OrganicModel instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToOrganicModelList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OrganicModel> collection)
        {	global::Module1.FillOrganicModelList ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OrganicModel in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.OrganicModel in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOrganicModelList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OrganicModel> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadOrganicModelList ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OrganicModel in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OrganicModel[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOrganicModelList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OrganicModel> collection )
        {	global::Module1.FillOrganicModelList ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OutputSurfaceFormat.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.OutputSurfaceFormat in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OutputSurfaceFormat ToOutputSurfaceFormat(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadOutputSurfaceFormat ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OutputSurfaceFormat.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OutputSurfaceFormat instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OutputSurfaceFormat ToOutputSurfaceFormat(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.DeserializeOutputSurfaceFormat(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OutputSurfaceFormat.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OutputSurfaceFormat instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.OutputSurfaceFormat ToOutputSurfaceFormat(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.DeserializeOutputSurfaceFormat(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OutputSurfaceFormat.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OutputSurfaceFormat instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToOutputSurfaceFormatList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.OutputSurfaceFormat> collection)
        {	global::Module1.FillOutputSurfaceFormatList ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OutputSurfaceFormat in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.OutputSurfaceFormat in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOutputSurfaceFormatList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OutputSurfaceFormat> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadOutputSurfaceFormatList ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/OutputSurfaceFormat in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.OutputSurfaceFormat[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToOutputSurfaceFormatList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.OutputSurfaceFormat> collection )
        {	global::Module1.FillOutputSurfaceFormatList ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Path.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.Path in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.Path ToPath(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadPath ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Path.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.Path instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.Path ToPath(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.DeserializePath(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Path.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.Path instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.Path ToPath(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.DeserializePath(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Path.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.Path instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToPathList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.Path> collection)
        {	global::Module1.FillPathList ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Path in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.Path in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToPathList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.Path> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadPathList ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/Path in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.Path[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToPathList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.Path> collection )
        {	global::Module1.FillPathList ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/PathFittingField.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.PathFittingField in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.PathFittingField ToPathFittingField(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadPathFittingField ( reader );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/PathFittingField.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.PathFittingField instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.PathFittingField ToPathFittingField(byte[] data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.DeserializePathFittingField(data, deepCopy);
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/PathFittingField.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.PathFittingField instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.PathFittingField ToPathFittingField(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	return global::Module1.DeserializePathFittingField(data, deepCopy);
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/PathFittingField.<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.PathFittingField instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static void ToPathFittingFieldList(global::Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, IList<BravaRex.PathFittingField> collection)
        {	global::Module1.FillPathFittingFieldsFromData ( data, deepCopy, collection );
		}

		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/PathFittingField in [].<para />
		/// </summary>
		/// <param name="data">Native array of BravaRex.Garmetra.PathFittingField in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToPathFittingFieldList ( IntPtr data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.PathFittingField> collection )
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				global::Module1.ReadPathFittingFieldList ( reader, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/PathFittingField in [].<para />
		/// </summary>
		/// <param name="data">Binary serialized BravaRex.Garmetra.PathFittingField[] instance.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		/// <param name="collection">List to be filled.</param>
		public static void ToPathFittingFieldList ( byte[] data, [MarshalAs(UnmanagedType.U1)]bool deepCopy, IList<BravaRex.PathFittingField> collection )
        {	global::Module1.FillPathFittingFieldsFromData ( data, deepCopy, collection );
		}
		
		/// <summary>
		/// Converts arguments' and return values' base data types of BravaRex.Garmetra into C# classes.<para />
		/// Data type is GarmetraLibrary/Garmetra/PCAModel.<para />
		/// <para />
		/// </summary>
		/// <param name="data">Instance of BravaRex.Garmetra.PCAModel in native memory.</param>
		/// <param name="deepCopy">true: variable length arrays are copied instead of referenced.</param>
		public static BravaRex.PCAModel ToPCAModel(IntPtr data, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
        {	using ( var reader = new BinaryReader ( data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue ) )
				return global::Module1.ReadPCAModel ( reader );
		}
    }

    #endregion
}
