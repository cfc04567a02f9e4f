/*
 * Parses the process command line once, in the static constructor, into a dictionary of lowercased
 * keys and a list of the same pairs kept in their original order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaraFen.Player.Services
{
    public static class CommandLine
    {
        static Dictionary<string, string> argsDictionary;
        static List<KeyValuePair<string, string>> argsList;

        static CommandLine()
        {
            string[] args = Environment.GetCommandLineArgs();

            argsDictionary = new Dictionary<string, string>();
            argsList = new List<KeyValuePair<string, string>>();

            // Skips the executable path. Each argument is split on ':' and one leading '/' is
            // removed, so "/Mode:Preview" gives key "mode" and value "Preview". An argument with
            // no ':' gets an empty value. "/path:C:\x" yields only "C", because the value stops at
            // the next ':'.
            foreach (string arg in args.Skip(1))
            {
                string[] keyVal = arg.Split(new char[] { ':' });
                string key = keyVal[0].StartsWith("/") ? keyVal[0].Substring(1) : keyVal[0];
                string value = keyVal.Length > 1 ? keyVal[1] : "";

                // A key repeated in any letter case keeps the last value given.
                argsDictionary[key.ToLower()] = value;
                argsList.Add(new KeyValuePair<string, string>(key.ToLower(), value));
            }            
        }

        public static Dictionary<string, string> Arguments
        {
            get
            {
                return argsDictionary;
            }
        }

        public static List<KeyValuePair<string, string>> OrderedArguments
        {
            get
            {
                return argsList;
            }
        }

        /// <summary>
        /// Compares keys exactly, so callers must pass lowercase keys. Returns the position of the
        /// first occurrence, or -1 when the key is absent.
        /// </summary>
        public static int IndexOf(string key)
        {
            for(int i = 0; i < argsList.Count; i++)
            {
                if (argsList[i].Key == key)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
