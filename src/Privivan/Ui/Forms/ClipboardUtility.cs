/*
 * Wraps the Windows OLE clipboard calls with apartment checks, a shared lock and timed retries.
 * Reads go through OleGetClipboard and wrap the result as an ICustomDataObject. Writes use
 * OleSetClipboard, optionally followed by OleFlushClipboard. The synchronous members require an
 * STA thread and hold s_objLock around their native calls. The asynchronous setter checks the
 * calling thread, then retries on a worker task and marshals each native call back through the
 * caller's SynchronizationContext.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Provides access to the windows clipboard
	/// </summary>
	public static class ClipboardUtility
	{
		#region <<  Constants and Literals  >>
		/// <summary>
		/// By default a set is not followed by a flush.
		/// </summary>
		public const bool DefaultShouldCopy = false;

		/// <summary>
		/// Retrying calls sleep 100 ms after each failed attempt. At the defaults, a clipboard that
		/// stays busy costs about a second per call.
		/// </summary>
		private const int kDefaultOleRetryCount = 10;
		private const int kDefaultOleRetryDelayInMilliseconds = 100;
		#endregion

		#region <<  Fields  >>
		/// <summary>
		/// Serialises this class's clipboard calls across threads. It is public, so other code can
		/// also lock on it.
		/// </summary>
		public readonly static object s_objLock = new object();
		#endregion

		#region <<  Members  >>

		/// <summary>
		/// Initializes OLE on the calling thread and tells whether it is an STA thread. Where
		/// Windows Forms cannot tell the apartment (OleRequired answers Unknown, as Mono's does),
		/// the thread's own apartment state answers.
		/// </summary>
		private static bool IsSTA()
		{
			ApartmentState intState = Application.OleRequired();
			if (intState == ApartmentState.Unknown)
				intState = Thread.CurrentThread.GetApartmentState();

			return intState == ApartmentState.STA;
		}

		public static void Clear()
		{
			lock(ClipboardUtility.s_objLock)
			{
				Clipboard.Clear();
			}
		}

		/// <summary>
		/// Clears by placing an empty DataObject through the asynchronous setter, without flushing.
		/// </summary>
		public static Task ClearAsync(System.Windows.Forms.MethodInvoker objCallback)
		{
			return ClipboardUtility.SetDataObjectAsyncInternal(new System.Windows.Forms.DataObject(), false, objCallback);
		}
		#region <<  TryGetDataObject  >>

		public static bool TryGetDataObject(out ICustomDataObject objOutDataObject)
		{
			return ClipboardUtility.TryGetDataObject(kDefaultOleRetryCount, kDefaultOleRetryDelayInMilliseconds, out objOutDataObject);
		}

		/// <summary>
		/// Off an STA thread this throws when the thread runs a message loop, and otherwise returns
		/// false. The loop makes intRetryTimes + 1 attempts, so the default 10 gives 11 tries, with
		/// a sleep after each failure. The lock is held throughout.
		/// </summary>
		public static bool TryGetDataObject(int intRetryTimes, int intRetryDelayInMilliseconds, out ICustomDataObject objOutDataObject)
		{
			if (ClipboardUtility.IsSTA() == false)
			{
				if (Application.MessageLoop)
					throw new ThreadStateException("Must be STA!");

				objOutDataObject = null;
				return false;
			}

			lock(ClipboardUtility.s_objLock)
			{
				IDataObject objDataObject;
				for (int i=0;i<=intRetryTimes;++i)
				{
					//CAUTION! Passing null as the context to try to retrieve the current clipboard object does not seem to work!
					//NOTE https://social.msdn.microsoft.com/Forums/en-US/73c6b785-ea6a-4445-8a64-23351d53e753/net-clipboard-dataobject-does-not-have-the-proper-pid-reference-count?forum=clr
					//     http://stackoverflow.com/questions/10263773/c-sharp-clipboarddataobject-does-not-have-the-proper-pid-reference-count
					int hResult = Privivan.Windows.Win32.NativeMethods.OleGetClipboard(out objDataObject);
					if (hResult == CustomDataObjectUtility.S_OK)
					{
						// The raw COM object is wrapped with its source marked as the OLE
						// clipboard. The caller disposes the wrapper, as ContainsImage and
						// TryGetImage do.
						objOutDataObject = CustomDataObjectUtility.GetCustomDataObject(objDataObject, ECustomDataObjectSource.OleClipboard);
						return true;
					}

					Thread.Sleep(intRetryDelayInMilliseconds);
				}

				objOutDataObject = null;
				return false;
			}
		}

		/// <summary>
		/// Null covers both a non-STA thread without a message loop and exhausted retries.
		/// </summary>
		public static ICustomDataObject GetDataObject()
		{
			ICustomDataObject objDataObject;
			if (TryGetDataObject(out objDataObject))
				return objDataObject;

			return null;
		}
		#endregion
		#region <<  SetDataObject  >>

		/// <summary>
		/// With bShouldCopy, the data is first copied into a SerializableDataObject. That copy goes
		/// on the clipboard and is flushed; Flush re-enters s_objLock, which Monitor allows on the
		/// same thread. The copy is disposed in the finally block whether or not the set succeeded.
		/// Otherwise objDataObject itself is placed. The method makes intRetryTimes attempts and
		/// throws ExternalException carrying the last HRESULT when all of them fail.
		/// </summary>
		public static void SetDataObject(CustomDataObject objDataObject, bool bShouldCopy=DefaultShouldCopy, int intRetryTimes=kDefaultOleRetryCount, int intRetryDelayInMilliseconds=kDefaultOleRetryDelayInMilliseconds)
		{
			if (ClipboardUtility.IsSTA() == false)
				throw new ThreadStateException("Must be STA!");

			SerializableDataObject objSerializable = null;

			try
			{
				lock(ClipboardUtility.s_objLock)
				{
					IDataObject objComDataObject = objDataObject;

					if (bShouldCopy)
					{
						objSerializable = new SerializableDataObject(objDataObject);
						objComDataObject = objSerializable;
					}

					int hResult = CustomDataObjectUtility.S_OK;
					for (int i = 0; i < intRetryTimes; ++i)
					{
						hResult = Privivan.Windows.Win32.NativeMethods.OleSetClipboard(objComDataObject);
						if (hResult == CustomDataObjectUtility.S_OK)
						{
							if (bShouldCopy)
							{
								ClipboardUtility.Flush(intRetryTimes, intRetryDelayInMilliseconds);
							}
							return;
						}

						Thread.Sleep(intRetryDelayInMilliseconds);
					}

					throw new ExternalException("OleSetClipboard failed!", Marshal.GetExceptionForHR(hResult));
				}
			}
			finally
			{
				if (objSerializable != null)
				{
					objSerializable.Dispose();
					objSerializable = null;
				}
			}
		}

		/// <summary>
		/// The calling thread only runs the STA check and captures SynchronizationContext.Current,
		/// so that thread needs a current context. The task runs on a worker thread. It uses Send
		/// to run each OLE call synchronously on the captured context, taking the lock there. The
		/// sleeps between attempts happen on the worker, so the context's thread is not blocked by
		/// them.
		/// </summary>
		private static Task SetDataObjectAsyncInternal(IDataObject objComDataObject, bool bShouldCopy, System.Windows.Forms.MethodInvoker objCallback)
		{
			if(ClipboardUtility.IsSTA() == false)
				throw new ThreadStateException("Thread must be STA!");

			SynchronizationContext objSynchronizationContext = SynchronizationContext.Current;

			return Task.Factory.StartNew(
				() =>
				{
					bool bSetOK = false;
					for (int i = 0; i < kDefaultOleRetryCount; ++i)
					{
						int hResult = CustomDataObjectUtility.S_OK;
						objSynchronizationContext.Send(
							delegate(object state)
							{
								lock(ClipboardUtility.s_objLock)
								{
									hResult = Privivan.Windows.Win32.NativeMethods.OleSetClipboard(objComDataObject);
								}
							}, null);

						if (hResult == CustomDataObjectUtility.S_OK)
						{
							bSetOK = true;
							break;
						}

						Thread.Sleep(kDefaultOleRetryDelayInMilliseconds);
					}

					if(bSetOK)
					{
						if (bShouldCopy)
						{
							bSetOK = false;
							for (int i = 0; i < kDefaultOleRetryCount; ++i)
							{
								int hResult = CustomDataObjectUtility.S_OK;
								objSynchronizationContext.Send(
									delegate(object state)
									{
										lock(ClipboardUtility.s_objLock)
										{
											hResult = Privivan.Windows.Win32.NativeMethods.OleFlushClipboard();
										}
									}, null);

								if (hResult == CustomDataObjectUtility.S_OK)
								{
									bSetOK = true;
									break;
								}

								Thread.Sleep(kDefaultOleRetryDelayInMilliseconds);
							}
						}
					}

					// Failure faults the returned task with ExternalException. The callback runs
					// on the worker thread only after a successful set and, with bShouldCopy, a
					// successful flush. A callback exception is rethrown with its stack trace
					// kept.
					if(!bSetOK)
						throw new ExternalException("Failed to set the data object!");

					if(objCallback != null)
					{
						try
						{
							objCallback();
						}
						catch(Exception ex)
						{
							throw(ExceptionUtility.PreserveStackTrace(ex));
						}
					}
				});
		}

		/// <summary>
		/// An object that already implements the COM IDataObject goes on the clipboard as it is;
		/// anything else is wrapped in a Windows Forms DataObject first.
		/// </summary>
		public static Task SetDataObjectAsync(ICustomDataObject objDataObject, bool bShouldCopy = DefaultShouldCopy, System.Windows.Forms.MethodInvoker objCallback = null)
		{
			IDataObject objComDataObject = objDataObject as IDataObject;
			if (objComDataObject != null)
				return SetDataObjectAsyncInternal(objComDataObject, bShouldCopy, objCallback);

			return SetDataObjectAsyncInternal(new System.Windows.Forms.DataObject(objDataObject), bShouldCopy, objCallback);
		}
		#endregion
		#region <<  Flush  >>

		/// <summary>
		/// Makes intRetryTimes attempts under the lock and throws ExternalException with the last
		/// HRESULT if none succeeds.
		/// </summary>
		public static void Flush(int intRetryTimes=kDefaultOleRetryCount, int intRetryDelayInMilliseconds=kDefaultOleRetryDelayInMilliseconds)
		{
			if (ClipboardUtility.IsSTA() == false)
				throw new ThreadStateException("Must be STA!");

			lock(ClipboardUtility.s_objLock)
			{
				int hResult = CustomDataObjectUtility.S_OK;
				for (int i=0;i<intRetryTimes;++i)
				{
					hResult = Privivan.Windows.Win32.NativeMethods.OleFlushClipboard();
					if (hResult == CustomDataObjectUtility.S_OK)
						return;

					Thread.Sleep(intRetryDelayInMilliseconds);
				}

				throw new ExternalException("OleFlushClipboard failed!", Marshal.GetExceptionForHR(hResult));
			}
		}
		#endregion
		#region <<  IsCurrent  >>

		/// <summary>
		/// Inidicates whether the specified data object is the current data object.
		/// </summary>
		/// <param name="objDataObject"></param>
		/// <returns></returns>
		public static bool IsCurrent(ICustomDataObject objDataObject)
		{
			// Returns false at once when the object is not a COM IDataObject. Otherwise it tries
			// up to 10 times, 100 ms apart, so a false answer for a real data object takes about a
			// second.
			if (ClipboardUtility.IsSTA() == false)
				throw new ThreadStateException("Thread must be STA!");

			IDataObject objComDataObject = objDataObject as IDataObject;
			if (objComDataObject != null)
			{
				for (int i = 0; i < kDefaultOleRetryCount; ++i)
				{
					if (Privivan.Windows.Win32.NativeMethods.OleIsCurrentClipboard(objComDataObject) == CustomDataObjectUtility.S_OK)
						return true;

					Thread.Sleep(kDefaultOleRetryDelayInMilliseconds);
				}
			}

			return false;
		}
		#endregion
		#region <<  ContainsImage  >>
		/// <summary>
		/// Determines whether the Clipboard object currently contains image data.
		/// </summary>
		/// <returns></returns>
		public static bool ContainsImage()
		{
			ICustomDataObject objDataObject;
			if (TryGetDataObject(out objDataObject))
			{
				// The wrapper is disposed after the check. A clipboard that could not be read
				// gives false.
				using (objDataObject)
				{ 
					return CustomDataObjectUtility.ContainsImage(objDataObject);
				}
			}

			return false;
		}
		#endregion
		#region <<  TryGetImage  >>
		/// <summary>
		/// Retrieves an image from the system Clipboard.
		/// </summary>
		/// <returns></returns>
		public static bool TryGetImage(out Image objOutImage)
		{
			objOutImage = null;

			ICustomDataObject objDataObject;
			if (TryGetDataObject(out objDataObject))
			{
				using (objDataObject)
				{
					return CustomDataObjectUtility.TryGetImage(objDataObject, out objOutImage);
				}
			}

			return false;
		}
		#endregion
		#region <<  SetImage  >>

		/// <summary>
		/// Places an image on the system Clipboard.
		/// </summary>
		/// <returns></returns>
		public static void SetImage(Image objImage)
		{
			// Builds a temporary data object and places it with bShouldCopy true. A serialised,
			// flushed copy therefore stays on the clipboard after the temporary object is
			// disposed.
			using (CustomDataObject objDataObject = new CustomDataObject())
			{
				CustomDataObjectUtility.SetImage(objDataObject, objImage, false, ECustomDataObjectScope.All);
				ClipboardUtility.SetDataObject(objDataObject, true, kDefaultOleRetryCount, kDefaultOleRetryDelayInMilliseconds);
			}
		}
		#endregion
		#endregion
	}
}
