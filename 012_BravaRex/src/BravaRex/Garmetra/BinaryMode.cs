/*
 * Selects how a BinaryReader handles its input; Convert chooses it from deepCopy.
 */
namespace BravaRex.Garmetra;

public enum BinaryMode
{
   /// <summary>
   /// Convert passes this when deepCopy is false.
   /// </summary>
   Internal,
   /// <summary>
   /// Convert passes this when deepCopy is true.
   /// </summary>
   External
}
