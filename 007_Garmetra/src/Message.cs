/*
 * Holds the fixed error texts that the Data classes pass to Error when a cast, an index or an
 * assignment fails.
 */
namespace Garmetra
{
    /// Container for error messages
    internal class Message
    {
        /// <summary>
        /// Raised by every as... method of Data that a subclass does not override, e.g. asInt()
        /// called on a Bool.
        /// </summary>
        internal const string MSG_CAST = "Wrong type cast";
        /// <summary>
        /// Raised by the List indexer, Remove and Insert; Insert alone accepts an index equal to
        /// Count.
        /// </summary>
        internal const string MSG_INDEX = "Index out of range";
        internal const string MSG_KEY = "Field name not found";
        internal const string MSG_TYPE_ID = "Type identifier not found";
        internal const string MSG_TYPE_EXISTS = "Type already exists";
        internal const string MSG_TYPE_NAME = "Type name not found";
        internal const string MSG_CLASS_ID = "Class identifier not found";
        internal const string MSG_FIXED_ADD = "Cannot add value to fixed size value";
        internal const string MSG_FIXED_REMOVE = "Cannot remove value from fixed size value";
        internal const string MSG_FIXED_CLEAR = "Cannot clear fixed size collection";
        internal const string MSG_FIXED_RESIZE = "Cannot resize fixed size value";
        internal const string MSG_FIXED_INSERT = "Cannot insert value to fixed size value";
        internal const string MSG_ITEM_TYPE = "Wrong item type";
        /// <summary>
        /// Data.AssignFrom fills {0} with this type's name and {1} with the other type's name,
        /// which stays empty when other is null.
        /// </summary>
        internal const string MSG_BAD_ASSIGNEMT = "Cannot assign {0} from {1}";
    }    
}
