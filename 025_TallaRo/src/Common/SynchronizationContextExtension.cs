/*
 * Extension methods that run a delegate, with or without one argument, on a
 * SynchronizationContext, either waiting for it (Send) or queuing it (Post). When the context is
 * null, the delegate runs at once on the calling thread. The argument is captured in the lambda,
 * so the state object passed to the context is always null.
 */
using System;
using System.Threading;

namespace Common
{
    public static class SynchronizationContextExtension
    {
        public static void Send<T>(this SynchronizationContext context, Action<T> action, T arg)
        {
            if (context != null)
                context.Send(o => action.Invoke(arg), null);
            else
                action.Invoke(arg);
        }

        public static void Send(this SynchronizationContext context, Action action)
        {
            if (context != null)
                context.Send(o => action.Invoke(), null);
            else
                action.Invoke();
        }

        public static void Post<T>(this SynchronizationContext context, Action<T> action, T arg)
        {
            // With no context, Post runs the action before returning, so a caller can't count on
            // the action running later.
            if (context != null)
                context.Post(o => action.Invoke(arg), null);
            else
                action.Invoke(arg);
        }

        public static void Post(this SynchronizationContext context, Action action)
        {
            if (context != null)
                context.Post(o => action.Invoke(), null);
            else
                action.Invoke();
        }
    }
}
