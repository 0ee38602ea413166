/*
 * Extends DispatcherTimer so that a repeating tick timer and a timeout timer can each run a
 * caller-supplied callback on the dispatcher thread. Each static starter stores the given timer in
 * its own static slot, sets its interval and callback, subscribes the matching tick handler and
 * starts it. The static Dispose stops both timers and removes their handlers. The callback
 * receives the timer itself, so it can stop or inspect it.
 */
using System;
using System.Windows.Threading;

namespace DsjFwInstaller
{
    public class DispatcherTimers : DispatcherTimer
    {
        public DispatcherTimers(DispatcherPriority priority) : base(priority)
        {

        }
        /// <summary>
        /// Both tick handlers call this with the timer itself; when it is null, a tick does
        /// nothing.
        /// </summary>
        public Action<DispatcherTimers> Callback { get; set; }
        private static DispatcherTimers _dispatcherTimeInterval;
        private static DispatcherTimers _dispatcherTimeOut;
        /// <summary>
        /// Each call adds one more Tick subscription, so passing the same timer twice makes the
        /// callback run twice per tick; the priority argument is not applied here.
        /// </summary>
        public static DispatcherTimers DispatcherInterval(DispatcherTimers dispatcherTimer, DispatcherPriority priority, TimeSpan duration, Action<DispatcherTimers> callback)
        {
            _dispatcherTimeInterval = dispatcherTimer;
            _dispatcherTimeInterval.Interval = duration;
            _dispatcherTimeInterval.Callback = callback;
            _dispatcherTimeInterval.Tick += _dispatcherTimeInterval.HandleTick;
            _dispatcherTimeInterval.Start();
            return _dispatcherTimeInterval;
        }
        /// <summary>
        /// DispatcherTimer repeats, so this fires every duration until stopped; a one-shot timeout
        /// needs its callback to call Stop or Dispose.
        /// </summary>
        public static DispatcherTimers DispatcherTimeOut(DispatcherTimers dispatcherTimeOut, DispatcherPriority priority, TimeSpan duration, Action<DispatcherTimers> callback)
        {
            _dispatcherTimeOut = dispatcherTimeOut;
            _dispatcherTimeOut.Interval = duration;
            _dispatcherTimeOut.Callback = callback;
            _dispatcherTimeOut.Tick += _dispatcherTimeOut.TimeOutTick;
            _dispatcherTimeOut.Start();
            return _dispatcherTimeOut;
        }
        public void HandleTick(object sender, EventArgs e)
        {
            if (Callback != null)
                Callback(this);
        }
        public void TimeOutTick(object sender, EventArgs e)
        {
            if (Callback != null)
                Callback(this);
        }
        public static void Dispose(DispatcherTimers dispatcherInterval, DispatcherTimers dispatcherTimeOut)
        {
            if (dispatcherInterval != null)
                dispatcherInterval.Stop();
            if (dispatcherTimeOut != null)
                dispatcherTimeOut.Stop();
            // The handlers are removed only when both timers are given; with one null, that timer
            // is stopped but keeps its handler.
            if(dispatcherInterval != null && dispatcherTimeOut != null)
            {
                dispatcherInterval.Tick -= dispatcherInterval.HandleTick;
                dispatcherTimeOut.Tick -= dispatcherTimeOut.TimeOutTick;
            }      
        }
    }
}
