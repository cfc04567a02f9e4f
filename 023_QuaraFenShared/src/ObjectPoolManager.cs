/*
 * Keeps one object pool per exact type, built from a creator and destructor when that type is
 * registered. Resolve and Release look up the pool for T and forward the call to it, throwing
 * InvalidOperationException when T has none. Dispose disposes every pool and empties the map, so
 * types must be registered again before further use.
 */
using System;
using System.Collections.Generic;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared
{
	public class ObjectPoolManager : IObjectPoolManager, IObjectPool
	{
		#region private fields

		/// <summary>
		/// Keyed by typeof(T) exactly, so a pool registered for a derived type is not found by
		/// Resolve of its base type.
		/// </summary>
		private Dictionary<Type, IObjectPool> ObjectPools = new Dictionary<Type, IObjectPool>();

		#endregion

		#region public methods

		public void RegisterObjectPool<T>(Func<T> creator, Action<T> destructor)
		{
			var type = typeof(T);

			// Registering the same type twice throws rather than replacing the existing pool.
			if(this.IsObjectPoolRegistered<T>())
			{
				throw new InvalidOperationException(string.Format("{0} is already registered to the ObjectPoolManager.", type.Name));
			}

			ObjectPools.Add(type, ObjectPool.Create(creator, destructor));
		}

		public bool IsObjectPoolRegistered<T>()
		{
			var type = typeof(T);

			return ObjectPools.ContainsKey(type);
		}

		public T Resolve<T>()
		{
			return this.FindPool<T>().Resolve<T>();
		}

		public void Release<T>(T target)
		{
			this.FindPool<T>().Release(target);
		}

		public void Dispose()
		{
			foreach(var objectPool in ObjectPools)
			{
				objectPool.Value.Dispose();
			}

			ObjectPools.Clear();
		}

		#endregion

		#region private methods

		private IObjectPool FindPool<T>()
		{
			var type = typeof(T);
			IObjectPool objectPool;
			if(!ObjectPools.TryGetValue(type, out objectPool))
			{
				throw new InvalidOperationException(string.Format("{0} is not registered to the ObjectPoolManager.", type.Name));
			}

			return objectPool;
		}

		#endregion
	}
}
