namespace WelreVio.Data.GarmetraLinq;

public static partial class GarmetraDrawingExtensions
{
    /// <summary>
    /// The value without its nil layer (conditional or optional) as T; null when the value is
    /// nil or of another kind.
    /// </summary>
    public static T DropNil<T>(this Garmetra.Data data) where T : Garmetra.Data
    {
        return data.OnlyDropNil() as T;
    }
}
