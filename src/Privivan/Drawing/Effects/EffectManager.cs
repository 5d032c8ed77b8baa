/*
 * Animates effects on consumers with a single 10 ms timer. AddEffect attaches an effect to a
 * consumer, registers the consumer and starts the timer. Each tick counts down every effect and
 * applies those whose countdown has run out. Effects whose Apply returns true are removed,
 * consumers left without effects are dropped, and the timer stops once no consumers remain.
 * GetEffect, AddEffect, RemoveEffect and the tick handler all take the same lock object.
 */
using System;
using System.Collections.Generic;

namespace Privivan.Drawing.Effects
{
    public class EffectManager
    {
        private readonly object m_objLock = new Object();
        private List<IEffectConsumer> m_objItems;
        private SafeTimer m_objTimer;
        private const int TIMER_INTERVAL = 10;

        public EffectManager()
        {
            this.Timer.IntervalInMilliseconds = TIMER_INTERVAL;
            this.Timer.Tick += new SafeTimerTickEventHandler(this.Timer_Tick);
        }

        private SafeTimer Timer
        {
            get
            {
                if (m_objTimer == null)
                {
                    m_objTimer = new SafeTimer();
                }
                return m_objTimer;
            }
        }

        private List<IEffectConsumer> Items
        {
            get
            {
                if (m_objItems == null)
                {
                    m_objItems = new List<IEffectConsumer>();
                }
                return m_objItems;
            }
        }


        public Effect GetEffect(IEffectConsumer objItem, Type tEffect, Boolean bThrowOnException)
        {
            lock (this.m_objLock)
            {
                // With bThrowOnException true, a missing type reaches the collection indexer,
                // which throws ArgumentException.
                if (!bThrowOnException && !objItem.Effects.Contains(tEffect)) return null;
                return objItem.Effects[tEffect];
            }
        }

        public void AddEffect(IEffectConsumer objItem, Effect tEffect)
        {
            if (objItem == null) throw new ArgumentNullException("objItem");
            if (tEffect == null) throw new ArgumentNullException("tEffect");

            lock (this.m_objLock)
            {
                objItem.Effects.Add(tEffect);

                // A consumer appears in the list once, however many effects it carries.
                if (!this.Items.Contains(objItem)) this.Items.Add(objItem);
            }

            this.Timer.Start();
        }

        public Boolean RemoveEffect(IEffectConsumer objItem, Type tEffect, Boolean bThrowOnException)
        {
            if (objItem == null) throw new ArgumentNullException("objItem");
            if (tEffect == null) throw new ArgumentNullException("tEffect");

            lock (this.m_objLock)
            {
                // The consumer stays in the list even when its last effect is removed; the next
                // tick drops it.
                if (!objItem.Effects.Remove(tEffect))
                {
                    if (bThrowOnException) throw new ArgumentException("The effect does not exist in the collection!", "tEffect");
                    return false;
                }
                return true;
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            lock (this.m_objLock)
            {
                if (this.Items.Count > 0)
                {
                    // Each tick works on copies of the consumer list and of each effect
                    // collection, so removing finished effects and consumers inside the loop does
                    // not disturb iteration.
                    List<IEffectConsumer> lstConsumers = new List<IEffectConsumer>(this.Items);
                    for (int i = 0; i < lstConsumers.Count; i++)
                    {
                        IEffectConsumer objItem = lstConsumers[i];
                        lock (objItem)
                        {
                            EffectCollection colEffects = objItem.Effects;
                            List<Effect> lstEffects = new List<Effect>(colEffects);
                            for (int x = 0; x < lstEffects.Count; x++)
                            {
                                Effect objEffect = lstEffects[x];

                                // Each tick subtracts 10 ms. An effect with interval 30 goes 30,
                                // 20, 10, 0 and fires on the third tick, after which Reset
                                // restores 30. An interval of 0 drops below zero at once and fires
                                // on every tick.
                                objEffect.IntervalStep -= TIMER_INTERVAL;
                                if (objEffect.IntervalStep <= 0)
                                {
                                    if (objEffect.Apply(objItem))
                                    {
                                        // Finished effects are removed by type, which matches the
                                        // single slot the collection keeps for that type.
                                        colEffects.Remove(objEffect.GetType());
                                    }

                                    objEffect.Reset();
                                }
                            }
                            if (colEffects.Count == 0)
                            {
                                this.Items.Remove(objItem);
                            }
                        }
                        // Every consumer still in the copied list is repainted on each tick,
                        // whether or not any of its effects fired.
                        objItem.Invalidate();
                    }
                    if (this.Items.Count == 0)
                    {
                        this.Timer.Stop();
                    }
                }
            }
        }
    }
}
