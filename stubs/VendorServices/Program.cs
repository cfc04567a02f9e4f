// Stand-in for the kiosk vendor's online services (see k_VendorServices): serves the data folder
// (default: data beside this program) on 127.0.0.1 and localhost at PORT until its standard input
// ends, printing each request.
using System;
using System.IO;

namespace VendorServices
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8890;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            using (var services = new k_VendorServices(port, data) { Log = Console.Out })
            {
                Console.WriteLine("Vendor services on port " + port + " from " + data);
                while (Console.In.ReadLine() != null)
                {
                }
            }
            return 0;
        }
    }
}
