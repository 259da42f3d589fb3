/*
 * Returned by IDataView.GetViewPortSupportLevel to grade a view's support for a port.
 */
namespace WelreVio.Data
{
    public enum PortSupportType
    {
        Main,
        Secondary,
        Tertiary,
        ExplicitOnly,
        None
    }
}
