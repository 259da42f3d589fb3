using System;

namespace Garmetra
{
    /** Class describes errors that can occur at runtime during GARMETRA typed data
     * processing. */
    public class Error : Exception
    {
        /// Constructor needs error message.
        internal Error(string msg) : base(msg)
        {
        }
    }
}
