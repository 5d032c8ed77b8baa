/*
 * Carries the options for one paste: an ordered list of preferred format names, a mouse location
 * and a z-order. Setting the location or the z-order also raises a flag in Fields, so readers can
 * tell an assigned value from the defaults PointF.Empty and -1. Clone copies the values, the flags
 * and the list into a new list.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using Privivan.Collections;

namespace Privivan.Ui.Forms
{
	public sealed class DataObjectFormatPasteSettings : ICloneable
	{
		/// <summary>
		/// A single shared instance whose list and setters are public, so any change made through
		/// Default is seen by every other user of it.
		/// </summary>
		public static readonly DataObjectFormatPasteSettings Default = new DataObjectFormatPasteSettings();

		private StringList m_objPreferredFormats;
		private PointF m_pntMouseLocation = PointF.Empty;
		private Int32 m_intZOrder = -1;
		private EDataObjectFormatPasteSettingsFields m_intFields;

		public DataObjectFormatPasteSettings()
		{
			m_objPreferredFormats = null;
		}

		public StringList PreferredFormats
		{
			get
			{
				// The list is created on first read, so merely reading this property allocates an
				// empty list.
				if (m_objPreferredFormats == null)
				{
					m_objPreferredFormats = new StringList();
				}
				return m_objPreferredFormats;
			}
		}

		public PointF MouseLocation
		{
			get { return m_pntMouseLocation; }
			set
			{
				m_pntMouseLocation = value;
				m_intFields |= EDataObjectFormatPasteSettingsFields.MouseLocation;
			}
		}

		public Int32 ZOrder
		{
			get { return m_intZOrder; }
			set
			{
				m_intZOrder = value;
				m_intFields |= EDataObjectFormatPasteSettingsFields.ZOrder;
			}
		}

		public EDataObjectFormatPasteSettingsFields Fields
		{
			get { return m_intFields; }
		}

		#region ICloneable Members

		Object ICloneable.Clone()
		{
			return Clone();
		}

		public DataObjectFormatPasteSettings Clone()
		{
			DataObjectFormatPasteSettings objSettings = new DataObjectFormatPasteSettings();
			objSettings.m_intFields = m_intFields;
			objSettings.m_pntMouseLocation = m_pntMouseLocation;
			objSettings.m_intZOrder = m_intZOrder;
			// Skipping a list that was never read keeps the clone's list unallocated as well.
			if (m_objPreferredFormats != null)
			{
				objSettings.PreferredFormats.AddRange(m_objPreferredFormats);
			}
			return objSettings;
		}

		#endregion
	}
}
