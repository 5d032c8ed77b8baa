/*
 * Stands for a parsed Leap line; the reader sets only its Filename and LineNumber.
 */
namespace Privivan.Globalization
{
	public class TzLeap :
		TzItem
	{
	}
}
