/*
 * Internal generic delegate mapping one value of type T to a result of type R.
 */
namespace WelreVio
{
    internal delegate R Function<T, R>(T value);
}
