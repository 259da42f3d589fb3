/*
 * Contract for a cloneable gene holding a value that can be randomised, mutated and validated.
 */
using System;

namespace WelreVio.GridSearch.Genetic
{
    public interface IGene : ICloneable
    {
        void SetRandom();
        object Value { get; set; }
        bool IsValid { get; }
        void Mutate(IRandomnessProvider source);
    }
}
