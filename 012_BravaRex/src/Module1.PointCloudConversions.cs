using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garmetra;
using static Garmetra.Type;
using BravaRex.Garmetra;

internal partial class Module1
{

    //***** Implementation *****

    /// <summary>
    ///   Conversion interface from <see cref="Data" /> to <see cref="Point3DGrid" />.
    /// </summary>
    /// <param name="data">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static BravaRex.Point3DGrid DataToPoint3DGrid( Data data, bool deepCopy )
    {
      // A null data throws at once, before any writer is created; the conversions from a value to
      // Data check no argument themselves.
      if ( data == null )
        throw new ArgumentNullException( "data" );

      BinaryWriter writer = null;
      BinaryReader reader = null;

      BravaRex.Point3DGrid result;

      // Converting from Data goes through a binary round trip: the runtime type writes the value
      // out, and the typed reader rebuilds it from the same bytes. The same BinaryMode must be
      // passed to both writer and reader so they agree on whether the buffer is copied or shared.
      using ( writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        data.Type.WriteDataToBinary( writer, data );

        // The reader is opened over the writer's own buffer, so the writer must stay undisposed
        // until the read finishes; that is why this using block sits inside the writer's block.
        using ( reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          // The result is assigned inside both using blocks but returned only after both are
          // disposed. With a shallow copy, any part of the result that still points into the
          // buffer depends on how BinaryMode.Internal treats disposal, so callers who keep the
          // result should pass deepCopy = true.
          result = ReadPoint3DGrid( reader );
        }
      }

      return result;
    }

    /// <summary>
    ///   Conversion interface from <see cref="Data" /> to a list of <see cref="Point3DGrid" />.
    /// </summary>
    /// <param name="data">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static void FillPoint3DGridsFromData( Data data, bool deepCopy, IList<BravaRex.Point3DGrid> value )
    {
      // Both arguments are checked before any serialization, so a null list fails before the data
      // is written.
      if ( data == null )
        throw new ArgumentNullException( "data" );
      if ( value == null )
        throw new ArgumentNullException( "value" );

      BinaryWriter writer = null;
      BinaryReader reader = null;

      using ( writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        data.Type.WriteDataToBinary( writer, data );

        using ( reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          // Read items go into the caller's list and are not returned, so the list decides what
          // happens to any entries it already holds; this method never clears it first.
          ReadPoint3DGridList( reader, value );
        }
      }
    }
    
