/*
 * Distinguishes attachments given as a file from ones given as a URL.
 */
namespace WelreVio.Program
{
    public enum AttachmentType
    {
        File = 0,
        Url = 1
    }
}
