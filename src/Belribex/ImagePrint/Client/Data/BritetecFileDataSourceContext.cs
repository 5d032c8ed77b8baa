/*
 * Bundles the UI manager and the document that a file data source works on, forwards every service
 * lookup to that UI manager, and lets outside code raise LoadCompleted through FireLoadCompleted.
 */
using Privivan.Ui;
using System;

namespace Belribex.ImagePrint.Client.Data
{
	public class BritetecFileDataSourceContext : IBritetecFileDataSourceContext
	{
		public BritetecFileDataSourceContext(UIManager objUIManager, BritetecDocument objDocument)
		{
			UIManager = objUIManager;
			Document = objDocument;
		}

		public UIManager UIManager { get; private set; }
		UIManager IUIManagerProvider.GetUIManager()
		{
			return UIManager;
		}

		public BritetecDocument Document { get; private set; }

		public object GetService(Type objServiceType)
		{
			return UIManager.GetService(objServiceType);
		}

		public event EventHandler LoadCompleted;
		protected virtual void OnLoadCompleted(EventArgs e)
		{
			// With no subscribers the event is null, so the check skips raising it.
			if(LoadCompleted != null)
			{
				LoadCompleted(this, e);
			}
		}
		public void FireLoadCompleted(EventArgs e)
		{
			OnLoadCompleted(e);
		}

	}
}
