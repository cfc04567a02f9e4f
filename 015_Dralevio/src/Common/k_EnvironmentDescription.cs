using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Dralevio.Common
{
    /// <summary>
    /// The folders of Environment.SpecialFolder that callers pass to GetDirectory, with the same
    /// values.
    /// </summary>
    public enum SpecialFolder
    {
        System = 37,
    }

    public enum SpecialFolderOption
    {
        None = 0,
    }

    /// <summary>
    /// Where the application and the system keep their files, and the $(Name) macros of paths.
    /// </summary>
    public interface IEnvironmentDescription
    {
        String AppDirectory { get; }
        String AppConfigurationFilePath { get; }
        String AppCommonDataDirectory { get; }
        String SystemDirectory { get; }
        String GetDirectory(SpecialFolder ae_Folder, SpecialFolderOption ae_Option);
        String ExpandPath(String as_Path);
    }

    /// <summary>
    /// Describes the running application. ExpandPath replaces $(AppPath), $(ConfigFilePath),
    /// $(ProgramFiles), $(Temp), $(System), $(CommonApplicationData), $(CommonDocuments),
    /// $(CompanyName) and $(ProductName) (the last two from the entry assembly), then any other name
    /// by the environment variable of that name; a macro that none of these defines stays as
    /// written. %Name% is the same as $(Name).
    /// </summary>
    public class k_EnvironmentDescription : IEnvironmentDescription
    {
        private static readonly Regex mk_MacroPattern = new Regex(@"\$\(([^)]+)\)|%([^%\\/]+)%");
        private readonly Dictionary<String, String> mk_Macros = new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase);

        public k_EnvironmentDescription()
        {
            mk_Macros["AppPath"] = AppDirectory;
            mk_Macros["ConfigFilePath"] = AppConfigurationFilePath;
            mk_Macros["ProgramFiles"] = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            mk_Macros["Temp"] = Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);
            mk_Macros["System"] = SystemDirectory;
            mk_Macros["CommonApplicationData"] = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Mono on Linux knows no common documents folder: there it is Documents under %PUBLIC%,
            // as on Windows, when that variable is set.
            String ls_Documents = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            String ls_Public = Environment.GetEnvironmentVariable("PUBLIC");
            if (ls_Documents.Length == 0 && !String.IsNullOrEmpty(ls_Public))
                ls_Documents = Path.Combine(ls_Public, "Documents");
            if (ls_Documents.Length != 0)
                mk_Macros["CommonDocuments"] = ls_Documents;
            Assembly lk_EntryAssembly = Assembly.GetEntryAssembly();
            if (lk_EntryAssembly != null)
            {
                AssemblyCompanyAttribute lk_Company = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(lk_EntryAssembly, typeof(AssemblyCompanyAttribute));
                AssemblyProductAttribute lk_Product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(lk_EntryAssembly, typeof(AssemblyProductAttribute));
                if (lk_Company != null) mk_Macros["CompanyName"] = lk_Company.Company;
                if (lk_Product != null) mk_Macros["ProductName"] = lk_Product.Product;
            }
        }

        public String AppDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }

        public String AppConfigurationFilePath
        {
            get { return AppDomain.CurrentDomain.SetupInformation.ConfigurationFile; }
        }

        public String AppCommonDataDirectory
        {
            get { return ExpandPath(@"$(CommonApplicationData)\$(CompanyName)\$(ProductName)"); }
        }

        public String SystemDirectory
        {
            get { return GetDirectory(SpecialFolder.System, SpecialFolderOption.None); }
        }

        /// <summary>
        /// Mono on Linux knows no system folder: there it is System32 under %SystemRoot%, as on
        /// Windows, when that variable is set.
        /// </summary>
        public String GetDirectory(SpecialFolder ae_Folder, SpecialFolderOption ae_Option)
        {
            String ls_Path = Environment.GetFolderPath((Environment.SpecialFolder)ae_Folder, (Environment.SpecialFolderOption)ae_Option);
            String ls_Root = Environment.GetEnvironmentVariable("SystemRoot");
            if (ls_Path.Length == 0 && ae_Folder == SpecialFolder.System && !String.IsNullOrEmpty(ls_Root))
                ls_Path = Path.Combine(ls_Root, "System32");
            return ls_Path;
        }

        public String ExpandPath(String as_Path)
        {
            if (as_Path == null)
                return null;
            return mk_MacroPattern.Replace(as_Path, ak_Match =>
            {
                String ls_Value;
                String ls_Name = ak_Match.Groups[1].Success ? ak_Match.Groups[1].Value : ak_Match.Groups[2].Value;
                if (mk_Macros.TryGetValue(ls_Name, out ls_Value))
                    return ls_Value;
                return Environment.GetEnvironmentVariable(ls_Name) ?? ak_Match.Value;
            });
        }
    }
}
