/*
 * Adds an integer Id to BritetecObject that raises changing and changed notifications only when
 * the value differs. The Id is hidden from the browser and from UI serialization. Static helpers
 * test whether an id is valid and, in DEBUG builds only, check an id against the IUniqueIdProvider
 * found through a service provider.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Privivan.Ui;
using Privivan.Ui.Serialization;

namespace Belribex.ImagePrint.Client.Data
{
	public abstract class BritetecObjectWithId : BritetecObject, IBritetecObjectWithId
	{
		/// <summary>
		/// Zero is the default of an unset int field, so a new object starts out with this invalid
		/// id.
		/// </summary>
		public const int InvalidId = 0;

		private int m_intId;

		protected BritetecObjectWithId()
		{
		}

		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public int Id
		{
			get
			{
				return m_intId;
			}
			set
			{
				if(value != m_intId)
				{
					OnPropertyChanging(new PropertyChangingEventArgs(nameof(Id)));
					m_intId = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(Id)));
				}
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if(IsDisposed == false)
			{
			}

			base.Dispose(bIsDisposing);
		}

		public static bool IsValidId(int intObjectId)
		{
			// Only positive ids count; 0 and negatives such as -1 are invalid.
			return intObjectId > 0;
		}

		[Conditional("DEBUG")]
		public static void ValidateObjectIdExists(IServiceProvider objServiceProvider, int intObjectId)
		{
			IUniqueIdProvider objUniqueIdProvider = UniqueIdProviderUtility.GetUniqueIdProvider(objServiceProvider);

			if(objUniqueIdProvider.IsRegisteredUniqueId(intObjectId) == false)
			{
				throw new ApplicationException("Weird, the unique ID has not been registered!");
			}
		}

		[Conditional("DEBUG")]
		public static void ValidateObjectIdNotExists(IServiceProvider objServiceProvider, int intObjectId)
		{
			IUniqueIdProvider objUniqueIdProvider = UniqueIdProviderUtility.GetUniqueIdProvider(objServiceProvider);

			if(objUniqueIdProvider.IsRegisteredUniqueId(intObjectId) == true)
			{
				throw new ApplicationException("Weird, the unique ID has already been registered!");
			}
		}
	}
}
