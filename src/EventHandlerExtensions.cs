/*
 * Raises an event only when it has subscribers, passing EventArgs.Empty to plain handlers and the
 * given arguments to generic ones.
 */
using System;

public static class EventHandlerExtensions
{
    public static void Raise(this EventHandler handler, object sender)
    {
        if (handler != null)
            handler(sender, EventArgs.Empty);
    }

    public static void Raise<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
    {
        if (handler != null)
            handler(sender, args);
    }
}
