using System;
using System.Timers;
using System.Threading;

namespace RsyncModule
{
    internal class SleepTimer
    {
        private System.Threading.TimerCallback dgtTimer;
        private System.Threading.Timer timer;
        private System.Threading.AutoResetEvent TimerFinish;

        private bool Result;

        public SleepTimer()
        {
        }

        public bool SetTimer(int _msec)
        {
            // Reset before the timer is armed, so a timeout that comes before StartTimer keeps its true.
            this.Result = false;
            this.TimerFinish = new AutoResetEvent(false);
            this.dgtTimer = new System.Threading.TimerCallback(TimeOutCallback);
            // Due time is _msec and period -1, so the callback fires once and never repeats. The
            // timer passes itself as state so the callback can set Result on this instance.
            this.timer = new System.Threading.Timer(this.dgtTimer, this, _msec, -1);
            return (true);
        }

        public bool StartTimer()
        {
            // Blocks the calling thread until either the due time elapses (Result true) or
            // timerBreak signals early (Result stays false); a timeout that has already come returns at once.
            this.TimerFinish.WaitOne();
            return (this.Result);
        }

        public void ClearTimer()
        {
            // Only drops references; the timer and event are not disposed here, so a callback
            // still pending finds no event and does nothing.
            this.dgtTimer = null;
            this.timer = null;
            this.TimerFinish = null;
        }

        public void timerBreak()
        {
            this.timer.Dispose();
            this.TimerFinish.Set();
        }

        private void TimeOutCallback(Object _obj)
        {
            // State is the SleepTimer passed in SetTimer, so Self is this same instance.
            SleepTimer Self = (SleepTimer)_obj;
            AutoResetEvent finish = Self.TimerFinish;
            if (finish == null)
            {
                return;
            }
            Self.Result = true;
            finish.Set();
        }
    }
}
