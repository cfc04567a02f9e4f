using System;
using System.IO;
using CassiniDev;

namespace WebDAVExample
{
    /// <summary>
    /// Serves this site on 127.0.0.1: WebDAVExample.exe PORT DATA_DIRECTORY. The WebDAV root is
    /// the data directory (WEBDAV_ROOT); the site stops at the end of standard input.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: WebDAVExample.exe PORT DATA_DIRECTORY");
                return 2;
            }
            Environment.SetEnvironmentVariable("WEBDAV_ROOT", Path.GetFullPath(args[1]));
            string ls_Site = Path.GetDirectoryName(Path.GetDirectoryName(typeof(Program).Assembly.Location));
            using (CassiniDevServer lk_Server = new CassiniDevServer())
            {
                lk_Server.StartServer(ls_Site, int.Parse(args[0]), "/", "127.0.0.1");
                lk_Server.Server.InitHost();
                Console.WriteLine("Listening on http://127.0.0.1:" + args[0] + "/");
                while (Console.ReadLine() != null)
                {
                }
                lk_Server.StopServer();
            }
            return 0;
        }
    }
}
