/*
 * Runs a TickerBase subclass against a SignalR hub context and checks its timing. The subclass
 * records the state and thread ID of every update. Fail makes a single update throw, and Gate can
 * hold an update in progress. The tests check that periodic updates stop and restart with Stop and
 * Start, and that SuppressUpdate runs on the calling thread and lets exceptions through. They also
 * check that ticks falling due while an update is still running are dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using CaldeDor.Services.SignalR;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using Xunit;

namespace CaldeDor.Tests
{
    public class TestHub : Hub, IJoinHub
    {
        /// <summary>
        /// Adds the calling connection to the named group; the parameters are not used.
        /// </summary>
        public Task Join(string group, string parameters) => Groups.Add(Context.ConnectionId, group);
    }

    public class TestTicker : TickerBase
    {
        public readonly ConcurrentQueue<Tuple<object, int>> Updates = new ConcurrentQueue<Tuple<object, int>>();
        public ManualResetEventSlim Gate = new ManualResetEventSlim(true);
        public bool Fail;

        public TestTicker(IHubConnectionContext<dynamic> clients) : base(clients) { }

        protected override TimeSpan UpdateInterval => TimeSpan.FromMilliseconds(20);

        protected override void GetAndSendData(object state = null)
        {
            // Fail is cleared before the throw, so only the next update fails.
            if (Fail) { Fail = false; throw new InvalidOperationException("no data"); }
            Updates.Enqueue(Tuple.Create(state, Thread.CurrentThread.ManagedThreadId));
            Clients.All.tick(state);
            // Gate starts set, so updates return at once; resetting it holds the update here.
            Gate.Wait();
        }
    }

    public class TickerTests
    {
        private static TestTicker NewTicker() => new TestTicker(GlobalHost.ConnectionManager.GetHubContext<TestHub>().Clients);

        [Fact]
        public void Ticker()
        {
            var ticker = NewTicker();
            // Updates arrive without a call to Start, so a new ticker is expected to be running
            // already.
            Assert.True(SpinWait.SpinUntil(() => ticker.Updates.Count >= 2, 5000));
            Assert.IsType<DateTime>(ticker.Updates.ToArray()[0].Item1);

            ticker.Stop();
            // The pause lets any update still in flight finish before the count is taken.
            Thread.Sleep(100);
            var count = ticker.Updates.Count;
            Thread.Sleep(200);
            Assert.Equal(count, ticker.Updates.Count);

            ticker.Fail = true;
            Assert.Throws<InvalidOperationException>(() => ticker.SuppressUpdate("fails"));
            ticker.SuppressUpdate("now");
            // The failing call enqueued nothing, so index count is the entry added by the "now"
            // call.
            var last = ticker.Updates.ToArray()[count];
            Assert.Equal("now", last.Item1);
            // The update ran on the test thread, so SuppressUpdate runs synchronously.
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, last.Item2);

            ticker.Start();
            Assert.True(SpinWait.SpinUntil(() => ticker.Updates.Count > count + 1, 5000));
            ticker.Stop();
        }

        [Fact]
        public void TickDuringRunningUpdate_IsSkipped()
        {
            var ticker = NewTicker();
            ticker.Stop();
            Thread.Sleep(100);
            // Empties the queue so that only updates made after the restart are counted.
            while (ticker.Updates.TryDequeue(out _)) { }
            ticker.Gate.Reset();
            ticker.Start();
            Assert.True(SpinWait.SpinUntil(() => ticker.Updates.Count == 1, 5000));
            // At a 20 ms interval, about fifteen ticks fall due while the first update is blocked.
            // Only that one update may be recorded.
            Thread.Sleep(300);
            ticker.Stop();
            // Gate is released only after Stop, so no further tick can add an update once the
            // blocked one finishes.
            ticker.Gate.Set();
            Thread.Sleep(200);

            Assert.Single(ticker.Updates);
        }
    }
}
