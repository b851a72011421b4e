using System;
using System.Threading;

namespace RsyncModule
{
    /// <summary>
    /// One-shot wait. SetTimer arms the timer, and StartTimer then blocks until the timeout
    /// (returns true) or timerBreak (returns false).
    /// </summary>
    class SleepTimer
    {
        private TimerCallback dgtTimer;
        private Timer timer;
        private AutoResetEvent TimerFinish;
        private Boolean Result;

        public SleepTimer()
		{
		}

        public Boolean SetTimer(int _msec)
        {
            // Result is reset before the timer is armed, so an early timerBreak yields false and a
            // timeout that comes before StartTimer keeps its true.
            Result = false;
            TimerFinish = new AutoResetEvent(false);
            dgtTimer = new TimerCallback(TimeOutCallback);
            timer = new Timer(dgtTimer, this, _msec, -1);
            return true;
        }

        public Boolean StartTimer()
        {
            // SetTimer must be called first, or TimerFinish is null.
            TimerFinish.WaitOne();
	        return Result;
        }

        public void ClearTimer()
        {
            dgtTimer = null;
            timer = null;
            TimerFinish = null;
        }

        public void timerBreak()
        {
            timer.Dispose();
            TimerFinish.Set();
        }

        private void TimeOutCallback(Object _obj)
        {
            SleepTimer myself = (SleepTimer)_obj;
            AutoResetEvent finish = myself.TimerFinish;
            if (finish == null)
            {
                return;
            }
            myself.Result = true;
            finish.Set();
        }
    }

}
