using System;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    /// Represents an object pool generic type.
    /// </summary>
    public interface IObjectPool : IDisposable
    {
        /// <summary>
        /// Resolves an instance by type and returns it. May reuse a cached object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T Resolve<T>();

        /// <summary>
        /// Releases a given instance in order to reuse it in later calls.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="target"></param>
        void Release<T>(T target);
    }



    /// <summary>
    /// Maintains and provides a single object per type.
    /// </summary>
    public interface IObjectPoolManager : IObjectPool, IDisposable
    {
        /// <summary>
        /// Registers object pool for a certain type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="creator"></param>
        /// <param name="destructor"></param>
        void RegisterObjectPool<T>(Func<T> creator, Action<T> destructor = null);

        /// <summary>
        /// Indicates whether the manager already has an object pool registered for the given type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        bool IsObjectPoolRegistered<T>();
    }
}
