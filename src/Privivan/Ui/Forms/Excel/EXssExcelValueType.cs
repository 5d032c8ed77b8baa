using System;

namespace Privivan.Ui.Forms.Excel
{
	/// <summary>Describes the value type of an excel value.</summary>
	[Serializable]
	public enum EXssExcelValueType : byte
	{
		/// <summary>The value represents a number.</summary>
		Number = 0,
	
		/// <summary>The value represents a DateTime.</summary>
		DateTime = 1,
	
		/// <summary>The value represents a Boolean.</summary>
		Boolean = 2,
	
		/// <summary>The value represents a string.</summary>
		String = 3,
	
		/// <summary>The value represents an error.</summary>
		Error = 4
	}
}
