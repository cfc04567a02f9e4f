// Part of the kiosk host stand-in: the kiosk's log file object (GarmeVanRuntimeLib.ILogfile3)
// that it hands to every plug-in. It keeps the messages, echoes them to the console and raises
// them to the plug-ins that listen (_ILogfile2Events.OnMessage).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using GarmeVanRuntimeLib;

namespace KioskHost
{
    public class k_Logfile : ILogfile3, IConnectionPointContainer
    {
        public class k_Message
        {
            public short Type, Level;
            public string Facility, Text;
            public override string ToString() { return Facility + " [" + Level + "] " + Text; }
        }

        readonly List<k_Message> mk_Messages = new List<k_Message>();
        readonly k_EventSource mk_Events = new k_EventSource(typeof(_ILogfile2Events));

        public bool Echo { get; set; }

        /// <summary>A copy of the messages written so far.</summary>
        public List<k_Message> Messages { get { lock (mk_Messages) return new List<k_Message>(mk_Messages); } }

        public void Write(short aw_Type, short aw_Level, string abs_Facility, string abs_Text, ref object ak_Parameters_)
        {
            k_Message lk_Message = new k_Message { Type = aw_Type, Level = aw_Level, Facility = abs_Facility, Text = abs_Text };
            lock (mk_Messages)
                mk_Messages.Add(lk_Message);
            if (Echo)
                Console.WriteLine(lk_Message);
            int li_Sequence = Messages.Count;
            object lk_Parameters = ak_Parameters_;
            mk_Events.Fire<_ILogfile2Events>(s => s.OnMessage(li_Sequence, DateTime.Now, (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                aw_Type, aw_Level, abs_Facility, abs_Text, ref lk_Parameters));
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) { mk_Events.FindConnectionPoint(ref riid, out ppCP); }
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { mk_Events.EnumConnectionPoints(out ppEnum); }

        void Write(short aw_Level, string abs_Text)
        {
            object lk_None = null;
            Write(0, aw_Level, "", abs_Text, ref lk_None);
        }

        public void Notification(string abs_Message) { Write(20, abs_Message); }
        public void Warning(string abs_Message) { Write(30, abs_Message); }
        public void Error(string abs_Message) { Write(40, abs_Message); }
        public void Email(string abs_Recipient) { }
        public bool Enabled { get { return true; } }
        public bool DebugWindowVisible { get; set; }
        public object LastMessages { get { return Messages; } }
        public string FileName { get { return ""; } }
    }
}
