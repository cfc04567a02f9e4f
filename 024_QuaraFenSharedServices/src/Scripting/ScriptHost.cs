/*
 * Hosts IronPython scripts. Each PythonScriptHost builds its own runtime, engine and one shared
 * scope, and loads platform and application assemblies into the runtime so scripts can import
 * their types. It also publishes itself to scripts under the name ScriptHost. Objects added with
 * AddObject and variables set by executed scripts live in that scope, so later Execute and
 * GetObject<T> calls see them. ScriptHostFactory picks the host from a file extension and injects
 * the resource provider into it.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using IronPython.Hosting;
using IronPython.Runtime.Exceptions;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;
using Uri=System.Uri;

namespace QuaraFen.Shared.Services.Scripting
{
    public class PythonScriptHost : IScriptHost, IDisposable
    {
        #region Private fields

        private ScriptEngine engine;
        private ScriptScope scope;
        private ScriptRuntime runtime;

        #endregion

        #region Construction

        public PythonScriptHost()
        {
            SetupScriptHosting();
        }

        #endregion

        #region IScriptHost Members

        /// <summary>
        /// Indicates whether current script host is Silverlight
        /// </summary>
        public bool IsSilverlightHost
        {
            get { return false; }
        }

        private void SetupScriptHosting()
        {
            if (engine != null)
            {
                Python.SetTrace(engine, null);
            }

            // GetPythonEngine also assigns the runtime field, which AddModule relies on. The scope
            // must exist before AddObject below, because AddObject writes into it.
            engine = GetPythonEngine();
            scope = engine.CreateScope();

            AddObject("ScriptHost", this);
        }

        private ScriptEngine GetPythonEngine()
        {
            // The default search paths are replaced by a single empty entry, and console
            // redirection sends script output to the process console.
            ScriptRuntimeSetup runtimeSetup = Python.CreateRuntimeSetup(null);

            // Set python search paths
            runtimeSetup.Options["SearchPaths"] = new[] { "" };

            runtime = new ScriptRuntime(runtimeSetup);
            runtime.IO.RedirectToConsole();

            // Runs after the runtime is assigned, because each AddModule call loads into that
            // runtime.
            LoadSystemAssemblies();

            return Python.GetEngine(runtime);
            
        }

        public TracebackDelegate TracebackFunc(TraceBackFrame frame, string result, object payload)
        {
            return TracebackFunc;
        }

        private void LoadSystemAssemblies()
        {
            LoadPlatformAssemblies();
            LoadApplicationAssemblies();
        }

        private void LoadPlatformAssemblies()
        {
            AddModule(typeof(Uri));
            AddModule(typeof(Expression));
            // PresentationFramework is missing under Mono: scripts there run without WPF's controls.
            try { LoadControlsAssembly(); }
            catch (FileNotFoundException) { }
        }

        /// <summary>
        /// NoInlining keeps the reference to Button inside its own method. The missing-assembly
        /// FileNotFoundException is then raised when this method is compiled and called, inside the
        /// caller's try block, rather than when LoadPlatformAssemblies itself is compiled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadControlsAssembly()
        {
            AddModule(typeof(Button));
        }

        private void LoadApplicationAssemblies()
        {
            AddModule(typeof(IScriptHost));
            AddModule(typeof(ViewModelBase));
        }

        private string GetScriptLanguageName()
        {
            return "python";
        }

        public void AddObject(string name, object obj)
        {
            scope.SetVariable(name, obj);
        }

        public object Execute(string script)
        {
            // The text is parsed as a sequence of statements and run in the shared scope, so names
            // it defines stay available to later calls.
            var source = engine.CreateScriptSourceFromString(script, SourceCodeKind.Statements);
            return source.Execute(scope);
        }

        public T GetObject<T>(string name)
        {
            return scope.GetVariable<T>(name);
        }

        public void RemoveObject(string name)
        {
            throw new NotImplementedException();
        }

        public object GetObject(string name)
        {
            throw new NotImplementedException();
        }

        public void AddModule(string name)
        {
            // Resolves the assembly by name through the runtime's platform adaptation layer, then
            // makes it importable by scripts.
            runtime.LoadAssembly(runtime.Host.PlatformAdaptationLayer.LoadAssembly(name));
        }

        public void RemoveModule(string name)
        {
            throw new NotImplementedException();
        }

        public void AddModule(Type oneTypeOfModule)
        {
            runtime.LoadAssembly(oneTypeOfModule.Assembly);
        }

        
        public void Dispose()
        {
            Python.SetTrace(engine, null);
        }

        #endregion
    }
    public class ScriptHostFactory : IScriptHostFactory
    {
        private IResourceProvider resourceProvider;

        private string resourceProviderName;

        [Log]
        public ScriptHostFactory(IResourceProvider resourceProvider)
        {
            resourceProviderName = "ResourceProvider";
            this.resourceProvider = resourceProvider;
        }

        #region IScriptHostFactory Members

        /// <summary>
        /// Try to create a <see cref="IScriptHost"/> from given file extension
        /// </summary>
        public bool TryCreateScriptHostFromFileExtension(string fileExtension, out IScriptHost scriptHost)
        {
            scriptHost = null;

            // Leading dots are removed and the compare ignores case, so ".py", "py" and ".PY" all
            // select Python. Any other extension returns false with scriptHost left null.
            fileExtension = fileExtension.TrimStart('.');

            // try to determine the script language by fileExtension
            if (string.Compare(fileExtension, "py", StringComparison.InvariantCultureIgnoreCase) == 0) // python
            {
                scriptHost = new PythonScriptHost();
                if (resourceProvider != null)
                    scriptHost.AddObject(resourceProviderName, resourceProvider);
            }
            return scriptHost != null;
        }

        #endregion
    }
}
