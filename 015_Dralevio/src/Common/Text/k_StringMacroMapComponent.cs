/*
 * Defines the XML-serialized settings of the macro map: a flag for environment expansion, resolver
 * types with the macro names they serve, and static substitutions, which may be redirected to a
 * separately stored configuration element. The component's Initialize reads these settings, builds
 * one k_StringMacroMap, and registers the settings, the map and a factory with the service
 * locator. The factory creates new, empty maps that do not share the configured mappings.
 */
using System;
using System.Xml.Serialization;

using Dralevio.Common.Components;
using Dralevio.Configuration;

namespace Dralevio.Common.Text
{
    /// <summary>
    /// Type must be a name Type.GetType can load, and Name is the macro name the created resolver
    /// is registered under.
    /// </summary>
    public class k_StringMacroResolverArgument
    {
        [XmlAttribute]
        public string Type;

        [XmlAttribute]
        public string Name;
    }

    [Serializable, XmlRoot("Substitution", Namespace = "http://schemas.dralevio.com/Pcf/LoaderConfig/2006"), ConfigurationElement]
    public class k_StringMacroSubstitutionArgument
    {
        private String ms_Name;
        private String ms_Value;

        public k_StringMacroSubstitutionArgument() { }
        public k_StringMacroSubstitutionArgument(string as_Name, string as_Value)
        {
            ms_Name = as_Name;
            ms_Value = as_Value;
        }

        [XmlAttribute, ConfigurationProperty]
        public String Name
        {
            get { return ms_Name; }
            set { ms_Name = value; }
        }

        [XmlAttribute, ConfigurationProperty]
        public String Value
        {
            get { return ms_Value; }
            set { ms_Value = value; }
        }
    }

    [XmlRoot("Substitutions", Namespace = "http://schemas.dralevio.com/Pcf/LoaderConfig/2006"), ConfigurationElement]
    public class k_StringMacroSubstitutionArguments
    {
        [XmlAttribute]
        public String ConfigurationName;

        [XmlAttribute]
        public String ConfigurationPath;

        private k_StringMacroSubstitutionArgument[] mk_Substitutions;

        /// <summary>
        /// Serialized as a Substitutions element holding Substitution items, and may be null when
        /// none are given.
        /// </summary>
        [XmlArray("Substitutions"), XmlArrayItem("Substitution"), ConfigurationList("Substitution"), ConfigurationProperty]
        public k_StringMacroSubstitutionArgument[] Substitutions
        {
            get
            {
                return mk_Substitutions;
            }
            set
            {
                mk_Substitutions = value;
            }
        }
    }

    [XmlRoot("Arguments", Namespace = "http://schemas.dralevio.com/Pcf/LoaderConfig/2006")]
    public class k_StringMacroMapArguments
    {
        [XmlElement]
        public Boolean ExpandEnvironment;

        [XmlArray("Resolvers"), XmlArrayItem("Resolver")]
        public k_StringMacroResolverArgument[] Resolvers;

        public k_StringMacroSubstitutionArguments mk_Substitutions;

        [XmlElement, ConfigurationProperty]
        public k_StringMacroSubstitutionArguments Substitutions
        {
            get
            {
                return mk_Substitutions;
            }
            set
            {
                mk_Substitutions = value;
            }
        }
    }

    [ComponentConfigurationType(typeof(k_StringMacroMapArguments))]
    public class k_StringMacroMapComponent : k_Component<k_StringMacroMapArguments>
    {
        public override void Initialize(IServiceLocator ak_SvLocator, object ak_Arguments)
        {
            if (ak_Arguments == null)
            {
                throw new ArgumentNullException("ak_Arguments",
                    "Required macro map config settings not found"
                );
            }

            // mk_Settings is read only after this call, which receives the same arguments.
            base.Initialize(ak_SvLocator, ak_Arguments);

            // The Substitutions element is required, because a null value throws on the next line
            // when its properties are read.
            k_StringMacroSubstitutionArguments lk_Substitutions = mk_Settings.Substitutions;

            // Only when both name and path are non-empty are the inline substitutions replaced by
            // the element fetched from the locator. mk_Settings is updated too, so the settings
            // registered below carry the list actually used.
            if (!String.IsNullOrEmpty(lk_Substitutions.ConfigurationName)
                && !String.IsNullOrEmpty(lk_Substitutions.ConfigurationPath))
            {
                mk_Settings.Substitutions =
                lk_Substitutions = ak_SvLocator.GetConfigurationElement<k_StringMacroSubstitutionArguments>(lk_Substitutions.ConfigurationName, lk_Substitutions.ConfigurationPath);
            }

            TryRegister(mk_Settings);

            var lk_StringMacroMap = new k_StringMacroMap();
            // The map is registered before it is populated, and the mappings below are added to
            // that same instance.
            TryRegister<IStringMacroMap>(lk_StringMacroMap);

            lk_StringMacroMap.EnableEnvironmentVars = mk_Settings.ExpandEnvironment;

            // Resolvers may be absent; each Type is loaded with throwOnError true, so a bad
            // type name fails initialization instead of being skipped.
            foreach (k_StringMacroResolverArgument lk_Resolver in mk_Settings.Resolvers ?? new k_StringMacroResolverArgument[0])
            {
                // Activator.CreateInstance needs a public parameterless constructor. Resolvers
                // such as k_StringTableMacroResolver, whose constructors take a table, cannot be
                // listed here, and a type that does not implement IStringMacroResolver fails the
                // cast.
                var lk_ResolverObject = (IStringMacroResolver)Activator.CreateInstance(Type.GetType(lk_Resolver.Type, true));

                lk_StringMacroMap.AddDynamicMapping(lk_Resolver.Name, lk_ResolverObject);
            }

            foreach (k_StringMacroSubstitutionArgument lk_Substitution in lk_Substitutions.Substitutions ?? new k_StringMacroSubstitutionArgument[0])
            {
                // Every configured substitution becomes a static mapping with generalizable set to
                // false.
                lk_StringMacroMap.AddStaticMapping(lk_Substitution.Name, lk_Substitution.Value, false);
            }

            TryRegister<IStringMacroMapFactory>(new k_StringMacroMapFactory());
        }

        public override void Dispose()
        {
            UnregisterServices(false);

            mk_Settings = null;
            mk_SvLocator = null;
        }
    }

    internal class k_StringMacroMapFactory : IStringMacroMapFactory
    {
        public IStringMacroMap Create()
        {
            // Each call returns a new map with none of the configured resolvers or substitutions.
            return new k_StringMacroMap();
        }
    }
}