    /// <summary>
    ///   Conversion interface from <see cref="Point3DGrid" /> to <see cref="Data" />.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static Data Point3DGridToData( BravaRex.Point3DGrid value, bool deepCopy, string typeName )
    {
      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        // The grid is serialized straight into the writer's native buffer, so the bytes must
        // already be in the layout that the type named by typeName reads back on the next line.
        BravaRex.Serialization.Serializer.Write( writer.NativeWriter.ToPointer(), value );

        using ( BinaryReader reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          // Env.GetType is looked up anew on each call; typeName must name a type whose binary
          // reader matches the serializer's output for this value.
          return Env.GetType( typeName ).ReadDataFromBinary( reader );
        }
      }
    }

    /// <summary>
    ///   Conversion interface from a list of <see cref="Point3DGrid" /> to <see cref="Data" />.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static Data Point3DGridsToData( IList<BravaRex.Point3DGrid> value, bool deepCopy, string typeName )
    {
      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        // A list is written with its own list writer, not with Serializer.Write, so the type named
        // by typeName must be a list type that can read that list layout.
        WritePoint3DGridList( writer, value );

        using ( BinaryReader reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          return Env.GetType( typeName ).ReadDataFromBinary( reader );
        }
      }
    }

    /// <summary>
    ///   Conversion interface from <see cref="Point3DGrid" /> to a byte array.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static byte[] Point3DGridToBytes( BravaRex.Point3DGrid value, bool deepCopy, string typeName )
    {
      // Two passes are made here: the value is first turned into Data under typeName, and then
      // that Data is written out again. So the exported bytes always have the runtime type's
      // layout, not the serializer's raw layout.
      Data data = Point3DGridToData( value, deepCopy, typeName );

      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        Env.GetType( typeName ).WriteDataToBinary( writer, data );
        // ExportData is called before the writer is disposed, because the buffer belongs to the
        // writer and the returned array must outlive it.
        return writer.ExportData();
      }
    }

    /// <summary>
    ///   Conversion interface from a list of <see cref="Point3DGrid" /> to a byte array.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static byte[] Point3DGridsToBytes( IList<BravaRex.Point3DGrid> value, bool deepCopy, string typeName )
    {
      // Same two-pass path as the single-value case, but through the list conversion.
      Data data = Point3DGridsToData( value, deepCopy, typeName );

      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        Env.GetType( typeName ).WriteDataToBinary( writer, data );
        return writer.ExportData();
      }
    }
    
    /// <summary>
    ///   Conversion interface from <see cref="Data" /> to <see cref="PointCloudCoordinateTransform" />.
    /// </summary>
    /// <param name="data">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static BravaRex.PointCloudCoordinateTransform DataToCoordinateTransform( Data data, bool deepCopy )
    {
      if ( data == null )
        throw new ArgumentNullException( "data" );

      BinaryWriter writer = null;
      BinaryReader reader = null;

      BravaRex.PointCloudCoordinateTransform result;

      using ( writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        // The same round trip as for grids: the runtime type serializes the data, then the typed
        // reader parses it, so data.Type must produce a transform layout.
        data.Type.WriteDataToBinary( writer, data );

        using ( reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          // The result is read while the writer's buffer is still alive; it is returned only after
          // both scopes close.
          result = ReadPointCloudCoordinateTransform( reader );
        }
      }

      return result;
    }

    /// <summary>
    ///   Conversion interface from <see cref="Data" /> to a list of <see cref="PointCloudCoordinateTransform" />.
    /// </summary>
    /// <param name="data">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static void FillCoordinateTransformsFromData( Data data, bool deepCopy, IList<BravaRex.PointCloudCoordinateTransform> value )
    {
      if ( data == null )
        throw new ArgumentNullException( "data" );
      if ( value == null )
        throw new ArgumentNullException( "value" );

      BinaryWriter writer = null;
      BinaryReader reader = null;

      using ( writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        data.Type.WriteDataToBinary( writer, data );

        using ( reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          // Items are added to the caller's list; entries already in it are left as they are.
          ReadPointCloudCoordinateTransformList( reader, value );
        }
      }
    }
    
    /// <summary>
    ///   Conversion interface from <see cref="PointCloudCoordinateTransform" /> to <see cref="Data" />.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static Data CoordinateTransformToData( BravaRex.PointCloudCoordinateTransform value, bool deepCopy, string typeName )
    {
      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        // The transform is written into the writer's native buffer; typeName's reader must accept
        // this layout.
        BravaRex.Serialization.Serializer.Write( writer.NativeWriter.ToPointer(), value );

        using ( BinaryReader reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          return Env.GetType( typeName ).ReadDataFromBinary( reader );
        }
      }
    }

    /// <summary>
    ///   Conversion interface from a list of <see cref="PointCloudCoordinateTransform" /> to <see cref="Data" />.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static Data CoordinateTransformsToData( IList<BravaRex.PointCloudCoordinateTransform> value, bool deepCopy, string typeName )
    {
      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        // List layout from the list writer; typeName must name a matching list type.
        WritePointCloudCoordinateTransformList( writer, value );

        using ( BinaryReader reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          return Env.GetType( typeName ).ReadDataFromBinary( reader );
        }
      }
    }

    /// <summary>
    ///   Conversion interface from <see cref="PointCloudCoordinateTransform" /> to a byte array.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static byte[] CoordinateTransformToBytes( BravaRex.PointCloudCoordinateTransform value, bool deepCopy, string typeName )
    {
      // Value to Data to bytes, so the bytes follow the runtime type's own layout.
      Data data = CoordinateTransformToData( value, deepCopy, typeName );

      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        Env.GetType( typeName ).WriteDataToBinary( writer, data );
        return writer.ExportData();
      }
    }

    /// <summary>
    ///   Conversion interface from a list of <see cref="PointCloudCoordinateTransform" /> to a byte array.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static byte[] CoordinateTransformsToBytes( IList<BravaRex.PointCloudCoordinateTransform> value, bool deepCopy, string typeName )
    {
      Data data = CoordinateTransformsToData( value, deepCopy, typeName );

      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        Env.GetType( typeName ).WriteDataToBinary( writer, data );
        return writer.ExportData();
      }
    }
    
    /// <summary>
    ///   Conversion interface from <see cref="Data" /> to <see cref="Position3D" />.
    /// </summary>
    /// <param name="data">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static BravaRex.Position3D DataToPosition3D( Data data, bool deepCopy )
    {
      if ( data == null )
        throw new ArgumentNullException( "data" );

      BinaryWriter writer = null;
      BinaryReader reader = null;

      BravaRex.Position3D result;

      using ( writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        // Round trip through data.Type's binary form, then parsed as a 3D position.
        data.Type.WriteDataToBinary( writer, data );

        using ( reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          result = ReadPosition3D( reader );
        }
      }

      return result;
    }

    /// <summary>
    ///   Conversion interface from <see cref="Data" /> to a list of <see cref="Position3D" />.
    /// </summary>
    /// <param name="data">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static void FillPosition3DsFromData( Data data, bool deepCopy, IList<BravaRex.Position3D> value )
    {
      if ( data == null )
        throw new ArgumentNullException( "data" );
      if ( value == null )
        throw new ArgumentNullException( "value" );

      BinaryWriter writer = null;
      BinaryReader reader = null;

      using ( writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        data.Type.WriteDataToBinary( writer, data );

        using ( reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          // Positions are added to the caller's list, which is not cleared first.
          ReadPosition3DList( reader, value );
        }
      }
    }
    
    /// <summary>
    ///   Conversion interface from <see cref="Position3D" /> to <see cref="Data" />.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static Data Position3DToData( BravaRex.Position3D value, bool deepCopy, string typeName )
    {
      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        // The position is serialized into the native buffer and then read back as typeName.
        BravaRex.Serialization.Serializer.Write( writer.NativeWriter.ToPointer(), value );

        using ( BinaryReader reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          return Env.GetType( typeName ).ReadDataFromBinary( reader );
        }
      }
    }

    /// <summary>
    ///   Conversion interface from a list of <see cref="Position3D" /> to <see cref="Data" />.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static Data Position3DsToData( IList<BravaRex.Position3D> value, bool deepCopy, string typeName )
    {
      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        // Written with the list writer, so typeName must be a list type.
        WritePosition3DList( writer, value );

        using ( BinaryReader reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          return Env.GetType( typeName ).ReadDataFromBinary( reader );
        }
      }
    }

    /// <summary>
    ///   Conversion interface from <see cref="Position3D" /> to a byte array.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static byte[] Position3DToBytes( BravaRex.Position3D value, bool deepCopy, string typeName )
    {
      // Two passes, to Data and then to bytes under the same typeName.
      Data data = Position3DToData( value, deepCopy, typeName );

      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        Env.GetType( typeName ).WriteDataToBinary( writer, data );
        return writer.ExportData();
      }
    }

    /// <summary>
    ///   Conversion interface from a list of <see cref="Position3D" /> to a byte array.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static byte[] Position3DsToBytes( IList<BravaRex.Position3D> value, bool deepCopy, string typeName )
    {
      Data data = Position3DsToData( value, deepCopy, typeName );

      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        Env.GetType( typeName ).WriteDataToBinary( writer, data );
        return writer.ExportData();
      }
    }
    
    /// <summary>
    ///   Conversion interface from <see cref="Data" /> to <see cref="Profile" />.
    /// </summary>
    /// <param name="data">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static BravaRex.Profile DataToProfile( Data data, bool deepCopy )
    {
      if ( data == null )
        throw new ArgumentNullException( "data" );

      BinaryWriter writer = null;
      BinaryReader reader = null;

      BravaRex.Profile result;

      using ( writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        // Round trip through data.Type's binary form, then parsed as a profile.
        data.Type.WriteDataToBinary( writer, data );

        using ( reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          result = ReadProfile( reader );
        }
      }

      return result;
    }

    /// <summary>
    ///   Conversion interface from <see cref="Data" /> to a list of <see cref="Profile" />.
    /// </summary>
    /// <param name="data">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static void FillProfilesFromData( Data data, bool deepCopy, IList<BravaRex.Profile> value )
    {
      if ( data == null )
        throw new ArgumentNullException( "data" );
      if ( value == null )
        throw new ArgumentNullException( "value" );

      BinaryWriter writer = null;
      BinaryReader reader = null;

      using ( writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        data.Type.WriteDataToBinary( writer, data );

        using ( reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          // Profiles are added to the caller's list; existing entries stay.
          ReadProfileList( reader, value );
        }
      }
    }
    
    /// <summary>
    ///   Conversion interface from <see cref="Profile" /> to <see cref="Data" />.
    /// </summary>
    /// <param name="value">
    ///   The source object. 
    /// </param>
    /// <param name="deepCopy">
    ///   Boolean value indicating whether to perform a deep copy (True) or a shallow copy (False).
    /// </param>
    unsafe internal static Data ProfileToData( BravaRex.Profile value, bool deepCopy, string typeName )
    {
      using ( BinaryWriter writer = new BinaryWriter( deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
        // The profile is serialized into the writer's native buffer; the reader below shares that
        // buffer, so the writer must stay open until the read completes.
        BravaRex.Serialization.Serializer.Write( writer.NativeWriter.ToPointer(), value );

        using ( BinaryReader reader = new BinaryReader( writer.Buffer, deepCopy ? BinaryMode.External : BinaryMode.Internal ) ) {
          return Env.GetType( typeName ).ReadDataFromBinary( reader );
        }
      }
    }
}
