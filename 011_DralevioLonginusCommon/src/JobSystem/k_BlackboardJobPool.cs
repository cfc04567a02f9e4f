/*
 * Keeps jobs, their responses and a format version in one blackboard, under the paths Unsent,
 * Sent, Responses and Version, each entry keyed by job id. AddJobInfo writes a job under Unsent,
 * MarkAsSent moves it to Sent, and AddResponse marks it as sent and then stores the response under
 * Responses with the job entry's expiration time. Readers look under Unsent first, then Sent, and
 * when a job has no stored response and its timeout has passed they build and store a timeout
 * error response. Multi-step blackboard work is guarded by mk_SyncRoot, each handler list is
 * locked on itself, and matching handlers are invoked after those locks are released.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NLog;

using Dralevio.Collections.SpecializedT;
using Dralevio.Common;

namespace Dralevio.Longinus.Common.JobSystem
{
public class k_BlackboardJobPool : IJobPool, IDisposable
{
/// <summary>
/// Gets the blackboard for as_KeyPrefix from the manager and hands it to the other constructor,
/// which does the null and version checks.
/// </summary>
public k_BlackboardJobPool(IBlackboardManager ak_BlackboardManager, string as_KeyPrefix)
    : this(ak_BlackboardManager.Get(as_KeyPrefix))
{
    ;
}

public k_BlackboardJobPool(IBlackboard ak_Blackboard)
{
    if (ak_Blackboard == null)
    {
        throw new ArgumentNullException("ak_Blackboard");
    }
    mk_Blackboard = ak_Blackboard;

    int li_BlackboardVersion;
    // A missing or older stored version is overwritten with mi_Version (stored 0 becomes 1)
    // without touching any job entries. An equal version is left alone. A newer version throws, so
    // this code never runs against a layout it does not know.
    if (!mk_Blackboard.TryGetValue<int>(ms_VersionPath, out li_BlackboardVersion)
        || li_BlackboardVersion < mi_Version)
    {
        mk_Blackboard.SetValue(ms_VersionPath, mi_Version);
    }
    else if (li_BlackboardVersion > mi_Version)
    {
        throw new Exception(
            "Job pool in blackboard has newer version (" + li_BlackboardVersion
            + ") than this blackboard implementation (" + mi_Version
            + ").");
    }
}

/// <summary>
/// Returns the job from Unsent if present, otherwise the result of the Sent lookup. Callers treat a
/// null result as an unknown id.
/// </summary>
public k_JobInfo GetJobInfo(
    string as_Id)
{
    lock (mk_SyncRoot)
    {
        k_JobInfo lk_JobInfo;
        if (!mk_Blackboard.TryGetValue<k_JobInfo>(k_BlackboardPath.Combine(ms_UnsentPath, as_Id), out lk_JobInfo))
        {
            mk_Blackboard.TryGetValue<k_JobInfo>(k_BlackboardPath.Combine(ms_SentPath, as_Id), out lk_JobInfo);
        }
        return lk_JobInfo;
    }
}

/// <summary>
/// Same selection and filtering as GetJobInfoResponses, keeping only the job part of each pair.
/// </summary>
public List<k_JobInfo> GetJobInfos(
    string as_MethodPrefix,
    e_JobStateSelection ae_StateSelection)
{
    return GetJobInfoResponses(as_MethodPrefix, ae_StateSelection)
        .Select(ak_InfoResponse => ak_InfoResponse.JobInfo)
        .ToList();
}

/// <summary>
/// Returns null for an unknown id. Response stays null while the job has no stored response and has
/// not yet timed out.
/// </summary>
public k_JobInfoResponse GetJobInfoResponse(
    string as_Id)
{
    lock (mk_SyncRoot)
    {
        k_JobInfo lk_JobInfo = GetJobInfo(as_Id);
        if (lk_JobInfo == null)
        {
            return null;
        }

        k_Response lk_Response;
        if (!mk_Blackboard.TryGetValue<k_Response>(k_BlackboardPath.Combine(ms_ResponsesPath, as_Id), out lk_Response))
        {
            // A timeout response built here expires at the job's TimeoutDateUtc.
            // GetJobInfoResponses instead passes the blackboard entry's expiration time.
            lk_Response = CheckAndCreateTimeoutResponse(lk_JobInfo, lk_JobInfo.TimeoutDateUtc);
        }

        return new k_JobInfoResponse
        {
            JobInfo = lk_JobInfo,
            Response = lk_Response
        };
    }
}

public List<k_JobInfoResponse> GetJobInfoResponses(
    string as_MethodPrefix,
    e_JobStateSelection ae_StateSelection)
{
    lock (mk_SyncRoot)
    {
        IEnumerable<KeyValuePair<string, r_Expirable>> lk_Enumerable;
        // Finished and All read the same entries. They differ only in the response filter applied
        // further down.
        switch (ae_StateSelection)
        {
            case e_JobStateSelection.Finished:
            case e_JobStateSelection.All:
                lk_Enumerable = mk_Blackboard.FindAll(k_BlackboardPath.Combine(ms_UnsentPath, "*"))
                    .Concat(mk_Blackboard.FindAll(k_BlackboardPath.Combine(ms_SentPath, "*")));
                break;
            case e_JobStateSelection.Unsent:
                lk_Enumerable = mk_Blackboard.FindAll(k_BlackboardPath.Combine(ms_UnsentPath, "*"));
                break;
            case e_JobStateSelection.Pending:
                lk_Enumerable = mk_Blackboard.FindAll(k_BlackboardPath.Combine(ms_SentPath, "*"));
                break;
            default:
                throw new ArgumentException("Unknown ae_StateSelection", "ae_StateSelection");
        }

        // Each key has ms_ResponsesPath plus one more character removed, which is the separator
        // k_BlackboardPath.Combine is taken to insert. The result is the bare id matched against
        // Job.Id below, so all responses are read once rather than once per job.
        Dictionary<string, r_Expirable> lk_ResponseLookup = mk_Blackboard.FindAll(k_BlackboardPath.Combine(ms_ResponsesPath, "*"))
                                                                 .ToDictionary(ar_Pair => ar_Pair.Key.Substring(ms_ResponsesPath.Length + 1), ar_Pair => ar_Pair.Value);

        List<k_JobInfoResponse> lk_JobList = new List<k_JobInfoResponse>();
        foreach (var lk_JobPair in lk_Enumerable)
        {
            // Entries under Unsent and Sent hold k_JobInfo values wrapped in r_Expirable.
            k_JobInfo lk_JobInfo = (k_JobInfo)lk_JobPair.Value.Value;
            // A null prefix selects every method.
            if (as_MethodPrefix == null || lk_JobInfo.Job.Method.StartsWith(as_MethodPrefix))
            {
                k_Response lk_Response = null;
                r_Expirable lk_ResponseData;
                if (lk_ResponseLookup.TryGetValue(lk_JobInfo.Job.Id, out lk_ResponseData))
                {
                    lk_Response = (k_Response)lk_ResponseData.Value;
                }
                else
                {
                    // This can write a new timeout response to the blackboard, so reading may
                    // change stored state.
                    lk_Response = CheckAndCreateTimeoutResponse(lk_JobInfo, lk_JobPair.Value.ExpirationTime);
                }

                // Finished keeps only jobs that have a response, stored or created by the timeout
                // check. The other selections keep every job, with Response possibly null.
                if (ae_StateSelection != e_JobStateSelection.Finished || lk_Response != null)
                {
                    lk_JobList.Add(
                        new k_JobInfoResponse
                        {
                            JobInfo = lk_JobInfo,
                            Response = lk_Response
                        });
                }
            }
        }

        return lk_JobList;
    }
}

/// <summary>
/// A stored response wins. Otherwise a known job gets the timeout check, and an unknown id gives
/// null.
/// </summary>
public k_Response GetResponse(
    string as_Id)
{
    lock (mk_SyncRoot)
    {
        k_Response lk_Response;
        if (mk_Blackboard.TryGetValue<k_Response>(k_BlackboardPath.Combine(ms_ResponsesPath, as_Id), out lk_Response))
        {
            return lk_Response;
        }

        k_JobInfo lk_JobInfo = GetJobInfo(as_Id);
        if (lk_JobInfo != null)
        {
            return CheckAndCreateTimeoutResponse(lk_JobInfo, lk_JobInfo.TimeoutDateUtc);
        }

        return null;
    }
}

public List<k_Response> GetResponses(
    string as_MethodPrefix)
{
    return GetJobInfoResponses(as_MethodPrefix, e_JobStateSelection.Finished)
                .Where(ak_InfoResponse => ak_InfoResponse.Response != null)
                .Select(ak_InfoResponse => ak_InfoResponse.Response)
                .ToList();
}

/// <summary>
/// Rejects an id already under Unsent or Sent, then stores the job under Unsent, where it expires
/// after ar_InfoTimeout.
/// </summary>
public void AddJobInfo(
    k_JobInfo ak_JobInfo,
    TimeSpan ar_InfoTimeout)
{
    lock (mk_SyncRoot)
    {
        if (mk_Blackboard.ContainsKey(k_BlackboardPath.Combine(ms_UnsentPath, ak_JobInfo.Job.Id))
            || mk_Blackboard.ContainsKey(k_BlackboardPath.Combine(ms_SentPath, ak_JobInfo.Job.Id)))
        {
            throw new ArgumentException("Job with same id '" + ak_JobInfo.Job.Id + "' already exists.", "ak_JobInfo");
        }

        mk_Blackboard.Set(k_BlackboardPath.Combine(ms_UnsentPath, ak_JobInfo.Job.Id), ak_JobInfo, ar_InfoTimeout);
    }

    // The handler is chosen and invoked outside mk_SyncRoot, so it can call back into the pool.
    // Registration forbids overlapping prefixes, so at most one entry matches. When none matches,
    // FirstOrDefault yields a default pair whose Value is null.
    JobReceivedHandler lk_Handler = null;
    lock (mk_JobHandlers)
    {
        lk_Handler = mk_JobHandlers.FirstOrDefault(ar_Pair => ak_JobInfo.Job.Method.StartsWith(ar_Pair.Key)).Value;
    }
    if (lk_Handler != null)
    {
        try
        {
            lk_Handler(ak_JobInfo.Job);
        }
        catch (Exception e)
        {
            // A failing handler is only logged; the job stays stored.
            Log.ErrorException("Exception invoking job received handler: " + e, e);
        }
    }
}

/// <summary>
/// MarkAsSent runs first so that a job still under Unsent is moved before the Sent entry is read.
/// The Sent entry's expiration is read with it and reused for the response.
/// </summary>
public void AddResponse(
    k_Response ak_Response)
{
    k_JobInfo lk_JobInfo;
    DateTime lk_TimeoutDate;
    lock (mk_SyncRoot)
    {
        MarkAsSent(ak_Response.Id);

        if (!mk_Blackboard.TryGet<k_JobInfo>(k_BlackboardPath.Combine(ms_SentPath, ak_Response.Id), out lk_JobInfo, out lk_TimeoutDate))
        {
            throw new ArgumentOutOfRangeException("as_ResponseOutId", "Unknown job id.");
        }

        // Giving the response the job entry's expiration makes both entries expire at the same
        // moment.
        mk_Blackboard.Set(k_BlackboardPath.Combine(ms_ResponsesPath, ak_Response.Id), ak_Response, lk_TimeoutDate);
    }

    // lk_JobInfo was read inside the lock above; the handler runs after that lock is released.
    ResponseReceivedHandler lk_Handler = null;
    lock (mk_ResponseHandlers)
    {
        lk_Handler = mk_ResponseHandlers.FirstOrDefault(ar_Pair => lk_JobInfo.Job.Method.StartsWith(ar_Pair.Key)).Value;
    }
    if (lk_Handler != null)
    {
        try
        {
            lk_Handler(lk_JobInfo.Job, ak_Response);
        }
        catch (Exception e)
        {
            Log.ErrorException("Exception invoking response received handler: " + e, e);
        }
    }
}

/// <summary>
/// Copies the whole r_Expirable, keeping the original expiration, to Sent before removing it from
/// Unsent, so the job is never missing from both paths. Returns false if the id is not under
/// Unsent, whether it was already sent or is unknown.
/// </summary>
public bool MarkAsSent(
    string as_Id)
{
    lock (mk_SyncRoot)
    {
        r_Expirable lr_Data;
        if (!mk_Blackboard.TryGetValue(k_BlackboardPath.Combine(ms_UnsentPath, as_Id), out lr_Data))
        {
            return false;
        }

        mk_Blackboard[k_BlackboardPath.Combine(ms_SentPath, as_Id)] = lr_Data;
        mk_Blackboard.Remove(k_BlackboardPath.Combine(ms_UnsentPath, as_Id));
    }
    return true;
}

/// <summary>
/// The non-short-circuit | makes all three removals run. The result is true if any of the three
/// entries existed.
/// </summary>
public bool RemoveJob(
    string as_Id)
{
    lock (mk_SyncRoot)
    {
        return (mk_Blackboard.Remove(k_BlackboardPath.Combine(ms_UnsentPath, as_Id))
           | mk_Blackboard.Remove(k_BlackboardPath.Combine(ms_SentPath, as_Id))
           | mk_Blackboard.Remove(k_BlackboardPath.Combine(ms_ResponsesPath, as_Id)));
    }
}

/// <summary>
/// A prefix is rejected when it and an existing prefix are prefixes of one another. For example,
/// "Foo" conflicts with "FooBar" but not with "Bar", and an empty prefix conflicts with any
/// existing one. This keeps the handler lookup in AddJobInfo down to at most one match.
/// </summary>
public void RegisterJobHandler(
    string as_MethodPrefix,
    JobReceivedHandler ak_JobHandler)
{
    if (as_MethodPrefix == null)
    {
        throw new ArgumentNullException("as_MethodPrefix");
    }
    if (ak_JobHandler == null)
    {
        throw new ArgumentNullException("ak_JobHandler");
    }
    lock (mk_JobHandlers)
    {
        string ls_OverlappingPrefix = mk_JobHandlers.FirstOrDefault(ar_Pair =>
            ar_Pair.Key.StartsWith(as_MethodPrefix) ||
            as_MethodPrefix.StartsWith(ar_Pair.Key)).Key;
        if (ls_OverlappingPrefix != null)
        {
            throw new ArgumentException(
                "JobHandler for prefix '" + as_MethodPrefix
                + "' would overlap existing prefix '" + ls_OverlappingPrefix + ".",
                "as_MethodPrefix");
        }
        mk_JobHandlers.AddLast(new KeyValuePair<string, JobReceivedHandler>(as_MethodPrefix, ak_JobHandler));
    }
}

/// <summary>
/// Same rules as RegisterJobHandler, applied to the response handler list used by AddResponse.
/// </summary>
public void RegisterResponseHandler(
    string as_MethodPrefix,
    ResponseReceivedHandler ak_ResponseHandler)
{
    if (as_MethodPrefix == null)
    {
        throw new ArgumentNullException("as_MethodPrefix");
    }
    if (ak_ResponseHandler == null)
    {
        throw new ArgumentNullException("ak_ResponseHandler");
    }

    lock (mk_ResponseHandlers)
    {
        string ls_OverlappingPrefix = mk_ResponseHandlers.FirstOrDefault(ar_Pair =>
            ar_Pair.Key.StartsWith(as_MethodPrefix) ||
            as_MethodPrefix.StartsWith(ar_Pair.Key)).Key;
        if (ls_OverlappingPrefix != null)
        {
            throw new ArgumentException(
                "ResponseHandler for prefix '" + as_MethodPrefix
                + "' would overlap existing prefix '" + ls_OverlappingPrefix + ".",
                "as_MethodPrefix");
        }
        mk_ResponseHandlers.AddLast(new KeyValuePair<string, ResponseReceivedHandler>(as_MethodPrefix, ak_ResponseHandler));
    }
}

/// <summary>
/// Removes every entry holding this delegate, not just the first. The next node is saved before
/// each removal because a removed node no longer links onward. Returns true if the count dropped.
/// </summary>
public bool UnregisterJobHandler(
    JobReceivedHandler ak_JobHandler)
{
    if (ak_JobHandler == null)
    {
        throw new ArgumentNullException("ak_JobHandler");
    }
    lock (mk_JobHandlers)
    {
        int li_Count = mk_JobHandlers.Count;
        var lk_Next = mk_JobHandlers.First;
        while (lk_Next != null)
        {
            if (lk_Next.Value.Value != ak_JobHandler)
            {
                lk_Next = lk_Next.Next;
                continue;
            }

            var lk_ToRemove = lk_Next;
            lk_Next = lk_Next.Next;
            mk_JobHandlers.Remove(lk_ToRemove);
        }

        return mk_JobHandlers.Count < li_Count;
    }
}

/// <summary>
/// Same walk as UnregisterJobHandler, over the response handler list.
/// </summary>
public bool UnregisterResponseHandler(
    ResponseReceivedHandler ak_ResponseHandler)
{
    if (ak_ResponseHandler == null)
    {
        throw new ArgumentNullException("ak_ResponseHandler");
    }
    lock (mk_ResponseHandlers)
    {
        int li_Count = mk_ResponseHandlers.Count;
        var lk_Next = mk_ResponseHandlers.First;
        while (lk_Next != null)
        {
            if (lk_Next.Value.Value != ak_ResponseHandler)
            {
                lk_Next = lk_Next.Next;
                continue;
            }

            var lk_ToRemove = lk_Next;
            lk_Next = lk_Next.Next;
            mk_ResponseHandlers.Remove(lk_ToRemove);
        }

        return mk_ResponseHandlers.Count < li_Count;
    }
}

/// <summary>
/// A second call finds mk_Blackboard null and returns at once.
/// </summary>
public void Dispose()
{
    if (mk_Blackboard == null)
    {
        return;
    }

    mk_Blackboard.Dispose();
    mk_Blackboard = null;
}

/// <summary>
/// Returns null while TimeoutDateUtc is still in the future; a timeout equal to now counts as
/// passed. Otherwise it builds an error response for the job id and stores it under Responses, so
/// later lookups find it as a stored response.
/// </summary>
private k_Response CheckAndCreateTimeoutResponse(
    k_JobInfo ak_JobInfo,
    DateTime ar_ResponseExpirationDate)
{
    if (ak_JobInfo.TimeoutDateUtc > DateTime.UtcNow)
    {
        return null;
    }
    k_Response lk_Response = new k_Response
    {
        Id = ak_JobInfo.Job.Id,
        Error = new k_Error
        {
            Data = null,
            Code = -31099,
            Message = "Request timed out."
        }
    };
    mk_Blackboard.Set(k_BlackboardPath.Combine(ms_ResponsesPath, ak_JobInfo.Job.Id), lk_Response, ar_ResponseExpirationDate);
    return lk_Response;
}

///////////////////////////////////////////////////////////////////////////////////////////////
#region - Member Variables -
public const int mi_Version = 1;
/// <summary>
/// Top-level path segments; job ids are appended with k_BlackboardPath.Combine.
/// </summary>
private const string ms_ResponsesPath = "Responses";
private const string ms_SentPath = "Sent";
private const string ms_UnsentPath = "Unsent";
private const string ms_VersionPath = "Version";
private IBlackboard mk_Blackboard;
/// <summary>
/// Guards every read-modify sequence on the blackboard. Monitor locks are reentrant, so nested
/// calls such as GetResponse calling GetJobInfo do not deadlock.
/// </summary>
private object mk_SyncRoot = new object();
/// <summary>
/// Handler lists in registration order, each used as its own lock so handler bookkeeping never
/// waits on blackboard work.
/// </summary>
private LinkedList<KeyValuePair<string, JobReceivedHandler>> mk_JobHandlers = new LinkedList<KeyValuePair<string, JobReceivedHandler>>();
private LinkedList<KeyValuePair<string, ResponseReceivedHandler>> mk_ResponseHandlers = new LinkedList<KeyValuePair<string, ResponseReceivedHandler>>();
private static Logger Log = LogManager.GetCurrentClassLogger();
#endregion
};
}
