/*
 * Links an array output to the input that supplies its size; the constructor throws
 * ApplicationException when the size input's type name is not exactly "Integer".
 */
namespace WelreVio.Repository
{
    public class ArrayOutputWithConstSizedArray
    {
        public IRepoOutput Output { get; private set; }
        public IRepoInput ArraySizeProvider { get; private set; }

        public ArrayOutputWithConstSizedArray(IRepoOutput port, IRepoInput arraySizeProvider)
        {
            if (arraySizeProvider.Type.GetTypeName() != "Integer")
                throw new System.ApplicationException("Can't initialize ArrayOutputWithConstSizedArray with non-Integer data type of input.");

            this.Output = port;
            this.ArraySizeProvider = arraySizeProvider;
        }
    }
}
