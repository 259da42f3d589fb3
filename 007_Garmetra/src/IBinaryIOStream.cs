/*
 * Reader and writer contracts for the binary encoding, where each Read method mirrors a Write
 * method for the same kind of value; UnionType, for example, writes a member index with WriteI32
 * and reads it back with ReadI32.
 */
namespace Garmetra
{
    public interface IBinaryReader
    {
        int ReadI32();
        long ReadI64();
        float ReadF32();
        double ReadF64();

        byte[] ReadBlob(int size);
        string ReadString();
        bool ReadBool();
    }

    public interface IBinaryWriter
    {
        void Reserve(int size);

        void WriteI32(int value);
        void WriteI64(long value);
        void WriteF32(float value);
        void WriteF64(double value);

        void WriteBlob(byte[] buffer);
        void WriteBlob(System.IntPtr ptr, int size);
        void WriteString(string value);
        void WriteBool(bool value);
    }
}
