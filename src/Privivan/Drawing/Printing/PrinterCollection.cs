using System;
using Privivan.Collections;

namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// The installed printers, as the <see cref="PrinterManager"/> found them.
	/// </summary>
	public class PrinterCollection : ReadOnlyCollectionBase<Printer>, IDisposable
	{
		#region PrinterCollection()

		public PrinterCollection()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// The first printer that is the system's default printer; false when there is none.
		/// </summary>
		public bool TryGetDefaultPrinter(out Printer objOutPrinter)
		{
			for (int intI = 0; intI < Count; intI++)
			{
				Printer objPrinter = this[intI];

				if (objPrinter.IsDefault)
				{
					objOutPrinter = objPrinter;
					return true;
				}
			}

			objOutPrinter = null;
			return false;
		}

		/// <summary>
		/// Printer names are matched ignoring case, as the spooler matches them.
		/// </summary>
		public bool TryGetPrinterByName(string strPrinterName, out Printer objOutPrinter)
		{
			if (strPrinterName != null)
			{
				for (int intI = 0; intI < Count; intI++)
				{
					Printer objPrinter = this[intI];

					if (string.Equals(objPrinter.PrinterName, strPrinterName, StringComparison.OrdinalIgnoreCase))
					{
						objOutPrinter = objPrinter;
						return true;
					}
				}
			}

			objOutPrinter = null;
			return false;
		}

		#endregion

		#region Dispose()

		/// <summary>
		/// Disposes the printers (the collection owns the ones it was filled with) and empties the
		/// collection.
		/// </summary>
		public void Dispose()
		{
			for (int intI = Count - 1; intI >= 0; intI--)
			{
				this[intI].Dispose();
				RemoveAtReadOnly(intI);
			}
		}

		#endregion
	}
}
