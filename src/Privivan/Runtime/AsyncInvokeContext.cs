/*
 * Gives each thread a view of the AsyncInvoke whose code it is running, exposing that invoke's
 * wait handles, state, calling context and result. The static s_objCurrent is ThreadStatic, so a
 * thread sees only the context set on it through the internal Current setter. IsAsync and
 * HasCurrent report whether such a context is set. Every instance member first checks IsValid,
 * which needs an invoke to be present. Without one they return null, or true for IsAborted and
 * EndInvokeCalled, so the context acts as if it were already aborted and ended.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;

namespace Privivan.Runtime
{
	public class AsyncInvokeContext : AsyncContext
    {
        /// <summary>
        /// Holds one value per thread and is null on any thread where no invoke has been set.
        /// </summary>
        [ThreadStatic]
        private static AsyncInvokeContext s_objCurrent;

        private AsyncInvoke m_objAsyncInvoke;

        public AsyncInvokeContext(AsyncInvoke objAsyncInvoke)
        {
            m_objAsyncInvoke = objAsyncInvoke;
        }

        protected AsyncInvoke AsyncInvoke
        {
            get { return m_objAsyncInvoke; }
        }

        /// <summary>
        /// False when the context was built with a null invoke; every accessor below checks this
        /// before touching the invoke.
        /// </summary>
        protected override Boolean IsValid
        {
            get { return (this.AsyncInvoke != null); }
        }

        public WaitHandle AbortedWaitHandle
        {
            get { if (this.IsValid) return this.AsyncInvoke.AbortedWaitHandle; else return null; }
        }

        public WaitHandle CallbackWaitHandle
        {
            get { if (this.IsValid) return this.AsyncInvoke.CallbackWaitHandle; else return null; }
        }

        public Object AsyncState
        {
            get { if (this.IsValid) return this.AsyncInvoke.AsyncState; else return null; }
        }

        /// <summary>
        /// A context with no invoke counts as aborted, so code that polls this stops.
        /// </summary>
        public override Boolean IsAborted
        {
            get { return ((this.IsValid == false) || (this.AsyncInvoke.IsAborted)); }
        }

        public AsyncInvokeCallingContext Calling
        {
            get { if (this.IsValid) return this.AsyncInvoke.Calling; else return null; }
        }

        /// <summary>
        /// Also true when there is no invoke, which makes EndInvokeIgnoreAbort do nothing in that
        /// case.
        /// </summary>
        public Boolean EndInvokeCalled
        {
            get { return ((this.IsValid == false) || (this.AsyncInvoke.EndInvokeCalled)); }
        }

        public Object EndInvoke()
        {
            if (this.IsValid)
                return this.AsyncInvoke.EndInvoke();
            else
                return null;
        }

        /// <summary>
        /// Ends the invoke at most once and swallows only AsyncInvokeAbortedException, so an
        /// aborted invoke does not throw here. Any other exception from EndInvoke still propagates.
        /// AsyncTaskProvider's completion callback relies on this.
        /// </summary>
        public void EndInvokeIgnoreAbort()
        {
            if (this.EndInvokeCalled == false)
            {
                try
                {
                    this.EndInvoke();
                }
                catch (AsyncInvokeAbortedException)
                {}
            }
        }

        /// <summary>
        /// Reads and writes the SynchronizationContext of the invoke's calling context; without an
        /// invoke the getter returns null and the setter is ignored.
        /// </summary>
        public override SynchronizationContext SynchronizationContext
        {
            get
            {
                if (this.IsValid)
                    return this.AsyncInvoke.Calling.SynchronizationContext;
                else
                    return null;
            }
            set
            {
                if (this.IsValid)
                    this.AsyncInvoke.Calling.SynchronizationContext = value;
            }
        }

        /// <summary>
        /// Removes this context's invoke from the given collection; returns false and changes
        /// nothing when the invoke is not in it.
        /// </summary>
        public Boolean RemoveFrom(AsyncInvokeCollection objInvokes)
        {
            AsyncInvoke objAsyncInvoke = this.AsyncInvoke;

            if (objInvokes.Contains(objAsyncInvoke))
            {
                objInvokes.Remove(objAsyncInvoke);

                return true;
            }
            else
            {
                return false;
            }
        }

        public static Boolean IsAsync
        {
            [DebuggerStepThrough]
            [DebuggerNonUserCode]
            get { return (s_objCurrent != null); }
        }

        /// <summary>
        /// Combines the presence check with the abort check, so a thread with no context gets false
        /// instead of an exception.
        /// </summary>
        public static Boolean IsAsyncAborted
        {
            [DebuggerStepThrough]
            [DebuggerNonUserCode]
            get { return ((s_objCurrent != null) && (s_objCurrent.IsAborted)); }
        }

        public static Boolean HasCurrent
        {
            [DebuggerStepThrough]
            [DebuggerNonUserCode]
            get { return (s_objCurrent != null); }
        }

        /// <summary>
        /// Throws InvalidOperationException when this thread has no context, so check HasCurrent or
        /// IsAsync first. The setter is internal, so only this assembly attaches a context to a
        /// thread.
        /// </summary>
        public static AsyncInvokeContext Current
        {
            [DebuggerStepThrough]
            [DebuggerNonUserCode]
            get
            {
                if (AsyncInvokeContext.IsAsync == false)
                    throw new InvalidOperationException("You can not access the 'AsyncInvokeContext' when not running in a thread!");
                
                return s_objCurrent;
            }
            
            [DebuggerStepThrough]
            [DebuggerNonUserCode]
            internal set { s_objCurrent = value; }
        }
	}
}
