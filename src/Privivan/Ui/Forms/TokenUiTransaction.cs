/*
 * Declares an empty disposable transaction type and a stack of IDisposable items whose overrides
 * disallow null entries and ask for items to be disposed.
 */
using System;

namespace Privivan.Ui.Forms
{
	public class TokenUiTransaction : DisposableObject { }

	public class TokenUiTransactionStack : Collections.StackBase<IDisposable>
	{
		#region Constructors/Destructors
		#endregion
		#region Public Properties
		protected override bool AllowNull => false;
		protected override bool DisposeItems => true;
		#endregion
		#region Public Methods
		#endregion
		#region Protected Methods
		#endregion
		#region Private Methods
		#endregion
	}
}
