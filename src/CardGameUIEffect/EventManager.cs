/*
 * Keeps a static table from event name to listeners, each an object paired with a public method
 * looked up by name through reflection. RegisterEvent first removes a matching entry, so
 * registering twice leaves one listener, then appends. TriggerEvent calls a name's listeners in
 * registration order, passing its arguments to MethodInfo.Invoke. UnRegisterEvent removes the
 * first entry with the same object reference and method name.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

namespace CardGameUIEffect

{
    public class EventManager
    {
        public struct Info
        {
            public object obj;
            public string methodName;
            public MethodInfo method;
        }

        /// <summary>
        /// Static, so shared program-wide; a name's list is created on first registration and stays
        /// as a key even after being emptied.
        /// </summary>
        private static Dictionary<string, List<Info>> events = new Dictionary<string, List<Info>>();

        public static bool RegisterEvent(string eventName, object obj, string methodName)
        {
            UnRegisterEvent(eventName, obj, methodName);

            List<Info> infos = null;
            // GetMethod(string) searches public methods only and throws AmbiguousMatchException
            // for an overloaded name.
            Info info = new Info() { obj = obj, method = obj.GetType().GetMethod(methodName), methodName = methodName };
            if (info.method == null)
            {
                Debug.LogError(string.Format("Event::register: {0} not found method[{1}]", obj, methodName));
                return false;
            }

            if (!events.TryGetValue(eventName, out infos))
            {
                infos = new List<Info>();
                infos.Add(info);
                events.Add(eventName, infos);
                return true;
            }
            else
            {
                infos.Add(info);
                return true;
            }
        }

        public static bool UnRegisterEvent(string eventName, object obj, string methodName)
        {
            List<Info> infos = null;
            if (!events.TryGetValue(eventName, out infos))
            {
                return false;
            }

            for (int i = 0; i < infos.Count; ++i)
            {
                if (obj == infos[i].obj && infos[i].methodName == methodName)
                {
                    infos.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }

        public static void TriggerEvent(string eventName, params object[] args)
        {
            List<Info> infos = null;
            if (!events.TryGetValue(eventName, out infos))
            {
                return;
            }

            foreach (var i in infos)
            {
                // Argument count and types must fit the listener's parameters or Invoke throws,
                // skipping the listeners after it.
                i.method.Invoke(i.obj, args);
            }
        }
    }
}
