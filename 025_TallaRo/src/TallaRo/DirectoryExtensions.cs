/*
 * Returns the full path of a subfolder of dir that does not exist yet: first baseName itself, then
 * baseName_0, baseName_1 and so on. It only checks for existing folders and creates nothing.
 */
using System.IO;

namespace TallaRo
{
    public static class DirectoryExtensions
    {
        public static string CreateUniqueName(this DirectoryInfo dir, string baseName)
        {
            string name = Path.Combine(dir.FullName, baseName);
            int i = 0;
            while(Directory.Exists(name))
            {
                name = Path.Combine(dir.FullName, baseName + string.Format("_{0}", i));
                if (!Directory.Exists(name))
                    break;
                i++;
            }

            return name;
        }
    }
}
