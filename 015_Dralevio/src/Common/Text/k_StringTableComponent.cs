using System;
using System.Xml.Serialization;
using Dralevio.Common.Components;

namespace Dralevio.Common.Text
{
    /// <summary>
    /// Creates the string table of the configured type, gives it its loaders and the locator's
    /// macro map, and offers it as IStringTable.
    /// </summary>
    [ComponentConfigurationType(typeof(k_StringTableArguments))]
    public class k_StringTableComponent : k_Component<k_StringTableComponent.k_StringTableArguments>
    {
        [XmlRoot("Arguments", Namespace = k_Constants.ConfigurationNamespace)]
        public class k_StringTableArguments
        {
            /// <summary>
            /// The table's type name; k_StringTable when empty.
            /// </summary>
            [XmlAttribute("Type")]
            public String Type;

            [XmlArray("Loaders"), XmlArrayItem("Loader")]
            public r_LoaderArguments[] Loaders;
        }

        /// <summary>
        /// A loader's type name and the one string its constructor takes.
        /// </summary>
        public struct r_LoaderArguments
        {
            [XmlAttribute("Type")]
            public String Type;

            [XmlAttribute("Parameter")]
            public String Parameter;
        }

        public override void Initialize(IServiceLocator ak_SvLocator, Object ak_Arguments)
        {
            if (ak_Arguments == null) throw new ArgumentNullException("ak_Arguments");
            base.Initialize(ak_SvLocator, ak_Arguments);

            Type lk_TableType = String.IsNullOrEmpty(mk_Settings.Type) ? typeof(k_StringTable) : Type.GetType(mk_Settings.Type, true);
            IStringTable lk_Table = (IStringTable)Activator.CreateInstance(lk_TableType);
            IStringDictionary lk_Dictionary = (IStringDictionary)lk_Table;
            IStringMacroMap lk_MacroMap;
            if (ak_SvLocator.TryFind(out lk_MacroMap))
                lk_Dictionary.MacroMap = lk_MacroMap;
            if (mk_Settings.Loaders != null)
            {
                foreach (r_LoaderArguments lr_Loader in mk_Settings.Loaders)
                {
                    lk_Dictionary.AddLoader((IStringLoader)Activator.CreateInstance(Type.GetType(lr_Loader.Type, true), lr_Loader.Parameter));
                }
            }
            TryRegister(lk_Table);
        }

        public override void Dispose()
        {
            UnregisterServices(false);
            mk_Settings = null;
            mk_SvLocator = null;
        }
    }
}
