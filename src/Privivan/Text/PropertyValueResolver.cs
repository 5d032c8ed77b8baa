/*
 * Resolves a keyword by reading a public instance property of the wrapped object, matching the
 * name without regard to case. A missing property gives false. Any exception raised while finding
 * or reading the property is rethrown as an ApplicationException that names the keyword.
 */
using System;
using System.Reflection;

using Privivan.Reflection;

namespace Privivan.Text
{
	public class PropertyValueResolver : IKeywordResolver
	{
		public PropertyValueResolver(object objInstance)
		{
			Instance = objInstance;
		}

		public object Instance { get; private set; }

		public bool TryResolve(string strKeywordName,
			out object objOutValue, out Type objOutValueType)
		{
			objOutValue = null;
			objOutValueType = null;
			try
			{
				var objPropertyInfo = Instance.GetType().GetProperty(strKeywordName,
					BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public |
					BindingFlags.GetProperty);
				if (objPropertyInfo != null)
				{
					objOutValue = objPropertyInfo.GetValue(Instance, null);
					// The reported type is the value's runtime type, so a property declared as
					// object that holds 5 reports Int32. A null value falls back to the declared
					// property type.
					objOutValueType = (objOutValue != null) ? objOutValue.GetType() :
						objPropertyInfo.PropertyType;
					return true;
				}
			}
			catch (Exception objException)
			{
				throw new ApplicationException(string.Format(
					"Unable to get the property '{0}'!", strKeywordName), objException);
			}
			return false;
		}
	}
}
