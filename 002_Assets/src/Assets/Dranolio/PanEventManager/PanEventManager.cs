using System;
using System.Collections.Generic;
using System.Reflection;

namespace Assets.Dranolio.PanEventManager
{
    /// <summary>
    /// Subscribes methods to events by name through reflection and keeps each delegate so it can be
    /// removed later.
    /// </summary>
    public static class PanEventManager
    {
        /// <summary>
        /// Keyed by the object that owns the handler method, then by event, holding every delegate
        /// added for it.
        /// </summary>
        public static Dictionary<object, Dictionary<EventInfo, List<Delegate>>> AlreadyInvokedDelegateDictionary = new Dictionary<object, Dictionary<EventInfo, List<Delegate>>>();

        public static void RegisterEvent(object delegateTarget, object methodTarget, string delegateName, string methodName, BindingFlags methodBindingFlags)
        {
            var eventInfo = delegateTarget.GetType().GetEvent(delegateName);

            var delegateType = eventInfo.EventHandlerType;

            var method = methodTarget.GetType().GetMethod(methodName, methodBindingFlags);
            var parameters = method.GetParameters();

            var handler = Delegate.CreateDelegate(delegateType, methodTarget, method);

            Dictionary<EventInfo, List<Delegate>> newDelegateDic;
            if (!AlreadyInvokedDelegateDictionary.TryGetValue(methodTarget, out newDelegateDic))
            {
                newDelegateDic = new Dictionary<EventInfo, List<Delegate>>();
                newDelegateDic.Add(eventInfo, new List<Delegate>() { handler });
                AlreadyInvokedDelegateDictionary.Add(methodTarget, newDelegateDic);
            }
            else
            {
                List<Delegate> newHandlerList;
                if (!newDelegateDic.TryGetValue(eventInfo, out newHandlerList))
                {
                    newHandlerList = new List<Delegate>();
                    newHandlerList.Add(handler);
                    newDelegateDic.Add(eventInfo, newHandlerList);
                }
                else
                {
                    newDelegateDic[eventInfo].Add(handler);
                }
            }

            // The handler is added on methodTarget, not on delegateTarget where the event was
            // looked up, so both must be the same object or share that event.
            eventInfo.AddEventHandler(methodTarget, handler);
        }

        /// <summary>
        /// Removes only the first delegate found whose method name matches, searching events in
        /// dictionary order.
        /// </summary>
        public static void RemoveEvent( object methodTarget, string methodName)
        {
            Dictionary<EventInfo, List<Delegate>> newDelegateDic;

            if (!AlreadyInvokedDelegateDictionary.TryGetValue(methodTarget, out newDelegateDic))
                return;

            if (newDelegateDic.Count == 0)
                return;

            EventInfo newEventInfo = null;
            Delegate newDelegate = null;
          
            foreach (var listEntry in newDelegateDic)
            {
                newDelegate = listEntry.Value.Find(d => d.Method.Name == methodName);

                if (newDelegate == null)
                    continue;

                newEventInfo = listEntry.Key;
                break;
            }
            if (newEventInfo == null || newDelegate == null)
                return;

            newEventInfo.RemoveEventHandler(methodTarget, newDelegate);
            newDelegateDic[newEventInfo].Remove(newDelegate);
        }

        /// <summary>
        /// Unsubscribes every stored handler for the target and drops its record of them.
        /// </summary>
        public static void ClearAllEvents(object methodTarget)
        {
            Dictionary<EventInfo, List<Delegate>> newDelegateDic;

            if (!AlreadyInvokedDelegateDictionary.TryGetValue(methodTarget, out newDelegateDic))
                return;

            if (newDelegateDic.Count == 0)
                return;

            foreach (var listEntry in newDelegateDic)
            {
                var newEventInfo = listEntry.Key;
                foreach (var newDelegate in listEntry.Value)
                {
                    newEventInfo.RemoveEventHandler(methodTarget, newDelegate);
                }
            }

            newDelegateDic.Clear();
        }
    }
}
