using System;

namespace Privivan.Ui.Forms;

/// <summary>Describes the options for auto generating the Privivan.Ui.Forms.DataGridViewColumn(s).</summary>
[Flags]
[Serializable]
public enum EDataGridViewAutoGenerateColumnsOptions : byte
{
  /// <summary>No options selected.</summary>
  None = 0,
  /// <summary>Appends all the non-browsable properties.</summary>
  AppendNonBrowsableColumns = 1,
  /// <summary>Displays all the non-browsable columns.</summary>
  ShowNonBrowsableColumns = 3,
  /// <summary>Default options.</summary>
  Default = 0,
}
