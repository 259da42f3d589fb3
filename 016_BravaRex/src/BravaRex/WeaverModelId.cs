/*
 * Identifies a model by a file string and an optional DeviceType, with value equality over both
 * fields. The static Equals accepts null on either side, and the instance Equals over object
 * requires the exact same runtime type. op_Assign copies another instance's fields into this one.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using BravaRex;

namespace BravaRex
{
    [System.Diagnostics.DebuggerDisplay("ModelFile="+"{" + "ModelFile" + "}" + ", TargetDevice="+"{" + "TargetDevice" + "}")]
    public partial class WeaverModelId
    {
        private string m_modelFile;
        private Nullable<DeviceType> m_targetDevice;

        public WeaverModelId(string modelFile, Nullable<DeviceType> targetDevice)
        {   
            m_modelFile = modelFile;
            m_targetDevice = targetDevice;
        }

        public static bool Equals(WeaverModelId lhs, WeaverModelId rhs)
        {
            bool returnData;

            if (lhs == null) 
                returnData = rhs == null;
            else
                returnData     = lhs.Equals(rhs);

            return returnData;
        }

        /// <summary>
        /// Model files compare with ordinal, case-sensitive string.Equals, so "Model" and "model"
        /// differ.
        /// </summary>
        public bool Equals(WeaverModelId other)
        {
            if (other == null) 
                return false;
            
            // Null model files compare without throwing; two nulls are equal.
            return string.Equals(m_modelFile, other.m_modelFile) && m_targetDevice.Equals(other.m_targetDevice);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) 
                return false;
            
            Type type     = obj.GetType();
            Type selfType = GetType();

            // An exact type match is required, so an instance of a derived class never equals a
            // WeaverModelId here.
            if (selfType != type) 
                return false;
            
            return Equals((WeaverModelId)obj);
        }

        public override int GetHashCode()
        {
            // A null model file and a null device both hash as zero.
            return (m_modelFile == null ? 0 : m_modelFile.GetHashCode()) ^ m_targetDevice.GetHashCode();
        }

        /// <summary>
        /// Both fields are settable, so changing ModelFile or TargetDevice on a key already stored
        /// in a hash table changes its hash.
        /// </summary>
        public string ModelFile { get { return m_modelFile; } set { m_modelFile = value; } }

        public Nullable<DeviceType> TargetDevice { get { return m_targetDevice; } set { m_targetDevice = value; } }

        /// <summary>
        /// Copies into this existing object, so every reference to it sees the new values, and a
        /// null rhs throws NullReferenceException.
        /// </summary>
        public void op_Assign(WeaverModelId rhs)
        {
            m_modelFile   = rhs.m_modelFile;
            m_targetDevice = rhs.m_targetDevice;
        }
    }
}
