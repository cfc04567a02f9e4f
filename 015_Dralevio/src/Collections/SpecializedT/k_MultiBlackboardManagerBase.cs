/*
 * Holds the shared logic of a blackboard factory. Subclasses create plain or tracked boards per id
 * and report which ids are in use, and this base chooses the kind of board and adds change
 * handlers on top of it. A board is tracked when its key prefix begins with the tracked-boards
 * prefix. Handlers live in one locked list, and each Get or GetTracked filters that list by the
 * board's prefix and wraps the board in k_ObservableBlackboard if any handler applies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Dralevio.Data.Collections.SpecializedT;

namespace Dralevio.Collections.SpecializedT
{
    public abstract class k_MultiBlackboardManagerBase : IMultiBlackboardManager
    {
        private List<r_BlackboardChangeHandlerInfo> mk_HandlerInfos;
        protected readonly string ms_TrackedBoardsPrefix;

        protected abstract IBlackboard Create(int ai_Id, string as_KeyPrefix);
        protected abstract ITrackedBlackboard CreateTracked(int ai_Id, string as_KeyPrefix);

        public abstract IEnumerable<int> GetUsedIds(int ai_MinId, int ai_MaxId);

        public abstract int GetId(IBlackboard ak_Blackboard);

        public k_MultiBlackboardManagerBase(string as_TrackedBoardsPrefix)
        {
            mk_HandlerInfos = new List<r_BlackboardChangeHandlerInfo>();
            // An empty prefix is stored as null, so NeedTracked rejects every prefix, just as it
            // does after the parameterless constructor.
            ms_TrackedBoardsPrefix = string.IsNullOrEmpty(as_TrackedBoardsPrefix) ? null : as_TrackedBoardsPrefix;
        }
        public k_MultiBlackboardManagerBase()
        {
            mk_HandlerInfos = new List<r_BlackboardChangeHandlerInfo>();
        }

        /// <summary>
        /// Rewrites each handler prefix into the board's key space. Seen from board prefix "user.",
        /// a handler for "user.name" becomes "name", and a handler for "us" covers the whole board,
        /// so its prefix becomes empty. Equal prefixes also give an empty prefix, and handlers on
        /// unrelated prefixes are dropped.
        /// </summary>
        private List<r_BlackboardChangeHandlerInfo> GetMatchedInfos(string as_KeyPrefix)
        {
            lock (mk_HandlerInfos)
            {
                // With no handlers, or a null or empty board prefix, every handler applies as is,
                // and the shared list itself is returned rather than a copy.
                if (mk_HandlerInfos.Count == 0 || String.IsNullOrEmpty(as_KeyPrefix)) return mk_HandlerInfos;

                List<r_BlackboardChangeHandlerInfo> lk_Result = new List<r_BlackboardChangeHandlerInfo>(mk_HandlerInfos.Count);
                foreach (var lk_Info in mk_HandlerInfos)
                {
                    if (lk_Info.Prefix.StartsWith(as_KeyPrefix, StringComparison.Ordinal))
                    {
                        lk_Result.Add(new r_BlackboardChangeHandlerInfo(lk_Info.Prefix.Substring(as_KeyPrefix.Length),
                            lk_Info.Types, lk_Info.Handler));
                    }
                    else if (as_KeyPrefix.StartsWith(lk_Info.Prefix, StringComparison.Ordinal))
                    {
                        lk_Result.Add(new r_BlackboardChangeHandlerInfo(String.Empty, lk_Info.Types, lk_Info.Handler));
                    }
                }
                return lk_Result;
            }
        }

        private bool NeedTracked(string as_KeyPrefix)
        {
            return ms_TrackedBoardsPrefix != null && as_KeyPrefix != null && as_KeyPrefix.StartsWith(ms_TrackedBoardsPrefix, StringComparison.Ordinal);
        }
        public IBlackboard Get(int ai_Id, string as_KeyPrefix)
        {
            IBlackboard lk_Result = NeedTracked(as_KeyPrefix) ? (IBlackboard)CreateTracked(ai_Id, as_KeyPrefix) : Create(ai_Id, as_KeyPrefix);

            var lk_Infos = GetMatchedInfos(as_KeyPrefix);
            return lk_Infos.Count > 0 ? new k_ObservableBlackboard(lk_Result, lk_Infos) : lk_Result;
        }
        public IMultiBlackboard GetMulti(string as_KeyPrefix)
        {
            // The multi-id board uses id -1 and never gets the handler wrapper. If the created
            // board is not an IMultiBlackboard, the as-cast gives null and NotSupportedException
            // is thrown.
            IMultiBlackboard lk_Result = (NeedTracked(as_KeyPrefix) ? (IBlackboard)CreateTracked(-1, as_KeyPrefix) : Create(-1, as_KeyPrefix)) as IMultiBlackboard;
            if (lk_Result == null)
                throw new NotSupportedException();
            return lk_Result;
        }

        public ITrackedBlackboard GetTracked(int ai_Id, string as_KeyPrefix)
        {
            // Unlike Get, this always builds a tracked board, whatever the prefix.
            ITrackedBlackboard lk_Result = CreateTracked(ai_Id, as_KeyPrefix);

            var lk_Infos = GetMatchedInfos(as_KeyPrefix);
            return lk_Infos.Count > 0 ? (ITrackedBlackboard)new k_ObservableBlackboard((IBlackboard)lk_Result, lk_Infos) : lk_Result;
        }

        public void AddChangeHandler(string as_KeyPrefix, e_BlackboardChangeType ae_ChangeTypes, BlackboardChangeHandler ak_Handler)
        {
            var lk_Info = new r_BlackboardChangeHandlerInfo(as_KeyPrefix, ae_ChangeTypes, ak_Handler);
            lock (mk_HandlerInfos)
                if (!mk_HandlerInfos.Contains(lk_Info))
                    mk_HandlerInfos.Add(lk_Info);
        }

        public void RemoveChangeHandler(string as_KeyPrefix, e_BlackboardChangeType ae_ChangeTypes, BlackboardChangeHandler ak_Handler)
        {
            var lk_Info = new r_BlackboardChangeHandlerInfo(as_KeyPrefix, ae_ChangeTypes, ak_Handler);
            lock (mk_HandlerInfos)
            {
                // Only the first equal entry is removed, and an unregistered combination is
                // ignored.
                int li_Index = mk_HandlerInfos.IndexOf(lk_Info);
                if (li_Index != -1)
                    mk_HandlerInfos.RemoveAt(li_Index);
            }
        }

        public void RemoveChangeHandler(BlackboardChangeHandler ak_Handler)
        {
            lock (mk_HandlerInfos)
                mk_HandlerInfos.RemoveAll((ar_ChangeHandlerInfo) => (Delegate)ar_ChangeHandlerInfo.Handler == (Delegate)ak_Handler);
        }


        public void RemoveExpired()
        {
            var lk_Ids = GetUsedIds(int.MinValue, int.MaxValue);
            // Tracked boards are swept first, and only when a tracked prefix exists. A failure on
            // one board is logged as a warning and the sweep moves on to the next id.
            if (ms_TrackedBoardsPrefix != null)
                foreach (var li_Id in lk_Ids)
                    try { GetTracked(li_Id, ms_TrackedBoardsPrefix).RemoveExpired(); }
                    catch (Exception ex) { Trace.TraceWarning("Exception when removing expired tracked values from blackboard " + li_Id + ".", ex); }
            // A null prefix selects the plain board, and if any handler is registered the board is
            // wrapped with all of them.
            foreach (var li_Id in lk_Ids)
                try { Get(li_Id, null).RemoveExpired(); }
                catch (Exception ex) { Trace.TraceWarning("Exception when removing expired values from blackboard " + li_Id + ".", ex); }
        }
    }
}
