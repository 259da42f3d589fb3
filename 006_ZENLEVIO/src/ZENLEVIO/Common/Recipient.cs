/*
 * Holds one mail recipient: an address, an optional display name and a recipient type that
 * defaults to To. GetInteropRepresentation converts it into the MapiRecipDesc structure used by
 * MapiMailMessage's interop layer.
 */
using System.Diagnostics.CodeAnalysis;


namespace ZENLEVIO.Common
{
    public class Recipient
    {
        public string Address;
        public string DisplayName;
        public MapiMailMessage.RecipientType RecipientType = MapiMailMessage.RecipientType.To;

        public Recipient(string address)
        {
            Address = address;
        }
        public Recipient(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }
        public Recipient(string address, MapiMailMessage.RecipientType recipientType)
        {
            Address = address;
            RecipientType = recipientType;
        }
        public Recipient(string address, string displayName, MapiMailMessage.RecipientType recipientType)
        {
            Address = address;
            DisplayName = displayName;
            RecipientType = recipientType;
        }
        /// <summary>
        /// With no display name, the address goes into Name and Address is left unset. Otherwise
        /// Name takes the display name and Address takes the address. RecipientClass receives the
        /// enum's integer value.
        /// </summary>
        internal MapiMailMessage.MAPIHelperInterop.MapiRecipDesc GetInteropRepresentation()
        {
            MapiMailMessage.MAPIHelperInterop.MapiRecipDesc desc =  new MapiMailMessage.MAPIHelperInterop.MapiRecipDesc();
            if (DisplayName == null)
                desc.Name = Address;
            else
            {
                desc.Name = DisplayName;
                desc.Address = Address;
            }
            desc.RecipientClass = (int)this.RecipientType;

            return desc;
        }
    }
}
