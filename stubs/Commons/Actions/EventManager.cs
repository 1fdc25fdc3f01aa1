// Stand-in for the host layout library: passes each event to the handlers registered with it.
using System;
using System.Collections.Generic;

namespace iText.Commons.Actions {
    public sealed class EventManager {
        private static readonly EventManager INSTANCE = new EventManager();
        private readonly List<Action<AbstractProductProcessITextEvent>> handlers =
            new List<Action<AbstractProductProcessITextEvent>>();

        private EventManager() {
        }

        public static EventManager GetInstance() {
            return INSTANCE;
        }

        public void Register(Action<AbstractProductProcessITextEvent> handler) {
            lock (handlers) {
                handlers.Add(handler);
            }
        }

        public void OnEvent(AbstractProductProcessITextEvent @event) {
            Action<AbstractProductProcessITextEvent>[] current;
            lock (handlers) {
                current = handlers.ToArray();
            }
            foreach (Action<AbstractProductProcessITextEvent> handler in current) {
                // A throwing handler stops the later ones here; iText's EventManager runs all of
                // them, then throws the collected failures.
                handler(@event);
            }
        }
    }
}
