/*
 * Type converter for images that reports no support for listing their sub-properties.
 */
namespace Privivan.Drawing.Design;

public class NotExpandableImageConverter : System.Drawing.ImageConverter
{
    public override bool GetPropertiesSupported(System.ComponentModel.ITypeDescriptorContext objContext)
	{
		return false;
	}
}
