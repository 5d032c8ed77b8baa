/*
 * Brackets a group of changes to one object between a pair of undoable commands, for use in a
 * using block. Begin builds a block, and BeginCore executes an ObjectChangedCommand whose execute
 * runs the before callback and whose rollback runs the after callback. Disposing the block calls
 * ExecuteEnd, which executes a mirror command with the two callbacks swapped. The base holds the
 * service provider, component and description shared by both commands, and the derived class
 * supplies the callbacks.
 */
using System;

namespace Privivan.Ui
{
    public abstract class ObjectUndoBlockBase<TObject> : DisposableObject where TObject : class
    {
        IServiceProvider m_objServiceProvider;
        TObject m_objComponent;
        string m_strDescription;
        bool m_bIsEndExecuted;

        protected ObjectUndoBlockBase(IServiceProvider objServiceProvider, TObject objComponent, string strDescription)
        {
            m_objServiceProvider = objServiceProvider;
            m_objComponent = objComponent;
            m_strDescription = strDescription;
        }

        public IServiceProvider ServiceProvider
        {
            get { return m_objServiceProvider; }
        }
        public TObject Component
        {
            get { return m_objComponent; }
        }
        public string Description
        {
            get { return m_strDescription; }
        }

        protected static IDisposable BeginCore(ObjectUndoBlockBase<TObject> objUndoBlock)
        {
            // Execute runs BeforeCallback now. Rolling this command back later runs AfterCallback.
            ObjectChangedCommand<TObject> objBeginCommand = new ObjectChangedCommand<TObject>(objUndoBlock.ServiceProvider, objUndoBlock.Component, objUndoBlock.BeforeCallback, objUndoBlock.AfterCallback, objUndoBlock.Description);
            objBeginCommand.Execute();
            // The block itself is returned, and disposing it triggers the closing command.
            return objUndoBlock;
        }
        public abstract ObjectChangedCommand<TObject>.ObjectChangedCallback BeforeCallback { get; }

        public abstract ObjectChangedCommand<TObject>.ObjectChangedCallback AfterCallback { get; }

        /// <summary>
        /// The after-command is skipped if the block has been cleared,
        /// so the block's closing step happens only once.
        /// </summary>
        protected void ExecuteEnd()
        {
            if (m_objServiceProvider != null && m_objComponent != null)
            {
                // The callbacks are swapped relative to the opening command. Undoing the closing
                // command therefore runs the before callback, and undoing the opening one runs the
                // after callback.
                ObjectChangedCommand<TObject> objEndCommand = new ObjectChangedCommand<TObject>(m_objServiceProvider, m_objComponent, AfterCallback, BeforeCallback, m_strDescription);
                objEndCommand.Execute();
            }

            m_bIsEndExecuted = true;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // These are cleared only after the derived Dispose has already run ExecuteEnd.
                    m_objServiceProvider = null;
                    m_objComponent = null;
                    m_strDescription = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }

    public sealed class ObjectUndoBlock<TObject> : ObjectUndoBlockBase<TObject> where TObject : class
    {
        ObjectChangedCommand<TObject>.ObjectChangedCallback m_objBeforeCallback;
        ObjectChangedCommand<TObject>.ObjectChangedCallback m_objAfterCallback;

        /// <summary>
        /// The constructor is private, so blocks are created only through Begin, which also
        /// executes the opening command.
        /// </summary>
        ObjectUndoBlock(IServiceProvider objServiceProvider, TObject objComponent, ObjectChangedCommand<TObject>.ObjectChangedCallback objBeforeCallback, ObjectChangedCommand<TObject>.ObjectChangedCallback objAfterCallback, string strDescription) :
            base(objServiceProvider, objComponent, strDescription)
        {
            m_objBeforeCallback = objBeforeCallback;
            m_objAfterCallback = objAfterCallback;
        }
        public override ObjectChangedCommand<TObject>.ObjectChangedCallback BeforeCallback
        {
            get
            {
                return m_objBeforeCallback;
            }
        }
        public override ObjectChangedCommand<TObject>.ObjectChangedCallback AfterCallback
        {
            get
            {
                return m_objAfterCallback;
            }
        }
        public static IDisposable Begin(IServiceProvider objServiceProvider, TObject objComponent, ObjectChangedCommand<TObject>.ObjectChangedCallback objBeforeCallback, ObjectChangedCommand<TObject>.ObjectChangedCallback objAfterCallback, string strDescription)
        {
            ObjectUndoBlock<TObject> objUndoBlock = new ObjectUndoBlock<TObject>(objServiceProvider, objComponent, objBeforeCallback, objAfterCallback, strDescription);
            return BeginCore(objUndoBlock);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // ExecuteEnd must run before the callbacks are nulled here and before the base
                    // Dispose clears the provider and component, since it reads all of them.
                    ExecuteEnd();
                    m_objBeforeCallback = null;
                    m_objAfterCallback = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }

}
