// The remote client service stand-in as a program: serves until its standard input ends and
// prints every call.
//   SrcService.exe PORT [USER:PASSWORD ...]
using System;

namespace SrcService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int li_Port;
            if (args.Length < 1 || !int.TryParse(args[0], out li_Port))
            {
                Console.Error.WriteLine("usage: SrcService.exe PORT [USER:PASSWORD ...]");
                return 2;
            }
            using (k_SrcService lk_Service = new k_SrcService(li_Port))
            {
                for (int i = 1; i < args.Length; i++)
                {
                    string[] lk_Account = args[i].Split(new[] { ':' }, 2);
                    lk_Service.Accounts[lk_Account[0]] = lk_Account.Length > 1 ? lk_Account[1] : "";
                }
                lk_Service.Log = Console.WriteLine;
                Console.WriteLine("serving net.tcp://127.0.0.1:{0}/SrcService", li_Port);
                while (Console.In.ReadLine() != null)
                {
                }
            }
            return 0;
        }
    }
}
