using System;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Runs scripts with named objects of the host in their scope.
    /// </summary>
    public interface IScriptHost : IDisposable
    {
        bool IsSilverlightHost { get; }

        void AddObject(string name, object obj);

        object Execute(string script);

        T GetObject<T>(string name);

        object GetObject(string name);

        void RemoveObject(string name);

        void AddModule(string name);

        void AddModule(Type oneTypeOfModule);

        void RemoveModule(string name);
    }

    public interface IScriptHostFactory
    {
        bool TryCreateScriptHostFromFileExtension(string fileExtension, out IScriptHost scriptHost);
    }
}
