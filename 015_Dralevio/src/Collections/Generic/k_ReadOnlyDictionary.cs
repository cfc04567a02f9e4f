using System;
using System.Collections;
using System.Collections.Generic;


namespace Dralevio.Collections.Generic
{
	/// <summary>
	/// Represents a collection of keys and values.
	/// </summary>
	/// <typeparam name="TKey">
	/// The type of the keys in the dictionary.
	/// </typeparam>
	/// <typeparam name="TValue">
	/// The type of the values in the dictionary.
	/// </typeparam>
	public class k_ReadOnlyDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		readonly IDictionary<TKey, TValue> mk_Dictionary;


		/// <summary>
		/// Creates new instance of read-only dictionary.
		/// </summary>
		/// <param name="ak_Dictionary">
		/// A <see cref="IDictionary{TKey, TValue}"/> object whose keys
		/// and values are exposed by the new read-only dictionary.
		/// </param>
		public k_ReadOnlyDictionary(IDictionary<TKey, TValue> ak_Dictionary)
		{
			if (ak_Dictionary == null)
				throw new ArgumentNullException("ak_Dictionary");

			mk_Dictionary = ak_Dictionary;
		}


		/// <summary>
		/// Throws <see cref="k_ReadOnlyException"/>, because the
		/// dictionary is a read-only one.
		/// </summary>
		/// <param name="ak_Key">
		/// Not used.
		/// </param>
		/// <param name="ak_Value">
		/// Not used.
		/// </param>
		public void Add(TKey ak_Key, TValue ak_Value)
		{
			throw new k_ReadOnlyException();
		}


		/// <summary>
		/// Gets whether dictionary contains the specified key.
		/// </summary>
		/// <param name="ak_Key">
		/// Key that may be added to the dictionary.
		/// </param>
		/// <returns>
		/// Boolean value.
		/// True = dictionary does contain the key.
		/// False = the key is unknown to the dictionary.
		/// </returns>
		public bool ContainsKey(TKey ak_Key)
		{
			return mk_Dictionary.ContainsKey(ak_Key);
		}


		/// <summary>
		/// Returns collection of dictionary keys.
		/// </summary>
		public ICollection<TKey> Keys
		{
			// Returns the wrapped dictionary's own collection, so a caller could change entries
			// through it unless that collection is read-only itself.
			get { return mk_Dictionary.Keys; }
		}


		/// <summary>
		/// Throws <see cref="k_ReadOnlyException"/>, because the
		/// dictionary is a read-only one.
		/// </summary>
		/// <param name="ak_Key">
		/// Not used.
		/// </param>
		/// <returns>
		/// Never returns.
		/// </returns>
		public bool Remove(TKey ak_Key)
		{
			throw new k_ReadOnlyException();
		}


		/// <summary>
		/// Gets the value associated with the specified key.
		/// </summary>
		/// <param name="ak_Key">
		/// The key whose value to get.
		/// </param>
		/// <param name="ak_Value">
		/// When this method returns, the value associated with the
		/// specified key, if the
		/// key is found; otherwise, the default value (defined by type).
		/// This parameter is
		/// passed uninitialized.
		/// </param>
		/// <returns>
		/// True if the dictionary contains an element with specified
		/// key, otherwise
		/// false.
		/// </returns>
		public bool TryGetValue(TKey ak_Key, out TValue ak_Value)
		{
			return mk_Dictionary.TryGetValue(ak_Key, out ak_Value);
		}


		/// <summary>
		/// Returns collection of values.
		/// </summary>
		public ICollection<TValue> Values
		{
			get { return mk_Dictionary.Values; }
		}


		/// <summary>
		/// Gets a value from this dictionary.
		/// </summary>
		/// <param name="ak_Key">
		/// The key whose value to get.
		/// </param>
		/// <returns>
		/// The value.
		/// </returns>
		public TValue this[TKey ak_Key]
		{
			get { return mk_Dictionary[ak_Key]; }
			set
			{
				throw new k_ReadOnlyException();
			}
		}


		/// <summary>
		/// Throws <see cref="k_ReadOnlyException"/>, because the
		/// dictionary is a read-only one.
		/// </summary>
		public void Add(KeyValuePair<TKey, TValue> ar_Item)
		{
			throw new k_ReadOnlyException();
		}


		/// <summary>
		/// Throws <see cref="k_ReadOnlyException"/>, because the
		/// dictionary is a read-only one.
		/// </summary>
		public void Clear()
		{
			throw new k_ReadOnlyException();
		}


		/// <summary>
		/// Gets a value indicating whether this collection contains a
		/// particular value.
		/// </summary>
		/// <param name="ar_Item">
		/// The value to test.
		/// </param>
		/// <returns>
		/// True if the value is found in this collection, otherwise
		/// false.
		/// </returns>
		public bool Contains(KeyValuePair<TKey, TValue> ar_Item)
		{
			return mk_Dictionary.Contains(ar_Item);
		}


		/// <summary>
		/// Copies the elements of this collection to a specified array,
		/// starting at a
		/// particular array index.
		/// </summary>
		/// <param name="ak_Array">
		/// The array that is the destination of the elements copied from
		/// this collection.
		/// </param>
		/// <param name="ai_ArrayIndex">
		/// The zero-based index in array at which copying begins.
		/// </param>
		public void CopyTo(KeyValuePair<TKey, TValue>[] ak_Array, int ai_ArrayIndex)
		{
			mk_Dictionary.CopyTo(ak_Array, ai_ArrayIndex);
		}


		/// <summary>
		/// Gets the number of elements contained in this collection.
		/// </summary>
		public int Count
		{
			get { return mk_Dictionary.Count; }
		}


		/// <summary>
		/// Gets a value indicating whether this collection is read-only.
		/// </summary>
		/// <returns>
		/// True if the collection is read-only, otherwise false. This
		/// property always returns true.
		/// </returns>
		public bool IsReadOnly
		{
			get { return true; }
		}


		/// <summary>
		/// Throws <see cref="k_ReadOnlyException"/>, because the
		/// dictionary is a read-only one.
		/// </summary>
		/// <param name="ar_Item">
		/// Not used.
		/// </param>
		/// <returns>
		/// Never returns.
		/// </returns>
		public bool Remove(KeyValuePair<TKey, TValue> ar_Item)
		{
			throw new k_ReadOnlyException();
		}


		/// <summary>
		/// Gets an enumerator that can iterate through a collection.
		/// </summary>
		/// <returns>
		/// An IEnumerator that can be used to iterate through the
		/// collection.
		/// </returns>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return mk_Dictionary.GetEnumerator();
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			// The non-generic path uses the wrapped dictionary's generic enumerator.
			return mk_Dictionary.GetEnumerator();
		}
	}
}
