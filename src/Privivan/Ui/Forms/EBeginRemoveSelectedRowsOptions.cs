using System;

namespace Privivan.Ui.Forms;

/// <summary>Describes the options when beginning to remove selected rows in the Privivan.Ui.Forms.DataGridView.</summary>
[Flags]
[Serializable]
public enum EBeginRemoveSelectedRowsOptions : byte
{
  /// <summary>Default options.</summary>
  None = 0,
  /// <summary>Forces the operation to be asynchronous.</summary>
  ForceAsync = 1,
  /// <summary>Default options.</summary>
  Default = None,
}
