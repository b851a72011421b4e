/*
 * Keeps one countdown counter per monitored item, each started from its configured value in
 * LanbeLixMicon.items.interval. Tick decrements every counter by one and ResetAll restores every
 * counter to its start value; a caller can also reset one counter through its public field. A
 * counter reports Elapsed once it has been ticked down to zero or below.
 */
using LanbeLixLibrary;
using System.Collections.Generic;

namespace ZenriTec
{
    public class MonitoringIntervals
    {
        public TimeInterval Temperature;
        public TimeInterval FanSpeed;
        public TimeInterval HddStatus;
        public TimeInterval HddConnection;
        public TimeInterval Psu;
        public TimeInterval WindowsBackup;
        public TimeInterval CMOS;
        public TimeInterval OnlineUpdate;

        public MonitoringIntervals()
        {
            Temperature = new TimeInterval(LanbeLixMicon.items.interval.temperature);
            FanSpeed = new TimeInterval(LanbeLixMicon.items.interval.fanSpeed);
            HddStatus = new TimeInterval(LanbeLixMicon.items.interval.hddStatus);
            HddConnection = new TimeInterval(LanbeLixMicon.items.interval.hddConnection);
            Psu = new TimeInterval(LanbeLixMicon.items.interval.psu);
            WindowsBackup = new TimeInterval(LanbeLixMicon.items.interval.windowsBackup);
            CMOS = new TimeInterval(LanbeLixMicon.items.interval.cmos);
            OnlineUpdate = new TimeInterval(LanbeLixMicon.items.interval.onlineUpdate);

            // Only counters added to this list are ticked and reset in bulk, so a new field must
            // also be added here.
            intervals.Add(Temperature);
            intervals.Add(FanSpeed);
            intervals.Add(HddStatus);
            intervals.Add(HddConnection);
            intervals.Add(Psu);
            intervals.Add(WindowsBackup);
            intervals.Add(CMOS);
            intervals.Add(OnlineUpdate);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this list already exists when the
        /// Adds above run.
        /// </summary>
        private List<TimeInterval> intervals = new List<TimeInterval>();
        public void ResetAll()
        {
            intervals.ForEach(delegate (TimeInterval i) { i.Reset(); });
        }

        public void Tick()
        {
            intervals.ForEach(delegate (TimeInterval i) { i.Tick(); });
        }
    }

    public class TimeInterval
    {
        private int interval;
        private int current;

        /// <summary>
        /// Starts the countdown full, so a value of 3 reports Elapsed after exactly three Tick
        /// calls.
        /// </summary>
        public TimeInterval(int value)
        {
            interval = value;
            Reset();
        }

        public void Reset()
        {
            current = interval;
        }

        public void Tick()
        {
            // No lower bound, so current keeps going negative until Reset and Elapsed stays true
            // meanwhile.
            current--;
        }

        public bool Elapsed()
        {
            // A configured value of zero or less is elapsed from construction on.
            return current <= 0 ? true : false;
        }
    }
}
