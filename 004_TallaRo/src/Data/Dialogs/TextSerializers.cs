/*
 * Concrete serializers for seven AVL types, each pairing a Garmetra Convert call for reading with
 * one for writing and always passing true as the flag. The base class does the base64 text,
 * compression, disposal of replaced values and the XML hooks. Only the histogram serializer
 * declares constructors; the rest use the parameterless base constructor, which starts from a new
 * value.
 */
namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Each serializer adapts one AVL type to the text format through its Garmetra byte conversion.
    /// </summary>
    public class SpatialMapTextSerializer : AvlTextSerializer<BravaRex.SpatialMap>
    {
        /// <summary>
        /// Called only with non-empty bytes. The base disposes the previous Value before storing
        /// the map returned here.
        /// </summary>
        protected override BravaRex.SpatialMap FromBytes(byte[] bytes)
        {
            return BravaRex.Garmetra.Convert.ToSpatialMap(bytes, true);
        }

        /// <summary>
        /// Reads Value when WriteXml runs, so it serializes whatever the property holds at write
        /// time.
        /// </summary>
        protected override byte[] ToBytes()
        {
            return BravaRex.Garmetra.Convert.ToBytes(Value, true);
        }
    }

    /// <summary>
    /// Same pattern as the spatial map serializer, for rectification maps.
    /// </summary>
    public class RectificationMapTextSerializer : AvlTextSerializer<BravaRex.RectificationMap>
    {
        protected override BravaRex.RectificationMap FromBytes(byte[] bytes)
        {
            return BravaRex.Garmetra.Convert.ToRectificationMap(bytes, true);
        }

        protected override byte[] ToBytes()
        {
            return BravaRex.Garmetra.Convert.ToBytes(Value, true);
        }
    }

    /// <summary>
    /// Same pattern, for camera models.
    /// </summary>
    public class AnyCameraModelTextSerializer : AvlTextSerializer<BravaRex.AnyCameraModel>
    {
        protected override BravaRex.AnyCameraModel FromBytes(byte[] bytes)
        {
            return BravaRex.Garmetra.Convert.ToAnyCameraModel(bytes, true);
        }

        protected override byte[] ToBytes()
        {
            return BravaRex.Garmetra.Convert.ToBytes(Value, true);
        }
    }

    /// <summary>
    /// Same pattern, for rectification transforms.
    /// </summary>
    public class RectificationTransformTextSerializer : AvlTextSerializer<BravaRex.RectificationTransform>
    {
        protected override BravaRex.RectificationTransform FromBytes(byte[] bytes)
        {
            return BravaRex.Garmetra.Convert.ToRectificationTransform(bytes, true);
        }

        protected override byte[] ToBytes()
        {
            return BravaRex.Garmetra.Convert.ToBytes(Value, true);
        }
    }

    /// <summary>
    /// Same pattern, for regions.
    /// </summary>
    public class RegionTextSerializer : AvlTextSerializer<BravaRex.Region>
    {
        protected override BravaRex.Region FromBytes(byte[] bytes)
        {
            return BravaRex.Garmetra.Convert.ToRegion(bytes, true);
        }

        protected override byte[] ToBytes()
        {
            return BravaRex.Garmetra.Convert.ToBytes(Value, true);
        }
    }

    public class HistogramTextSerializer : AvlTextSerializer<BravaRex.Histogram>
    {
        /// <summary>
        /// The given histogram becomes the Value without a copy, and disposing this serializer
        /// disposes it.
        /// </summary>
        public HistogramTextSerializer(BravaRex.Histogram histogram)
            : base(histogram)
        {
        }

        /// <summary>
        /// Declaring a parameterized constructor removes the implicit parameterless one, so this
        /// one is needed for XmlSerializer and for code calling new() on the type.
        /// </summary>
        public HistogramTextSerializer()
        {
        }

        protected override BravaRex.Histogram FromBytes(byte[] bytes)
        {
            return BravaRex.Garmetra.Convert.ToHistogram(bytes, true);
        }

        protected override byte[] ToBytes()
        {
            return BravaRex.Garmetra.Convert.ToBytes(Value, true);
        }
    }

    /// <summary>
    /// Same pattern, for confusion tables.
    /// </summary>
    public class ConfusionTableTextSerializer : AvlTextSerializer<BravaRex.ConfusionTable>
    {
        protected override BravaRex.ConfusionTable FromBytes(byte[] bytes)
        {
            // Built from bytes already decompressed and decoded by the base class.
            return BravaRex.Garmetra.Convert.ToConfusionTable(bytes, true);
        }

        protected override byte[] ToBytes()
        {
            return BravaRex.Garmetra.Convert.ToBytes(Value, true);
        }
    }
}
