/*
 * Mutable holder for one box, shared as a region-of-interest bound.
 */
namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class CommonRoi
    {
        public BravaRex.Box Box { get; set; }
    }
}
