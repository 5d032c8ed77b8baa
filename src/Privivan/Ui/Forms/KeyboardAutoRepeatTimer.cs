using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A timer that repeats like a held key: the first tick comes after the keyboard repeat
    /// delay of the system, the following ones at the keyboard repeat rate.
    /// </summary>
    public class KeyboardAutoRepeatTimer : SafeTimer
    {
        public KeyboardAutoRepeatTimer() : base(DelayInMilliseconds)
        {
        }

        /// <summary>
        /// The keyboard repeat delay: SystemInformation.KeyboardDelay runs from 0 (about 250 ms)
        /// to 3 (about 1 second).
        /// </summary>
        public static double DelayInMilliseconds => (Math.Max(0, Math.Min(3, SystemInformation.KeyboardDelay)) + 1) * 250.0;

        /// <summary>
        /// The time between repeats: SystemInformation.KeyboardSpeed runs from 0 (about 2.5
        /// repetitions a second) to 31 (about 30 a second).
        /// </summary>
        public static double RepeatIntervalInMilliseconds => 1000.0 / (2.5 + Math.Max(0, Math.Min(31, SystemInformation.KeyboardSpeed)) * (30.0 - 2.5) / 31.0);

        /// <summary>Starts with the repeat delay when the timer is not running.</summary>
        public override void Start()
        {
            if (!IsRunning)
            {
                IntervalInMilliseconds = DelayInMilliseconds;
            }
            base.Start();
        }

        /// <summary>After the first tick the timer goes on at the repeat rate.</summary>
        protected override void OnTick(SafeTimerTickEventArgs e)
        {
            base.OnTick(e);
            double dblRepeatInterval = RepeatIntervalInMilliseconds;
            if (IsRunning && IntervalInMilliseconds != dblRepeatInterval)
            {
                IntervalInMilliseconds = dblRepeatInterval;
            }
        }
    }
}
