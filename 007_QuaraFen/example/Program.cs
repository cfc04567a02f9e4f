// Example host of the ActiveX control (007): a Form, as a browser page would hold it. It shows the
// control, prints the control's events and, for each line read from standard input, one call:
// "play ID", "stop", "broadcast", "auto on|off", "campaigns"; it closes when the input ends.
// App.config points the control at the remote client service stand-in (stubs/SrcService).
using System;
using System.Threading;
using System.Windows.Forms;
using QuaraFen.ActiveX;
using QuaraFen.Player.Contracts;

namespace QuaraFen.ActiveX.Example
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var control = new QuaraFenActiveX { Dock = DockStyle.Fill };
            var form = new Form { Text = "QuaraFen ActiveX example", Width = 640, Height = 360 };
            form.Controls.Add(control);
            control.OnBroadcastLoaded += () => Console.WriteLine("broadcast loaded");
            control.OnBroadcastUnloaded += () => Console.WriteLine("broadcast unloaded");
            control.OnCampaignStart += id => Console.WriteLine("campaign start " + id);
            control.OnCampaignEnd += id => Console.WriteLine("campaign end " + id);

            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Split(' ');
                    switch (words[0])
                    {
                        case "play": control.Play(int.Parse(words[1])); break;
                        case "stop": control.Stop(); break;
                        case "broadcast": control.PlayBroadcast(); break;
                        case "auto": control.SetAutoSchedule(words[1] == "on"); break;
                        case "campaigns":
                            foreach (CampaignItem item in control.GetCampaignItems())
                                Console.WriteLine(item.Id + " " + item.Name + " priority " + item.Priority);
                            break;
                    }
                }
                form.BeginInvoke(new Action(form.Close));
            }) { IsBackground = true }.Start();

            Application.Run(form);
            control.Dispose();
        }
    }
}
