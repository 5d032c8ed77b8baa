/*
 * Holds the printer choice and the copies, duplex and collate values, and moves them to and from a
 * native DEVMODE block. ApplyFrom reads a DEVMODE and reports whether anything changed. ApplyTo
 * writes back only the fields both the block and the caller's mask allow. Both methods also carry
 * the driver-private bytes that follow the public DEVMODE, but only while they match the current
 * printer's sizes. A lock guards the printer, those bytes and the lazily created default page
 * settings, which are bound to this instance as their owner.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using Privivan.Windows.Win32;
using static Privivan.Windows.Win32.NativeMethods;


namespace Privivan.Drawing.Printing
{
	public sealed class DocumentPrinterSettings : ICloneable
	{
		public const bool DefaultCollate = true; // set this to 1, so the print order of prints with multiple copies is page 1, page 2, page 3, page1, page 2, page3,... 
		public const Duplex DefaultDuplex = Duplex.Default;
		public const int DefaultCopies = 1;
		public const bool DefaultShouldPrintToFile = false;
		public DocumentPrinterSettings()
		{
		}
		public Printer Printer
		{
			get
			{
				lock (m_objSyncRoot)
				{
					return m_objPrinter;
				}
			}
			// Driver-private bytes belong to one printer's DEVMODE layout, so a different printer
			// instance discards them; assigning the same instance keeps them.
			set
			{
				lock (m_objSyncRoot)
				{
					if (!ReferenceEquals(value, m_objPrinter))
					{
						m_objPrinter = value;
						m_arrDriverExtraData = null;
					}
				}
			}
		}
		/// <summary>
		/// The snapshot is taken under the lock. The default page settings are cloned with the new
		/// object as owner, so the copy does not point back at this instance.
		/// </summary>
		public DocumentPrinterSettings Clone()
		{
			lock (m_objSyncRoot)
			{
				var objResult = new DocumentPrinterSettings
				{
					Printer = Printer,
					Collate = Collate,
					Duplex = Duplex,
					Copies = Copies
				};
				if (m_arrDriverExtraData != null) objResult.m_arrDriverExtraData = (byte[])m_arrDriverExtraData.Clone();
				if (m_objDefaultPagePrinterSettings != null) objResult.m_objDefaultPagePrinterSettings = m_objDefaultPagePrinterSettings.Clone(objResult);
				return objResult;
			}
		}
		object ICloneable.Clone() => Clone();
		/// <summary>
		/// Driver-private data is captured only when the block is at least a full DEVMODE and both
		/// dmSize and dmDriverExtra equal the printer's values. A block from another driver
		/// therefore leaves the saved bytes as they were.
		/// </summary>
		public bool ApplyFrom(IntPtr hDevMode, DEVMODE_FIELD_FLAGS intFields)
		{
			var objDevMode = Marshal.PtrToStructure<DEVMODE>(hDevMode);
			bool bHasChanged = false;
			lock (m_objSyncRoot)
			{
				Printer objPrinter = this.Printer;
				if (objPrinter != null && objDevMode.dmSize >= Marshal.SizeOf<DEVMODE>() && objDevMode.dmSize == objPrinter.HDevModeSize && objDevMode.dmDriverExtra == objPrinter.DriverExtra)
				{
					m_arrDriverExtraData = new byte[objDevMode.dmDriverExtra];
					// The private bytes sit directly after the public structure, at hDevMode plus
					// dmSize.
					Marshal.Copy(IntPtr.Add(hDevMode, objDevMode.dmSize), m_arrDriverExtraData, 0, objDevMode.dmDriverExtra);
				}

				// A field is used only if the block marks it valid and the caller asked for it.
				// For example, a block with COPIES|DUPLEX and a mask of COPIES|COLLATE updates
				// Copies alone.
				var intActualFields = objDevMode.dmFields & intFields;
				if (intActualFields != DEVMODE_FIELD_FLAGS.None)
				{
					if ((intActualFields & DEVMODE_FIELD_FLAGS.DM_COPIES) == DEVMODE_FIELD_FLAGS.DM_COPIES)
					{
						bHasChanged |= (Copies != objDevMode.dmCopies);
						Copies = objDevMode.dmCopies;
					}
					if ((intActualFields & DEVMODE_FIELD_FLAGS.DM_DUPLEX) == DEVMODE_FIELD_FLAGS.DM_DUPLEX)
					{
						Duplex intValue = (Duplex)objDevMode.dmDuplex;
						bHasChanged |= (Duplex != intValue);
						Duplex = intValue;
					}
					if ((intActualFields & DEVMODE_FIELD_FLAGS.DM_COLLATE) == DEVMODE_FIELD_FLAGS.DM_COLLATE)
					{
						bool bValue = objDevMode.dmCollate == DMCOLLATE.DMCOLLATE_TRUE;
						bHasChanged |= (Collate != bValue);
						Collate = bValue;
					}
				}
			}
			return bHasChanged;
		}
		/// <summary>
		/// A mask of None returns without touching the block. Otherwise the whole structure is
		/// read, edited and written back in place.
		/// </summary>
		public void ApplyTo(IntPtr hDevMode, DEVMODE_FIELD_FLAGS intFields)
		{
			if (intFields != DEVMODE_FIELD_FLAGS.None)
			{
				var objDevMode = Marshal.PtrToStructure<DEVMODE>(hDevMode);
				lock (m_objSyncRoot)
				{
					Printer objPrinter = this.Printer;
					if (objPrinter != null && objDevMode.dmSize >= Marshal.SizeOf<DEVMODE>() && objDevMode.dmSize == objPrinter.HDevModeSize)
					{
						// The saved bytes are restored only if their length equals both the
						// block's dmDriverExtra and the printer's, so the copy never writes past
						// the block's private area.
						if (m_arrDriverExtraData != null && m_arrDriverExtraData.Length == objDevMode.dmDriverExtra && m_arrDriverExtraData.Length == objPrinter.DriverExtra)
						{
							Marshal.Copy(m_arrDriverExtraData, 0, IntPtr.Add(hDevMode, objDevMode.dmSize), m_arrDriverExtraData.Length);
						}
					}
					// The mask is taken from the block's existing dmFields, so a field the block
					// does not already mark valid is not written.
					var intActualFields = objDevMode.dmFields & intFields;
					if (intActualFields != DEVMODE_FIELD_FLAGS.None)
					{
						if ((intActualFields & DEVMODE_FIELD_FLAGS.DM_COPIES) == DEVMODE_FIELD_FLAGS.DM_COPIES)
						{
							objDevMode.dmFields |= DEVMODE_FIELD_FLAGS.DM_COPIES;
							objDevMode.dmCopies = Copies;
						}

						// Duplex.Default is not written, which leaves the driver's own duplex
						// value in place.
						if ((intActualFields & DEVMODE_FIELD_FLAGS.DM_DUPLEX) == DEVMODE_FIELD_FLAGS.DM_DUPLEX && Duplex != Duplex.Default)
						{
							objDevMode.dmFields |= DEVMODE_FIELD_FLAGS.DM_DUPLEX;
							objDevMode.dmDuplex = (DMDUP)(short)Duplex;
						}
						if ((intActualFields & DEVMODE_FIELD_FLAGS.DM_COLLATE) == DEVMODE_FIELD_FLAGS.DM_COLLATE)
						{
							objDevMode.dmFields |= DEVMODE_FIELD_FLAGS.DM_COLLATE;
							objDevMode.dmCollate = Collate ? DMCOLLATE.DMCOLLATE_TRUE : DMCOLLATE.DMCOLLATE_FALSE;
						}
					}
					// fDeleteOld is false because DEVMODE is copied back over the same memory it
					// was read from.
					Marshal.StructureToPtr(objDevMode, hDevMode, false);
				}
			}
		}
		[DefaultValue(DefaultCollate)]
		public bool Collate { get; set; } = DefaultCollate;
		[DefaultValue(DefaultDuplex)]
		public Duplex Duplex { get; set; } = DefaultDuplex;
		[DefaultValue(DefaultCopies)]
		public short Copies { get; set; } = DefaultCopies;
		[Browsable(false)]
		public bool HasDefaultPagePrinterSettings
		{
			get
			{
				lock (m_objSyncRoot)
				{
					return m_objDefaultPagePrinterSettings != null;
				}
			}
		}
		/// <summary>
		/// The default is created once, under the lock, so concurrent first reads share one
		/// instance.
		/// </summary>
		public DocumentPagePrinterSettings DefaultPagePrinterSettings
		{
			get
			{
				lock (m_objSyncRoot)
				{
					if (m_objDefaultPagePrinterSettings == null)
					{
						m_objDefaultPagePrinterSettings = CreatePagePrinterSettings();
					}
					return m_objDefaultPagePrinterSettings;
				}
			}
		}
		/// <summary>
		/// Each call returns a new settings object tied to this instance; only the
		/// DefaultPagePrinterSettings property caches one.
		/// </summary>
		public DocumentPagePrinterSettings CreatePagePrinterSettings()
		{
			lock (m_objSyncRoot)
			{
				return new DocumentPagePrinterSettings(this);
			}
		}
		private Printer m_objPrinter;
		private byte[] m_arrDriverExtraData;
		private DocumentPagePrinterSettings m_objDefaultPagePrinterSettings;
		/// <summary>
		/// This one lock object serializes access to the printer, the driver bytes and the default
		/// page settings.
		/// </summary>
		private readonly object m_objSyncRoot = new object();
	}
}
