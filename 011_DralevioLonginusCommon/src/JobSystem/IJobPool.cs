using System;
using System.Collections.Generic;

namespace Dralevio.Longinus.Common.JobSystem
{
	/// <summary>
	/// A job: the method to run and its parameters, under an id that its response carries.
	/// </summary>
	public class k_Job
	{
		public string Id { get; set; }
		public string Method { get; set; }
		public Dictionary<string, string> Params { get; set; }
	}

	public class k_JobInfo
	{
		public k_Job Job { get; set; }
		public DateTime TimeoutDateUtc { get; set; }
	}

	public class k_Error
	{
		public int Code { get; set; }
		public string Message { get; set; }
		public object Data { get; set; }
	}

	public class k_Response
	{
		public string Id { get; set; }
		public k_Error Error { get; set; }
	}

	public class k_JobInfoResponse
	{
		public k_JobInfo JobInfo { get; set; }
		public k_Response Response { get; set; }
	}

	public enum e_JobStateSelection
	{
		All,
		Pending,
		Unsent,
		Finished
	}

	public delegate void JobReceivedHandler(k_Job ak_Job);

	public delegate void ResponseReceivedHandler(k_Job ak_Job, k_Response ak_Response);

	/// <summary>
	/// Jobs waiting to be sent, sent jobs and their responses.
	/// </summary>
	public interface IJobPool
	{
		k_JobInfo GetJobInfo(string as_Id);
		List<k_JobInfo> GetJobInfos(string as_MethodPrefix, e_JobStateSelection ae_StateSelection);
		k_JobInfoResponse GetJobInfoResponse(string as_Id);
		List<k_JobInfoResponse> GetJobInfoResponses(string as_MethodPrefix, e_JobStateSelection ae_StateSelection);
		k_Response GetResponse(string as_Id);
		List<k_Response> GetResponses(string as_MethodPrefix);
		void AddJobInfo(k_JobInfo ak_JobInfo, TimeSpan ar_InfoTimeout);
		void AddResponse(k_Response ak_Response);
		bool MarkAsSent(string as_Id);
		bool RemoveJob(string as_Id);
		void RegisterJobHandler(string as_MethodPrefix, JobReceivedHandler ak_JobHandler);
		void RegisterResponseHandler(string as_MethodPrefix, ResponseReceivedHandler ak_ResponseHandler);
		bool UnregisterJobHandler(JobReceivedHandler ak_JobHandler);
		bool UnregisterResponseHandler(ResponseReceivedHandler ak_ResponseHandler);
	}
}
