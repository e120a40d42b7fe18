using System;
using System.Linq;
using System.Threading;
using TimeServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Meta
{
    public class CloudTimeManagerTests : SceneTest
    {
        private static CloudTimeManager Manager(Action loaded, params CloudTimeServer[] servers)
        {
            var go = new GameObject("CloudTimeManager");
            // The object is inactive while set up, so servers and the listener are in place before
            // the manager starts.
            go.SetActive(false);
            var manager = go.AddComponent<CloudTimeManager>();
            manager.cloudTimeFormats = servers.Select(s => new CloudTimeManager.CloudTime { name = s.Url, url = s.Url, timeFormat = "yyyy-MM-ddTHH:mm:ssZ" }).ToArray();
            manager.onLoadTimeData += loaded;
            go.SetActive(true);
            return manager;
        }

        private static void FramesUntil(Func<bool> done)
        {
            // Requests go over the network, so this waits real time: up to 500 rounds of 10 ms.
            for (int i = 0; i < 500 && !done(); i++)
            {
                Thread.Sleep(10);
                Frames(1, 0.01f);
            }
            Assert.True(done());
        }

        [Fact]
        public void FirstGoodAnswerSetsTheTimeThatTicksEachSecondAndResyncsIn12Hours()
        {
            var down = CloudTimeServer.Start();
            down.Down = true;
            var server = CloudTimeServer.Start();
            int loads = 0, ticks = 0;
            Action tick = () => ticks++;
            // The first server is down, so the time must come from the second.
            var manager = Manager(() => loads++, down, server);
            manager.AddOnTickListener(tick);
            FramesUntil(() => manager.IsLoaded);
            Assert.Equal(CloudTimeManager.State.Initialized, CloudTimeManager.currentState);
            Assert.InRange((DateTime.Now - CloudTimeManager.cloudTimeDate).TotalSeconds, -5, 5);

            var start = CloudTimeManager.now;
            ticks = 0;
            // Three 1 s frames give three ticks and move now on by 3 s.
            Frames(3, 1f);
            Assert.Equal((3, start.AddSeconds(3)), (ticks, CloudTimeManager.now));
            manager.RemoveOnTickListener(tick);
            // After 12 hours the manager asks again; the removed listener no longer ticks, and the
            // resync does not raise onLoadTimeData.
            Frames(12 * 3600, 1f);
            FramesUntil(() => server.Requests == 2 && manager.IsLoaded);
            Assert.Equal((3, 1), (ticks, loads));
        }

        [Fact]
        public void EveryAddressFailingEndsTheLoadFailedAndReconnectAsksAgain()
        {
            // currentState is static, so it is reset in case another test left it initialised.
            CloudTimeManager.currentState = CloudTimeManager.State.NotInitialized;
            var server = CloudTimeServer.Start();
            server.Down = true;
            int loads = 0;
            var manager = Manager(() => loads++, server, server);
            FramesUntil(() => manager.IsLoaded);
            // Each of the two entries is tried once before the load ends failed, raised a single
            // time.
            Assert.Equal((CloudTimeManager.State.FailedToInitialize, 1, 2), (CloudTimeManager.currentState, loads, server.Requests));

            manager.Reconnect();
            FramesUntil(() => manager.IsLoaded);
            // Reconnect tries both entries again, so the request count reaches 4.
            Assert.Equal((CloudTimeManager.State.FailedToInitialize, 4), (CloudTimeManager.currentState, server.Requests));

            // The second entry points at a port where nothing listens, so only the test server can
            // answer.
            manager.cloudTimeFormats[1].url = "http://127.0.0.1:1/";
            // A server that is down, empty JSON, non-JSON, and a time in a layout other than
            // timeFormat must each fail.
            foreach (var body in new[] { null, "{}", "time", "{\"datetime\":\"2026-01-01 10:00:00\"}" })
            {
                (server.Down, server.Body) = (body == null, body);
                manager.Reconnect();
                FramesUntil(() => manager.IsLoaded);
                Assert.Equal(CloudTimeManager.State.FailedToInitialize, CloudTimeManager.currentState);
            }
            (server.Down, server.Body) = (false, null);
            manager.Reconnect();
            FramesUntil(() => manager.IsLoaded);
            Assert.Equal(CloudTimeManager.State.Initialized, CloudTimeManager.currentState);
        }
    }
}
