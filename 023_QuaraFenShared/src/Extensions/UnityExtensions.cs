/*
 * Resolves T from a Unity container and returns null instead of throwing when resolution fails or
 * yields an object that is not a T.
 */
using System;
using Unity;

namespace QuaraFen.Shared.Extensions
{
    public static class UnityExtensions 
    {
        public static T TryResolve<T>(this UnityContainer container) where T : class
        {
            try
            {
                return container.Resolve(typeof(T)) as T;
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
