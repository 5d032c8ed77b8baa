/*
 * Finishes on its first application, so it only delays a chain by its interval. Stop zeroes the
 * interval, which also resets the countdown so the next tick applies it.
 */
using System;

namespace Privivan.Drawing.Effects
{
    public class WaitEffect : Effect
    {
        private Int32 m_intDelay;

        public WaitEffect(int intDelay)
            : base(intDelay)
        {
            m_intDelay = intDelay;
        }

        public override Boolean Apply(IEffectConsumer objItem)
        {
            return true;
        }

        public override void Stop()
        {
            base.Stop();
            this.Interval = 0;
        }
    }
}
