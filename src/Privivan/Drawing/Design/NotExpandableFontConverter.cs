namespace Privivan.Drawing.Design;

/// <summary>
/// This class has the same behaviour as the System.Drawing.FontConverter but removes the
/// default implementation of the IsExpandable property.
/// This assert the icollection item editor will be used instead
/// of an the default property treeview for the 'Font' type.
/// </summary>
public class NotExpandableFontConverter : System.Drawing.FontConverter
{

	/// <summary>
	/// Returning false stops the property grid from expanding a Font into its sub-properties.
	/// </summary>
	public override bool GetPropertiesSupported(System.ComponentModel.ITypeDescriptorContext objContext)
	{
		return false;
	}
}
