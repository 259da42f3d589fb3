/*
 * Supplies the Random instance that IGene.Mutate draws from.
 */
using System;

namespace WelreVio.GridSearch.Genetic
{
    public interface IRandomnessProvider
    {
        Random Random { get; }
    }
}
