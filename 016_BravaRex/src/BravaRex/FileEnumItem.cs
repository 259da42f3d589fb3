/*
 * Carries the details of one enumerated file: path, name, extension, size and date, with the last
 * two as unsigned 64-bit numbers. Each is a plain settable property. GetHashCode mixes all five
 * fields by XOR, and op_Assign overwrites every field from another instance.
 */
using System.Diagnostics;
using System.Drawing;

namespace BravaRex
{
    /// <summary>
    /// Class represents enumerated file item.
    /// </summary>
    [DebuggerDisplay( "Path={Path}, Name={Name}, Ext={Ext}, Size={Size}, Date={Date}" )]
    public partial class FileEnumItem
    {
        private string		                      m_path;
        private string		                      m_name;
        private string		                      m_ext;
        /// <summary>
        /// Size and Date are kept as raw ulong values; nothing here applies a unit or conversion to
        /// them.
        /// </summary>
        private ulong		                        m_size;
        private ulong		                        m_date;

        public override
            int GetHashCode()
        {
            // A path, name or extension that is still null hashes as 0.
            return m_size.GetHashCode()
                ^ m_date.GetHashCode()
                ^ (m_path == null ? 0 : m_path.GetHashCode())
                ^ (m_name == null ? 0 : m_name.GetHashCode())
                ^ (m_ext == null ? 0 : m_ext.GetHashCode());
        }
        
        public ulong Date
        {
            get { return m_date; }
            set { m_date = value; }
        }
        
        public string Ext
        {
            get { return m_ext; }
            set { m_ext = value; }
        }
        
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        
        public string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }
        
        public ulong Size
        {
            get { return m_size; }
            set { m_size = value; }
        }

        public void op_Assign( FileEnumItem rhs )
        {
            // Copies field by field into this existing object, so other references to it see the
            // new values; a null rhs throws NullReferenceException.
            m_path = rhs.m_path;
            m_name = rhs.m_name;
            m_ext = rhs.m_ext;
            m_size = rhs.m_size;
            m_date = rhs.m_date;
        }
    }
}
