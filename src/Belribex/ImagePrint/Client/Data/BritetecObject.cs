/*
 * Abstract base for Britetec data objects, built on UIObjectInUse, with
 * OrderedExpandableObjectConverter as its type converter. By default it gives no instance
 * descriptor and no display names: each Try method returns false with a null output, and
 * subclasses override these methods to supply values. The string indexer reads and writes any
 * property by name through PropertyDescriptorUtility.
 */
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using Privivan.ComponentModel;
using Privivan.Globalization;
using Privivan.Ui;
using Privivan.Ui.Serialization;

namespace Belribex.ImagePrint.Client.Data
{
	[TypeConverter(typeof(OrderedExpandableObjectConverter))]
	public abstract class BritetecObject : UIObjectInUse, IBritetecObject
	{
		protected BritetecObject()
		{
		}

		#region IInstanceDescriptorProvider

		/// <summary>
		/// The explicit interface member routes to the protected virtual method so that subclasses
		/// can override it.
		/// </summary>
		bool IInstanceDescriptorProvider.TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor)
		{
			return TryGetInstanceDescriptor(out objOutInstanceDescriptor);
		}

		protected virtual bool TryGetInstanceDescriptor(out InstanceDescriptor objOutInstanceDescriptor)
		{
			objOutInstanceDescriptor = null;

			return false;
		}

		#endregion

		#region IBritetecObject

		public virtual bool TryGetDisplayName(ICultureManager objCultureManager, out string strOutDisplayName)
		{
			strOutDisplayName = null;
			return false;
		}

		public virtual bool TryGetPluralDisplayName(ICultureManager objCultureManager, out string strOutDisplayName)
		{
			strOutDisplayName = null;
			return false;
		}

		#endregion

		#region this[...] Accessor

		public object this[string strPropertyName]
		{
			get
			{
				return PropertyDescriptorUtility.GetPropertyValue(this, strPropertyName);
			}
			set
			{
				PropertyDescriptorUtility.SetPropertyValue(this, strPropertyName, value);
			}
		}

		#endregion

		protected override void Dispose(bool bIsDisposing)
		{
			if(IsDisposed == false)
			{
			}

			base.Dispose(bIsDisposing);
		}
	}
}
