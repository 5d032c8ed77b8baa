/*
 * A list of PreviewDocumentPageInfo entries, with a constructor that can reserve capacity for an
 * expected page count up front.
 */
using System.Collections.Generic;

namespace Privivan.Drawing.Printing
{
	public sealed class PreviewDocumentPageInfoCollection : List<PreviewDocumentPageInfo>
	{
		#region PreviewDocumentPageInfoCollection()

		public PreviewDocumentPageInfoCollection()
		{
		}

		#endregion
		#region PreviewDocumentPageInfoCollection(int)

		public PreviewDocumentPageInfoCollection(int intCapacity) : base(intCapacity)
		{
		}

		#endregion
	}
}
