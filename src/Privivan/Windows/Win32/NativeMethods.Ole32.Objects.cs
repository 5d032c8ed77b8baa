/*
 * Declares COM interop for OLE embedding: object, site, view, enumeration and persistence
 * interfaces with their enums and the OLEVERB struct, plus managed helpers. Nearly every interface
 * method is PreserveSig and returns the HRESULT as an int, so callers check results themselves
 * instead of catching exceptions; IAdviseSink's notifications return nothing. OleVerbEnumerator
 * serves a fixed verb list to COM callers through IEnumOLEVERB. PropertyBag keeps properties in
 * memory for IPersistPropertyBag and saves them to a .NET stream in a binary layout of its own.
 * OleLoad wraps the native OleLoad and passes its HRESULT to ProcessHR.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
using EXCEPINFO = System.Runtime.InteropServices.ComTypes.EXCEPINFO;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		#region OLE object enumerations

		/// <summary>OLEMISC status bits of an OLE object.</summary>
		[Flags]
		public enum OLEMISC : uint
		{
			/// <summary>
			/// These values cross the COM boundary unchanged, so they must match the OLE
			/// definitions; being flags, several bits can be set at once.
			/// </summary>
			None = 0,
			RECOMPOSEONRESIZE = 0x00000001,
			STATIC = 0x00000008,
			ACTSLIKEBUTTON = 0x00001000,
			SETCLIENTSITEFIRST = 0x00020000,
		}

		/// <summary>OLECLOSE options of IOleObject.Close.</summary>
		public enum OLECLOSE
		{
			/// <summary>
			/// Passed directly to IOleObject.Close, so the numbers must stay as the native API
			/// defines them.
			/// </summary>
			SAVEIFDIRTY = 0,
			PROMPTSAVE = 2
		}

		/// <summary>USERCLASSTYPE forms of IOleObject.GetUserType.</summary>
		public enum USERCLASSTYPE
		{
			FULL = 1,
		}

		/// <summary>OLEVERB, a verb an OLE object offers.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct OLEVERB
		{
			/// <summary>
			/// Field order and types mirror the native OLEVERB because the struct is marshalled
			/// sequentially; lpszVerbName travels as a pointer to a wide string.
			/// </summary>
			public int lVerb;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpszVerbName;
			public int fuFlags;
			public int grfAttribs;
		}

		#endregion

		#region OLE object interfaces

		/// <summary>
		/// The Guid is the interface ID COM queries for, and the order of the methods is the vtable
		/// order, so no method in these interfaces may be reordered, removed or inserted.
		/// </summary>
		[ComImport, Guid("00000118-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleClientSite
		{
			[PreserveSig] int SaveObject();
			[PreserveSig] int GetMoniker(int dwAssign, int dwWhichMoniker, [MarshalAs(UnmanagedType.Interface)] out object moniker);
			[PreserveSig] int GetContainer([MarshalAs(UnmanagedType.Interface)] out object container);
			[PreserveSig] int ShowObject();
			[PreserveSig] int OnShowWindow([MarshalAs(UnmanagedType.Bool)] bool fShow);
			[PreserveSig] int RequestNewObjectLayout();
		}

		[ComImport, Guid("00000119-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleInPlaceSite
		{
			/// <summary>
			/// GetWindow hands back the window handle through the out parameter; the int result is
			/// only the HRESULT.
			/// </summary>
			[PreserveSig] int GetWindow(out IntPtr phwnd);
			[PreserveSig] int ContextSensitiveHelp([MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
			[PreserveSig] int CanInPlaceActivate();
			[PreserveSig] int OnInPlaceActivate();
			[PreserveSig] int OnUIActivate();
			[PreserveSig] int GetWindowContext(out IntPtr ppFrame, out IntPtr ppDoc, out RECT lprcPosRect, out RECT lprcClipRect, IntPtr lpFrameInfo);
			[PreserveSig] int Scroll(SIZE scrollExtant);
			[PreserveSig] int OnUIDeactivate([MarshalAs(UnmanagedType.Bool)] bool fUndoable);
			[PreserveSig] int OnInPlaceDeactivate();
			[PreserveSig] int DiscardUndoState();
			[PreserveSig] int DeactivateAndUndo();
			[PreserveSig] int OnPosRectChange(ref RECT lprcPosRect);
		}

		[ComImport, Guid("0000010F-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IAdviseSink
		{
			/// <summary>
			/// These return void: a notification sends no result back to the object that raised it.
			/// </summary>
			[PreserveSig] void OnDataChange([In] ref FORMATETC pFormatetc, [In] ref STGMEDIUM pStgmed);
			[PreserveSig] void OnViewChange(DVASPECT dwAspect, int lindex);
			[PreserveSig] void OnRename([MarshalAs(UnmanagedType.Interface)] IMoniker pmk);
			[PreserveSig] void OnSave();
			[PreserveSig] void OnClose();
		}

		[ComImport, Guid("00000104-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IEnumOLEVERB
		{
			/// <summary>
			/// rgelt is sized by celt (SizeParamIndex 0) and pceltFetched is a one-element array;
			/// the managed implementation below also accepts null for it.
			/// </summary>
			[PreserveSig] int Next(int celt, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] OLEVERB[] rgelt, [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)] int[] pceltFetched);
			[PreserveSig] int Skip(int celt);
			[PreserveSig] int Reset();
			[PreserveSig] int Clone(out IEnumOLEVERB ppenum);
		}

		[ComImport, Guid("00000112-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleObject
		{
			[PreserveSig] int SetClientSite([MarshalAs(UnmanagedType.Interface)] IOleClientSite pClientSite);
			[PreserveSig] int GetClientSite(out IOleClientSite ppClientSite);
			[PreserveSig] int SetHostNames([MarshalAs(UnmanagedType.LPWStr)] string szContainerApp, [MarshalAs(UnmanagedType.LPWStr)] string szContainerObj);
			[PreserveSig] int Close(OLECLOSE dwSaveOption);
			[PreserveSig] int SetMoniker(int dwWhichMoniker, [MarshalAs(UnmanagedType.Interface)] object pmk);
			[PreserveSig] int GetMoniker(int dwAssign, int dwWhichMoniker, [MarshalAs(UnmanagedType.Interface)] out object moniker);
			[PreserveSig] int InitFromData([MarshalAs(UnmanagedType.Interface)] IComDataObject pDataObject, int fCreation, int dwReserved);
			[PreserveSig] int GetClipboardData(int dwReserved, out IComDataObject data);
			[PreserveSig] int DoVerb(int iVerb, IntPtr lpmsg, [MarshalAs(UnmanagedType.Interface)] IOleClientSite pActiveSite, int lindex, IntPtr hwndParent, IntPtr lprcPosRect);
			[PreserveSig] int EnumVerbs(out IEnumOLEVERB e);
			[PreserveSig] int Update();
			[PreserveSig] int IsUpToDate();
			[PreserveSig] int GetUserClassID(out Guid pClsid);
			[PreserveSig] int GetUserType(USERCLASSTYPE dwFormOfType, [MarshalAs(UnmanagedType.LPWStr)] out string userType);
			/// <summary>
			/// in passes the SIZE by reference, matching the pointer the native method takes,
			/// without letting the callee change the caller's copy.
			/// </summary>
			[PreserveSig] int SetExtent(DVASPECT dwDrawAspect, in SIZE pSizel);
			[PreserveSig] int GetExtent(DVASPECT dwDrawAspect, out SIZE pSizel);
			[PreserveSig] int Advise([MarshalAs(UnmanagedType.Interface)] IAdviseSink pAdvSink, out int cookie);
			[PreserveSig] int Unadvise(int dwConnection);
			[PreserveSig] int EnumAdvise(out IEnumSTATDATA e);
			[PreserveSig] int GetMiscStatus(DVASPECT dwAspect, out OLEMISC pdwStatus);
			[PreserveSig] int SetColorScheme(IntPtr pLogpal);
		}

		[ComImport, Guid("0000010D-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IViewObject
		{
			[PreserveSig] int Draw(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, in RECT lprcBounds, IntPtr lprcWBounds, IntPtr pfnContinue, int dwContinue);
			[PreserveSig] int GetColorSet(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hicTargetDev, out IntPtr ppColorSet);
			[PreserveSig] int Freeze(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr pdwFreeze);
			[PreserveSig] int Unfreeze(int dwFreeze);
			[PreserveSig] int SetAdvise(DVASPECT aspects, ADVF advf, [MarshalAs(UnmanagedType.Interface)] IAdviseSink pAdvSink);
			[PreserveSig] int GetAdvise([In, Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)] DVASPECT[] paspects, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)] ADVF[] advf, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)] IAdviseSink[] pAdvSink);
		}

		/// <summary>
		/// Repeats IViewObject's methods in the same order before adding GetExtent, because a
		/// ComImport interface does not take vtable slots from a base interface; the inherited
		/// methods must be declared again.
		/// </summary>
		[ComImport, Guid("00000127-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IViewObject2
		{
			[PreserveSig] int Draw(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, in RECT lprcBounds, IntPtr lprcWBounds, IntPtr pfnContinue, int dwContinue);
			[PreserveSig] int GetColorSet(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hicTargetDev, out IntPtr ppColorSet);
			[PreserveSig] int Freeze(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr pdwFreeze);
			[PreserveSig] int Unfreeze(int dwFreeze);
			[PreserveSig] int SetAdvise(DVASPECT aspects, ADVF advf, [MarshalAs(UnmanagedType.Interface)] IAdviseSink pAdvSink);
			[PreserveSig] int GetAdvise([In, Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)] DVASPECT[] paspects, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)] ADVF[] advf, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)] IAdviseSink[] pAdvSink);
			[PreserveSig] int GetExtent(DVASPECT dwDrawAspect, int lindex, IntPtr ptd, out SIZE lpsizel);
		}

		#endregion

		#region Persistence interfaces

		[ComImport, Guid("0000010C-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IPersist
		{
			[PreserveSig] int GetClassID(out Guid pClassID);
		}

		[ComImport, Guid("00000109-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IPersistStream
		{
			/// <summary>
			/// GetClassID is repeated from IPersist for the same vtable reason.
			/// </summary>
			[PreserveSig] int GetClassID(out Guid pClassID);
			[PreserveSig] int IsDirty();
			[PreserveSig] int Load([In, MarshalAs(UnmanagedType.Interface)] IStream pstm);
			[PreserveSig] int Save([In, MarshalAs(UnmanagedType.Interface)] IStream pstm, [In, MarshalAs(UnmanagedType.Bool)] bool fClearDirty);
			[PreserveSig] int GetSizeMax(out long pcbSize);
		}

		[ComImport, Guid("7FD52380-4E07-101B-AE2D-08002B2EC713"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IPersistStreamInit
		{
			/// <summary>
			/// Same layout as IPersistStream with InitNew appended, which is why it is a separate
			/// interface rather than a reused one.
			/// </summary>
			[PreserveSig] int GetClassID(out Guid pClassID);
			[PreserveSig] int IsDirty();
			[PreserveSig] int Load([In, MarshalAs(UnmanagedType.Interface)] IStream pstm);
			[PreserveSig] int Save([In, MarshalAs(UnmanagedType.Interface)] IStream pstm, [In, MarshalAs(UnmanagedType.Bool)] bool fClearDirty);
			[PreserveSig] int GetSizeMax(out long pcbSize);
			[PreserveSig] int InitNew();
		}

		[ComImport, Guid("0000010A-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IPersistStorage
		{
			[PreserveSig] int GetClassID(out Guid pClassID);
			[PreserveSig] int IsDirty();
			[PreserveSig] int InitNew([MarshalAs(UnmanagedType.Interface)] IStorage pstg);
			[PreserveSig] int Load([MarshalAs(UnmanagedType.Interface)] IStorage pstg);
			[PreserveSig] int Save([MarshalAs(UnmanagedType.Interface)] IStorage pStgSave, [MarshalAs(UnmanagedType.Bool)] bool fSameAsLoad);
			[PreserveSig] int SaveCompleted([MarshalAs(UnmanagedType.Interface)] IStorage pStgNew);
			[PreserveSig] int HandsOffStorage();
		}

		[ComImport, Guid("3127CA40-446E-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IErrorLog
		{
			[PreserveSig] int AddError([In, MarshalAs(UnmanagedType.LPWStr)] string pszPropName, [In] ref EXCEPINFO pExcepInfo);
		}

		[ComImport, Guid("55272A00-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IPropertyBag
		{
			/// <summary>
			/// pVar is marshalled as a VARIANT (UnmanagedType.Struct) in both directions.
			/// </summary>
			[PreserveSig] int Read([In, MarshalAs(UnmanagedType.LPWStr)] string pszPropName, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pVar, [In, MarshalAs(UnmanagedType.Interface)] IErrorLog pErrorLog);
			[PreserveSig] int Write([In, MarshalAs(UnmanagedType.LPWStr)] string pszPropName, [In, MarshalAs(UnmanagedType.Struct)] ref object pVar);
		}

		[ComImport, Guid("37D84F60-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IPersistPropertyBag
		{
			[PreserveSig] int GetClassID(out Guid pClassID);
			[PreserveSig] int InitNew();
			[PreserveSig] int Load([In, MarshalAs(UnmanagedType.Interface)] IPropertyBag pPropBag, [In, MarshalAs(UnmanagedType.Interface)] IErrorLog pErrorLog);
			[PreserveSig] int Save([In, MarshalAs(UnmanagedType.Interface)] IPropertyBag pPropBag, [In, MarshalAs(UnmanagedType.Bool)] bool fClearDirty, [In, MarshalAs(UnmanagedType.Bool)] bool fSaveAllProperties);
		}

		#endregion

		#region Managed helpers of the OLE object interfaces

		/// <summary>An IEnumOLEVERB over a fixed list of verbs.</summary>
		public sealed class OleVerbEnumerator : IEnumOLEVERB
		{
			/// <summary>
			/// A private copy made at construction; clones share it, and no member writes to it
			/// afterwards.
			/// </summary>
			private readonly OLEVERB[] m_arrVerbs;
			/// <summary>
			/// Position of the next verb to hand out, from 0 up to m_arrVerbs.Length.
			/// </summary>
			private int m_intIndex;

			public OleVerbEnumerator(IEnumerable<OLEVERB> objVerbs)
			{
				// Copying through a List takes a snapshot, so later changes to the source sequence
				// don't reach the enumerator.
				m_arrVerbs = new List<OLEVERB>(objVerbs).ToArray();
			}

			private OleVerbEnumerator(OLEVERB[] arrVerbs, int intIndex)
			{
				m_arrVerbs = arrVerbs;
				m_intIndex = intIndex;
			}

			/// <summary>Copies up to celt verbs; S_FALSE when fewer than celt were left.</summary>
			public int Next(int celt, OLEVERB[] rgelt, int[] pceltFetched)
			{
				int intFetched = 0;
				// Stops at celt, at the end of the verbs, or when rgelt is null or full. With 3
				// verbs, the index at 1 and celt 5, two verbs are copied, the index becomes 3 and
				// S_FALSE is returned; celt 0 copies nothing and returns S_OK.
				while (intFetched < celt && m_intIndex < m_arrVerbs.Length && rgelt != null && intFetched < rgelt.Length)
				{
					rgelt[intFetched++] = m_arrVerbs[m_intIndex++];
				}
				if (pceltFetched != null && pceltFetched.Length > 0)
				{
					pceltFetched[0] = intFetched;
				}
				return intFetched == celt ? S_OK : S_FALSE;
			}

			public int Skip(int celt)
			{
				// With 2 verbs left and celt 5, the index moves to the end and S_FALSE is
				// returned; with celt 2 it moves to the end and S_OK is returned.
				int intLeft = m_arrVerbs.Length - m_intIndex;
				m_intIndex += Math.Min(celt, intLeft);
				return celt <= intLeft ? S_OK : S_FALSE;
			}

			public int Reset()
			{
				m_intIndex = 0;
				return S_OK;
			}

			public int Clone(out IEnumOLEVERB ppenum)
			{
				// The clone starts at the current position and then moves on its own, while
				// sharing the verb array.
				ppenum = new OleVerbEnumerator(m_arrVerbs, m_intIndex);
				return S_OK;
			}
		}

		/// <summary>
		/// An IPropertyBag held in memory, which reads and writes its properties to a stream.
		/// Property values are null, strings, the primitive types, decimals, dates and byte arrays.
		/// </summary>
		public sealed class PropertyBag : IPropertyBag
		{
			/// <summary>
			/// The HRESULT returned for a null name, an unknown name or a value this bag refuses.
			/// </summary>
			private const int E_INVALIDARG = unchecked((int)0x80070057);
			/// <summary>
			/// Names match case-insensitively by ordinal comparison, so "Width" and "WIDTH" are one
			/// property, and a later write replaces the earlier value.
			/// </summary>
			private readonly Dictionary<string, object> m_objValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

			public int Count => m_objValues.Count;

			public int Read(string pszPropName, ref object pVar, IErrorLog pErrorLog)
			{
				if (pszPropName == null)
				{
					return E_INVALIDARG;
				}
				// An unknown name also returns E_INVALIDARG and leaves pVar as the caller passed
				// it; pErrorLog is not used.
				if (m_objValues.TryGetValue(pszPropName, out object objValue))
				{
					pVar = objValue;
					return S_OK;
				}
				return E_INVALIDARG;
			}

			public int Write(string pszPropName, ref object pVar)
			{
				if (pszPropName == null)
				{
					return E_INVALIDARG;
				}
				// Allowed are null, strings, byte arrays and any value whose type code is not
				// Object, so an int is stored while a List<int> is refused.
				if (pVar != null && !(pVar is string) && !(pVar is byte[]) && Type.GetTypeCode(pVar.GetType()) == TypeCode.Object)
				{
					return E_INVALIDARG;
				}
				m_objValues[pszPropName] = pVar;
				return S_OK;
			}

			/// <summary>Writes the properties: their count, then name, type code and value of each.</summary>
			public void Write(Stream objStream)
			{
				// leaveOpen is true, so disposing the writer flushes it but leaves the caller's
				// stream open; names and string values are written UTF-8 with a length prefix.
				using (BinaryWriter objWriter = new BinaryWriter(objStream, System.Text.Encoding.UTF8, true))
				{
					// The layout that Read(Stream) expects is the count, then for each property
					// the name, a one-byte type code and the value bytes.
					objWriter.Write(m_objValues.Count);
					foreach (KeyValuePair<string, object> objPair in m_objValues)
					{
						objWriter.Write(objPair.Key);
						object objValue = objPair.Value;
						// Byte arrays are tagged with TypeCode.Object, which no other accepted
						// value can have, followed by their length and bytes; Read(Stream) relies
						// on this tag.
						if (objValue is byte[] arrBytes)
						{
							objWriter.Write((byte)TypeCode.Object);
							objWriter.Write(arrBytes.Length);
							objWriter.Write(arrBytes);
							continue;
						}
						// null is written as TypeCode.Empty with no value bytes after it.
						TypeCode intTypeCode = objValue == null ? TypeCode.Empty : Type.GetTypeCode(objValue.GetType());
						objWriter.Write((byte)intTypeCode);
						switch (intTypeCode)
						{
							case TypeCode.Empty: break;
							case TypeCode.Boolean: objWriter.Write((bool)objValue); break;
							case TypeCode.Char: objWriter.Write((char)objValue); break;
							case TypeCode.SByte: objWriter.Write((sbyte)objValue); break;
							case TypeCode.Byte: objWriter.Write((byte)objValue); break;
							case TypeCode.Int16: objWriter.Write((short)objValue); break;
							case TypeCode.UInt16: objWriter.Write((ushort)objValue); break;
							case TypeCode.Int32: objWriter.Write((int)objValue); break;
							case TypeCode.UInt32: objWriter.Write((uint)objValue); break;
							case TypeCode.Int64: objWriter.Write((long)objValue); break;
							case TypeCode.UInt64: objWriter.Write((ulong)objValue); break;
							case TypeCode.Single: objWriter.Write((float)objValue); break;
							case TypeCode.Double: objWriter.Write((double)objValue); break;
							case TypeCode.Decimal: objWriter.Write((decimal)objValue); break;
							// Stored through ToBinary, which keeps the Kind along with the ticks,
							// and restored with FromBinary.
							case TypeCode.DateTime: objWriter.Write(((DateTime)objValue).ToBinary()); break;
							case TypeCode.String: objWriter.Write((string)objValue); break;
							default: throw new NotSupportedException("The property '" + objPair.Key + "' holds a value of type " + objValue.GetType() + ".");
						}
					}
				}
			}

			/// <summary>Reads the properties that Write(Stream) wrote, replacing those held.</summary>
			public void Read(Stream objStream)
			{
				// Clearing first means a read that throws partway leaves only the properties read
				// up to that point.
				m_objValues.Clear();
				using (BinaryReader objReader = new BinaryReader(objStream, System.Text.Encoding.UTF8, true))
				{
					int intCount = objReader.ReadInt32();
					for (int i = 0; i < intCount; i++)
					{
						string strName = objReader.ReadString();
						TypeCode intTypeCode = (TypeCode)objReader.ReadByte();
						object objValue;
						switch (intTypeCode)
						{
							case TypeCode.Empty: objValue = null; break;
							// TypeCode.Object is the byte-array tag: a length, then that many
							// bytes.
							case TypeCode.Object: objValue = objReader.ReadBytes(objReader.ReadInt32()); break;
							case TypeCode.Boolean: objValue = objReader.ReadBoolean(); break;
							case TypeCode.Char: objValue = objReader.ReadChar(); break;
							case TypeCode.SByte: objValue = objReader.ReadSByte(); break;
							case TypeCode.Byte: objValue = objReader.ReadByte(); break;
							case TypeCode.Int16: objValue = objReader.ReadInt16(); break;
							case TypeCode.UInt16: objValue = objReader.ReadUInt16(); break;
							case TypeCode.Int32: objValue = objReader.ReadInt32(); break;
							case TypeCode.UInt32: objValue = objReader.ReadUInt32(); break;
							case TypeCode.Int64: objValue = objReader.ReadInt64(); break;
							case TypeCode.UInt64: objValue = objReader.ReadUInt64(); break;
							case TypeCode.Single: objValue = objReader.ReadSingle(); break;
							case TypeCode.Double: objValue = objReader.ReadDouble(); break;
							case TypeCode.Decimal: objValue = objReader.ReadDecimal(); break;
							case TypeCode.DateTime: objValue = DateTime.FromBinary(objReader.ReadInt64()); break;
							case TypeCode.String: objValue = objReader.ReadString(); break;
							default: throw new InvalidDataException("Unknown property type " + intTypeCode + ".");
						}
						// A repeated name overwrites the earlier value, matched case-insensitively
						// as in Write.
						m_objValues[strName] = objValue;
					}
				}
			}
		}

		/// <summary>
		/// Returns the HRESULT as an int, since PreserveSig is the default for DllImport; OleLoad
		/// hands it to ProcessHR.
		/// </summary>
		[DllImport("ole32.dll", EntryPoint = "OleLoad")]
		private static extern int OleLoadNative([MarshalAs(UnmanagedType.Interface)] IStorage pStg, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] IOleClientSite pClientSite, [MarshalAs(UnmanagedType.Interface)] out object ppvObj);

		/// <summary>Loads the OLE object kept in the storage into the running state, asking for the interface TInterface.</summary>
		public static TInterface OleLoad<TInterface>(IStorage objStorage, IOleClientSite objClientSite) where TInterface : class
		{
			// For a ComImport interface such as IOleObject above, typeof(TInterface).GUID is the
			// interface ID from its Guid attribute, which is what OleLoad is asked for.
			Guid objIID = typeof(TInterface).GUID;
			ProcessHR(OleLoadNative(objStorage, ref objIID, objClientSite, out object objResult));
			return (TInterface)objResult;
		}

		#endregion
	}
}
