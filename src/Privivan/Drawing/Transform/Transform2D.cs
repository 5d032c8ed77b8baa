/*
 * Common base for 2D transforms that expose a matrix and its inverse. Cloning runs through the
 * abstract CloneCore, so ICloneable, the public Clone and any typed Clone in a subclass all
 * produce the same copy. Instance-descriptor support is opt-in: by default no descriptor is
 * offered and subclasses override the protected hook.
 */
using Privivan.ComponentModel;
using Privivan.Ui;
using System;
using System.ComponentModel.Design.Serialization;

namespace Privivan.Drawing.Transform
{
	[Serializable]
	public abstract class Transform2D : ICloneable, IInstanceDescriptorProvider, IUIService
	{
		#region GetValue()

		public abstract Matrix2D GetValue();

		#endregion
		#region GetInverse()
	
		public abstract Matrix2D GetInverse();

		#endregion

		#region Transform2D()
	
		protected Transform2D()
		{
		}

		#endregion


		#region Methods

		#region IInstanceDescriptorProvider

		/// <summary>
		/// The explicit interface member forwards to the protected virtual, so subclasses customise
		/// it without exposing it publicly.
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

		#region Clone()

		public Transform2D Clone()
		{
			return this.CloneCore();
		}

		#endregion
		#region CloneCore()

		public abstract Transform2D CloneCore();

		#endregion


		#region ICloneable

		/// <summary>
		/// Forwards to the public Clone so both entry points share CloneCore.
		/// </summary>
		object ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion


		#endregion
	}
}
