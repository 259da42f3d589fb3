/*
 * Declares the handler delegate for completed item reruns.
 */
using System;

namespace WelreVio.Execution
{
    public delegate void ItemRerunCompletedEventHandler(Object sender, ItemRerunCompletedEventArgs e);
}
