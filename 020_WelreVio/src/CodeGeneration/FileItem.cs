using System;
using System.Text;

namespace WelreVio.CodeGeneration
{
    /// <summary>
    /// Represents single output file.
    /// </summary>
    public class FileItem
    {
        /// <summary>
        /// Name of file, including relative path to root of generated project directory.
        /// </summary>
        public string Name;

        /// <summary>
        /// Byte array of files content. Encoded in UTF-8 with BOM.
        /// </summary>
        public byte[] Content;

        /// <param name="content">UTF-8 string content</param>
        public FileItem(string name, string content)
        {
            Name = name;

            // The UTF-8 preamble is three bytes, so Content is always three bytes longer than the
            // encoded text; "ab" gives five bytes.
            var preamble = Encoding.UTF8.GetPreamble(); //-V821
            var encoded = Encoding.UTF8.GetBytes(content);
            //Concatenate byteorder mark (preamble) and data 
            Content = new byte[preamble.Length + encoded.Length];
            preamble.CopyTo(Content, 0);
            encoded.CopyTo(Content, preamble.Length);
        }

        /// <param name="content">byte content</param>
        public FileItem(string name, byte[] content)
        {
            Name = name;
            // The array is stored by reference and no byte order mark is added.
            Content = content;
        }
    }
}
