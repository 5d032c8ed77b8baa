/*
 * Carries the undo engine, the undo/redo mode and the saved state for one undo or redo pass. All
 * three are fixed at construction.
 */
namespace Privivan.Undo
{
    public class UndoUnitContext : DisposableObject
    {
        private UndoEngine m_objUndoEngine;
        private EUndoSavedState m_intSavedState;
        private EUndoRedoMode m_intMode;

        /// <summary>
        /// 初始化 UndoUnitContext 类的新实例
        /// </summary>
        public UndoUnitContext(UndoEngine objUndoEngine, EUndoRedoMode intMode, EUndoSavedState intSavedState)
        {
            // The engine is stored as given, without a null check.
            m_objUndoEngine = objUndoEngine;
            m_intMode = intMode;
            m_intSavedState = intSavedState;
        }

        /// <summary>
        /// 获取正在撤消或重做的撤消管理器。
        /// </summary>
        public UndoEngine UndoEngine
        {
            get { return m_objUndoEngine; }
        }

        /// <summary>
        /// 获取正在撤消或重做的状态。
        /// </summary>
        public EUndoRedoMode Mode
        {
            get { return m_intMode; }
        }

        /// <summary>
        ///  获取撤消项是否保存状态。
        /// </summary>
        public EUndoSavedState SavedState
        {
            get { return m_intSavedState; }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Only the engine reference is released. After disposal, Mode and SavedState
                    // stay readable while UndoEngine returns null.
                    m_objUndoEngine = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
