using System;
using System.Collections.Generic;

namespace UI.Events
{
    /// <summary>
    /// Keeps the handlers registered for each type of event.
    /// </summary>
    public static class EventPublisher
    {
        private static readonly Dictionary<Type, List<Delegate>> handlers = new Dictionary<Type, List<Delegate>>();

        public static void Register<T>(Action<T> handler)
        {
            List<Delegate> list;
            if (!handlers.TryGetValue(typeof(T), out list))
                handlers[typeof(T)] = list = new List<Delegate>();
            list.Add(handler);
        }
    }

    /// <summary>
    /// The card reader's display changed.
    /// </summary>
    public class TerminalDisplayChangedEvent
    {
    }
}
