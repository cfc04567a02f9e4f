using System;

namespace Dralevio.Common.Components
{
    /// <summary>
    /// A part of an application that the component loader creates, initializes with its arguments
    /// and asks for the services it offers.
    /// </summary>
    public interface IComponent : IServiceLocator, IDisposable
    {
        void Initialize(IServiceLocator ak_SvLocator, Object ak_Arguments);
    }

    /// <summary>
    /// A component that is started after its whole set is initialized and stopped before it is
    /// disposed.
    /// </summary>
    public interface IActivatable
    {
        Boolean IsActive { get; }
        void Activate();
        void Deactivate();
    }

    public interface IComponentLoader
    {
        IComponent[] GetActiveComponents(String as_SetId, Boolean ab_Recursive);
    }

    public interface IGlobalServiceTable
    {
        Boolean TryRegisterService(Object ak_Service, Type ak_InterfaceType);
        void RegisterService(Object ak_Service, Type ak_InterfaceType);
        Boolean UnregisterService(Object ak_Service, Type ak_InterfaceType);
    }

    /// <summary>
    /// Names the type that the XML arguments of a component are deserialized into.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ComponentConfigurationTypeAttribute : Attribute
    {
        public ComponentConfigurationTypeAttribute(Type ak_Type)
        {
            Type = ak_Type;
        }

        public Type Type { get; private set; }
    }

    public static class k_Constants
    {
        /// <summary>
        /// The namespace of loader configurations and of the component arguments in them.
        /// </summary>
        public const String ConfigurationNamespace = "http://schemas.dralevio.com/Pcf/LoaderConfig/2006";
    }
}
