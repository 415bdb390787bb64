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

        public static void Publish<T>(T evnt)
        {
            List<Delegate> list;
            if (handlers.TryGetValue(typeof(T), out list))
                foreach (Action<T> handler in list.ToArray())
                    handler(evnt);
        }
    }

    /// <summary>
    /// The card reader's display changed; the card service raises it on every message it shows.
    /// </summary>
    public class TerminalDisplayChangedEvent
    {
    }
}
