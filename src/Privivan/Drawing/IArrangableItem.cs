/*
 * Contract for items positioned by location and size; Location is converted with PointFConverter.
 */
using System.ComponentModel;
using System.Drawing;


namespace Privivan.Drawing
{
	public interface IArrangableItem
	{
		[TypeConverter(typeof(PointFConverter))]
		PointF Location { get; set; }
		SizeF Size { get; set; }
	}
}
