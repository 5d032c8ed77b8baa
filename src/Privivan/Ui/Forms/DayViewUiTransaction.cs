/*
 * Defines DayViewUiTransaction, a disposable type with no members of its own, and
 * DayViewUiTransactionStack, a stack of IDisposable whose overrides return false for AllowNull and
 * true for DisposeItems.
 */
using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	public class DayViewUiTransaction : Privivan.DisposableObject
	{
		public DayViewUiTransaction()
		{
		}
	}
    public class DayViewUiTransactionStack : Privivan.Collections.StackBase<IDisposable>
    {
        public DayViewUiTransactionStack()
        {
        }
        protected override bool AllowNull
        {
            get { return false; }
        }
        protected override bool DisposeItems
        {
            get { return true; }
        }
    }
}
