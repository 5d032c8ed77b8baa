using System;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// A form or control whose data an <see cref="IAsyncLoadManager"/> loads: OnBeforeLoadData on
	/// the interface thread, OnLoadData on the loader thread, then OnBindData and
	/// OnLoadDataCompleted back on the interface thread.
	/// </summary>
	public interface ILoadableControl
	{
		/// <summary>
		/// Disabled while the data loads and enabled again once it is bound.
		/// </summary>
		ToolStripParentManager ToolStripManager { get; }

		void OnBeforeLoadData(EventArgs e);

		void OnLoadData(AsyncLoadContextEventArgs e);

		void OnBindData(EventArgs e);

		void OnLoadDataCompleted(EventArgs e);

		/// <summary>
		/// Starts loading the data in the background.
		/// </summary>
		void LoadDataAsync();

		/// <summary>
		/// Drops the loaded data.
		/// </summary>
		void UnloadData();
	}
}
