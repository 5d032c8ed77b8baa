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
  /// <summary>Only when something is selected.</summary>
  EnsureSelection = 2,
  /// <summary>The item at the cursor.</summary>
  AtCursor = 4,
  /// <summary>Shapes of a canvas.</summary>
  Shape = 8,
  /// <summary>Deleting may lay the pages out again.</summary>
  AllowRepaginate = 16,
}
