using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
//
using Dralevio.Common.Text;

namespace Dralevio.Common.Components
{
    /// <summary>
    /// Represents a component that compiles extension source files into an assembly and runs its entry point.
    /// </summary>
    [ComponentConfigurationType(typeof(k_Arguments))]
    public class k_MortarCodeCompiler : k_Component<k_MortarCodeCompiler.k_Arguments>
    {
        #region Variables
        /// <summary>
        /// Loaded in Initialize and read by the ActivateSet handler; a null value makes the handler
        /// do nothing.
        /// </summary>
        private Assembly mk_OutputAssembly;
        private IEventBroker mk_EventBroker;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructs an instance of the <see cref="k_MortarCodeCompiler"/> class.
        /// </summary>
        public k_MortarCodeCompiler()
            : base()
        {
        }
        #endregion
        #region Methods
        public override void Initialize(IServiceLocator ak_SvLocator, object ak_Arguments)
        {
            if (ak_Arguments == null) throw new ArgumentNullException("ak_Arguments");

            base.Initialize(ak_SvLocator, ak_Arguments);
            mk_EventBroker = ak_SvLocator.GetEventBroker();

            // Apply URI macro replacement to the settings.
            IStringMacroMap lk_StringMap;
            // Expansion runs only when a macro map service is found; otherwise the strings,
            // including the default $(AppPath) token, are used as configured.
            if (mk_SvLocator.TryFind(out lk_StringMap))
            {
                mk_Settings.ms_CodeDirectory = lk_StringMap.Expand(mk_Settings.ms_CodeDirectory, true);
                mk_Settings.ms_OutputName = lk_StringMap.Expand(mk_Settings.ms_OutputName, true);
            }
            // Passing false lets an output file newer than every source file be loaded without
            // compiling.
            mk_OutputAssembly = CompileAndLoadAssembly(false);
            // Subscribing after compiling means a failed build throws out of Initialize before any
            // handler is added.
            mk_EventBroker.AddHandler("ActivateSet", OnAfterActivateSet);
        }
        public override void Dispose()
        {
            mk_OutputAssembly = null;
            mk_EventBroker = null;
            mk_Settings = null;
            mk_SvLocator = null;
        }
        /// <summary>
        /// Returns true only if the output exists and no input was written after it. Example:
        /// output written at 10:00 and one source at 10:05 gives false; with no input files, an
        /// existing output counts as current.
        /// </summary>
        private static Boolean CheckUpToDate(String as_OutputFilePath, FileInfo[] ak_InputFileInfos)
        {
            if (!File.Exists(as_OutputFilePath))
                return false;

            DateTime ldt_OutputFileLwUtc = File.GetLastWriteTimeUtc(as_OutputFilePath);
            foreach (FileInfo lk_InputFileInfo in ak_InputFileInfos)
            {
                if (lk_InputFileInfo.LastWriteTimeUtc > ldt_OutputFileLwUtc)
                    return false;
            }
            return true;
        }
        private void OnAfterActivateSet(Object ak_Sender, EventArgs ar_Args)
        {
            // Removed first, so the entry point runs at most once per subscription, even if the
            // invocation throws.
            mk_EventBroker.RemoveHandler("ActivateSet", OnAfterActivateSet);
            if (mk_OutputAssembly == null)
                return;

            // run App entry point
            if (mk_Settings.ms_EntryPointType != null)
            {
                Type lk_EntryPointType = mk_OutputAssembly.GetType(mk_Settings.ms_EntryPointType, false);
                // IgnoreCase lets an EntryPointName of "activate" match a method named Activate;
                // only public static members are searched.
                MemberInfo[] lk_Members = lk_EntryPointType.GetMember(mk_Settings.ms_EntryPointName, BindingFlags.IgnoreCase |
                    BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod);
                if (lk_Members.Length == 0)
                    throw new k_MortarCodeCompileException(String.Format("Specified entry point '{0}.{1}' was not found in dynamically compiled " +
                        "mortar code assembly '{2}'.", mk_Settings.ms_EntryPointType, mk_Settings.ms_EntryPointName, mk_OutputAssembly.FullName));

                // Look for a param-filled method
                foreach (MethodInfo lk_Calculate in lk_Members)
                {
                    ParameterInfo[] lk_Params = lk_Calculate.GetParameters();
                    // A method taking exactly one IServiceLocator is preferred over a
                    // parameterless one, whatever their order in the member list.
                    if (lk_Params.Length == 1 && lk_Params[0].ParameterType == typeof(IServiceLocator))
                    {
                        // Exceptions thrown by the invoked method reach the caller wrapped in
                        // TargetInvocationException.
                        lk_Calculate.Invoke(null, new Object[] { mk_SvLocator });
                        return;
                    }
                }

                // Look for a param-less method
                foreach (MethodInfo lk_Calculate in lk_Members)
                {
                    // Used only when no service-locator overload exists; the first parameterless
                    // match runs and any others are ignored.
                    if (lk_Calculate.GetParameters().Length == 0)
                    {
                        lk_Calculate.Invoke(null, new Object[0]);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// ab_Rebuild set to true forces compilation even when the output is current.
        /// </summary>
        private Assembly CompileAndLoadAssembly(Boolean ab_Rebuild)
        {
            // Get files to compile
            DirectoryInfo lk_Directory = new DirectoryInfo(mk_Settings.ms_CodeDirectory);
            // Every matching file under the code directory and its subdirectories is compiled; the
            // default filter "*" takes all files.
            FileInfo[] lk_Files = lk_Directory.GetFiles(mk_Settings.ms_SourceFileFilter, SearchOption.AllDirectories);

            // The output goes to the application directory, not the code directory.
            String ls_OutputFilePath = Path.Combine(mk_SvLocator.EnsureEnvironmentDescription().AppDirectory, 
                mk_Settings.ms_OutputName);
            if (!ab_Rebuild && CheckUpToDate(ls_OutputFilePath, lk_Files))
                return Assembly.LoadFrom(ls_OutputFilePath);

            String[] lk_SourceFilePaths = new String[lk_Files.Length];
            for (Int32 i = 0; i < lk_SourceFilePaths.Length; ++i)
                lk_SourceFilePaths[i] = lk_Files[i].FullName;
            // delete the output file if it exists
            File.Delete(ls_OutputFilePath);
            CodeDomProvider lk_CodeProvider = CodeDomProvider.CreateProvider(mk_Settings.ms_Language);

            CompilerParameters lk_Params = new CompilerParameters();
            // Add configured references
            if (mk_Settings.mk_References != null)
                foreach (String ls_Reference in mk_Settings.mk_References)
                    lk_Params.ReferencedAssemblies.Add(ls_Reference);
            // System.dll and Dralevio.Common.dll are always referenced, and only added when the
            // configuration does not already list them.
            if (lk_Params.ReferencedAssemblies.IndexOf("System.dll") < 0)
                lk_Params.ReferencedAssemblies.Add("System.dll");
            if (lk_Params.ReferencedAssemblies.IndexOf("Dralevio.Common.dll") < 0)
                lk_Params.ReferencedAssemblies.Add("Dralevio.Common.dll");
            lk_Params.CompilerOptions = mk_Settings.ms_CompileSwitches;
            // Writing the assembly to a file is what lets a later run reuse it through
            // CheckUpToDate.
            lk_Params.GenerateInMemory = false;
            lk_Params.GenerateExecutable = false;
            lk_Params.OutputAssembly = ls_OutputFilePath;

            CompilerResults lk_Results = lk_CodeProvider.CompileAssemblyFromFile(lk_Params, lk_SourceFilePaths);
            StringBuilder lk_Builder = new StringBuilder();
            lk_Builder.AppendFormat("Build: Directory: {0}, Switches: {1}, OutputName: {2}, CodeProvider: {3}\n",
                mk_Settings.ms_CodeDirectory, mk_Settings.ms_CompileSwitches, ls_OutputFilePath,
                lk_CodeProvider);
            // Warnings and errors both go into the log text; only errors cause the throw below.
            foreach (CompilerError lk_Error in lk_Results.Errors)
            {
                String ls_Kind = lk_Error.IsWarning ? "warning" : "error";
                lk_Builder.AppendFormat("{0}({1},{2}): {3} {4}: {5}\n", lk_Error.FileName, lk_Error.Line, 
                    lk_Error.Column, ls_Kind, lk_Error.ErrorNumber, lk_Error.ErrorText);
            }
            // The log is written before the error check, so it records failed builds as well.
            if (mk_Settings.ms_Log != null)
                File.WriteAllText(mk_SvLocator.GetStringMacroMap().Expand(mk_Settings.ms_Log), lk_Builder.ToString());

            // mostly dealing with compile errors
            if (lk_Results.Errors.HasErrors)
                throw new k_MortarCodeCompileException(lk_Builder.ToString());

            return lk_Results.CompiledAssembly;
        }
        #endregion
        #region Nested classes
        /// <summary>
        /// Nested class that represents all of the arguments for the containing component.
        /// </summary>
        [XmlRoot("Arguments", Namespace = k_Constants.ConfigurationNamespace)]
        public class k_Arguments
        {
            #region Variables
            [XmlElement("Language")]
            public String ms_Language;

            [XmlElement("SourceFileFilter")]
            public String ms_SourceFileFilter;

            [XmlElement("OutputName")]
            public String ms_OutputName;

            [XmlElement("CodeDirectory")]
            public String ms_CodeDirectory;

            [XmlElement("CompileSwitches")]
            public String ms_CompileSwitches;

            /// <summary>
            /// Full type name looked up in the compiled assembly; when it is null, no entry point
            /// is run.
            /// </summary>
            [XmlElement("EntryPointType")]
            public String ms_EntryPointType;

            [XmlElement("EntryPointName")]
            public String ms_EntryPointName;

            /// <summary>
            /// Path of the build log, expanded through the macro map; when it is null, no log is
            /// written.
            /// </summary>
            [XmlElement("Log")]
            public String ms_Log;

            /// <summary>
            /// Extra assemblies to reference; System.dll and Dralevio.Common.dll are added whether
            /// or not they are listed.
            /// </summary>
            [XmlArray("References")]
            [XmlArrayItem("Reference")]
            public String[] mk_References;
            #endregion
            #region Constructors
            /// <summary>
            /// Constructs an instance of the <see cref="k_Arguments"/> class.
            /// </summary>
            /// <remarks>
            /// A required constructor for XML deserialization.
            /// </remarks>
            public k_Arguments()
            {
                // These defaults apply when the XML omits an element; "CSharp" selects the CodeDom
                // language, and the directory token is expanded in Initialize.
                ms_Language = "CSharp";
                ms_SourceFileFilter = "*";
                ms_EntryPointName = "Activate";
                ms_CodeDirectory = @"$(AppPath)\Code\";
            }
            #endregion
        }
        #endregion
    }
    #region Exception
    /// <summary>
    /// Represents a dynamic code compilation error.
    /// </summary>
    public class k_MortarCodeCompileException : Exception
    {
        #region Constructors
        /// <summary>
        /// Constructs an instance of the <see cref="k_MortarCodeCompileException"/> class.
        /// </summary>
        public k_MortarCodeCompileException(String as_CompileLog)
            : base(as_CompileLog)
        {
        }
        #endregion
    }
    #endregion
}
