/*
 * Builds file-backed configurations from its arguments and exposes them through a single
 * k_ConfigFileManager registered as both IConfigurationManager and IConfigFileManager. Initialize
 * does nothing beyond the base call until settings are present. Each configured entry then gets a
 * file source with expanded paths and its element type declarations, is read immediately, and is
 * added to the manager under its name.
 */
using System;
using System.Text;
using System.Xml.Serialization;
//
using Dralevio.Common.Components;
using Dralevio.Configuration;
using Dralevio.Configuration.ConfigFile;
using Dralevio.Configuration.Manager;

namespace Dralevio.Common
{
    [ComponentConfigurationType(typeof(k_Arguments))]
    public class k_ConfigFileManagerComponent : k_Component<k_ConfigFileManagerComponent.k_Arguments>
    {
        #region Nested classes
        [XmlRoot("Arguments", Namespace = k_Constants.ConfigurationNamespace)]
        public class k_Arguments
        {
            [XmlArray("Configurations")]
            [XmlArrayItem("Configuration")]
            public r_ConfigurationArguments[] mk_Configurations;
        }
        #endregion
        #region Structures
        public struct r_ConfigurationArguments
        {
            [XmlAttribute("Name")]
            public String ms_Name;
            [XmlElement("FileName")]
            public String ms_FileName;
            [XmlElement("Backups")]
            public Int32 mi_Backups;
            [XmlElement("BackupNameScheme")]
            public String ms_BackupNameScheme;
            [XmlArray("Elements")]
            [XmlArrayItem("Element")]
            public r_ElementArguments[] mk_Elements;
        }
        #endregion
        #region Methods
        public override void Initialize(IServiceLocator ak_SvLocator, Object ak_Arguments)
        {
            base.Initialize(ak_SvLocator, ak_Arguments);
            // Nothing is registered on this early return, so the manager services exist only after
            // a call with settings.
            if (mk_Settings == null) return; // Setting not specified yet, wait until the set has been fully activated.

            // Create a file based configuration management service
            k_ConfigFileManager lk_FileConfigMan = new k_ConfigFileManager();
            // Registered under both interfaces, so a lookup by either type reaches the same
            // manager instance.
            TryRegister<IConfigurationManager>(lk_FileConfigMan);
            TryRegister<IConfigFileManager>(lk_FileConfigMan);
            if (mk_Settings.mk_Configurations != null)
            {
                // Fetched once, and only when configurations exist, to expand the file name and
                // the backup name scheme.
                IEnvironmentDescription lk_EnvDesc = ak_SvLocator.EnsureEnvironmentDescription();
                foreach (r_ConfigurationArguments lr_ConfigArgs in mk_Settings.mk_Configurations)
                {
                    k_Configuration lk_Configuration = new k_Configuration();
                    k_ConfigFileSource lk_FileSource = new k_ConfigFileSource();
                    lk_FileSource.FullFileName = lk_EnvDesc.ExpandPath(lr_ConfigArgs.ms_FileName);
                    lk_FileSource.NumberOfBackups = lr_ConfigArgs.mi_Backups;
                    lk_FileSource.BackupNameScheme = lk_EnvDesc.ExpandPath(lr_ConfigArgs.ms_BackupNameScheme);
                    // UTF-8 without a byte order mark, which throws on invalid bytes rather than
                    // substituting characters.
                    lk_FileSource.Encoding = new UTF8Encoding(false, true);

                    lk_Configuration.Source = lk_FileSource;
                    if (lr_ConfigArgs.mk_Elements != null)
                    {
                        foreach (r_ElementArguments lr_ElementArgs in lr_ConfigArgs.mk_Elements)
                        {
                            // Type.GetType with true throws when the named type cannot be found,
                            // which stops Initialize partway through the list.
                            lk_Configuration.AddElementDeclaration(lr_ElementArgs.ms_Path, Type.GetType(lr_ElementArgs.ms_TypeName, true));
                        }
                    }
                    // Read runs before the configuration is added, so a read failure leaves it out
                    // of the manager and skips every entry after it.
                    lk_Configuration.Read();
                    lk_FileConfigMan.AddConfiguration(lr_ConfigArgs.ms_Name, lk_Configuration);
                }
            }
        }
        public override void Dispose()
        {
            UnregisterServices(false);
            mk_Settings = null;
            mk_SvLocator = null;
        }

        /// <summary>
        /// Constructs an instance of the <see cref="k_ConfigFileManagerComponent"/> class.
        /// </summary>
        public k_ConfigFileManagerComponent()
            : base()
        {
        }
        #endregion
    }
}
