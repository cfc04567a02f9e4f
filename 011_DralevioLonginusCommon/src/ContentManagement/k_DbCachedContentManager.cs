using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Dralevio.Longinus.Common.ContentManagement
{
	/// <summary>
	/// This keeps a ring buffer of recently used k_ContentInfo instances, locked on the list
	/// itself. A maximum of 0 leaves the list null and disables caching.
	/// </summary>
	public abstract class k_DbCachedContentManager : k_DbContentManager, IContentManager
	{
		protected readonly int mi_MaxLastItemCount;
		private List<k_ContentInfo> mk_LastInfoList;
		private int mi_LastInfoIndex;

		internal k_DbCachedContentManager(DbProviderFactory ak_DbFactory, string as_DbConnectionString, string as_StorageDirectory, int ai_MaxLastItemCount) :
			base(ak_DbFactory, as_DbConnectionString, as_StorageDirectory)
		{
			mi_MaxLastItemCount = ai_MaxLastItemCount;
			if (mi_MaxLastItemCount != 0)
				mk_LastInfoList = new List<k_ContentInfo>(mi_MaxLastItemCount);
			mi_LastInfoIndex = -1;
		}

		/// <summary>
		/// Adds the given <see cref="k_ContentInfo"/> instance to the last info cache
		/// </summary>
		/// <param name="ak_ContentInfo">A <see cref="k_ContentInfo"/> instance to add</param>
		private void AddLastItem(k_ContentInfo ak_ContentInfo)
		{
			// The write position wraps around. For example, with a maximum of 3 the slots written
			// are 0, 1, 2, 0, and the fourth item overwrites the oldest.
			if (++mi_LastInfoIndex >= mi_MaxLastItemCount)
				mi_LastInfoIndex = 0;

			if (mi_LastInfoIndex < mk_LastInfoList.Count)
			{
				mk_LastInfoList[mi_LastInfoIndex] = ak_ContentInfo;
				return;
			}

			mk_LastInfoList.Add(ak_ContentInfo);
		}

		/// <summary>
		/// Removes <see cref="k_ContentInfo"/> instance at the given index from the last info cache
		/// </summary>
		/// <param name="ai_Index">The index of a <see cref="k_ContentInfo"/> instance to remove</param>
		private void RemoveLastItemAt(int ai_Index)
		{
			// After the removal shifts the list, the write position is moved so it still points at
			// the most recently written item. From 0 it wraps to the new last index.
			mk_LastInfoList.RemoveAt(ai_Index);
			if (ai_Index <= mi_LastInfoIndex)
			{
				if (mi_LastInfoIndex == 0)
					mi_LastInfoIndex = mk_LastInfoList.Count - 1;
				else
					--mi_LastInfoIndex;
			}
		}

		#region IContentManager Members

		/// <summary>
		/// Checks if a <see cref="IContentInfo"/> instance with the given <see cref="IContentInfo.Ri"/> is present in the content information storage
		/// </summary>
		/// <param name="as_Ri">A resource identifier to look for</param>
		/// <returns>True if <see cref="IContentInfo"/> instance was present in content information storage, false otherwise</returns>
		public new bool Contains(string as_Ri)
		{
			// A cache hit answers without a database query. Entries are matched by Ri only.
			if (mk_LastInfoList != null)
			{
				lock (mk_LastInfoList)
				{
					if (mk_LastInfoList.Exists(delegate(k_ContentInfo ak_TestContentInfo)
						{
							return (ak_TestContentInfo != null && ak_TestContentInfo.Ri == as_Ri);
						})
					)
					{
						return true;
					}
				}
			}

			int li_Idx;
			return TrySelectIdxInternal(as_Ri, out li_Idx);
		}

		/// <summary>
		/// Adds the given <see cref="IContentInfo"/> instance to the content information storage
		/// </summary>
		/// <param name="ak_ContentInfo">The <see cref="IContentInfo"/> instance to add</param>
		public new void Add(IContentInfo ak_ContentInfo)
		{
			int li_Idx;
			AddInternal(ak_ContentInfo, out li_Idx);

			// The item is cached only after the database insert succeeded, because AddInternal
			// throws on failure.
			if (mk_LastInfoList != null && ak_ContentInfo is k_ContentInfo)
			{
				lock (mk_LastInfoList)
				{
					AddLastItem((k_ContentInfo)ak_ContentInfo);
				}
			}
		}

		/// <summary>
		/// Tries to query a <see cref="IContentInfo"/> instance with the given <see cref="IContentInfo.Ri"/> from the content information storage
		/// </summary>
		/// <param name="as_Ri">A resource identifier of a <see cref="IContentInfo"/> instance to query</param>
		/// <param name="ak_ContentInfo">The result of the operation</param>
		/// <returns>True if <see cref="IContentInfo"/> instance was queried from content information storage, false otherwise</returns>
		/// <remarks><see cref="ak_ContentInfo"/> will be initalized with value of null if operation failed</remarks>
		public new bool TryGet(string as_Ri, out IContentInfo ak_ContentInfo)
		{
			// A cache hit returns the same instance that other callers share, not a fresh copy.
			int idx, li_LastIdx = -1;
			if (mk_LastInfoList != null)
			{
				lock (mk_LastInfoList)
				{
					li_LastIdx = mk_LastInfoList.FindIndex(delegate(k_ContentInfo ak_TestContentInfo)
					{
						return (ak_TestContentInfo != null && ak_TestContentInfo.Ri == as_Ri);
					});

					if (li_LastIdx != -1)
					{
						ak_ContentInfo = mk_LastInfoList[li_LastIdx];
						return true;
					}
				}
			}

			// The database is read outside the lock so the lock is never held during I/O.
			if (!TryGetInternal(as_Ri, out idx, out ak_ContentInfo))
				return false;

			if (mk_LastInfoList != null)
			{
				lock (mk_LastInfoList)
				{
					// The list may have changed while the lock was released, so a slot that holds
					// the same Idx by now is reused.
					li_LastIdx = mk_LastInfoList.FindIndex(delegate(k_ContentInfo ak_TestContentInfo)
					{
						return (ak_TestContentInfo != null && ak_TestContentInfo.mi_Id == idx);
					});
					if (li_LastIdx != -1)
						mk_LastInfoList[li_LastIdx] = (k_ContentInfo)ak_ContentInfo;
					else
						AddLastItem((k_ContentInfo)ak_ContentInfo);
				}
			}

			return true;
		}

		/// <summary>
		/// Removes content info and content state with the given <see cref="IContentInfo.Ri"/> from the content manager
		/// </summary>
		/// <param name="as_Ri">The resource identifier</param>
		/// <returns>True if operation succeded, false otherwise</returns>
		public new bool Remove(string as_Ri)
		{
			int i, li_LastIdx = -1;
			IContentInfo lk_ContentInfo = null;

			i = -1;
			if (mk_LastInfoList != null)
			{
				lock (mk_LastInfoList)
				{
					li_LastIdx = mk_LastInfoList.FindIndex(delegate(k_ContentInfo ak_TestContentInfo)
					{
						return (ak_TestContentInfo != null && ak_TestContentInfo.Ri == as_Ri);
					});

					if (li_LastIdx != -1)
					{
						i = mk_LastInfoList[li_LastIdx].mi_Id;
						lk_ContentInfo = mk_LastInfoList[li_LastIdx];
					}
				}
			}

			// Content that is not cached is looked up in the database.
			if (i == -1 && !TryGetInternal(as_Ri, out i, out lk_ContentInfo))
				return false;

			bool lb_Result = RemoveInternal(i, lk_ContentInfo);

			if (mk_LastInfoList != null && li_LastIdx != -1)
			{
				lock (mk_LastInfoList)
				{
					// The list may have shifted since the first lock, so the slot holding this Idx
					// is looked up again.
					li_LastIdx = mk_LastInfoList.FindIndex(delegate(k_ContentInfo ak_TestContentInfo)
					{
						return (ak_TestContentInfo != null && ak_TestContentInfo.mi_Id == i);
					});
					if (li_LastIdx != -1)
						RemoveLastItemAt(li_LastIdx);
				}
			}

			return lb_Result;
		}

		/// <summary>
		/// Saves state of the given <see cref="IContentInfo"/> instance to the storage
		/// </summary>
		/// <param name="ak_ContentInfo">A reference onto the <see cref="IContentInfo"/> instance for which to save state</param>
		/// <remarks>Operation will fail if content information passed is not obtained from the state manager</remarks>
		public new void SaveState(IContentInfo ak_ContentInfo)
		{
			string ls_Ri = ak_ContentInfo.Ri;

			int i = -1;
			if (ak_ContentInfo is k_ContentInfo)
				i = ((k_ContentInfo)ak_ContentInfo).mi_Id;

			int li_LastIdx = -1;
			// Only an instance without its own Idx is searched for, first by reference and then by
			// Ri.
			if (i == -1 && mk_LastInfoList != null)
			{
				lock (mk_LastInfoList)
				{
					li_LastIdx = mk_LastInfoList.FindIndex(delegate(k_ContentInfo ak_TestContentInfo)
					{
						return object.ReferenceEquals(ak_TestContentInfo, ak_ContentInfo);
					});

					if (li_LastIdx == -1)
					{
						li_LastIdx = mk_LastInfoList.FindIndex(delegate(k_ContentInfo ak_TestContentInfo)
						{
							return (ak_TestContentInfo != null && ak_TestContentInfo.Ri == ls_Ri);
						});
					}

					if (li_LastIdx != -1)
						i = mk_LastInfoList[li_LastIdx].mi_Id;
				}
			}

			// When the content is missing, this throws FileNotFoundException, whereas the base
			// SaveState throws InvalidOperationException.
			if (i == -1 && !TrySelectIdxInternal(ls_Ri, out i))
				throw new System.IO.FileNotFoundException(String.Format("Content file '{0}' not found", (ak_ContentInfo.IsAssigned ? ak_ContentInfo.FilePath : ak_ContentInfo.Ri)));

			SaveStateInternal(i, ak_ContentInfo);

			if (mk_LastInfoList != null && ak_ContentInfo is k_ContentInfo)
			{
				lock (mk_LastInfoList)
				{
					li_LastIdx = mk_LastInfoList.FindIndex(delegate(k_ContentInfo ak_TestContentInfo)
					{
						return object.ReferenceEquals(ak_TestContentInfo, ak_ContentInfo) || (ak_TestContentInfo != null && ak_TestContentInfo.mi_Id == i);
					});
					if (li_LastIdx != -1)
						mk_LastInfoList[li_LastIdx] = (k_ContentInfo)ak_ContentInfo;
					else
						AddLastItem((k_ContentInfo)ak_ContentInfo);
				}
			}
		}

		#endregion
		#region IDisposable Members

		/// <summary>
		/// These "new" members hide the base ones. The class lists IContentManager again, so calls
		/// made through the interface reach these versions.
		/// </summary>
		public new void Dispose()
		{
			base.Dispose();

			if (mk_LastInfoList != null)
			{
				mk_LastInfoList.Clear();
				mi_LastInfoIndex = -1;
				mk_LastInfoList = null;
			}
		}

		#endregion
	}
}
