/*
 * Reads typed data from a Windows Forms data object, using the requested type itself as the
 * format.
 */
using System.Windows.Forms;

namespace TallaRo
{
    public static class IDataObjectExtensions
    {
        public static T GetData<T>(this IDataObject dataObject)
        {
            T data;
            TryGetData(dataObject, out data);
            return data;
        }

        /// <summary>
        /// Missing data gives default(T) and false. Data found under that type but of another
        /// runtime type makes the cast throw InvalidCastException.
        /// </summary>
        public static bool TryGetData<T>(this IDataObject dataObject, out T data)
        {
            var objData = (dataObject.GetData(typeof(T)));
            if (null == objData)
            {
                data = default(T);
                return false;
            }

            data = (T) objData;

            return true;
        }
    }
}
