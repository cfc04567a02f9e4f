namespace SiteRemoteDll.ServiceClient
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.ServiceModel;
    using Dralevio.Common.LogMessages;
    using Dralevio.Longinus.Client.Service;
    using Dralevio.Longinus.Common.JobSystem;

    /// <summary>A message of the kiosk log file on its way to the remote message log.</summary>
    public class k_LogMessage
    {
        /// <summary>
        /// The time is taken here, so the remote log shows when the message arose, not when it was
        /// sent.
        /// </summary>
        public k_LogMessage(short aw_Level, short aw_Type, string as_Facility, string as_Text, IDictionary<string, string> ak_Parameters)
        {
            Time = DateTime.Now;
            Level = aw_Level;
            Type = aw_Type;
            Facility = as_Facility;
            Text = as_Text;
            Parameters = ak_Parameters;
        }

        public DateTime Time { get; private set; }
        public short Level { get; private set; }
        public short Type { get; private set; }
        public string Facility { get; private set; }
        public string Text { get; private set; }
        public IDictionary<string, string> Parameters { get; private set; }
    }

    /// <summary>The remote message log (SrcService/MessageLog).</summary>
    public class k_MessageLogServiceClient : k_ServiceClientBase<IMessageLogService>
    {
        public k_MessageLogServiceClient() : base(new EndpointAddress("net.pipe://localhost/SrcService/MessageLog"))
        {
        }

        /// <summary>A failed write is traced and the channel reopened by the next EnsureValid.</summary>
        public void Write(k_LogMessage ak_Message)
        {
            try
            {
                // The parameters are copied into a new Dictionary, and null stays null. Level is
                // passed as e_LogLevel.
                Face.WriteWithDateTime(ak_Message.Type, ak_Message.Time, (e_LogLevel)ak_Message.Level, ak_Message.Facility, ak_Message.Text,
                    ak_Message.Parameters == null ? null : new Dictionary<string, string>(ak_Message.Parameters));
            }
            catch (Exception ex)
            {
                // Any failure closes the client so the broken channel is not used again. The
                // message is not retried.
                Close();
                Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not write log message: " + ex.Message, DateTime.Now);
            }
        }
    }

    /// <summary>The server's jobs for the kiosk (SrcService/ClientJob).</summary>
    public class k_ClientJobServiceClient : k_ServiceClientBase<IClientJobService>
    {
        private const string ms_Application = "GarmeVan";

        public k_ClientJobServiceClient() : base(new EndpointAddress("net.pipe://localhost/SrcService/ClientJob"))
        {
        }

        /// <summary>Adds the waiting jobs to the list; false when the service could not be asked.</summary>
        public bool PollGarmeVanJob(ref List<k_Job> ak_Jobs)
        {
            try
            {
                // Jobs are appended to the list, not replacing it. A null answer counts as no jobs
                // and still returns true.
                ak_Jobs.AddRange(Face.PollJobs(ms_Application) ?? new k_Job[0]);
                return true;
            }
            catch (Exception ex)
            {
                Close();
                Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not poll jobs: " + ex.Message, DateTime.Now);
                return false;
            }
        }

        public void SendJobResult(string as_JobId, int ai_ErrorCode, string as_ErrorMessage)
        {
            try
            {
                Face.SendJobResult(as_JobId, ai_ErrorCode, as_ErrorMessage);
            }
            catch (Exception ex)
            {
                // A failed send is only traced; the result is not kept to send again.
                Close();
                Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not send result of job {1}: " + ex.Message, DateTime.Now, as_JobId);
            }
        }
    }
}
