/*
 * Converts four kinds of values (drawing styles, dynamic threshold parameters, 1D edges and edge
 * golden templates) between BravaRex objects and Garmetra.Data runtime objects by writing into an
 * in-memory binary buffer and reading that buffer back the other way. Toward the BravaRex side,
 * the data's own type writes it and a Read helper returns an object or fills a caller's list.
 * Toward Data, Serializer.Write or a Write list helper writes the value, and the type that
 * typeName names in Garmetra.Type.Env reads it. Export methods run that conversion, then write the
 * Data once more into a fresh writer and return its bytes. In every method deepCopy picks
 * BinaryMode.External when true and Internal when false, for writer and reader alike, and both are
 * disposed in finally blocks, the reader first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using BravaRex.Serialization;


internal partial class Module1
{
    /// <summary>
    /// Rebuilds a list of drawing styles from a runtime data object. The data's own type writes it
    /// into a buffer, and ReadDrawingStyleList reads that buffer into the caller's list, so the
    /// list is filled in place and nothing is returned. Both arguments are checked for null before
    /// any buffer is created.
    /// </summary>
    internal static void FillDrawingStyles(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.DrawingStyle> value){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        if(data == null){
            throw new ArgumentNullException("data");
        }
        if(value == null){
            throw new ArgumentNullException("value");
        }
        
        // With deepCopy true this gives BinaryMode.External, with false BinaryMode.Internal. The
        // reader below uses the same expression, so the buffer is read in the mode it was written
        // in.
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            // Writing through data.Type means the bytes follow that object's own type layout, and
            // ReadDrawingStyleList has to expect that layout.
            data.Type.WriteDataToBinary(wr, data);

            // The reader is opened over wr.Buffer, which holds what was just written, so it must
            // be created only after WriteDataToBinary returns.
            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            // The nested try closes the reader before the outer finally closes the writer whose
            // buffer it reads, even when the read throws.
            try{

                // The caller's list is handed to ReadDrawingStyleList, which does the filling;
                // this method adds nothing to it by itself.
                ReadDrawingStyleList(rd, value);
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    
    /// <summary>
    /// Builds a runtime data object of the named type from one drawing style. typeName is looked up
    /// in Garmetra.Type.Env and must describe the same layout that Serializer.Write produces for a
    /// DrawingStyle, or the read will not match.
    /// </summary>
    unsafe internal static Garmetra.Data SerializeDrawingStyle(BravaRex.DrawingStyle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            // NativeWriter.ToPointer hands Serializer.Write a raw pointer to the writer, which is
            // why the method is marked unsafe; the reader below reads wr.Buffer after this write.
            Serializer.Write(wr.NativeWriter.ToPointer(), value);

            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            // Dispose is called through an IDisposable cast, which reaches it even when the type
            // implements the interface explicitly.
            try{

                // The named type reads the buffer into a new Data object, and that object is
                // returned once both finally blocks have run.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(rd);            
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Same round trip as SerializeDrawingStyle but for a whole list. WriteDrawingStyleList writes
    /// the items, and the type named by typeName reads them back as one Data object, so that type
    /// must describe a list in the layout WriteDrawingStyleList produces.
    /// </summary>
    internal static Garmetra.Data SerializeDrawingStyleList(System.Collections.Generic.IList<BravaRex.DrawingStyle> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            // The list writer takes the managed writer itself, not the native pointer, so this
            // method needs no unsafe context.
            WriteDrawingStyleList(wr, value);

            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(rd);            
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Turns one drawing style into bytes in two passes: SerializeDrawingStyle first builds a Data
    /// object of the named type, then that type writes the object into a fresh writer whose
    /// contents are exported.
    /// </summary>
    internal static byte[] ExportDrawingStyle(BravaRex.DrawingStyle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        
        // rio_args is built before the second writer exists, so a failure in the first conversion
        // leaves nothing in this method to dispose.
        Garmetra.Data rio_args = SerializeDrawingStyle(value, deepCopy, typeName);
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            // The returned bytes are what the named runtime type writes, not the raw
            // Serializer.Write output, so they follow the type's own layout.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(wr, rio_args);
            
            // ExportData is called inside the try, so the bytes are taken before the finally
            // disposes the writer.
            return wr.ExportData();
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// List version of ExportDrawingStyle: SerializeDrawingStyleList builds the Data object, and
    /// the same named type writes it again so the exported bytes follow that type's layout.
    /// </summary>
    internal static byte[] ExportDrawingStyleList(System.Collections.Generic.IList<BravaRex.DrawingStyle> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        
        Garmetra.Data rio_args = SerializeDrawingStyleList(value, deepCopy, typeName);
        
        // typeName is resolved in Garmetra.Type.Env twice per call, once inside
        // SerializeDrawingStyleList and once below.
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(wr, rio_args);
            
            return wr.ExportData();
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Converts a runtime data object into one DynamicThresholdParams by letting the data's own
    /// type write it to a buffer and reading it back with ReadDynamicThresholdParams. Only data is
    /// null-checked, as there is no list argument.
    /// </summary>
    internal static BravaRex.DynamicThresholdParams DeserializeDynamicThresholdParams(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        if(data == null){
            throw new ArgumentNullException("data");
        }
        
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            // Writing through data.Type rather than a fixed type means the object's own layout is
            // used, and ReadDynamicThresholdParams has to expect that layout.
            data.Type.WriteDataToBinary(wr, data);
            
            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                // Both finally blocks still run after the return value is computed, reader first,
                // then writer.
                return ReadDynamicThresholdParams(rd);
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Fills the caller's DynamicThresholdParams list from a runtime data object. A null data or
    /// null list throws ArgumentNullException before any buffer is created.
    /// </summary>
    internal static void FillDynamicThresholdParamsList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.DynamicThresholdParams> value){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        if(data == null){
            throw new ArgumentNullException("data");
        }
        if(value == null){
            throw new ArgumentNullException("value");
        }
        
        // deepCopy false puts both writer and reader in BinaryMode.Internal; true puts both in
        // External.
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            data.Type.WriteDataToBinary(wr, data);

            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                // The caller's list is handed to ReadDynamicThresholdParamsList, which does the
                // filling; the method itself returns nothing.
                ReadDynamicThresholdParamsList(rd, value);
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    
    /// <summary>
    /// Builds a Data object of the named type from one DynamicThresholdParams. Serializer.Write
    /// writes the value through the writer's native pointer, and the type looked up by typeName
    /// reads the buffer back.
    /// </summary>
    unsafe internal static Garmetra.Data SerializeDynamicThresholdParams(BravaRex.DynamicThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            // The raw pointer from NativeWriter.ToPointer is why this method is unsafe; the reader
            // below reads wr.Buffer only after this write.
            Serializer.Write(wr.NativeWriter.ToPointer(), value);

            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                // If typeName does not describe the layout Serializer.Write produces for
                // DynamicThresholdParams, the read will not match.
                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(rd);            
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// List counterpart of SerializeDynamicThresholdParams: WriteDynamicThresholdParamsList writes
    /// all items, then the named type reads them as one Data object.
    /// </summary>
    internal static Garmetra.Data SerializeDynamicThresholdParamsList(System.Collections.Generic.IList<BravaRex.DynamicThresholdParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            // This write uses the managed writer directly, so no pointer and no unsafe modifier
            // are needed.
            WriteDynamicThresholdParamsList(wr, value);

            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(rd);            
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Two-stage export of one DynamicThresholdParams: the value becomes a Data object of the named
    /// type, and that type writes the object into a new writer whose contents are returned as a
    /// byte array.
    /// </summary>
    internal static byte[] ExportDynamicThresholdParams(BravaRex.DynamicThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        
        Garmetra.Data rio_args = SerializeDynamicThresholdParams(value, deepCopy, typeName);
        
        // This writer is separate from the ones SerializeDynamicThresholdParams used and disposed,
        // and it takes the same mode chosen by deepCopy.
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(wr, rio_args);
            
            return wr.ExportData();
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Exports a DynamicThresholdParams list as bytes. SerializeDynamicThresholdParamsList first
    /// converts it to a Data object, and then the same named type writes that object.
    /// </summary>
    internal static byte[] ExportDynamicThresholdParamsList(System.Collections.Generic.IList<BravaRex.DynamicThresholdParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        
        Garmetra.Data rio_args = SerializeDynamicThresholdParamsList(value, deepCopy, typeName);
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            // Writing with the looked-up type, rather than returning the first buffer, makes the
            // result follow that type's layout.
            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(wr, rio_args);
            
            return wr.ExportData();
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Converts a runtime data object into an Edge1D: data.Type writes the object and ReadEdge1D
    /// reads the resulting buffer. A null data throws ArgumentNullException before any writer is
    /// made.
    /// </summary>
    internal static BravaRex.Edge1D DeserializeEdge1D(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        if(data == null){
            throw new ArgumentNullException("data");
        }
        
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            data.Type.WriteDataToBinary(wr, data);
            
            // The reader must be built after WriteDataToBinary returns, since it reads wr.Buffer,
            // which holds what was just written.
            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                return ReadEdge1D(rd);
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Fills the caller's Edge1D list from a runtime data object through the same write-then-read
    /// round trip, with ReadEdge1DList doing the reading. Both data and value are rejected when
    /// null.
    /// </summary>
    internal static void FillEdge1DList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.Edge1D> value){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        if(data == null){
            throw new ArgumentNullException("data");
        }
        if(value == null){
            throw new ArgumentNullException("value");
        }
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            data.Type.WriteDataToBinary(wr, data);

            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                // Nothing is returned; the caller sees the result only through the list passed in
                // as value.
                ReadEdge1DList(rd, value);
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    
    /// <summary>
    /// Builds a Data object of the named type from one Edge1D. The value is written through the
    /// native writer pointer and read back with the type that typeName names in Garmetra.Type.Env.
    /// </summary>
    unsafe internal static Garmetra.Data SerializeEdge1D(BravaRex.Edge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            // Serializer.Write is given the raw pointer from NativeWriter.ToPointer, which is why
            // this method is unsafe.
            Serializer.Write(wr.NativeWriter.ToPointer(), value);

            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(rd);            
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// List counterpart of SerializeEdge1D: WriteEdge1DList writes the items, and the named type
    /// reads the whole buffer as one Data object.
    /// </summary>
    internal static Garmetra.Data SerializeEdge1DList(System.Collections.Generic.IList<BravaRex.Edge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            WriteEdge1DList(wr, value);

            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(rd);            
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Exports one Edge1D as bytes. SerializeEdge1D makes the Data object, and the named type
    /// writes it into a fresh writer that is then exported.
    /// </summary>
    internal static byte[] ExportEdge1D(BravaRex.Edge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        
        Garmetra.Data rio_args = SerializeEdge1D(value, deepCopy, typeName);
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(wr, rio_args);
            
            return wr.ExportData();
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Exports an Edge1D list as bytes through SerializeEdge1DList and a second write by the named
    /// type.
    /// </summary>
    internal static byte[] ExportEdge1DList(System.Collections.Generic.IList<BravaRex.Edge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        
        Garmetra.Data rio_args = SerializeEdge1DList(value, deepCopy, typeName);
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            Garmetra.Type.Env.GetType(typeName).WriteDataToBinary(wr, rio_args);
            
            return wr.ExportData();
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Turns a runtime data object into an EdgeGoldenTemplate with the same round trip: data.Type
    /// writes it and ReadEdgeGoldenTemplate reads the buffer back.
    /// </summary>
    internal static BravaRex.EdgeGoldenTemplate DeserializeEdgeGoldenTemplate(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        if(data == null){
            throw new ArgumentNullException("data");
        }
        
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            data.Type.WriteDataToBinary(wr, data);
            
            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                return ReadEdgeGoldenTemplate(rd);
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// Fills the caller's EdgeGoldenTemplate list from a runtime data object. A null data or null
    /// list is rejected with ArgumentNullException before any buffer is created.
    /// </summary>
    internal static void FillEdgeGoldenTemplateList(Garmetra.Data data, [MarshalAs(UnmanagedType.U1)] bool deepCopy, System.Collections.Generic.IList<BravaRex.EdgeGoldenTemplate> value){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        if(data == null){
            throw new ArgumentNullException("data");
        }
        if(value == null){
            throw new ArgumentNullException("value");
        }
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            data.Type.WriteDataToBinary(wr, data);

            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                ReadEdgeGoldenTemplateList(rd, value);
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    
    /// <summary>
    /// Builds a Data object of the named type from one EdgeGoldenTemplate. Serializer.Write fills
    /// the buffer through the native pointer, and the type looked up by typeName reads it.
    /// </summary>
    unsafe internal static Garmetra.Data SerializeEdgeGoldenTemplate(BravaRex.EdgeGoldenTemplate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            Serializer.Write(wr.NativeWriter.ToPointer(), value);

            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(rd);            
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
    /// <summary>
    /// List counterpart of SerializeEdgeGoldenTemplate: WriteEdgeGoldenTemplateList writes the
    /// items, and the named type reads them back as one Data object.
    /// </summary>
    internal static Garmetra.Data SerializeEdgeGoldenTemplateList(System.Collections.Generic.IList<BravaRex.EdgeGoldenTemplate> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy, string typeName){
        
        BravaRex.Garmetra.BinaryWriter wr = null;
        BravaRex.Garmetra.BinaryReader rd = null;
        
        wr = new BravaRex.Garmetra.BinaryWriter(deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal);
        try{

            // The type named by typeName must describe a list in the layout
            // WriteEdgeGoldenTemplateList produces, or the read below will not match.
            WriteEdgeGoldenTemplateList(wr, value);

            rd = new BravaRex.Garmetra.BinaryReader(wr.Buffer, deepCopy ? BravaRex.Garmetra.BinaryMode.External : BravaRex.Garmetra.BinaryMode.Internal );
            try{

                return Garmetra.Type.Env.GetType(typeName).ReadDataFromBinary(rd);            
            }
            finally{
                ((IDisposable)rd).Dispose();
            }
        }
        finally{
            ((IDisposable)wr).Dispose();
        }
    }
}
