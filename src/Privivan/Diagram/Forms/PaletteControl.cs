/*
 * A palette of PaletteItem entries laid out by FlowItemControl, with one item selected at a time.
 * The nested collection is created through CreateItemsInstance and is owned by the control. It
 * forwards every list change to the control, which resizes itself when items are inserted, or
 * removed outside of disposal. Selection is stored as a raw index that is clamped whenever it is
 * read, and clicking an item selects it through a hit test.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan;
using Privivan.Collections;
using Privivan.Globalization;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Forms
{
	public class PaletteControl : FlowItemControl
	{
		/// <summary>
		/// Collection that belongs to one PaletteControl and reports every change to it, before the
		/// base class raises its own events.
		/// </summary>
		public class PaletteItemCollection : ListBase<PaletteItem>
		{
			private PaletteControl m_objOwner;

			public PaletteItemCollection(PaletteControl objOwner)
			{
				m_objOwner = objOwner;
			}

			protected PaletteControl Owner
			{
				get
				{
					return m_objOwner;
				}
			}

			protected override bool DisposeItems
			{
				get
				{
					return true;
				}
			}

			protected override void InsertCore(int intIndex, PaletteItem objItem)
			{
				base.InsertCore(intIndex, objItem);
			}

			protected override void RemoveCore(int intIndex, PaletteItem objItem, bool bIsDisposing)
			{
				base.RemoveCore(intIndex, objItem, bIsDisposing);
			}

			protected override void OnListChanging(ListBaseChangingEventArgs e)
			{
				Owner.OnItemsChanging(e);
				base.OnListChanging(e);
			}

			protected override void OnListChanged(ListBaseChangedEventArgs e)
			{
				Owner.OnItemsChanged(e);
				base.OnListChanged(e);
			}

			protected override void Dispose(bool bIsDisposing)
			{
				if (!IsDisposed)
				{
					if (bIsDisposing)
					{
						// Clears while m_objOwner is still set, because the change hooks forward
						// to Owner.
						Clear(true);
						m_objOwner = null;
					}
				}
				base.Dispose(bIsDisposing);
			}
		}

		/// <summary>
		/// String form of DefaultItemSize, needed because the DefaultValue attribute takes a
		/// constant.
		/// </summary>
		public const string DefaultItemSizeString = "22, 22";
		public static readonly Size DefaultItemSize = new Size(22, 22);

		private Size m_szItemSize = DefaultItemSize;
		private int m_intSelectedIndex = -1;

		public PaletteControl()
		{
		}

		[DefaultValue(typeof(Size), DefaultItemSizeString)]
		public Size ItemSize
		{
			get
			{
				return m_szItemSize;
			}
			set
			{
				// Sizes of zero or less are rejected; a new size makes the control resize through
				// AdjustSize.
				if ((value.Width <= 0) || (value.Height <= 0))
				{
					throw new ArgumentOutOfRangeException("value");
				}
				if (value != m_szItemSize)
				{
					m_szItemSize = value;
					base.AdjustSize();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get
			{
				return SelectedIndexInternal;
			}
			set
			{
				if (!CollectionUtility.IsIndexInBounds(Items, value))
				{
					throw new ArgumentOutOfRangeException("value");
				}
				// Compares against the clamped index, so setting the index that is already shown
				// does not repaint.
				if (value != SelectedIndexInternal)
				{
					m_intSelectedIndex = value;
					base.Invalidate();
				}
			}
		}

		[Browsable(false)]
		protected int SelectedIndexInternal
		{
			get
			{
				int intCount = Items.Count;
				if (intCount > 0)
				{
					if (m_intSelectedIndex < 0)
					{
						return 0;
					}
					if (m_intSelectedIndex >= intCount)
					{
						return intCount - 1;
					}
					return m_intSelectedIndex;
				}
				return -1;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PaletteItem SelectedItem
		{
			get
			{
				int intSelectedIndex = SelectedIndexInternal;
				if (intSelectedIndex >= 0)
				{
					return Items[intSelectedIndex];
				}
				return null;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				// The item must already be in Items; otherwise this throws instead of adding it.
				int selIndex = Items.IndexOf(value);
				if (selIndex < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				SelectedIndex = selIndex;
			}
		}

		public new PaletteItemCollection Items
		{
			get
			{
				// The cast holds because CreateItemsInstance always supplies a
				// PaletteItemCollection.
				return ((PaletteItemCollection)(base.Items));
			}
		}

		protected override IList CreateItemsInstance()
		{
			return new PaletteItemCollection(this);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			// A click that misses every item leaves the selection unchanged.
			PaletteItem selItem = (PaletteItem) HitTest(e.Location);
			if (selItem != null)
			{
				SelectedItem = selItem;
			}
			base.OnMouseClick(e);
		}

		protected virtual void OnItemsChanging(ListBaseChangingEventArgs e)
		{
			// nothing to do in base class
		}

		protected virtual void OnItemsChanged(ListBaseChangedEventArgs e)
		{
			switch (e.ListChangedType)
			{
				case EListBaseChangedType.Insert:
				{
					AdjustSize();
					break;
				}
				case EListBaseChangedType.Remove:
				{
					// No resize during disposal, when items are removed only to tear the control
					// down.
					if (!e.IsDisposing)
					{
						AdjustSize();
					}
					break;
				}
			}
		}
	}
}
