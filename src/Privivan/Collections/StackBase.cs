using System;
using System.Collections;
using System.Collections.Generic;

namespace Privivan.Collections
{
    /// <summary>
    /// Last in, first out (LIFO)
    /// </summary>
    [Serializable]
    public class StackBase<T> : ListBase<T>
    {
        #region Constructors

        /// <summary>
        /// Create a new StackBase.
        /// </summary>
        public StackBase()
        {
        }

        /// <summary>
        /// Create a new StackBase.
        /// </summary>
        /// <param name="objEnumerable">The items.</param>
        public StackBase(IEnumerable<T> objEnumerable)
            : base(objEnumerable)
        {
        }

        /// <summary>
        /// Create a new StackBase.
        /// </summary>
        public StackBase(Int32 intCapacity)
            : base(intCapacity)
        {
        }

        #endregion

        #region Public Methods

        #region GetEnumerator

        /// <summary>
        /// Returns an IEnumerator for this StackBase.
        /// [Iterates in reverse!]
        /// </summary>
        /// <returns>An IEnumerator for this StackBase.</returns>
        public override IEnumerator<T> GetEnumerator()
        {
            // Enumerates from the top, so foreach sees the last pushed item first. The indexer
            // keeps bottom-to-top order.
            return new StackEnumerator(this);
        }
        #endregion

        #region Peek

        /// <summary>
        /// Returns the item at the top of the Stack without removing it.
        /// </summary>
        public T Peek()
        {
            // The top is the last slot. On an empty stack the index is -1 and the array access
            // throws.
            Int32 intIndex = this.Count - 1;
            return this[intIndex];
        }
        #endregion

        #region Pop

        /// <summary>
        /// Pops the last item from the list and removes it.
        /// </summary>
        public T Pop()
        {
            Int32 intIndex = this.Count - 1;
            T objItem = this[intIndex];
            // Removing the last slot shifts nothing and raises the Remove events.
            this.RemoveAt(intIndex);
            return objItem;
        }
        #endregion

        #region Push

        /// <summary>Inserts an object at the top of the Stack.</summary>
        /// <param name="objItem">The Object to push onto the stack.</param>
        public void Push(T objItem)
        {
            // The top is the end of the list, so push and pop never shift other items.
            this.Add(objItem);
        }
        #endregion
        #endregion

        #region Nested Types

        /// <summary>
        /// Stack enumerator
        /// </summary>
        [Serializable]
        public class StackEnumerator
            : DisposableObject, IEnumerator<T>
        {
            #region Constants / Fields

            /// <summary>
            /// INITIALIZE marks that MoveNext has not run yet. END (-1) marks that the enumeration
            /// is finished and doubles as the index one below the bottom.
            /// </summary>
            private const Int32 INITIALIZE = -2;
            private const Int32 END = -1;

            StackBase<T> m_objStack;
            T m_objCurrent;
            int m_intIndex = INITIALIZE;
            int m_intVersion = END;

            #endregion
            #region Constructors

            /// <summary>
            /// Creates an enumerator for the stack.
            /// </summary>
            /// <param name="objStack">The stack.</param>
            public StackEnumerator(
                StackBase<T> objStack)
            {
                if (objStack == null)
                {
                    throw new ArgumentNullException("objStack");
                }

                m_objStack = objStack;
                // This is the version snapshot MoveNext and Reset compare against.
                m_intVersion = objStack.Version;
            }

            #endregion
            #region DisposableObject Members

            /// <summary>
            /// Dispose managed and unmanaged resources
            /// </summary>
            protected override void Dispose(
                Boolean bIsDisposing)
            {
                if (IsDisposed == false)
                {
                    if (bIsDisposing == true)
                    {
                        m_objStack = null;
                        m_objCurrent = default(T);
                        m_intIndex = END;
                    }
                }
                base.Dispose(bIsDisposing);
            }
            #endregion

            #region IEnumerator's methods and properties
            #region MoveNext

            /// <summary>
            /// Progresses the enumerator to the next element.
            /// </summary>
            /// <returns>true if not at the end of the list, false otherwise.</returns>
            public bool MoveNext()
            {
                // Any change to the stack after this enumerator was created, including Push or
                // Pop, makes MoveNext throw.
                if (m_intVersion != m_objStack.Version)
                {
                    throw new ApplicationException("The list has changed!");
                }
                if (m_intIndex == INITIALIZE)
                {
                    // The first call starts at the top. On an empty stack the index becomes -1,
                    // which equals END, so later calls return false.
                    m_intIndex = (m_objStack.Count - 1);
                    m_objCurrent = (m_intIndex < 0) ? default(T) : m_objStack[m_intIndex];
                    return (m_intIndex >= 0);
                }
                if (m_intIndex == END)
                {
                    return false;
                }
                // Stepping below the bottom item lands on -1, the END state, and Current then
                // throws.
                m_intIndex--;
                if (m_intIndex >= m_objStack.Count)
                {
                    throw new ApplicationException("Invalid index!");
                }
                m_objCurrent = (m_intIndex < 0) ? default(T) : m_objStack[m_intIndex];
                return (m_intIndex >= 0);
            }
            #endregion
            #region Current

            /// <summary>Current.</summary>
            public T Current
            {
                get
                {
                    if (m_intIndex == INITIALIZE)
                    {
                        throw new ApplicationException("Enum not started!");
                    }
                    if (m_intIndex == END)
                    {
                        throw new ApplicationException("Enum ended!");
                    }
                    return m_objCurrent;
                }
            }

            /// <summary>Current.</summary>
            object IEnumerator.Current
            {
                get { return this.Current; }
            }
            #endregion
            #region Reset

            /// <summary>
            /// Resets the collection.
            /// </summary>
            void IEnumerator.Reset()
            {
                // Reset does not take a new Version snapshot, so after a change this enumerator
                // can't be reused.
                if (m_intVersion != m_objStack.Version)
                {
                    throw new ApplicationException("The list has changed!");
                }
                m_intIndex = INITIALIZE;
                m_objCurrent = default(T);
            }
            #endregion
            #endregion
        }
        #endregion
    }
}
