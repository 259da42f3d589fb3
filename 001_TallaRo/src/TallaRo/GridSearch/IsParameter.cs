/*
 * Marker attribute with no members, which only signals its presence.
 */
namespace TallaRo.GridSearch
{
    public class IsParameter : System.Attribute
    {
        public IsParameter()
        {
        }
    }
}
