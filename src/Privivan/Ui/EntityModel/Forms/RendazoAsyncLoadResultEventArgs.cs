/*
 * Event data carrying one load result. The constructor rejects null, so LoadResult is never null.
 */
using System;

namespace Privivan.Ui.EntityModel.Forms
{
	public class RendazoAsyncLoadResultEventArgs : EventArgs
	{
		public RendazoAsyncLoadResultEventArgs(RendazoAsyncLoadResult objLoadResult)
		{
			if (objLoadResult == null)
				throw new ArgumentNullException("objLoadResult");

			LoadResult = objLoadResult;
		}

		public RendazoAsyncLoadResult LoadResult
		{
			get;
			private set;
		}
	}
}
