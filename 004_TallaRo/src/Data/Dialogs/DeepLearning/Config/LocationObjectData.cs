using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    /// <summary>
    /// This class is used for serialization, so it must have default constructor and
    /// serializable properties and fields.
    /// </summary>
    public class LocationObjectData : TrainingObjectData
    {
        /// <summary>
        /// A point label in image pixel coordinates.
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// The serializer requires a parameterless constructor.
        /// </summary>
        public LocationObjectData() { }

        public LocationObjectData(Location location)
        {
            Location = location;
        }

        public LocationObjectData(int x, int y)
        {
            Location = new Location(x, y);
        }
    }
}
