/*
 * Debug-time checks for event delegates. Two helpers return a delegate's invocation list and treat
 * null as empty. One check finds a delegate in one of an object's event fields, another writes
 * leftover listeners to the debug output, and a third rejects the same target and method, or the
 * same static method, subscribed twice. Every validation method carries Conditional("DEBUG"), so
 * calls to them are dropped from other builds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace Privivan
{
	public static class DelegateUtility
	{
		public static bool HasListeners(this MulticastDelegate objDelegate)
		{
			// Null gives false without calling GetListeners; otherwise the result is true when the
			// invocation list has at least one entry.
			return ((objDelegate != null) && (GetListeners(objDelegate).Length > 0));
		}

		public static Delegate[] GetListeners(this MulticastDelegate objDelegate)
		{
			if (objDelegate == null)
			{
				return new Delegate[0];
			}

			return objDelegate.GetInvocationList();
		}

		[Conditional("DEBUG")]
		public static void ValidateNoListeners(this object objItem, MulticastDelegate objDelegate)
		{
			if (objDelegate != null)
			{
				// Scans every instance event, public or not, and looks for a backing field with
				// the event's name on the declaring type. A field value equal to the delegate
				// means it was found, and the method returns without error.
				EventInfo[] arrEvents = objItem.GetType().GetEvents(
					BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				
				foreach (EventInfo objEvent in arrEvents)
				{
					if (objEvent.IsMulticast)
					{
						FieldInfo objField = objEvent.DeclaringType.GetField(objEvent.Name, 
							BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

						if (objField != null)
						{
							// A field named like the event but not of a delegate type is treated
							// as an error rather than skipped.
							if (!typeof(MulticastDelegate).IsAssignableFrom(objField.FieldType))
							{
								throw new ApplicationException(
									"The event field is not multicast!");
							}

							// Delegate equality compares targets and methods, so a field holding
							// an equal combination matches even when it is a different instance.
							if (Equals((MulticastDelegate)objField.GetValue(objItem), objDelegate))
							{
								return;
							}
						}
						else if ((objEvent.EventHandlerType == objDelegate.GetType()) &&
							(typeof(ListChangedEventHandler) == objEvent.EventHandlerType))
						{
							//// NOTE: ignore the listened events for 
							//// the data binding!
							//
							return;
						}
					}
				}

				//// NOTE: always skip this validation if the code is obfuscated!
				//
				if (!ObfuscationUtility.IsObfuscated(objItem))
				{
					throw new ApplicationException(
						"Event not found for specified delegate!");
				}
			}
		}

		[Conditional("DEBUG")]
		public static void ValidateNoListeners(this object objItem, string strEventName, MulticastDelegate objDelegate)
		{
			// This overload never throws; it only writes a line per leftover listener. Nothing is
			// written for objects that are controls, components or tool strip items, for static
			// handlers, or for handlers owned by a CurrencyManager.
			if (HasListeners(objDelegate))
			{
				foreach (Delegate objListener in GetListeners(objDelegate))
				{
					if (objListener != null)
					{
						if (!(objItem is Control) &&
							!(objItem is IComponent) &&
							!(objItem is UserControl) &&
							!(objItem is ScrollableControl) &&
							!(objItem is DataGridView) &&
							!(objItem is ToolStripItem))
						{
							if (objListener.Target != null)
							{
								//// NOTE: skip the currency manager, since those cleaners
								//// dirty the event listening lists!
								//
								if (!(objListener.Target is CurrencyManager))
								{
									Debug.WriteLine(
										"The event " + objItem.GetType().Name + "." + strEventName +
											" has still listeners from " + 
											((objListener != null) ? objListener.Method.DeclaringType.Name : "(static)") + "." +
											objListener.Method.Name + "!");
								}
							}
						}
					}
				}
			}
		}

		[Conditional("DEBUG")]
		public static void ValidateEventListeners(this object objOwner, MulticastDelegate objDelegate)
		{
		}

		[Conditional("DEBUG")]
		public static void ValidateEventListeners(MulticastDelegate objDelegate)
		{
			if (objDelegate.HasListeners())
			{
				Delegate[] arrListeners = objDelegate.GetListeners();

				// A single listener cannot be a duplicate, so checks start at two. Instance
				// targets are keyed by the target object and map to its method; static handlers
				// are keyed by their MethodInfo.
				if (arrListeners.Length > 1)
				{
					Dictionary<object, MethodInfo> objListeners = new Dictionary<object, MethodInfo>(arrListeners.Length);

					foreach (Delegate objListener in arrListeners) 
					{
						MethodInfo objListenerHandler = null;

						if (objListener.Target != null)
						{
							// A target subscribed twice with the same method is caught on the
							// second entry. For example, handlers A and then A again on one object
							// throw, while A and B on one object pass.
							if (objListeners.TryGetValue(objListener.Target, out objListenerHandler))
							{
								if (objListenerHandler == objListener.Method)
								{
									throw new ApplicationException(
										"The same target and method is added multiple times!");
								}
							}
							else
							{
								objListeners.Add(objListener.Target, objListener.Method);
							}
						}
						else
						{
							if (objListeners.TryGetValue(objListener.Method, out objListenerHandler))
							{
								throw new ApplicationException(
									"The same static method is added multiple times!");
							}
							else
							{
								objListeners.Add(objListener.Method, objListenerHandler);
							}
						}
					}
				}
			}
		}
	}
}
