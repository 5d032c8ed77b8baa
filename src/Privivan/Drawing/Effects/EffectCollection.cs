/*
 * Stores a consumer's effects keyed by their runtime type, so a consumer holds at most one effect
 * of each concrete class. Lookups and removals go by type rather than by instance. The dictionary
 * is created on first use, and enumeration yields the stored effects. The effect manager uses
 * Contains, the indexer, Add and Remove(Type) to query, attach and detach effects.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Privivan.Drawing.Effects
{
    public class EffectCollection : ICollection<Effect>
    {
        private Dictionary<Type, Effect> m_lstEffects;

        public EffectCollection() { }

        /// <summary>
        /// Copies the entries of another collection. The Effect objects themselves are shared
        /// between both collections, not cloned.
        /// </summary>
        public EffectCollection(EffectCollection colEffects)
        {
            foreach (KeyValuePair<Type, Effect> kv in colEffects.Effects)
            {
                this.Effects.Add(kv.Key, kv.Value);
            }
        }

        private Dictionary<Type, Effect> Effects
        {
            get
            {
                if (m_lstEffects == null)
                {
                    m_lstEffects = new Dictionary<Type, Effect>();
                }
                return m_lstEffects;
            }
        }

        public bool Contains(Type objEffectType)
        {
            return this.Effects.ContainsKey(objEffectType);
        }

        /// <summary>
        /// Throws ArgumentException when no effect of that exact type is stored, so callers that
        /// may miss should check Contains first.
        /// </summary>
        public Effect this[Type objEffectType]
        {
            get
            {
                return GetEffectByTypeInternal(objEffectType, true);
            }
        }

        /// <summary>
        /// With bThrowOnException false, a missing type yields null instead of an exception.
        /// </summary>
        private Effect GetEffectByTypeInternal(Type objEffectType, Boolean bThrowOnException)
        {
            Effect objEffect = null;
            if (!this.Effects.TryGetValue(objEffectType, out objEffect))
            {
                if (bThrowOnException) throw new ArgumentException("Type does not exist in collection!");
                return null;
            }
            return objEffect;
        }

        /// <summary>
        /// The key is the effect's runtime type, so a FadeInOutEffect and a FadeEffect occupy
        /// separate slots. Adding a second effect of a type already present throws from
        /// Dictionary.Add.
        /// </summary>
        public void Add(Effect objEffect)
        {
            Type t = objEffect.GetType();
            this.Effects.Add(t, objEffect);
        }

        #region ICollection<Effect> Members

        public void Clear()
        {
            this.Effects.Clear();
        }

        public Boolean Contains(Effect item)
        {
            throw new ApplicationException("The method or operation is not implemented.");
        }

        public void CopyTo(Effect[] array, Int32 arrayIndex)
        {
            throw new ApplicationException("The method or operation is not implemented.");
        }

        public Int32 Count
        {
            get { return this.Effects.Count; }
        }

        public Boolean IsReadOnly
        {
            get { return false; }
        }

        public Boolean Remove(Effect item)
        {
            throw new ApplicationException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns false when no effect of that type is stored, and true once it has been removed.
        /// </summary>
        public Boolean Remove(Type objEffectType)
        {
            Effect objEffect = null;
            if (this.Effects.TryGetValue(objEffectType, out objEffect))
            {
                if (!this.Effects.Remove(objEffectType))
                    throw new ApplicationException("Unable to remove effect!");
                return true;
            }
            return false;
        }

        #endregion

        #region IEnumerable<Effect> Members

        public IEnumerator<Effect> GetEnumerator()
        {
            return this.Effects.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Effects.GetEnumerator();
        }

        #endregion
    }
}
