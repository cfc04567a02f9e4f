// The remote client service stand-in as a program: serves until its standard input ends and
// prints every call; a line "job METHOD [NAME=VALUE ...]" on its input queues that job for the client.
//   SrcService.exe PORT [USER:PASSWORD ...]
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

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
                string ls_Line;
                while ((ls_Line = Console.In.ReadLine()) != null)
                    Job(lk_Service, ls_Line);
            }
            return 0;
        }

        /// <summary>Queues the job of a line "job METHOD [NAME=VALUE ...]" (a value runs to the next " NAME=") and returns its id; null for other lines.</summary>
        public static string Job(k_SrcService ak_Service, string as_Line)
        {
            string[] lk_Words = Regex.Split(as_Line.Trim(), @"\s+(?=\w+=)");
            string[] lk_Head = lk_Words[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (lk_Head.Length != 2 || lk_Head[0] != "job")
                return null;
            Dictionary<string, string> lk_Params = new Dictionary<string, string>();
            for (int i = 1; i < lk_Words.Length; i++)
            {
                string[] lk_Param = lk_Words[i].Split(new[] { '=' }, 2);
                lk_Params[lk_Param[0]] = lk_Param[1];
            }
            return ak_Service.AddJob(lk_Head[1], lk_Params);
        }
    }
}
