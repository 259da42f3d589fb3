using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Diagnostics;
namespace BravaRex
{
    /// <summary>
    /// This class defines parameters of ReadCharactersOperator::PrepareResources member function.
    /// </summary>
#if !SelrirenDoesntDefineDebuggerDisplay
    [DebuggerDisplay("TargetDevice={TargetDevice}")]
#endif
    public partial class ReadCharactersModelId
    {
        public ReadCharactersModelId(
                    NullableRef<string> modelDirectory,
                    OcrPretrainedModel pretrainedModel,
                    Nullable<DeviceType> targetDevice)
        {
            m_modelDirectory = new NullableRef<string>();
            NullableRef<string> tmp;
            tmp = modelDirectory ?? new NullableRef<string>();
            m_modelDirectory.op_Assign(tmp);
            m_pretrainedModel = pretrainedModel;
            m_targetDevice = targetDevice;
        }

        /// <summary>
        /// This function compares two objects.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(ReadCharactersModelId lhs, ReadCharactersModelId rhs)
        {
            return (lhs == null ? rhs == null : lhs.Equals(rhs));
        }
        /// <summary>
        /// This function compares two objects. One is a current object, the second one is a parameter of the same type.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(ReadCharactersModelId other)
        {
            if (other == null) {
                return false;
            }
            return (((m_modelDirectory.Equals(other.m_modelDirectory) && (m_pretrainedModel.Equals(other.m_pretrainedModel) && (m_targetDevice.Equals(other.m_targetDevice))))));
        }
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(Object obj)
        {
            if (obj == null) {
                return false;
            }
            Type t;
            t = obj.GetType();
            if (GetType() != t) {
                return false;
            }
            return (this.Equals(((ReadCharactersModelId)(obj))));
        }
        public override int GetHashCode()
        {
            return (((m_pretrainedModel.GetHashCode() ^ m_modelDirectory.GetHashCode())) ^ m_targetDevice.GetHashCode());
        }
        public OcrPretrainedModel PretrainedModel { get { return m_pretrainedModel; } set { m_pretrainedModel = value; } }
        public Nullable<DeviceType> TargetDevice { get { return m_targetDevice; } set { m_targetDevice = value; } }
        [SpecialName]
        public void op_Assign(ReadCharactersModelId rhs)
        {
            m_modelDirectory.op_Assign(rhs.m_modelDirectory);
            m_pretrainedModel = rhs.m_pretrainedModel;
            m_targetDevice = rhs.m_targetDevice;
        }
        private readonly NullableRef<string> m_modelDirectory;
        private OcrPretrainedModel m_pretrainedModel;
        private Nullable<DeviceType> m_targetDevice;
    }
}
