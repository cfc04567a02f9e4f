using System;
using System.Reflection;
using PostSharp.Aspects;
using PostSharp.Aspects.Dependencies;

namespace QuaraFen.Shared.Aspects
{
    /// <summary>
    /// Applied to a property.
    /// This Aspect requires the enclosing class to implement OnPropertyChanged(string propertyName) method.
    /// When the property setter is called, this aspect will automatically trigger the OnPropertyChanged method
    /// </summary>

    [Serializable]
    [WaiveAspectEffect]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class NotifyAttribute : OnMethodBoundaryAspect
    {
        public string[] DependentProperties;
        public NotifyAttribute()
        { }

        public NotifyAttribute(params string[] dependentProperties)
        {
            // The array is copied so later changes to the caller's array do not alter the notified
            // names; a null array passed explicitly would throw here.
            DependentProperties = new string[dependentProperties.Length];
            dependentProperties.CopyTo(DependentProperties, 0);
        }

        public override void OnExit(MethodExecutionArgs eventArgs)
        {
            if (eventArgs == null)
                return;

            // Only property setters raise notifications; getters and other methods pass through
            // untouched.
            if ((eventArgs.Method.MemberType & MemberTypes.Method) == MemberTypes.Method && eventArgs.Method.Name.StartsWith("set_"))
            {
                Type type = eventArgs.Method.ReflectedType;
                // Strips the four-character "set_" prefix, so "set_Title" becomes "Title".
                string propertyName = eventArgs.Method.Name.Substring(4);

                // Check if OnPropertyChanged Method Exists
                MethodInfo onPropertyChangedMethod = type.GetMethod("OnPropertyChanged");

                // If the class has no public OnPropertyChanged, the setter completes silently
                // without any notification.
                if (onPropertyChangedMethod != null)
                {
                    // The property itself is notified before any dependent properties, in the
                    // order they were listed.
                    onPropertyChangedMethod.Invoke(eventArgs.Instance, new object[] { propertyName });

                    if (DependentProperties != null)
                        foreach (var item in DependentProperties)
                            onPropertyChangedMethod.Invoke(eventArgs.Instance, new object[] { item });

                }
            }
        }
    }
}
