using System;

namespace Privivan.Ui.Forms;

/// <summary>Describes the options when determining whether an item can be deleted specially.</summary>
[Serializable]
[Flags]
public enum ECanDeleteSpecialOptions : byte
{
  /// <summary>No option.</summary>
  None = 0,
  /// <summary>The item is in use.</summary>
  AllowInUse = 1,
}
