/*
 * Drives the player end to end over JSON-RPC. The test puts a port and an id into the command-line
 * arguments and starts the player. It then connects a message client to that port, as the ActiveX
 * side does, and registers a fake control on an RPC host so the player's callbacks are recorded on
 * it. Queries and commands go through a proxy, and campaign visibility is published on the
 * player's thread to trigger callbacks. Void calls go one way, so the test polls for their
 * effects, and Received polls the fake's recorded calls.
 */
using System;
using System.Linq;
using System.Threading;
using JsonRPC;
using Microsoft.Practices.Composite.Events;
using QuaraFen.Shared.Events;
using QuaraFen.Shared.Playable;
using QuaraFen.Player;
using QuaraFen.Player.Contracts;
using QuaraFen.Player.Services;
using QuaraFen.Shared.Contracts;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Enterprise.Tests
{
    public class QuaraFenPlayerTests
    {
        /// <summary>Waits until the ActiveX side has received the call.</summary>
        static void Received( Fake<IQuaraFenRemoteControl> control, string call, object argument = null )
        {
            // Polls up to 100 times, 100 ms apart (about ten seconds), for a recorded call with
            // this name. When an argument is given, the call's first argument must also equal it;
            // a null argument matches any call of that name.
            for (int i = 0; i < 100 && !control.CallsSoFar().Any( c => c.Item1 == call && (argument == null || argument.Equals( c.Item2[0] )) ); i++)
                Thread.Sleep( 100 );
            // Checks once more after the loop, so a timeout fails the test through the assertion
            // instead of passing silently.
            Assert.Contains( control.CallsSoFar(), c => c.Item1 == call && (argument == null || argument.Equals( c.Item2[0] )) );
        }

        [Fact]
        public void RemoteControlServesThePlayerOverJsonRpcAndCallsTheActiveXSideBack()
        {
            // The player reads its port and id from these arguments when it starts, so they are
            // set first and removed again in finally so that later tests don't inherit them.
            int port = JsonRpcTests.FreePort();
            CommandLine.Arguments["port"] = port.ToString();
            CommandLine.Arguments["id"] = "7f3a";
            var activeX = new Fake<IQuaraFenRemoteControl>();
            try
            {
                using (var start = new PlayerServicesStart())
                using (var connected = new ManualResetEventSlim())
                {
                    RPCHost host = null;
                    MessageClient client = null;
                    IPlayable broadcast = null;
                    QuaraFenRemoteControl remote = null;
                    // Everything the ActiveX side needs is wired inside the start callback, so the
                    // remote control exists and a client is attached by the time BroadcastLoaded
                    // is awaited below.
                    var player = start.StartPlayer( p =>
                    {
                        // As 009's module registers it; the player's main view creates it before the player starts.
                        start.Container.RegisterType<IQuaraFenRemoteControl, QuaraFenRemoteControl>( new ContainerControlledLifetimeManager() );
                        // The container-controlled lifetime makes this the one shared instance.
                        // The cast keeps the concrete object for Id and Dispose below.
                        remote = (QuaraFenRemoteControl) start.Container.Resolve<IQuaraFenRemoteControl>();
                        p.OnNewBroadcast += b => broadcast = b;
                        // The ActiveX side connects.
                        client = new MessageClient( "127.0.0.1", port );
                        client.OnConnected += s => connected.Set();
                        // Waits up to ten seconds for the TCP connection; the RPC host is only
                        // built on a connected client.
                        Assert.True( connected.Wait( 10000 ) );
                        host = new RPCHost( client );
                        host.RegisterInterface<IQuaraFenRemoteControl>( activeX.Object, true );
                    } );
                    // Id comes straight from the "id" argument set above.
                    Assert.Equal( "7f3a", remote.Id );
                    Received( activeX, "BroadcastLoaded" );

                    // Calls that return a value wait for the player's answer, so these getters see
                    // the player's state synchronously.
                    var proxy = host.GetProxy<IQuaraFenRemoteControl>();
                    Assert.True( proxy.GetHasBroadcastLoaded() );
                    // Item 70 is Summer and item 71 is Hours, in that priority order. The lookup
                    // by "hours" finds Hours, so name matching ignores case for this data.
                    Assert.Equal( "Summer", proxy.GetCampaignItemById( 70 ).Name );
                    Assert.Equal( 71, proxy.GetCampaignItemByPriority( 1 ).Id );
                    Assert.Equal( 71, ((CampaignItem) proxy.GetCampaignItemsByName( "hours" ).Item( 0 )).Id );
                    Assert.Equal( new[] { "Summer", "Hours" }, proxy.GetCampaignItems().Cast<CampaignItem>().Select( c => c.Name ) );

                    // A campaign shows and hides (as the broadcast's playlist hears it): the ActiveX side is told.
                    proxy.Play( 70 );
                    // The publish goes through the player thread's Run, which waits for it and
                    // rethrows any failure. Child 0 of the broadcast is the Summer campaign, and
                    // the 0 returned only fills Run's Func signature.
                    Action<bool> summerShows = visible => start.Thread.Run( () =>
                    {
                        start.Container.Resolve<IEventAggregator>().GetEvent<CampaignVisibilityChangedEvent>().Publish( new CampaignVisibilityChangedEventArgument { Campaign = (CampaignPlayable) broadcast.ChildPlayables[0], IsVisible = visible } );
                        return 0;
                    } );
                    summerShows( true );
                    Received( activeX, "CampaignStart", 70 );
                    // While Summer is visible, the player reports it as the campaign playing now.
                    Assert.Equal( 70, proxy.GetCurrentlyPlayingCampaignId() );
                    summerShows( false );
                    Received( activeX, "CampaignEnd", 70 );
                    // Stop returns at once; its effect is seen only once the broadcast's status
                    // reaches Unloaded.
                    proxy.Stop();
                    // (Void calls go one way: the test waits for their effect.)
                    Func<PlayableStatus> status = () => start.Thread.Run( () => broadcast.CurrentStatus );
                    // Polls up to 50 times at 100 ms, about five seconds, reading the status on
                    // the player's thread each time.
                    for (int i = 0; i < 50 && status() != PlayableStatus.Unloaded; i++)
                        Thread.Sleep( 100 );
                    Assert.Equal( PlayableStatus.Unloaded, status() );
                    Assert.True( proxy.GetAutoSchedule() );
                    proxy.SetAutoSchedule( false );
                    Assert.False( proxy.GetAutoSchedule() );
                    // With auto-scheduling off, an explicit PlayBroadcast must still load the
                    // broadcast again, so the status leaves Unloaded.
                    proxy.PlayBroadcast();
                    for (int i = 0; i < 50 && status() == PlayableStatus.Unloaded; i++)
                        Thread.Sleep( 100 );
                    Assert.NotEqual( PlayableStatus.Unloaded, status() );

                    // The player is disposed on its own thread, and this should make the player
                    // send BroadcastUnloaded to the ActiveX side.
                    start.Thread.Run( () => { ((IDisposable) player).Dispose(); return 0; } );
                    Received( activeX, "BroadcastUnloaded" );
                    client.Dispose();
                    remote.Dispose();
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the shared argument table is left without
                // these two keys.
                CommandLine.Arguments.Remove( "port" );
                CommandLine.Arguments.Remove( "id" );
            }
        }
    }
}
