/*
 * Sends data on a schedule by having a repeating timer call the subclass's GetAndSendData with
 * each tick's signal time. The constructor sizes the timer from UpdateInterval and starts it
 * unless ForceStart returns false. Both are read inside the base constructor, before any subclass
 * constructor body has run. Every tick and every SuppressUpdate call pass through one lock, and a
 * call that finds it held returns at once instead of waiting.
 */
using System;
using System.Timers;
using Microsoft.AspNet.SignalR.Hubs;

namespace CaldeDor.Services.SignalR
{
    public abstract class TickerBase
    {
        private readonly Timer _timer;
        private readonly object _updateLock = new object();
        private volatile bool _updating;

        protected TickerBase(IHubConnectionContext<dynamic> clients)
        {
            Clients = clients;

            // The interval is read once here, so changing UpdateInterval later does not retune the
            // timer.
            _timer = new Timer(UpdateInterval.TotalMilliseconds);
            _timer.Elapsed += OnTimerElapsed;
            _timer.AutoReset = true;

            if (ForceStart)
            {
                Start();
            }
        }

        protected abstract void GetAndSendData(object state = null);

        protected abstract TimeSpan UpdateInterval { get; }

        protected IHubConnectionContext<dynamic> Clients { get; set; }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            OnTimerUpdate(e.SignalTime);
        }

        private void OnTimerUpdate(Object state)
        {
            // A tick that comes while an update holds this lock is skipped, so only one
            // GetAndSendData runs at a time.
            if (!System.Threading.Monitor.TryEnter(_updateLock))
            {
                return;
            }

            try
            {
                if (_updating)
                {
                    return;
                }

                _updating = true;

                try
                {
                    GetAndSendData(state);
                }
                finally
                {
                    // Cleared in finally so a throwing GetAndSendData still lets later ticks run.
                    _updating = false;
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(_updateLock);
            }
        }

        protected virtual bool ForceStart
        {
            get { return true; }
        }
        /// <summary>
        /// Runs an update now with the caller's state through the same guard, so it does nothing if
        /// an update is already running.
        /// </summary>
        public virtual void SuppressUpdate(Object state = null)
        {
            OnTimerUpdate(state);
        }

        public void Start()
        {
            if (!_timer.Enabled)
            {
                _timer.Start();
            }
        }

        public void Stop()
        {
            if (_timer.Enabled)
            {
                _timer.Stop();
            }
        }
    }
}
