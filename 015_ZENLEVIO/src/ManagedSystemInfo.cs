/// <summary>
/// Reports whether the Windows identity the process runs under is a guest account, using
/// WindowsIdentity.GetCurrent().IsGuest.
/// </summary>
public class ManagedSystemInfo
{
    public static bool IsGuestAccount()
    {
        System.Security.Principal.WindowsIdentity ident = 
            System.Security.Principal.WindowsIdentity.GetCurrent();
        return ident.IsGuest;
    }
}
