/*
 * Routes a property change on a component through the UI manager that the component provides for
 * itself.
 */
namespace Privivan.Ui
{
	public static class IUIManagerProviderUtility
	{
		public static void SetPropertyValue<TValue>(this IUIManagerProviderComponent objItem, string strPropertyName, TValue objValue)
		{
			UIManagerUtility.SetPropertyValue(objItem.GetUIManager(), objItem, strPropertyName, objValue);
		}
	}
}
