using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Serialization;
using TBool = System.Boolean;
using TByte = System.Byte;
using TSByte = System.SByte;
using TChar = System.Char;
using TUInt16 = System.UInt16;
using TInt16 = System.Int16;
using TUInt32 = System.UInt32;
using TInt32 = System.Int32;
using TUInt64 = System.UInt64;
using TInt64 = System.Int64;
using TSingle = System.Single;
using TDouble = System.Double;
using TIntPtr = System.IntPtr;
using TUIntPtr = System.UIntPtr;

internal partial class Module1 {
    #region SegmentScanField

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка SegmentScanField
    //
    internal static void ReadSegmentScanFieldList( BinaryReader reader, IList<SegmentScanField> collection ) {
        // Unlike the writer, the reader rejects a null list up front, before anything is consumed
        // from the stream, so a failed call leaves the stream position unchanged.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Items are removed from the end, so the surviving prefix keeps its order and can be
            // overwritten in place below. If length is zero or negative, the loop empties the list
            // completely, and the read loop that follows does nothing.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                // The loop stops as soon as the list is no longer than length. For example, with 5
                // items and length 2, it removes three items and leaves indices 0 and 1.
                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            // After trimming, Count is at most length. Indices below Count are overwritten in
            // place, and the remaining indices up to length are appended, so the list ends with
            // exactly length items in stream order.
            if( i < collection.Count ) {
                // SegmentScanField is read by ref. The indexer returns a copy, so the value read
                // here is stored back below.
                SegmentScanField item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    // This reads one element from the native stream at its current position, so
                    // elements must be read in the same order the writer emitted them.
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // This write-back is required. Without it, the freshly read value would be lost,
                // and the list would keep its old contents.
                collection[i] = item;
            } else {
                // Создаём новый объект
                SegmentScanField item = ReadSegmentScanField( reader );
                // Appending only ever happens at index Count, so stream order and list order stay
                // the same.
                collection.Add( item );
            }
        }
    }


    // Запись списка SegmentScanField
    //
    internal static void WriteSegmentScanFieldList( BinaryWriter writer, IList<SegmentScanField> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The stream layout is a 32-bit count followed by exactly that many elements. The reader
        // depends on this count to know how many elements follow. The collection must not be null,
        // because Count is read without a check.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            SegmentScanField item = collection[i];

            unsafe
            {
                // Elements are written in list order. The matching Read method fills index 0
                // first, so reordering here would change which slot gets which value.
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region SegmentInstancesModelId

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка SegmentInstancesModelId
    //
    internal static void ReadSegmentInstancesModelIdList( BinaryReader reader, IList<SegmentInstancesModelId> collection ) {
        // A null list is rejected before the count is read, so no bytes are consumed.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Trailing items are dropped one at a time from the end. A negative or zero count
            // leaves the list empty.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                // For example, with 4 items and a count of 1, three removals leave only index 0.
                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            // Indices already present are overwritten, and the rest are appended. The final Count
            // equals the count that was read.
            if( i < collection.Count ) {
                // A null slot is replaced by a new instance, so Read always gets a non-null
                // target.
                SegmentInstancesModelId item = collection[i] ??
                                               new SegmentInstancesModelId(); // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    // The item is passed by ref, so Read may replace the reference as well as fill
                    // it.
                    Serializer.Read( reader.NativeReader.ToPointer(), ref item );
                }

                // This store is needed when the slot was null or when Read replaced the reference.
                // Otherwise, the list would keep the old reference.
                collection[i] = item;
            } else {
                // Создаём новый объект
                SegmentInstancesModelId item = ReadSegmentInstancesModelId( reader );
                // New elements are appended after all the reused slots, which preserves stream
                // order.
                collection.Add( item );
            }
        }
    }


    // Запись списка SegmentInstancesModelId
    //
    internal static void WriteSegmentInstancesModelIdList( BinaryWriter writer, IList<SegmentInstancesModelId> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The layout is the count followed by the elements in list order, mirroring
        // ReadSegmentInstancesModelIdList.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            SegmentInstancesModelId item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region SegmentFittingField

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка SegmentFittingField
    //
    internal static void ReadSegmentFittingFieldList( BinaryReader reader, IList<SegmentFittingField> collection ) {
        // The list is validated before the count is consumed from the stream.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Removing from the end keeps the leading items that will be overwritten. A negative
            // count empties the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                // For example, with 3 items and a count of 3, this loop is not entered at all,
                // because the outer check requires Count to be greater than the count read.
                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            // Slots that already exist are reused, and any shortfall is appended.
            if( i < collection.Count ) {
                // This local is a copy of the stored value, which is why it is written back after
                // Read.
                SegmentFittingField item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // Without this store, the value that was just read would be discarded.
                collection[i] = item;
            } else {
                // Создаём новый объект
                SegmentFittingField item = ReadSegmentFittingField( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка SegmentFittingField
    //
    internal static void WriteSegmentFittingFieldList( BinaryWriter writer, IList<SegmentFittingField> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The count is written first and the elements follow in the same order the reader will
        // fill them.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            SegmentFittingField item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region Segment3D

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка Segment3D
    //
    internal static void ReadSegment3DList( BinaryReader reader, IList<Segment3D> collection ) {
        // The list is checked before any bytes are read.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Trimming happens from the tail. A count of zero or less leaves the list empty.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // Null entries are replaced by a new instance, because Read needs a target.
                Segment3D item = collection[i] ??
                                 new Segment3D(); // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), ref item );
                }

                // This store also covers the case where the slot was null, or where Read replaced
                // the reference passed by ref.
                collection[i] = item;
            } else {
                // Создаём новый объект
                Segment3D item = ReadSegment3D( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка Segment3D
    //
    internal static void WriteSegment3DList( BinaryWriter writer, IList<Segment3D> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The write order must match ReadSegment3DList: the count first, then each element.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            Segment3D item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region Segment2D

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка Segment2D
    //
    internal static void ReadSegment2DList( BinaryReader reader, IList<Segment2D> collection ) {
        // This null check happens before the count is consumed.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // The list is trimmed from the end until its Count is no more than the number of
            // elements in the stream.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // This is a copy of the stored element, and the updated copy is written back
                // below.
                Segment2D item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // Writing back is what actually updates the list.
                collection[i] = item;
            } else {
                // Создаём новый объект
                Segment2D item = ReadSegment2D( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка Segment2D
    //
    internal static void WriteSegment2DList( BinaryWriter writer, IList<Segment2D> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The layout is the count followed by the elements in order.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            Segment2D item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region SamplingParams

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка SamplingParams
    //
    internal static void ReadSamplingParamsList( BinaryReader reader, IList<SamplingParams> collection ) {
        // The list must not be null. This is checked before reading starts.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // The tail is removed first, and a non-positive count clears the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // The read fills this local copy, which must then be stored back into the list.
                SamplingParams item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // Dropping this assignment would leave the previous values in the list.
                collection[i] = item;
            } else {
                // Создаём новый объект
                SamplingParams item = ReadSamplingParams( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка SamplingParams
    //
    internal static void WriteSamplingParamsList( BinaryWriter writer, IList<SamplingParams> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The count and element order mirror ReadSamplingParamsList.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            SamplingParams item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region Ring2D

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка Ring2D
    //
    internal static void ReadRing2DList( BinaryReader reader, IList<Ring2D> collection ) {
        // This is validated before anything is consumed.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Items are removed from the end until Count is no more than the count read. A
            // negative count clears the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // The read goes into a copy, which is stored back below.
                Ring2D item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // This store makes the value that was read visible in the list.
                collection[i] = item;
            } else {
                // Создаём новый объект
                Ring2D item = ReadRing2D( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка Ring2D
    //
    internal static void WriteRing2DList( BinaryWriter writer, IList<Ring2D> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The layout is the count followed by elements in index order.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            Ring2D item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region RidgeScanParams3D

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка RidgeScanParams3D
    //
    internal static void ReadRidgeScanParams3DList( BinaryReader reader, IList<RidgeScanParams3D> collection ) {
        // This check runs before the stream is touched.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Trimming happens from the end. A count of zero or less empties the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // A null slot is replaced with a new instance before reading.
                RidgeScanParams3D item = collection[i] ??
                                         new RidgeScanParams3D(); // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), ref item );
                }

                // This store is needed for a slot that was null and for a reference replaced by
                // Read.
                collection[i] = item;
            } else {
                // Создаём новый объект
                RidgeScanParams3D item = ReadRidgeScanParams3D( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка RidgeScanParams3D
    //
    internal static void WriteRidgeScanParams3DList( BinaryWriter writer, IList<RidgeScanParams3D> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The order must match ReadRidgeScanParams3DList.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            RidgeScanParams3D item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region RidgeScanParams

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка RidgeScanParams
    //
    internal static void ReadRidgeScanParamsList( BinaryReader reader, IList<RidgeScanParams> collection ) {
        // This is checked before the count is read.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Trailing items are dropped until Count is no more than the count read.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // A null entry is replaced so that Read has a non-null target.
                RidgeScanParams item = collection[i] ??
                                       new RidgeScanParams(); // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), ref item );
                }

                // This writes the resulting reference back, covering null slots and replaced
                // references.
                collection[i] = item;
            } else {
                // Создаём новый объект
                RidgeScanParams item = ReadRidgeScanParams( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка RidgeScanParams
    //
    internal static void WriteRidgeScanParamsList( BinaryWriter writer, IList<RidgeScanParams> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The count is followed by the elements in list order.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            RidgeScanParams item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region Ridge1D

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка Ridge1D
    //
    internal static void ReadRidge1DList( BinaryReader reader, IList<Ridge1D> collection ) {
        // The list is validated before reading.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Trimming happens from the tail, and a negative count clears the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // This is a copy of the element. The updated value is written back after Read.
                Ridge1D item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // Without this store, the list keeps the old value.
                collection[i] = item;
            } else {
                // Создаём новый объект
                Ridge1D item = ReadRidge1D( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка Ridge1D
    //
    internal static void WriteRidge1DList( BinaryWriter writer, IList<Ridge1D> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The layout is the count, then the elements in order.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            Ridge1D item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region RegionProcessingParams

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка RegionProcessingParams
    //
    internal static void ReadRegionProcessingParamsList( BinaryReader reader, IList<RegionProcessingParams> collection ) {
        // This is checked before any bytes are consumed.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Items are removed from the end until the list is no longer than the count read.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // The read goes into this copy, which must then be stored back.
                RegionProcessingParams item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // This assignment is what updates the list.
                collection[i] = item;
            } else {
                // Создаём новый объект
                RegionProcessingParams item = ReadRegionProcessingParams( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка RegionProcessingParams
    //
    internal static void WriteRegionProcessingParamsList( BinaryWriter writer, IList<RegionProcessingParams> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The order mirrors ReadRegionProcessingParamsList.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            RegionProcessingParams item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region Region

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка Region
    //
    internal static void ReadRegionList( BinaryReader reader, IList<Region> collection ) {
        // The list is validated before the stream is read.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Trimming happens from the tail. A count of zero or less empties the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // A null slot gets a new Region. Read is called without ref here, so it fills this
                // instance in place.
                Region item = collection[i] ??
                              new Region(); // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    // Because item is passed by value, Read cannot swap the reference. Any
                    // existing Region is overwritten in place.
                    Serializer.Read( reader.NativeReader.ToPointer(), item );
                }

                // This store only changes the list when the slot was null. In every other case it
                // puts back the same reference.
                collection[i] = item;
            } else {
                // Создаём новый объект
                Region item = ReadRegion( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка Region
    //
    internal static void WriteRegionList( BinaryWriter writer, IList<Region> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The count comes first, and Regions are written in index order.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            Region item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region RectificationTransform

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка RectificationTransform
    //
    internal static void ReadRectificationTransformList( BinaryReader reader, IList<RectificationTransform> collection ) {
        // This is checked before the count is consumed.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Items are removed from the end, and a negative count clears the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // A null slot gets a new instance. Read is called without ref and fills the
                // instance in place.
                RectificationTransform item = collection[i] ??
                                              new RectificationTransform(); // Переиспользуем, что уже есть, чтобы лишний раз не
                                                                            // аллокировать

                unsafe
                {
                    // The reference passed here stays the same, so an existing transform is
                    // overwritten in place.
                    Serializer.Read( reader.NativeReader.ToPointer(), item );
                }

                // This store only matters when the slot was originally null.
                collection[i] = item;
            } else {
                // Создаём новый объект
                RectificationTransform item = ReadRectificationTransform( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка RectificationTransform
    //
    internal static void WriteRectificationTransformList( BinaryWriter writer, IList<RectificationTransform> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The count is followed by transforms in list order.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            RectificationTransform item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region RectificationMap

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка RectificationMap
    //
    internal static void ReadRectificationMapList( BinaryReader reader, IList<RectificationMap> collection ) {
        // This is validated before any reading happens.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Trimming happens from the tail until Count is no more than the count read.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // A null slot gets a new map, which Read then fills in place, since it is passed
                // without ref.
                RectificationMap item = collection[i] ??
                                        new RectificationMap(); // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    // Existing maps are overwritten in place, and the reference itself does not
                    // change.
                    Serializer.Read( reader.NativeReader.ToPointer(), item );
                }

                // This store only changes the list for slots that were null.
                collection[i] = item;
            } else {
                // Создаём новый объект
                RectificationMap item = ReadRectificationMap( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка RectificationMap
    //
    internal static void WriteRectificationMapList( BinaryWriter writer, IList<RectificationMap> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The layout is the count, then the maps in index order.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            RectificationMap item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region Rectangle2D

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка Rectangle2D
    //
    internal static void ReadRectangle2DList( BinaryReader reader, IList<Rectangle2D> collection ) {
        // The list is checked before the count is read.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Items are removed from the end. A count of zero or less empties the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // This is a copy of the element, which is written back after Read.
                Rectangle2D item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // This store is required for the value that was read to reach the list.
                collection[i] = item;
            } else {
                // Создаём новый объект
                Rectangle2D item = ReadRectangle2D( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка Rectangle2D
    //
    internal static void WriteRectangle2DList( BinaryWriter writer, IList<Rectangle2D> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The order mirrors ReadRectangle2DList.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            Rectangle2D item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region ReadCharactersModelId

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка ReadCharactersModelId
    //
    internal static void ReadReadCharactersModelIdList( BinaryReader reader, IList<ReadCharactersModelId> collection ) {
        // This is validated before consuming the stream.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Trimming happens from the tail. A negative count clears the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // A null slot is replaced so that Read has a target.
                ReadCharactersModelId item = collection[i] ??
                                             new ReadCharactersModelId(); // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), ref item );
                }

                // This stores the reference that Read may have replaced, and also fills slots that
                // were null.
                collection[i] = item;
            } else {
                // Создаём новый объект
                ReadCharactersModelId item = ReadReadCharactersModelId( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка ReadCharactersModelId
    //
    internal static void WriteReadCharactersModelIdList( BinaryWriter writer, IList<ReadCharactersModelId> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The count is followed by the elements in order.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            ReadCharactersModelId item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region Range

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка Range
    //
    internal static void ReadRangeList( BinaryReader reader, IList<Range> collection ) {
        // The list is checked before reading.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Items are removed from the end until Count is no more than the count read.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // The read fills this copy, and the copy is stored back below.
                Range item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // Without this assignment, the old value stays in the list.
                collection[i] = item;
            } else {
                // Создаём новый объект
                Range item = ReadRange( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка Range
    //
    internal static void WriteRangeList( BinaryWriter writer, IList<Range> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The layout is the count, then the elements in list order.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            Range item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region QuadraticFunction

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка QuadraticFunction
    //
    internal static void ReadQuadraticFunctionList( BinaryReader reader, IList<QuadraticFunction> collection ) {
        // This is validated before the count is consumed.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Trimming happens from the tail. A count of zero or less empties the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // This is a copy of the element and must be written back after reading.
                QuadraticFunction item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // This store applies the value that was read.
                collection[i] = item;
            } else {
                // Создаём новый объект
                QuadraticFunction item = ReadQuadraticFunction( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка QuadraticFunction
    //
    internal static void WriteQuadraticFunctionList( BinaryWriter writer, IList<QuadraticFunction> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The order mirrors ReadQuadraticFunctionList.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            QuadraticFunction item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region QRCode

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка QRCode
    //
    internal static void ReadQRCodeList( BinaryReader reader, IList<QRCode> collection ) {
        // The list is checked before any bytes are read.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Items are removed from the end, and a negative count clears the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // A null slot gets a new QRCode, which Read fills in place because it is passed
                // without ref.
                QRCode item = collection[i] ??
                              new QRCode(); // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    // The reference stays the same, so an existing QRCode is overwritten in place.
                    Serializer.Read( reader.NativeReader.ToPointer(), item );
                }

                // This store only changes the list where the slot was null.
                collection[i] = item;
            } else {
                // Создаём новый объект
                QRCode item = ReadQRCode( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка QRCode
    //
    internal static void WriteQRCodeList( BinaryWriter writer, IList<QRCode> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The count comes first, then the codes in index order.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            QRCode item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region ProfileStripe

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка ProfileStripe
    //
    internal static void ReadProfileStripeList( BinaryReader reader, IList<ProfileStripe> collection ) {
        // This is validated before reading starts.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Trimming happens from the tail until Count is no more than the count read.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // The read goes into this copy, which must be stored back.
                ProfileStripe item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // This assignment is what updates the list entry.
                collection[i] = item;
            } else {
                // Создаём новый объект
                ProfileStripe item = ReadProfileStripe( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка ProfileStripe
    //
    internal static void WriteProfileStripeList( BinaryWriter writer, IList<ProfileStripe> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The layout is the count followed by the elements in order.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            ProfileStripe item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion

    #region ProfileSection

    //-------------------------------------------------------------------------------------------------------------------------------------------
    // Чтение списка ProfileSection
    //
    internal static void ReadProfileSectionList( BinaryReader reader, IList<ProfileSection> collection ) {
        // The list is checked before the count is consumed.
        if( collection == null ) {
            throw new ArgumentNullException( nameof(collection) );
        }

        // Количество элементов в коллекции
        TInt32 length = reader.ReadI32();

        // Если в collection элементов больше, чем прочитано, усечем их
        if( collection.Count > length ) {
            // Items are removed from the end. A count of zero or less empties the list.
            while( collection.Count > 0 ) {
                collection.RemoveAt( collection.Count - 1 );

                if( collection.Count <= length ) {
                    break;
                }
            }
        }

        // length - длина результирующей коллекции
        for( TInt32 i = 0; i < length; ++i ) {
            if( i < collection.Count ) {
                // This is a copy of the element, which is written back after Read.
                ProfileSection item = collection[i]; // Переиспользуем, что уже есть, чтобы лишний раз не аллокировать

                unsafe
                {
                    Serializer.Read( reader.NativeReader.ToPointer(), out item );
                }

                // Without this store, the value that was read is lost.
                collection[i] = item;
            } else {
                // Создаём новый объект
                ProfileSection item = ReadProfileSection( reader );
                collection.Add( item );
            }
        }
    }


    // Запись списка ProfileSection
    //
    internal static void WriteProfileSectionList( BinaryWriter writer, IList<ProfileSection> collection ) {
        // Количество элементов в коллекции
        writer.WriteI32( collection.Count );

        // The order mirrors ReadProfileSectionList: the count first, then each element.
        for( TInt32 i = 0; i < collection.Count; ++i ) {
            ProfileSection item = collection[i];

            unsafe
            {
                Serializer.Write( writer.NativeWriter.ToPointer(), item );
            }
        }
    }

    #endregion
}
