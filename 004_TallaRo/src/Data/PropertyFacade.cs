/*
 * Declares a public class that defines no members, so it provides no behavior.
 */
using BravaRex;

namespace TallaRo.Data
{
    public class PropertyFacade
    {
    }
}
