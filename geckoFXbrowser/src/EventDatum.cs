/*
 * Reads the delegate that a component keeps for one of its events, so that playback can invoke a
 * menu item's Click handlers as a user's click would.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace geckoFXbrowser
{
    public static class EventDatum
    {
        /// <summary>
        /// The delegate stored in the component's Events list for eventName, found through the
        /// event's static key field on the type or its bases (Mono: ClickEvent; .NET Framework:
        /// EventClick); null when none is stored.
        /// </summary>
        public static Delegate GetEventHandler(Component component, string eventName)
        {
            var events = (EventHandlerList)typeof(Component)
                .GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(component, null);
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                var key = type.GetField(eventName + "Event", BindingFlags.NonPublic | BindingFlags.Static)
                    ?? type.GetField("Event" + eventName, BindingFlags.NonPublic | BindingFlags.Static);
                if (key != null)
                    return events[key.GetValue(null)];
            }
            return null;
        }
    }
}
