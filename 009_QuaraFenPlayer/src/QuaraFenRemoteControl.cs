using System;
using System.Threading;
using System.Windows.Threading;
using JsonRPC;
using QuaraFen.Player.Contracts;
using QuaraFen.Player.Services;

namespace QuaraFen.Player
{
    /// <summary>
    /// The player's end of the ActiveX control's link (007): serves IQuaraFenRemoteControl over
    /// JSON-RPC on the port that "/port:" names, runs the calls on the player's thread, and calls
    /// the control back, one way, when a campaign starts or ends and a broadcast is loaded or
    /// unloaded. Without "/port:" the player is not remote controlled.
    /// </summary>
    public class QuaraFenRemoteControl : IQuaraFenRemoteControl, IDisposable
    {
        private readonly IPlayer player;
        private readonly Dispatcher dispatcher;
        private readonly MessageServer server;
        private readonly RPCHost host;

        public QuaraFenRemoteControl(IPlayer player, Dispatcher dispatcher)
        {
            this.player = player;
            this.dispatcher = dispatcher;

            string id, port;
            CommandLine.Arguments.TryGetValue("id", out id);
            Id = id;
            if (!CommandLine.Arguments.TryGetValue("port", out port))
                return;

            server = new MessageServer(int.Parse(port));
            host = new RPCHost(server);
            host.RegisterInterface<IQuaraFenRemoteControl>(this, true);
            player.OnNewBroadcast += playable => BroadcastLoaded();
            player.OnBroadcastRemoved += BroadcastUnloaded;
        }

        /// <summary>The connection id the control passed with "/id:".</summary>
        public string Id { get; private set; }

        private T OnPlayerThread<T>(Func<T> call)
        {
            if (dispatcher.CheckAccess())
                return call();
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEvent(false))
            {
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    try { result = call(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                }));
                done.WaitOne();
            }
            if (error != null)
                throw new InvalidOperationException(error.Message, error);
            return result;
        }

        private void OnPlayerThread(Action call)
        {
            OnPlayerThread(() => { call(); return 0; });
        }

        private static ComArrayList ToComArrayList(CampaignItem[] items)
        {
            var list = new ComArrayList();
            list.AddRange(items);
            return list;
        }

        public void SetAutoSchedule(bool state)
        {
            OnPlayerThread(() => player.AutoSchedule = state);
        }

        public bool GetAutoSchedule()
        {
            return OnPlayerThread(() => player.AutoSchedule);
        }

        public CampaignItem GetCampaignItemById(int id)
        {
            return OnPlayerThread(() => player.GetCampaignItemById(id));
        }

        public CampaignItem GetCampaignItemByPriority(int priority)
        {
            return OnPlayerThread(() => player.GetCampaignItemByPriority(priority));
        }

        public ComArrayList GetCampaignItemsByName(string name)
        {
            return ToComArrayList(OnPlayerThread(() => player.GetCampaignItemsByName(name)));
        }

        public ComArrayList GetCampaignItems()
        {
            return ToComArrayList(OnPlayerThread(() => player.GetCampaignItems()));
        }

        public void Stop()
        {
            OnPlayerThread(player.Stop);
        }

        public void Play(int campaignItemId)
        {
            OnPlayerThread(() => player.Play(campaignItemId));
        }

        public void PlayBroadcast()
        {
            OnPlayerThread(player.Play);
        }

        public bool GetHasBroadcastLoaded()
        {
            return OnPlayerThread(() => player.HasBroadcast);
        }

        public int GetCurrentlyPlayingCampaignId()
        {
            return OnPlayerThread(() => player.CurrentlyPlayingCampaignId);
        }

        // The player's events, passed on to the control (void calls: a server's proxy only sends).

        public void CampaignEnd(int id)
        {
            if (host != null)
                host.GetProxy<IQuaraFenRemoteControl>().CampaignEnd(id);
        }

        public void CampaignStart(int id)
        {
            if (host != null)
                host.GetProxy<IQuaraFenRemoteControl>().CampaignStart(id);
        }

        public void BroadcastLoaded()
        {
            if (host != null)
                host.GetProxy<IQuaraFenRemoteControl>().BroadcastLoaded();
        }

        public void BroadcastUnloaded()
        {
            if (host != null)
                host.GetProxy<IQuaraFenRemoteControl>().BroadcastUnloaded();
        }

        public void Dispose()
        {
            if (server != null)
                server.Dispose();
        }
    }
}
