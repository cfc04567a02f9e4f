/*
 * Queues log messages in memory and forwards them from a dedicated thread to a message log service
 * over a local named-pipe connection. Write maps the level, appends an entry to a buffer capped at
 * 1000 and signals an auto-reset event. The writer thread wakes on that event or on a kill event,
 * sends up to 100 entries one by one, removes the sent ones, and re-signals while entries remain.
 * A failed send ends the pass and pauses one second before retrying. Dispose closes the
 * connection, sets the kill event and waits briefly for the thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Unity;
using Dralevio.Common.LogMessages;
using Dralevio.Longinus.Client.Service;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Services.SiteRemoteClient;

namespace QuaraFen.Shared.Services.SiteRemoteClientMessageLogger
{
    public class SiteRemoteClientMessageLogger : ISiteRemoteClientMessageLogger, IDisposable
    {
        private const int LOG_BUFFER_MAX_SIZE = 1000;

        public SiteRemoteClientMessageLogger(IUnityContainer container)
        {
            newMessagesEvent = new AutoResetEvent(false);
            killThreadEvent = new ManualResetEvent(false);
            logParameters = new Dictionary<string, string>();
            logBuffer = new List<LogEntry>();

            CreateMessageLogServiceConnection();
            logParameters.Add("Application", "QuaraFen");

            // The thread starts last, after the events, buffer and connection it uses exist. As a
            // foreground thread it keeps running until Dispose sets the kill event.
            messageWriteThread = new Thread(WriteBufferProc);
            messageWriteThread.Start();
        }

        private void CreateMessageLogServiceConnection()
        {
            clientService = new k_ServiceClientBase<IMessageLogService>(new EndpointAddress("net.pipe://localhost/SrcService/MessageLog"));
        }

        public IMessageLogService MessageLogService
        {
            get
            {
                if (clientService == null)
                {
                    throw new ObjectDisposedException("Client service is disposed");
                }
                
                return clientService.Face;
            }
        }

        public void Dispose()
        {
            if (clientService != null)
            {
                clientService.Dispose();
            }
            // Cleared so MessageLogService throws ObjectDisposedException for later callers.
            clientService = null;
            if (killThreadEvent != null)
            {
                killThreadEvent.Set();
                // Waits at most one second. The events are disposed afterwards only if the thread
                // has exited.
                if (messageWriteThread.Join(1000))
                {
                    killThreadEvent.Dispose();
                    newMessagesEvent.Dispose();
                }
            }
            // Fields are cleared even when the join timed out; the thread holds its own references
            // to both events, so its wait still works.
            killThreadEvent = null;
            newMessagesEvent = null;
            messageWriteThread = null;
        }

        #region ILogger Members

        public void Write(LogMessageType type, LogLevel level, string text, string facility)
        {
            if (MessageLogService == null)
            {
                return;
            }

            // Starts at Off, so a level the switch does not list is sent as Off.
            e_LogLevel logLevel = e_LogLevel.Off;

            switch (level)
            {
                case LogLevel.Debug:
                    logLevel = e_LogLevel.Debug;
                    break;
                case LogLevel.Error:
                    logLevel = e_LogLevel.Error;
                    break;
                case LogLevel.Fatal:
                    logLevel = e_LogLevel.Fatal;
                    break;
                case LogLevel.Information:
                    logLevel = e_LogLevel.Info;
                    break;
                case LogLevel.Off:
                    logLevel = e_LogLevel.Off;
                    break;
                case LogLevel.Warning:
                    logLevel = e_LogLevel.Warning;
                    break;
            }

            lock (logBuffer)
            {
                // When the buffer is full, the new message is dropped, not the oldest, and no
                // signal is sent. With 1000 entries stuck during an outage, later messages are
                // lost until sent entries are removed.
                if (logBuffer.Count >= LOG_BUFFER_MAX_SIZE)
                {
                    return;
                }

                logBuffer.Add(new LogEntry
                {
                    LogTime = DateTime.UtcNow,
                    Facility = facility,
                    LogLevel = logLevel,
                    Text = text,
                    Type = (short)type
                });
            }

            // Signals after the lock is released. Several Writes before the thread wakes collapse
            // into one wake, which suffices because each pass re-signals while entries remain.
            WriteBuffer();
        }

        public void Write(LogMessageType type, LogLevel level, string text)
        {
            Write(type, level, text, "QuaraFen");
        }

        #endregion

        private void WriteBufferProc()
        {
            const int PACKET_SIZE = 100;
            var batchLogEntries = new List<LogEntry>();
            LogEntry[] pendingEntries;
            // Local references keep the wait valid after Dispose sets the fields to null.
            var killEvent = killThreadEvent;
            var newEvent = newMessagesEvent;

            while (true)
            {
                // WaitAny returns the lowest signaled index, so kill wins when both events are set
                // and unsent entries are abandoned.
                var signaledEvent = WaitHandle.WaitAny(new WaitHandle[] { killEvent, newEvent });
                var sendFailed = false;
                if (signaledEvent == 0)
                {
                    //kill event signaled
                    return;
                }

                lock (logBuffer)
                {
                    // Each wake sends at most 100 entries. Any left over are sent on a following
                    // pass.
                    pendingEntries = logBuffer.Take(PACKET_SIZE).ToArray();
                }

                foreach (var entry in pendingEntries)
                {
                    try
                    {
                        MessageLogService.WriteWithDateTime(entry.Type, entry.LogTime, entry.LogLevel, entry.Facility, entry.Text, logParameters);
                        // Only entries whose call returned are collected. The first exception,
                        // including ObjectDisposedException after Dispose, ends the pass, so the
                        // failed entry stays at the front and is retried first.
                        batchLogEntries.Add(entry);
                    }
                    catch
                    {
                        sendFailed = true;
                        break;
                    }
                }

                lock (logBuffer)
                {
                    foreach (var entry in batchLogEntries)
                    {
                        // LogEntry does not override Equals, so Remove matches by reference and
                        // leaves entries that Write added meanwhile in place.
                        logBuffer.Remove(entry);
                    }

                    // The auto-reset event was consumed by this wake, so leftovers need a fresh
                    // signal. For example, 250 pending entries go out as 100, 100 and then 50 with
                    // no further Write.
                    if (logBuffer.Count > 0)
                    {
                        newEvent.Set();
                    }
                }

                batchLogEntries.Clear();

                // After a failure the thread pauses up to one second before the next pass; a kill
                // during that pause ends the thread.
                if (sendFailed && killEvent.WaitOne(1000))
                {
                    return;
                }
            }
        }

        private void WriteBuffer()
        {
            newMessagesEvent.Set();
        }

        #region Nested Types

        private class LogEntry
        {
            public DateTime LogTime;
            public short Type;
            public Dralevio.Common.LogMessages.e_LogLevel LogLevel;
            public string Facility;
            public string Text;
        }

        #endregion

        //logging queue
        private AutoResetEvent newMessagesEvent;
        private ManualResetEvent killThreadEvent;
        private Thread messageWriteThread;

        private k_ServiceClientBase<IMessageLogService> clientService;
        private Dictionary<string, string> logParameters;
        private List<LogEntry> logBuffer;
    }
}
