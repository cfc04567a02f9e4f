// Replacement for the System.Data.SQLite ADO.NET provider, whose native part does not run here:
// its factory is Mono's own SQLite provider (Mono.Data.Sqlite over libsqlite3).
using System.Data.Common;

namespace System.Data.SQLite
{
    public static class SQLiteFactory
    {
        public static DbProviderFactory Instance
        {
            get { return Mono.Data.Sqlite.SqliteFactory.Instance; }
        }
    }
}
