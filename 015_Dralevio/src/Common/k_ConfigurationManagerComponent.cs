/*
 * Sets up configurations backed by pluggable readers and an optional writer, and adds them to the
 * configuration manager found through the service locator; if none is found, one is created and
 * registered. When no configurations are given, a single default is built that reads and writes
 * the application configuration file. Reader and writer types are resolved from type names,
 * falling back to built-in XML types. Each is instantiated with one parameter string, which is
 * path-expanded unless ExpandParameters is off.
 */
using System;
using System.Xml.Serialization;
using Dralevio.Common.Components;
using Dralevio.Configuration;
using Dralevio.Configuration.Manager;
using Dralevio.Configuration.ReaderWriter;

namespace Dralevio.Common
{
    /// <summary>
    /// A component that adds configurations to the current configuration manager and instantiates all configured 
    /// data readers and writers.
    /// </summary>
    [ComponentConfigurationType(typeof(k_Arguments))]
    public class k_ConfigurationManagerComponent : k_Component<k_ConfigurationManagerComponent.k_Arguments>
    {
        #region Arguments structures
        /// <summary>
        /// Arguments for a specific configuration reader.
        /// </summary>
        public class k_ReaderArguments
        {
            private const Boolean DefaultExpandParameters = true;
            [XmlAttribute("Parameters")]
            public String ms_Parameters;
            [XmlAttribute("Priority")]
            public Int32 mi_Priority;
            [XmlAttribute("Type")]
            public String ms_TypeName;
            /// <summary>
            /// Readers count as required unless the XML says otherwise; the flag is handed to the
            /// source together with the priority.
            /// </summary>
            [XmlAttribute("Required")]
            public Boolean mb_Required = true;
            public Boolean mb_ExpandParameters = true;
            [XmlAttribute("ExpandParameters")]
            public Boolean ExpandParameters { get { return mb_ExpandParameters; } set { mb_ExpandParameters = value; } }
            [XmlIgnore]
            internal Type Type
            {
                // With no type name, the built-in XML URI reader is used; a named type must
                // resolve, or Type.GetType throws.
                get
                {
                    if (ms_TypeName == null)
                        return typeof(k_XmlUriConfigurationReader);
                    return Type.GetType(ms_TypeName, true);
                }
            }
            internal String Parameters
            {
                // The "$(ConfigFilePath)" fallback applies only to the built-in reader. Example:
                // with Type and Parameters both omitted, the result is "$(ConfigFilePath)"; with
                // Type set and Parameters omitted, it is null.
                get
                {
                    if (ms_Parameters == null)
                    {
                        if (ms_TypeName != null) return null;
                        return @"$(ConfigFilePath)";
                    }
                    return ms_Parameters;
                }
            }
        }
        /// <summary>
        /// Arguments for a configuration writer.
        /// </summary>
        public class k_WriterArguments
        {
            private const Boolean DefaultExpandParameters = true;
            [XmlAttribute("Parameters")]
            public String ms_Parameters;
            [XmlAttribute("Type")]
            public String ms_TypeName;
            public Boolean mb_ExpandParameters = true;
            [XmlIgnore]
            internal Type Type
            {
                get
                {
                    // As with readers, an omitted type selects the built-in XML file writer.
                    if (ms_TypeName == null)
                        return typeof(k_XmlFileConfigurationWriter);
                    return Type.GetType(ms_TypeName, true);
                }
            }
            [XmlAttribute("ExpandParameters")]
            public Boolean ExpandParameters { get { return mb_ExpandParameters; } set { mb_ExpandParameters = value; } }
            internal String Parameters
            {
                get
                {
                    // Same fallback rule as the reader parameters: the default path applies only
                    // when no writer type is named.
                    if (ms_Parameters == null)
                    {
                        if (ms_TypeName != null) return null;
                        return @"$(ConfigFilePath)";
                    }
                    return ms_Parameters;
                }
            }
        }
        /// <summary>
        /// Arguments for a specific configuration definition.
        /// </summary>
        public struct r_ConfigurationArguments
        {
            [XmlAttribute("Name")]
            public String ms_Name;
            [XmlArray("Elements")]
            [XmlArrayItem("Element")]
            public r_ElementArguments[] mk_Elements;
            [XmlArray("Readers")]
            [XmlArrayItem("Reader")]
            public k_ReaderArguments[] mk_Readers;
            [XmlElement("Writer")]
            public k_WriterArguments mk_Writer;
            /// <summary>
            /// A single static instance is shared by every configuration that has no Readers
            /// element, so changing it affects all of them.
            /// </summary>
            static readonly k_ReaderArguments[] DefaultReaders = { new k_ReaderArguments() };
            [XmlIgnore]
            internal k_ReaderArguments[] Readers
            {
                get
                {
                    // Null means the Readers element was absent; a present but empty element
                    // yields no readers at all.
                    if (mk_Readers == null)
                        return DefaultReaders;
                    return mk_Readers;
                }
            }
            [XmlIgnore]
            internal String Name
            {
                get
                {
                    // A missing Name attribute maps to "Default".
                    if (ms_Name == null)
                        return "Default";
                    return ms_Name;
                }
            }
        }
        /// <summary>
        /// Nested class that represents the common arguments that are used for the <see cref="k_ConfigurationManagerComponent"/> component.
        /// </summary>
        [XmlRoot("Arguments", Namespace = k_Constants.ConfigurationNamespace)]
        public class k_Arguments
        {
            [XmlArray("Configurations")]
            [XmlArrayItem("Configuration")]
            public r_ConfigurationArguments[] mk_Configurations;
            /// <summary>
            /// Builds one configuration named as_ConfigName, with no element declarations and a
            /// built-in reader and writer. Both are given the application configuration file path
            /// explicitly instead of relying on the "$(ConfigFilePath)" fallback.
            /// </summary>
            public static k_Arguments CreateDefault(IEnvironmentDescription ak_Environment, String as_ConfigName)
            {
                // Create default settings
                r_ConfigurationArguments lk_ConfigArgs = new r_ConfigurationArguments();
                lk_ConfigArgs.ms_Name = as_ConfigName;
                lk_ConfigArgs.mk_Elements = new r_ElementArguments[0];

                lk_ConfigArgs.mk_Readers = new k_ReaderArguments[] { new k_ReaderArguments() };
                lk_ConfigArgs.mk_Readers[0].ms_Parameters = ak_Environment.AppConfigurationFilePath;

                lk_ConfigArgs.mk_Writer = new k_WriterArguments();
                lk_ConfigArgs.mk_Writer.ms_Parameters = ak_Environment.AppConfigurationFilePath;

                k_Arguments lk_Settings = new k_Arguments();
                lk_Settings.mk_Configurations = new r_ConfigurationArguments[] { lk_ConfigArgs };
                return lk_Settings;
            }
        }
        #endregion
        #region Methods
        public override void Initialize(IServiceLocator ak_SvLocator, Object ak_Arguments)
        {
            base.Initialize(ak_SvLocator, ak_Arguments);

            // Create a configuration manager if one does not exist.
            IConfigurationManager lk_ConfigMan;
            // An existing manager is reused; only a newly created one is registered.
            if (!ak_SvLocator.TryFind(out lk_ConfigMan))
            {
                lk_ConfigMan = new k_ConfigurationManager();
                TryRegister<IConfigurationManager>(lk_ConfigMan);
            }

            // If there are no mortar configurations specified, assume there is a default one for the app xml file.
            IEnvironmentDescription lk_EnvDesc = ak_SvLocator.EnsureEnvironmentDescription();
            // Unlike k_ConfigFileManagerComponent, missing settings are replaced with defaults
            // instead of skipping setup; an empty Configurations array is kept and adds nothing.
            if (mk_Settings == null || mk_Settings.mk_Configurations == null)
            {
                mk_Settings = k_Arguments.CreateDefault(lk_EnvDesc, lk_ConfigMan.DefaultConfigurationName);
            }

            // Add/Update the configurations
            foreach (r_ConfigurationArguments lr_ConfigArgs in mk_Settings.mk_Configurations)
            {
                k_Configuration lk_Configuration = new k_Configuration();
                k_ConfigurationSource lk_Source = new k_ConfigurationSource();
                lk_Configuration.Source = lk_Source;
                if (lr_ConfigArgs.mk_Elements != null)
                {
                    foreach (r_ElementArguments lr_ElementArgs in lr_ConfigArgs.mk_Elements)
                    {
                        lk_Configuration.AddElementDeclaration(lr_ElementArgs.ms_Path, Type.GetType(lr_ElementArgs.ms_TypeName, true));
                    }
                }
                // Readers falls back to the shared default reader when none are listed.
                foreach (k_ReaderArguments lk_ReaderArgs in lr_ConfigArgs.Readers)
                {
                    Type lk_Type = lk_ReaderArgs.Type;
                    // With ExpandParameters on, the parameter string goes through the
                    // environment's ExpandPath; otherwise it is passed unchanged.
                    String ls_Parameters = lk_ReaderArgs.ExpandParameters ?
                        lk_EnvDesc.ExpandPath(lk_ReaderArgs.Parameters) : lk_ReaderArgs.Parameters;
                    // The reader type needs a constructor that accepts the single parameter
                    // string, and the cast fails if the type does not implement
                    // IConfigurationElementReader.
                    IConfigurationElementReader lk_Reader = (IConfigurationElementReader)Activator.
                        CreateInstance(lk_Type, ls_Parameters);
                    lk_Source.AddReader(lk_Reader, lk_ReaderArgs.mb_Required, lk_ReaderArgs.mi_Priority);
                }
                // Read runs after all readers are attached but before the writer is set, so
                // reading does not involve the writer.
                lk_Configuration.Read();

                // add writer if we have one configured
                if (lr_ConfigArgs.mk_Writer != null)
                {
                    Type lk_Type = lr_ConfigArgs.mk_Writer.Type;
                    String ls_Parameters = lr_ConfigArgs.mk_Writer.ExpandParameters ? 
                        lk_EnvDesc.ExpandPath(lr_ConfigArgs.mk_Writer.Parameters) : lr_ConfigArgs.mk_Writer.Parameters;
                    IConfigurationElementWriter lk_Writer = (IConfigurationElementWriter)Activator.
                        CreateInstance(lk_Type, ls_Parameters);
                    lk_Source.SetWriter(lk_Writer);
                }
                // Added under Name, so a configuration without a Name attribute is registered as
                // "Default".
                lk_ConfigMan.AddConfiguration(lr_ConfigArgs.Name, lk_Configuration);
            }
        }
        public override void Dispose()
        {
            UnregisterServices(false);
            mk_Settings = null;
            mk_SvLocator = null;
        }
        /// <summary>
        /// Constructs an instance of the <see cref="k_ConfigurationManagerComponent"/> class.
        /// </summary>
        public k_ConfigurationManagerComponent()
            : base()
        {
        }
        #endregion
    }
}
