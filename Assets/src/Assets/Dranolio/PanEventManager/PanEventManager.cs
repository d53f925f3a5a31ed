/*
 * Adds and removes event handlers by name through reflection, and tracks them so they can be
 * removed later. RegisterEvent looks up an event on one object and a method on another, builds a
 * delegate of the event's handler type, records it under the method's owner and event, and
 * subscribes it. RemoveEvent and ClearAllEvents find recorded delegates through that owner and
 * unsubscribe them from the object stored in DelegateTargets. Both maps are static, so
 * registrations are shared across the program.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Assets.Dranolio.PanEventManager
{
    public static class PanEventManager
    {
        /// <summary>
        /// Keyed by the object that owns the handler method, then by event, with a list of the
        /// delegates created for it. The same method registered twice gets two entries.
        /// </summary>
        public static Dictionary<object, Dictionary<EventInfo, List<Delegate>>> AlreadyInvokedDelegateDictionary = new Dictionary<object, Dictionary<EventInfo, List<Delegate>>>();

        /// <summary>
        /// The object whose event each delegate was added to, so it is removed from the same one.
        /// </summary>
        private static readonly Dictionary<Delegate, object> DelegateTargets = new Dictionary<Delegate, object>();

        public static void RegisterEvent(object delegateTarget, object methodTarget, string delegateName, string methodName, BindingFlags methodBindingFlags)
        {
            // GetEvent(string) finds public events by name only.
            var eventInfo = delegateTarget.GetType().GetEvent(delegateName);

            var delegateType = eventInfo.EventHandlerType;

            var method = methodTarget.GetType().GetMethod(methodName, methodBindingFlags);
            var parameters = method.GetParameters();

            // Binds the method to methodTarget; its signature must match the event's handler type.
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

            // The handler is added on delegateTarget, where the event was
            // looked up.
            eventInfo.AddEventHandler(delegateTarget, handler);
            DelegateTargets[handler] = delegateTarget;
        }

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
                // Matches by method name alone across every event of this owner. One call removes
                // only the first match found during enumeration.
                newDelegate = listEntry.Value.Find(d => d.Method.Name == methodName);

                if (newDelegate == null)
                    continue;

                newEventInfo = listEntry.Key;
                break;
            }
            if (newEventInfo == null || newDelegate == null)
                return;

            // Unsubscribes from the object the delegate was added to, not from methodTarget.
            newEventInfo.RemoveEventHandler(DelegateTargets[newDelegate], newDelegate);
            DelegateTargets.Remove(newDelegate);
            newDelegateDic[newEventInfo].Remove(newDelegate);
        }

        public static void ClearAllEvents(object methodTarget)
        {
            Dictionary<EventInfo, List<Delegate>> newDelegateDic;

            if (!AlreadyInvokedDelegateDictionary.TryGetValue(methodTarget, out newDelegateDic))
                return;

            if (newDelegateDic.Count == 0)
                return;

            // The lists are only read during the loop and are emptied together afterwards. The
            // owner stays in AlreadyInvokedDelegateDictionary with an empty map.
            foreach (var listEntry in newDelegateDic)
            {
                var newEventInfo = listEntry.Key;
                foreach (var newDelegate in listEntry.Value)
                {
                    newEventInfo.RemoveEventHandler(DelegateTargets[newDelegate], newDelegate);
                    DelegateTargets.Remove(newDelegate);
                }
            }

            newDelegateDic.Clear();
        }
    }
}
