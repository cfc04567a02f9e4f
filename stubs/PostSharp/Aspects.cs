// Stand-in for PostSharp's aspect base classes (PostSharp.Aspects). No weaver runs here, so the
// advice methods are never called by the build: an aspect attribute compiles and does nothing.
using System;
using System.Reflection;

namespace PostSharp.Aspects
{
    [Serializable]
    public abstract class OnMethodBoundaryAspect : Attribute
    {
        public virtual void RuntimeInitialize(MethodBase method)
        {
        }

        public virtual void OnEntry(MethodExecutionArgs args)
        {
        }

        public virtual void OnSuccess(MethodExecutionArgs args)
        {
        }

        public virtual void OnException(MethodExecutionArgs args)
        {
        }

        public virtual void OnExit(MethodExecutionArgs args)
        {
        }
    }

    public class MethodExecutionArgs
    {
        public MethodExecutionArgs(object instance, Arguments arguments)
        {
            Instance = instance;
            Arguments = arguments;
        }

        public MethodBase Method { get; set; }

        public object Instance { get; private set; }

        public Arguments Arguments { get; private set; }

        public object ReturnValue { get; set; }

        public Exception Exception { get; set; }
    }

    public class Arguments
    {
        private readonly object[] values;

        public Arguments(params object[] values)
        {
            this.values = values;
        }

        public int Count
        {
            get { return values.Length; }
        }

        public object GetArgument(int index)
        {
            return values[index];
        }
    }

    [Serializable]
    public abstract class LocationInterceptionAspect : Attribute
    {
        public virtual void OnGetValue(LocationInterceptionArgs args)
        {
        }
    }

    public class LocationInterceptionArgs
    {
        public LocationInfo Location { get; set; }

        public object Value { get; set; }
    }

    public class LocationInfo
    {
        public Type LocationType { get; set; }
    }

    /// <summary>An aspect that the weaver copies for each instance of the class it is applied to.</summary>
    public interface IInstanceScopedAspect
    {
        object CreateInstance(AdviceArgs adviceArgs);

        void RuntimeInitializeInstance();
    }

    public class AdviceArgs
    {
    }
}

namespace PostSharp.Aspects.Dependencies
{
    /// <summary>Declares that an aspect has none of the effects the weaver would check for.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WaiveAspectEffectAttribute : Attribute
    {
    }
}
