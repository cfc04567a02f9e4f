/*
 * Pools reusable objects. Resolve hands out a free object or makes one with Creator, and Release
 * moves it back to the free list. When Destructor is set, Dispose runs it on every object in
 * either list, and it empties both lists in all cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared
{
    public class ObjectPool : IObjectPool
    {
        public Func<object> Creator;
        public Action<object> Destructor;

        /// <summary>
        /// Warning. USING A STACK WILL (if used like a queue) EXHAUST MEMORY
        /// WHEN USED IN ENDLESS-Looping Background Workers (Gc.Run)
        /// </summary>
        public List<object> FreeObjects = new List<object>();
        public List<object> UsedObjects = new List<object>();

        public ObjectPool(Func<object> creator, Action<object> destructor)
        {
            Creator = creator;
            Destructor = destructor;
        }

        public static ObjectPool Create<T>(Func<T> creator, Action<T> destructor)
        {
            // Wraps the typed delegates as object delegates; a null destructor stays null, so
            // Dispose then only clears the lists.
            return new ObjectPool(() => { return creator(); }, destructor == null ? (Action<object>)null : (item) => destructor((T)item));
        }

        public void Dispose()
        {
            if (Destructor != null)
                FreeObjects.Concat(UsedObjects).ToList().ForEach(Destructor);
            UsedObjects.Clear();
            FreeObjects.Clear();
        }

        public T Resolve<T>()
        {
            T result = default(T);
            if (FreeObjects.Count == 0)
            {
                result = (T)Creator();
                UsedObjects.Add(result);
            }
            else
            {
                // Free objects are reused last-in, first-out.
                result = (T)FreeObjects.Last();
                FreeObjects.Remove(result);
                UsedObjects.Add(result);
            }
            return result;
        }

        public void Release<T>(T target)
        {
            // Release does not check that the object came from this pool or is not already free,
            // so releasing it twice lets Resolve hand it out twice.
            FreeObjects.Add(target);
            UsedObjects.Remove(target);
        }
    }
}
