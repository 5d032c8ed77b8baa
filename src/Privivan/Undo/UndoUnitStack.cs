/*
 * Stack of undo units. AllowNull returns false to reject null entries, and DisposeItems returns
 * false so the units are not disposed along with the stack.
 */
using Privivan.Collections;

namespace Privivan.Undo
{
    public class UndoUnitStack : StackBase<UndoUnit>
    {
        #region 方法

        /// <summary>
        /// 初始化 UndoUnitStack 类的新实例
        /// </summary>
        public UndoUnitStack()
        {

        }
        #endregion

        #region 属性

        protected override bool AllowNull
        {
            get { return false; }
        }

        protected override bool DisposeItems
        {
            get { return false; }
        }
        #endregion
    }
}
