using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Privivan.Ui.Forms
{
	#region <<  Components  >>
	#region <<  AutoCompleteItemSelectedEventArgs  >>

	/// <summary>
	/// Carries the text control and the item the user picked.
	/// </summary>
	public class AutoCompleteItemSelectedEventArgs : EventArgs
	{
		#region <<  Constructors/Destructor >>

		public AutoCompleteItemSelectedEventArgs(System.Windows.Forms.Control objTextBox, object objItem)
		{
			this.TextBox = objTextBox;
			this.Item = objItem;
		}
		#endregion

		#region <<  Members  >>
		public object Item { get; private set; }

		public System.Windows.Forms.Control TextBox { get; private set; }
		#endregion
	}


	#endregion
	#region <<  AutoCompleteItemSelectingEventArgs  >>

	/// <summary>
	/// Raised before an item is applied. The handler can stop the selection or take it over.
	/// </summary>
	public class AutoCompleteItemSelectingEventArgs : AutoCompleteItemSelectedEventArgs
	{
		#region <<  Constructors/Destructor >>

		public AutoCompleteItemSelectingEventArgs(System.Windows.Forms.Control objTextBox, object objItem, int intSelectedItemIndex)
			:base(objTextBox, objItem)
		{
			this.SelectedItemIndex = intSelectedItemIndex;
		}
		#endregion

		#region <<  Members  >>
		public int SelectedItemIndex { get; private set; }

		/// <summary>
		/// Cancel and Handled are set by handlers. How they are acted on is left to the raiser.
		/// </summary>
		public bool Cancel { get; set; }

		public bool Handled { get; set; }
		#endregion
	}
	#endregion
	#region <<  AutoCompleteSearchTextNeededEventArgs  >>

	/// <summary>
	/// SearchText is writable, so a handler can replace the text used for the search.
	/// </summary>
	public class AutoCompleteSearchTextNeededEventArgs : EventArgs
	{
		#region <<  Constructors/Destructor >>

		public AutoCompleteSearchTextNeededEventArgs(string strSearchText)
		{
			this.SearchText = strSearchText;
		}
		#endregion

		#region <<  Members  >>
		public string SearchText { get; set; }
		#endregion
	}
	#endregion
	#endregion

	#region <<  Delegates  >>

	/// <summary>Handles the Selected event of an auto-complete menu.</summary>
	public delegate void AutoCompleteItemSelectedEventHandler(object sender, AutoCompleteItemSelectedEventArgs e);

	/// <summary>Handles the Selecting event of an auto-complete menu.</summary>
	public delegate void AutoCompleteItemSelectingEventHandler(object sender, AutoCompleteItemSelectingEventArgs e);

	/// <summary>Handles the SearchTextNeeded event of an auto-complete menu.</summary>
	public delegate void AutoCompleteSearchTextNeededEventHandler(object sender, AutoCompleteSearchTextNeededEventArgs e);

	/// <summary>Handles the Load event of a custom data object.</summary>
	public delegate void CustomDataObjectLoadEventHandler(object sender, CustomDataObjectLoadEventArgs e);

	/// <summary>Handles a change of the data of a format of a custom data object.</summary>
	public delegate void CustomDataObjectDataChangedEventHandler(object sender, CustomDataObjectDataChangedEventArgs e);

	/// <summary>Gives the object descriptor of a data object; false when there is none.</summary>
	public delegate bool CustomObjectDescriptorDataObjectFormatCallback(out ObjectDescriptor objOutObjectDescriptor);

	/// <summary>Writes the data of a custom format to the stream of the args; false when it cannot.</summary>
	public delegate bool CustomStreamDataObjectFormatSerializeCallback(DataObjectFormatSerializerStreamWriteArgs e);

	/// <summary>Reads the data of a custom format from the stream of the args into its Data; false when it cannot.</summary>
	public delegate bool CustomStreamDataObjectFormatDeserializeCallback(DataObjectFormatSerializerStreamReadArgs e);

	/// <summary>Gives the virtual files the data stands for; false when there are none.</summary>
	public delegate bool CustomVirtualFileDropDataObjectFormatVirtualFilesCallback(object objData, out System.Collections.Generic.IList<IVirtualFileDrop> objOutVirtualFiles);

	/// <summary>Writes the contents of the virtual file at the index of the args to its stream; false when it cannot.</summary>
	public delegate bool CustomVirtualFileDropDataObjectFormatFileContentsCallback(DataObjectFormatSerializerStreamWriteArgs e);

	/// <summary>Gives the bitmap of the data into the args; false when it cannot.</summary>
	public delegate bool BitmapDataObjectFormatCallback(BitmapDataObjectFormatArgs e);

	/// <summary>Gives the metafile of the data into the args; false when it cannot.</summary>
	public delegate bool MetafileDataObjectFormatCallback(MetafileDataObjectFormatArgs e);

	/// <summary>Writes the contents of a virtual file to the stream; false when it cannot.</summary>
	public delegate bool VirtualFileDropSerializeCallback(System.IO.Stream objStream);

	/// <summary>Gives the bitmap the shell shows while dragging; the caller disposes it.</summary>
	public delegate System.Drawing.Bitmap DragSourceHelperBitmapCallback(DragSourceHelperGetDragBitmapArgs e);

	/// <summary>Handles the ClipboardDataChanged event of a clipboard viewer.</summary>
	public delegate void ClipboardDataChangedEventHandler(object sender, ClipboardDataChangedEventArgs e);

	/// <summary>Handles the ContentLayout event of a scroll view control.</summary>
	public delegate void ContentLayoutEventHandler(object sender, ContentLayoutEventArgs e);

	/// <summary>Handles the ScrollBarStateChanged event of a scroll view control.</summary>
	public delegate void ScrollBarStateChangedEventHandler(object sender, ScrollBarStateChangedEventArgs e);

	/// <summary>Handles the RepeatClick event of an auto-repeat tool strip button.</summary>
	public delegate void ToolStripAutoRepeatButtonRepeatClickEventHandler(object sender, ToolStripAutoRepeatButtonRepeatClickEventArgs e);

	/// <summary>Handles the tool strip events of a tool strip child manager.</summary>
	public delegate void ToolStripChildManagerToolStripEventHandler(object sender, ToolStripChildManagerToolStripEventArgs e);

	/// <summary>Handles the tool strip panel events of a tool strip child manager.</summary>
	public delegate void ToolStripChildManagerToolStripPanelEventHandler(object sender, ToolStripChildManagerToolStripPanelEventArgs e);

	/// <summary>Handles the UIElementClick event of a UI element tree view.</summary>
	public delegate void UIElementMouseClickEventHandler(object sender, UIElementMouseClickEventArgs e);

	/// <summary>Handles the events of a TWAIN data source.</summary>
	public delegate void TwainDataSourceEventHandler(object sender, TwainDataSourceEventArgs e);

	/// <summary>Handles the TransferReady event of a TWAIN data source.</summary>
	public delegate void TwainDataSourceTransferEventHandler(object sender, TwainDataSourceTransferEventArgs e);

	#endregion
}
