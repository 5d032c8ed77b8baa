/*
 * Cancelable event data that carries the print document being handled and an exception slot a
 * handler can fill in. Handlers can also set Cancel to stop the operation.
 */
using System.ComponentModel;

namespace Privivan.Drawing.Printing
{
	public class PrintDocumentControllerEventArgs : CancelEventArgs
	{
		#region PrintDocumentControllerEventArgs()

		public PrintDocumentControllerEventArgs
			(
			IPrintDocument objDocument
			)
		{
			this.Document = objDocument;
		}

		#endregion

		#region Properties

		#region IPrintDocument Document {get;}
		
		public IPrintDocument Document { get; private set; }

		#endregion
		#region System.Exception Exception { get; }
	
		/// <summary>
		/// Settable by handlers, unlike Document, which is fixed at construction.
		/// </summary>
		public System.Exception Exception { get; set; }
	
		#endregion

		#endregion
	}
}
