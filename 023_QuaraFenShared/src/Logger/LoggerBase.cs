/*
 * Bridges the application's ILogger interface to NLog. Each instance registers itself as an NLog
 * method-call target that receives events of every level from every logger. Its Log methods build
 * NLog events with a level, message, logger name and process id. NLog renders the target's
 * parameters for each event and calls DoInvoke, which wraps the level, message and logger name in
 * a LogEntry and hands it to the derived class's OnLog.
 */
using System;
using System.Runtime.InteropServices;
using NLog;
using NLog.Config;
using NLog.Targets;
using QuaraFen.Shared.Events;
using QuaraFen.Shared.Contracts;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;
using QuaraFen.Shared.Extensions;
using System.Diagnostics;
using LogLevel = QuaraFen.Shared.Contracts.LogLevel;
using ILogger = QuaraFen.Shared.Contracts.ILogger;

namespace QuaraFen.Shared.Logger
{
    public abstract class LoggerBase : MethodCallTargetBase, ILogger
    {
        NLog.Logger nLogger;

        public LoggerBase() : base()
        {
            nLogger = LogManager.GetCurrentClassLogger();

            // Parameter order matters: DoInvoke reads the level, message and logger name at
            // indexes 2, 3 and 4, and the process id comes from the ProcessId property set in
            // LogToLogger.
            Parameters.Add(new MethodCallParameter("${event-context:item=ProcessId}"));
            Parameters.Add(new MethodCallParameter("${longdate}"));
            Parameters.Add(new MethodCallParameter("${level}"));
            Parameters.Add(new MethodCallParameter("${message}"));
            Parameters.Add(new MethodCallParameter("${logger}"));

            if (LogManager.Configuration == null) LogManager.Configuration = new LoggingConfiguration();
            LogManager.Configuration.AddTarget("LogWatcher", this);
            // The "*" pattern with minimum level Trace routes events of every level from every
            // logger to this target, and ReconfigExistingLoggers applies the change to loggers
            // that already exist.
            LogManager.Configuration.LoggingRules.Add(new LoggingRule("*", NLog.LogLevel.Trace, this));
            LogManager.ReconfigExistingLoggers();
        }

        protected override void DoInvoke(object[] parameters)
        {
            // Locking on the instance keeps concurrent NLog calls from running OnLog at the same
            // time.
            lock (this)
            {
                // The entry timestamp is taken here in UTC rather than from the rendered longdate
                // parameter.
                OnLog(new LogEntry(DateTime.UtcNow, (string)parameters[2], (string)parameters[3], (string)parameters[4]));
            }
        }

        public void Log(LogLevel level, string message, [Optional] string context)
        {
            LogToLogger(nLogger, level, message, context);
        }

        public void Log(string message, [Optional] string context)
        {
            LogToLogger(nLogger, LogLevel.Debug, message, context);
        }

        static public void LogToLogger(NLog.Logger nLogger, LogLevel level, string message, [Optional] string context)
        {
            LogEventInfo logEvent = new LogEventInfo();
            logEvent.TimeStamp = DateTime.Now;
            logEvent.Message = message;
            // The context string becomes the logger name, which ${logger} renders and DoInvoke
            // passes on as the entry's last field.
            logEvent.LoggerName = context;
            logEvent.Properties["ProcessId"] = Process.GetCurrentProcess().Id;

            switch (level)
            {
                case LogLevel.Debug:
                    logEvent.Level = NLog.LogLevel.Debug;
                    break;
                case LogLevel.Error:
                    logEvent.Level = NLog.LogLevel.Error;
                    break;
                case LogLevel.Fatal:
                    logEvent.Level = NLog.LogLevel.Fatal;
                    break;
                case LogLevel.Info:
                    logEvent.Level = NLog.LogLevel.Info;
                    break;
                case LogLevel.Trace:
                    logEvent.Level = NLog.LogLevel.Trace;
                    break;
                case LogLevel.Warn:
                    logEvent.Level = NLog.LogLevel.Warn;
                    break;
            }

            nLogger.Log(logEvent);
        }

        public void LogWarn(string message, Exception e, [Optional] string context)
        {
            // The exception message and stack trace follow the message after blank lines; unlike
            // LogToLogger, this sets no ProcessId property.
            LogEventInfo logEvent = new LogEventInfo();
            logEvent.TimeStamp = DateTime.Now;
            if (e != null)
            {
                logEvent.Message = message + "\n\n" + e.Message + "\n\n" + e.StackTrace;
            }
            else
            {
                logEvent.Message = message;
            }
            logEvent.LoggerName = context;
            logEvent.Level = NLog.LogLevel.Warn;
            nLogger.Log(logEvent);
        }

        public void Fatal(string message, Exception e, [Optional] string context)
        {
            LogEventInfo logEvent = new LogEventInfo();
            logEvent.TimeStamp = DateTime.Now;
            if (e != null)
            {
                logEvent.Message = message + "\n\n" + e.Message + "\n\n" + e.StackTrace;
            }
            else
            {
                logEvent.Message = message;
            }
            logEvent.LoggerName = context;
            logEvent.Level = NLog.LogLevel.Fatal;
            nLogger.Log(logEvent);
        }

        public abstract void OnLog(LogEntry entry);
    }
}
