/*
 * Exposes the browsable properties of a set of target UI objects as extra properties of this one
 * object. A subclass turns this on by returning true from SupportsTargetObjects and supplying the
 * targets from GetTargetObjects; the array is fetched once and cached until ReleaseTargetObjects.
 * GetCustomPropertiesCore appends one UIFlattenPropertyDescriptor per browsable target property
 * and subscribes to each target's change events. When a target reports a change outside undo and
 * redo, the matching descriptor is found by name, type and index, and the change is passed on with
 * this object as its source.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Ui;
using Privivan.Ui.Serialization;

namespace Privivan.Ui
{
	public class UIFlattenObject : UIObjectInUse, IUIFlattenObject
	{
		// {{{ Members

		private IUIObject[] m_arrTargetObjects;

		// }}} Members

		// {{{ Constructors

		public UIFlattenObject()
			: base()
		{}

		protected UIFlattenObject(System.Runtime.Serialization.SerializationInfo objInfo, System.Runtime.Serialization.StreamingContext objStreamingContext)
			: base(objInfo, objStreamingContext)
		{}

		// }}} Constructors

		// {{{ Properties

		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		protected virtual bool SupportsTargetObjects
		{
			get
			{
				// The default false keeps GetCustomPropertiesCore from calling GetTargetObjects,
				// which throws unless overridden; a subclass that returns true here must also
				// override GetTargetObjects.
				return false;
			}
		}

		// }}} Properties
		// {{{ Methods

		IUIObject[] IUIFlattenObject.GetTargetObjects()
		{
			return GetTargetObjectsInternal();
		}

		private IUIObject[] GetTargetObjectsInternal()
		{
			// The first result is cached, so the indices stored in the descriptors keep pointing
			// into the same array that TryGetFlattenPropertyInternal checks against later.
			if(m_arrTargetObjects == null)
			{
				m_arrTargetObjects = GetTargetObjects();
			}
			return m_arrTargetObjects;
		}

		protected virtual IUIObject[] GetTargetObjects()
		{
			throw new NotSupportedException();
		}

		protected override System.ComponentModel.PropertyDescriptorCollection GetCustomPropertiesCore(Attribute[] arrAttributes)
		{
			bool bHasTargets = SupportsTargetObjects;
			// This object's own properties come first in the collection, and the target properties
			// are appended after them.
			System.ComponentModel.PropertyDescriptorCollection objCollection = GetProperties(this, arrAttributes, !bHasTargets);
			if(bHasTargets)
			{
				IUIObject[] arrTargets = GetTargetObjectsInternal();
				int intTargetCount = arrTargets.Length;
				if(intTargetCount > 0)
				{
					Type objFlattenObjectType = GetType();
					for(int i=0; i < intTargetCount; ++i)
					{
						IUIObject objTarget = arrTargets[i];
						Type objTargetType = objTarget.GetType();
						// Target properties are read without arrAttributes, so IsBrowsable is the
						// only filter applied to them.
						System.ComponentModel.PropertyDescriptorCollection objTargetProperties = System.ComponentModel.TypeDescriptor.GetProperties(objTarget);
						for(int j = 0; j < objTargetProperties.Count; ++j)
						{
							System.ComponentModel.PropertyDescriptor objTargetProperty = objTargetProperties[j];
							if(objTargetProperty.IsBrowsable)
							{
								// The index i records which target this descriptor belongs to:
								// with two targets of the same type that both have Text, two
								// descriptors are added, with indices 0 and 1.
								UIFlattenPropertyDescriptor objFlattenProperty = new UIFlattenPropertyDescriptor(objFlattenObjectType, i, objTargetProperty, objTargetType);
								objCollection.Add(objFlattenProperty);
							}
						}
						// Each target keeps one subscription per handler; ReleaseTargetObjects detaches them.
						objTarget.UIPropertyChanging -= TargetObject_UIPropertyChanging;
						objTarget.UIPropertyChanging += TargetObject_UIPropertyChanging;
						objTarget.UIPropertyChanged -= TargetObject_UIPropertyChanged;
						objTarget.UIPropertyChanged += TargetObject_UIPropertyChanged;
					}
				}
			}
			return objCollection;
		}

		private bool TryGetFlattenPropertyInternal(IUIObject objTargetObject, string strPropertyName, out UIFlattenPropertyDescriptor objOutProperty)
		{
			System.ComponentModel.PropertyDescriptorCollection objThisProperties = System.ComponentModel.TypeDescriptor.GetProperties(this);
			for(int i = 0; i < objThisProperties.Count; ++i)
			{
				System.ComponentModel.PropertyDescriptor objThisProperty = objThisProperties[i];
				// Names match case-insensitively, and the first descriptor that also passes the
				// type and identity checks wins.
				if(objThisProperty.IsBrowsable && string.Equals(strPropertyName, objThisProperty.Name, StringComparison.OrdinalIgnoreCase))
				{
					UIFlattenPropertyDescriptor objFlattenProperty = objThisProperty as UIFlattenPropertyDescriptor;
					// The runtime type must be exactly equal, so an instance of a subclass of the
					// recorded target type does not match.
					if((objFlattenProperty != null) && (objFlattenProperty.TargetObjectType == objTargetObject.GetType()))
					{
						IUIObject[] arrTargets = GetTargetObjectsInternal();
						int intTargetIndex = objFlattenProperty.TargetObjectIndex;
						// The reference check against the cached array selects the descriptor for
						// this very sender when several targets share a type, as in the indices 0
						// and 1 example.
						if(arrTargets[intTargetIndex] == objTargetObject)
						{
							objOutProperty = objFlattenProperty;
							return true;
						}
					}
				}
			}
			objOutProperty = null;
			return false;
		}

		private void TargetObject_UIPropertyChanging(object sender, UIObjectChangingEventArgs e)
		{
			// Only changes made outside undo and redo are forwarded; changes in any other mode are
			// ignored here.
			if(e.UndoState == Privivan.Undo.EUndoRedoMode.None)
			{
				System.ComponentModel.PropertyDescriptor objProperty = e.Property;
				if(objProperty.IsBrowsable)
				{
					IUIObject objTargetObject = (IUIObject) sender;
					string strPropertyName = objProperty.Name;
					UIFlattenPropertyDescriptor objFlattenProperty;
					if(TryGetFlattenPropertyInternal(objTargetObject, strPropertyName, out objFlattenProperty))
					{
						// Passes this flatten object, not the target, as the source, together with
						// the original undo state.
						objFlattenProperty.FirePropertyChangingAll(this, e.UndoState);
					}
				}
			}
		}

		private void TargetObject_UIPropertyChanged(object sender, UIObjectChangedEventArgs e)
		{
			if(e.UndoState == Privivan.Undo.EUndoRedoMode.None)
			{
				System.ComponentModel.PropertyDescriptor objProperty = e.Property;
				if(objProperty.IsBrowsable)
				{
					IUIObject objTargetObject = (IUIObject) sender;
					string strPropertyName = objProperty.Name;
					UIFlattenPropertyDescriptor objFlattenProperty;
					if(TryGetFlattenPropertyInternal(objTargetObject, strPropertyName, out objFlattenProperty))
					{
						// Takes the same path as the changing handler, and also passes the
						// target's old and new values on.
						objFlattenProperty.FirePropertyChangedAll(this, e.OldValue, e.NewValue, e.UndoState);
					}
				}
			}
		}

		protected void ReleaseTargetObjects()
		{
			// Detaches both handlers from every cached target, then drops the cache so that the
			// next property query calls GetTargetObjects again.
			if((m_arrTargetObjects != null) && (m_arrTargetObjects.Length > 0))
			{
				for(int i=0; i < m_arrTargetObjects.Length; ++i)
				{
					IUIObject objTarget = m_arrTargetObjects[i];
					objTarget.UIPropertyChanging -= TargetObject_UIPropertyChanging;
					objTarget.UIPropertyChanged -= TargetObject_UIPropertyChanged;
				}
			}
			m_arrTargetObjects = null;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			base.Dispose(bIsDisposing);
		}

		// }}} Methods
	}
}
