/*
 * Implements a PostSharp method-boundary aspect that logs calls to the methods, constructors or
 * classes it decorates through the ILogger resolved from Module.Container. RuntimeInitialize
 * builds the qualified method name and tries to resolve the logger, and OnEntry retries the
 * resolution while the logger is still missing. OnEntry, OnSuccess and OnException each return
 * silently when no logger is available. Filter selects which messages are written: entry with
 * arguments, success with arguments and return value, exception with arguments, and optional dumps
 * of the instance's public members before or after the call.
 */
using System;
using System.Reflection;
using System.Linq;
using System.ServiceModel;
using Unity;
using PostSharp.Aspects;
using QuaraFen.Shared;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Extensions;
using QuaraFen.Shared.ModuleDefinitions;
using QuaraFen.Shared.Events;
using System.Text;
using Module = QuaraFen.Shared.ModuleDefinitions.Module;

namespace QuaraFen.Shared.Logger
{
    /// <summary>
    /// Log distribution function. Used to log any method input, output and exceptions to default logger.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class LogAttribute : OnMethodBoundaryAspect
    {
        /// <summary>
        /// Both fields are excluded from the aspect's serialization and are filled at run time by
        /// RuntimeInitialize and OnEntry.
        /// </summary>
        [NonSerialized]
        private ILogger logger;
        [NonSerialized]
        private string methodName;

        /// <summary>
        /// Flags are tested with bitwise AND, so several can be combined; by default only
        /// successful calls are logged.
        /// </summary>
        public LogActionFlags Filter = LogActionFlags.ExecutionSucceeded;
        /// <summary>
        /// When null, each message uses the reflected type's full name as its logger context.
        /// </summary>
        public string Context = null;
        public LogLevel LogLevel = LogLevel.Debug;
        /// <summary>
        /// Null traces every public instance property and field; otherwise only the members whose
        /// names appear in the array are traced.
        /// </summary>
        public string[] MembersToTrace = null;

        public LogAttribute()
        {
        }

        public LogAttribute(string context)
        {
            Context = context;
        }

        public override void RuntimeInitialize(MethodBase method)
        {
            this.methodName = method.DeclaringType.FullName + "." + method.Name;
            base.RuntimeInitialize(method);
            // The container may not exist yet when the method is first initialized, so a null
            // logger here is retried on entry.
            if (Module.Container != null)
                logger = (Module.Container as UnityContainer).TryResolve<ILogger>();
        }

        public override void OnEntry(MethodExecutionArgs args)
        {
            if (logger == null)
            {
                if (Module.Container != null)
                    logger = (Module.Container as UnityContainer).TryResolve<ILogger>();
            }

            // Without a logger the call runs unlogged; OnSuccess and OnException do not retry
            // resolution and depend on this attempt.
            if (logger == null)
                return;

            if ((Filter & LogActionFlags.BeforeExecution) != 0)
            {
                string arguments = ExtractArgumentsAsString(args);
                string message = string.Format("[entry] {0}({1})", methodName, arguments);
                logger.Log(LogLevel, message, Context ?? args.Method.ReflectedType.FullName);
            }

            if ((Filter & LogActionFlags.MemberTraceBeforeExecution) != 0)
            {
                string messageTrace = GetMemberProperties(args);
                if (!string.IsNullOrEmpty(messageTrace))
                    logger.Log(LogLevel, messageTrace, Context ?? args.Method.ReflectedType.FullName);
            }

        }

        public override void OnException(MethodExecutionArgs args)
        {
            if (logger == null)
                return;

            if ((Filter & LogActionFlags.ExecutionFailed) != 0)
            {
                string arguments = ExtractArgumentsAsString(args);
                // The exception is appended as its ToString text after the argument list.
                string message = string.Format("[exception] {0}({1})\nException: {2}", methodName, arguments, args.Exception);
                logger.Log(LogLevel, message, Context ?? args.Method.ReflectedType.FullName);
            }

            // Exceptions use the same MemberTraceAfterExecution flag as successful calls.
            if ((Filter & LogActionFlags.MemberTraceAfterExecution) != 0)
            {
                string messageTrace = GetMemberProperties(args);
                if (!string.IsNullOrEmpty(messageTrace))
                    logger.Log(LogLevel, messageTrace, Context ?? args.Method.ReflectedType.FullName);
            }
        }

        public override void OnSuccess(MethodExecutionArgs args)
        {
            if (logger == null)
                return;

            if ((Filter & LogActionFlags.ExecutionSucceeded) != 0)
            {
                string arguments = ExtractArgumentsAsString(args);
                string retValue = string.Empty;
                // A null ReturnValue prints as "null".
                retValue = string.Format("[success] {0}({1})\nResult: {2}", methodName, arguments, args.ReturnValue ?? "null");
                logger.Log(LogLevel, retValue, Context ?? args.Method.ReflectedType.FullName);
            }

            if ((Filter & LogActionFlags.MemberTraceAfterExecution) != 0)
            {
                string messageTrace = GetMemberProperties(args);
                if (!string.IsNullOrEmpty(messageTrace))
                    logger.Log(LogLevel, messageTrace, Context ?? args.Method.ReflectedType.FullName);
            }
        }

        private static string ExtractArgumentsAsString(MethodExecutionArgs args)
        {
            var stringBuilder = new StringBuilder(1024);

            ParameterInfo[] parameterInfos = args.Method.GetParameters();
            // Parameter names and argument values are paired by index: Foo(int a, string b) called
            // with 1 and null gives "a = 1, b = null".
            for (int i = 0; i < args.Arguments.Count; i++)
            {
                if (i > 0) stringBuilder.Append(", ");
                stringBuilder.Append(parameterInfos[i].Name + " = " + (args.Arguments.GetArgument(i) ?? "null"));
            }

            return stringBuilder.ToString();
        }

        private string GetMemberProperties(MethodExecutionArgs args)
        {
            var objType = args.Instance.GetType();
            // Only public instance members are read, and each value is formatted with its
            // ToString, with null shown as "null".
            var objProps = objType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
            var objFields = objType.GetFields(BindingFlags.Instance | BindingFlags.Public);
            // Returns an empty string when the type has no public instance members, and the
            // callers then skip logging it.
            if (objProps.Length == 0 && objFields.Length == 0)
            {
                return string.Empty;
            }

            var stringBuilder = new StringBuilder(1024);
            stringBuilder.Append("Members for " + objType.FullName + ":");

            foreach (PropertyInfo prop in objProps)
            {
                if (prop.CanRead)
                {
                    if (MembersToTrace == null || MembersToTrace.Contains(prop.Name))
                        stringBuilder.AppendFormat("\n\t[prop]  {0} = {1}", prop.Name, prop.GetValue(args.Instance, null) ?? "null");
                }
            }

            foreach (FieldInfo field in objFields)
            {
                if (MembersToTrace == null || MembersToTrace.Contains(field.Name))
                    stringBuilder.AppendFormat("\n\t[field] {0} = {1}", field.Name, field.GetValue(args.Instance) ?? "null");
            }

            return stringBuilder.ToString();
        }
    }
}
