using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes which of the columns width and rows height is automatically taking up free space available.</summary>
	[Serializable]
	public enum EDataGridViewFreeDimension : byte
	{
		/// <summary>Columns and rows are free to take up space and adjust their width and height.</summary>
		Both = 0,

		/// <summary>Rows are free to take up space and adjust their height.</summary>
		Height = 1,

		/// <summary>Columns are free to take up space and adjust their width.</summary>
		Width = 2
	}
}
