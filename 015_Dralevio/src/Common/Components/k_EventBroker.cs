using System;
using System.Collections.Generic;

namespace Dralevio.Common.Components
{
    /// <summary>
    /// Named events that parts of an application raise and handle without knowing each other.
    /// </summary>
    public interface IEventBroker
    {
        void AddHandler(String as_EventName, EventHandler ak_Handler);
        void RemoveHandler(String as_EventName, EventHandler ak_Handler);
        void FireEvent(String as_EventName, Object ak_Sender, EventArgs ak_Args);
    }

    public class k_EventBroker : IEventBroker
    {
        private readonly Dictionary<String, EventHandler> mk_Handlers = new Dictionary<String, EventHandler>();

        public void AddHandler(String as_EventName, EventHandler ak_Handler)
        {
            lock (mk_Handlers)
            {
                EventHandler lk_Handler;
                mk_Handlers.TryGetValue(as_EventName, out lk_Handler);
                mk_Handlers[as_EventName] = lk_Handler + ak_Handler;
            }
        }

        public void RemoveHandler(String as_EventName, EventHandler ak_Handler)
        {
            lock (mk_Handlers)
            {
                EventHandler lk_Handler;
                if (mk_Handlers.TryGetValue(as_EventName, out lk_Handler))
                    mk_Handlers[as_EventName] = lk_Handler - ak_Handler;
            }
        }

        /// <summary>
        /// The handlers are called outside the lock, so a handler may remove itself.
        /// </summary>
        public void FireEvent(String as_EventName, Object ak_Sender, EventArgs ak_Args)
        {
            EventHandler lk_Handler;
            lock (mk_Handlers)
                mk_Handlers.TryGetValue(as_EventName, out lk_Handler);
            if (lk_Handler != null)
                lk_Handler(ak_Sender, ak_Args);
        }
    }
}
