using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Privivan.Ui.Forms.Twain.Api
{
    /// <summary>
    /// The TWAIN binding: the data source manager entry (DSM_Entry of twain_32.dll) and the
    /// TWAIN codes, identifiers and data structures as twain.h declares them. Each data structure
    /// is a <see cref="TW_OBJECT"/> that writes itself to native memory for a call and reads the
    /// answer back.
    /// </summary>
    public static class Twain32
    {
        #region Codes

        /// <summary>TWRC_* return codes.</summary>
        public enum TW_ReturnCode : ushort
        {
            Success = 0,
            Failure = 1,
            CheckStatus = 2,
            Cancel = 3,
            DSEvent = 4,
            NotDSEvent = 5,
            XferDone = 6,
            EndOfList = 7,
            InfoNotSupported = 8,
            DataNotAvailable = 9
        }

        /// <summary>TWCC_* condition codes.</summary>
        public enum TW_ConditionCode : ushort
        {
            Success = 0,
            /// <summary>TWCC_BUMMER: failure for an unknown reason.</summary>
            Failure = 1,
            LowMemory = 2,
            NoDataSource = 3,
            MaxConnections = 4,
            OperationError = 5,
            BadCapability = 6,
            BadProtocol = 9,
            BadValue = 10,
            SequenceError = 11,
            BadDestination = 12,
            CapabilityUnsupported = 13,
            CapabilityBadOperation = 14,
            CapabilitySequenceError = 15,
            Denied = 16,
            FileExists = 17,
            FileNotFound = 18,
            NotEmpty = 19,
            PaperJam = 20,
            PaperDoubleFeed = 21,
            FileWriteError = 22,
            CheckDeviceOnline = 23
        }

        /// <summary>DG_* data groups.</summary>
        [Flags]
        public enum TW_DataGroup : uint
        {
            Control = 0x0001,
            Image = 0x0002,
            Audio = 0x0004
        }

        /// <summary>DAT_* data argument types.</summary>
        public enum TW_DataArgumentType : ushort
        {
            Null = 0x0000,
            Capability = 0x0001,
            Event = 0x0002,
            Identity = 0x0003,
            Parent = 0x0004,
            PendingXfers = 0x0005,
            Status = 0x0008,
            UserInterface = 0x0009,
            ImageInfo = 0x0101,
            ImageLayout = 0x0102,
            ImageNativeXfer = 0x0104,
        }

        /// <summary>MSG_* messages.</summary>
        public enum TW_Message : ushort
        {
            Null = 0x0000,
            Get = 0x0001,
            GetCurrent = 0x0002,
            GetDefault = 0x0003,
            GetFirst = 0x0004,
            GetNext = 0x0005,
            Set = 0x0006,
            Reset = 0x0007,
            XferReady = 0x0101,
            CloseDSRequest = 0x0102,
            CloseDSOK = 0x0103,
            DeviceEvent = 0x0104,
            OpenDSM = 0x0301,
            CloseDSM = 0x0302,
            OpenDS = 0x0401,
            CloseDS = 0x0402,
            UserSelect = 0x0403,
            DisableDS = 0x0501,
            EnableDS = 0x0502,
            ProcessEvent = 0x0601,
            EndXfer = 0x0701
        }

        /// <summary>CAP_* capabilities.</summary>
        public enum TW_Capability : ushort
        {
            XferCount = 0x0001,
            SupportedCaps = 0x1005,
            Indicators = 0x100B,
            UIControlable = 0x100E,
            CameraPreviewUI = 0x1021
        }

        /// <summary>TWTY_* item types.</summary>
        public enum TW_Type : ushort
        {
            TWTY_INT8 = 0x0000,
            TWTY_INT16 = 0x0001,
            TWTY_INT32 = 0x0002,
            TWTY_UINT8 = 0x0003,
            TWTY_UINT16 = 0x0004,
            TWTY_UINT32 = 0x0005,
            TWTY_BOOL = 0x0006
        }

        /// <summary>TWCY_* countries.</summary>
        public enum TW_Country : ushort
        {
            USA = 1
        }

        /// <summary>TWLG_* languages.</summary>
        public enum TW_Language : ushort
        {
            EnglishUS = 13
        }

        /// <summary>The states of a TWAIN session (the spec's states 1 to 6).</summary>
        public enum TW_State
        {
            /// <summary>State 1: the data source manager is not loaded.</summary>
            None = 1,
            /// <summary>State 2: the data source manager is loaded.</summary>
            LibraryLoaded = 2,
            /// <summary>State 3: the data source manager is open.</summary>
            DSMOpened = 3,
            /// <summary>State 4: a data source is open.</summary>
            SourceOpen = 4,
            /// <summary>State 5: the data source is enabled.</summary>
            SourceEnabled = 5,
            /// <summary>State 6: the data source is ready to transfer.</summary>
            TransferReady = 6
        }

        /// <summary>The TWAIN protocol version the program speaks (TWON_PROTOCOLMAJOR/MINOR).</summary>
        public static class TWON_PROTOCOL
        {
            public const ushort Major = 1;
            public const ushort Minor = 9;
        }

        private const ushort TWON_ARRAY = 3;
        private const ushort TWON_ONEVALUE = 5;
        private const ushort TWON_DONTCARE16 = 0xFFFF;

        #endregion

        #region Data structures

        /// <summary>
        /// A TWAIN data structure, laid out as twain.h declares it (the TW_* structures pack on
        /// two bytes). A call writes it to native memory and reads the answer back into it.
        /// Structures that own native memory (a capability's container, an event's message)
        /// free it when disposed or collected.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public abstract class TW_OBJECT : IDisposable
        {
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>Frees the native memory the structure owns; structures without any keep this as it is.</summary>
            protected virtual void Dispose(bool bIsDisposing)
            {
            }

            ~TW_OBJECT()
            {
                Dispose(false);
            }
        }

        /// <summary>TW_VERSION.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
        public sealed class TW_VERSION
        {
            public short MajorNumber;
            public short MinorNumber;
            public TW_Language Language;
            public TW_Country Country;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
            public string Info;
        }

        /// <summary>TW_IDENTITY, the identity of the application or of a data source.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
        public sealed class TW_IDENTITY : TW_OBJECT
        {
            public IntPtr Id;
            public TW_VERSION Version;
            public ushort ProtocolMajor;
            public ushort ProtocolMinor;
            public TW_DataGroup SupportedGroups;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
            public string Manufacturer;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
            public string ProductFamily;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
            public string ProductName;

            /// <summary>Checks that the identity names a data source: it has a version and a product name.</summary>
            public void Validate()
            {
                if (Version == null)
                {
                    throw new TwainException("The identity has no version!");
                }
                if (string.IsNullOrEmpty(ProductName))
                {
                    throw new TwainException("The identity has no product name!");
                }
            }
        }

        /// <summary>The parent window handle of MSG_OPENDSM and MSG_CLOSEDSM.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public sealed class TW_PARENT : TW_OBJECT
        {
            public IntPtr hWnd;

            public TW_PARENT()
            {
            }

            public TW_PARENT(IntPtr hWndParent)
            {
                hWnd = hWndParent;
            }
        }

        /// <summary>TW_STATUS.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public sealed class TW_STATUS : TW_OBJECT
        {
            public TW_ConditionCode ConditionCode;
            public ushort Reserved;
        }

        /// <summary>TW_PENDINGXFERS.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public sealed class TW_PENDINGXFERS : TW_OBJECT
        {
            /// <summary>The transfers left; -1 when the source does not know.</summary>
            public short Count;
            public uint EOJ;
        }

        /// <summary>The handle of a native transfer (DAT_IMAGENATIVEXFER): a global memory block holding a packed DIB.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public sealed class TW_IMAGE_NATIVE_XFER : TW_OBJECT
        {
            public IntPtr Handle;
        }

        /// <summary>TW_FIX32, a fixed point number.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public struct TW_FIX32
        {
            public short Whole;
            public ushort Frac;
        }

        /// <summary>TW_IMAGEINFO.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public sealed class TW_IMAGEINFO : TW_OBJECT
        {
            public TW_FIX32 XResolution;
            public TW_FIX32 YResolution;
            public int ImageWidth;
            public int ImageLength;
            public short SamplesPerPixel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public short[] BitsPerSample = new short[8];
            public short BitsPerPixel;
            public ushort Planar;
            public short PixelType;
            public ushort Compression;
        }

        /// <summary>TW_USERINTERFACE: whether the source shows its dialog, modally, over which window.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public sealed class TW_USERINTERFACE : TW_OBJECT
        {
            public ushort ShowUI;
            public ushort ModalUI;
            public IntPtr hParent;

            public TW_USERINTERFACE()
            {
            }

            public TW_USERINTERFACE(bool bShowUi, bool bModalUi, IntPtr hWndParent)
            {
                ShowUI = (ushort)(bShowUi ? 1 : 0);
                ModalUI = (ushort)(bModalUi ? 1 : 0);
                hParent = hWndParent;
            }

            /// <summary>Whether the source runs its dialog modally (the source may change this).</summary>
            public bool ModalUi => ModalUI != 0;
        }

        /// <summary>TW_EVENT: a window message handed to the source (MSG_PROCESSEVENT) and the TWAIN message it answers with; the message copy is freed with the object.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public sealed class TW_EVENT : TW_OBJECT
        {
            public IntPtr pEvent;
            public TW_Message TWMessage;

            public TW_EVENT()
            {
            }

            public TW_EVENT(User32.MSG objMessage)
            {
                pEvent = Marshal.AllocHGlobal(Marshal.SizeOf<User32.MSG>());
                Marshal.StructureToPtr(objMessage, pEvent, false);
            }

            /// <summary>The TWAIN message the source answered with.</summary>
            public TW_Message Message => TWMessage;

            protected override void Dispose(bool bIsDisposing)
            {
                if (pEvent != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pEvent);
                    pEvent = IntPtr.Zero;
                }
                base.Dispose(bIsDisposing);
            }
        }

        /// <summary>The contents of a capability: its container type and a global memory container of the data.</summary>
        public interface ITW_CAPABILITY_CONTENTS
        {
            /// <summary>TWON_* container type.</summary>
            ushort ContainerType { get; }

            /// <summary>A new global memory block holding the container; the data source manager's caller frees it.</summary>
            IntPtr CreateContainer();
        }

        /// <summary>TW_ONEVALUE: a single capability value.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public sealed class TW_ONEVALUE : TW_OBJECT, ITW_CAPABILITY_CONTENTS
        {
            public TW_Type ItemType;
            public uint Item;

            public TW_ONEVALUE()
            {
            }

            public TW_ONEVALUE(TW_Type intItemType, int intValue)
            {
                ItemType = intItemType;
                Item = unchecked((uint)intValue);
            }

            public TW_ONEVALUE(bool bValue) : this(TW_Type.TWTY_BOOL, bValue ? 1 : 0)
            {
            }

            /// <summary>The value, sign-extended from its item type.</summary>
            public IntPtr IntPtrValue
            {
                get
                {
                    switch (ItemType)
                    {
                        case TW_Type.TWTY_INT8: return new IntPtr((sbyte)(Item & 0xFF));
                        case TW_Type.TWTY_INT16: return new IntPtr((short)(Item & 0xFFFF));
                        case TW_Type.TWTY_INT32: return new IntPtr(unchecked((int)Item));
                        case TW_Type.TWTY_UINT8: return new IntPtr(Item & 0xFF);
                        case TW_Type.TWTY_UINT16:
                        case TW_Type.TWTY_BOOL: return new IntPtr(Item & 0xFFFF);
                        default: return new IntPtr((long)Item);
                    }
                }
            }

            /// <summary>The value as a TWAIN boolean (any nonzero value is true).</summary>
            public bool BoolValue => (Item & 0xFFFF) != 0;

            ushort ITW_CAPABILITY_CONTENTS.ContainerType => TWON_ONEVALUE;

            IntPtr ITW_CAPABILITY_CONTENTS.CreateContainer()
            {
                IntPtr hContainer = Windows.Win32.NativeMethods.GlobalAlloc(Windows.Win32.NativeMethods.GMEM.DEFAULT, new UIntPtr((uint)Marshal.SizeOf(typeof(TW_ONEVALUE))));
                if (hContainer == IntPtr.Zero)
                {
                    throw new OutOfMemoryException();
                }
                IntPtr pData = Windows.Win32.NativeMethods.GlobalLock(hContainer);
                try
                {
                    Marshal.WriteInt16(pData, 0, (short)ItemType);
                    Marshal.WriteInt32(pData, 2, unchecked((int)Item));
                }
                finally
                {
                    Windows.Win32.NativeMethods.GlobalUnlock(hContainer);
                }
                return hContainer;
            }
        }

        /// <summary>TW_CAPABILITY: a capability with its container; the container is freed with the object.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public sealed class TW_CAPABILITY : TW_OBJECT
        {
            public TW_Capability Cap;
            public ushort ConType;
            public IntPtr hContainer;

            public TW_CAPABILITY()
            {
            }

            /// <summary>A capability to ask the source for (MSG_GET).</summary>
            public TW_CAPABILITY(TW_Capability intCapability)
            {
                Cap = intCapability;
                ConType = TWON_DONTCARE16;
            }

            /// <summary>A capability to set (MSG_SET) to the contents.</summary>
            public TW_CAPABILITY(TW_Capability intCapability, ITW_CAPABILITY_CONTENTS objContents)
            {
                Cap = intCapability;
                ConType = objContents.ContainerType;
                hContainer = objContents.CreateContainer();
            }

            /// <summary>The single value the source answered with.</summary>
            public TW_ONEVALUE GetOneValue()
            {
                if (ConType != TWON_ONEVALUE || hContainer == IntPtr.Zero)
                {
                    throw new TwainException("The capability " + Cap + " holds no single value!");
                }
                IntPtr pData = Windows.Win32.NativeMethods.GlobalLock(hContainer);
                try
                {
                    return new TW_ONEVALUE((TW_Type)Marshal.ReadInt16(pData, 0), Marshal.ReadInt32(pData, 2));
                }
                finally
                {
                    Windows.Win32.NativeMethods.GlobalUnlock(hContainer);
                }
            }

            /// <summary>The items of the array the source answered with (TW_ARRAY), converted to T; null when the answer is no array.</summary>
            public T[] GetArray<T>()
            {
                if (ConType != TWON_ARRAY || hContainer == IntPtr.Zero)
                {
                    return null;
                }
                IntPtr pData = Windows.Win32.NativeMethods.GlobalLock(hContainer);
                try
                {
                    TW_Type intItemType = (TW_Type)Marshal.ReadInt16(pData, 0);
                    int intCount = Marshal.ReadInt32(pData, 2);
                    T[] arrResult = new T[intCount];
                    IntPtr pItems = IntPtr.Add(pData, 6);
                    for (int i = 0; i < intCount; i++)
                    {
                        long lngValue;
                        switch (intItemType)
                        {
                            case TW_Type.TWTY_INT8: lngValue = (sbyte)Marshal.ReadByte(pItems, i); break;
                            case TW_Type.TWTY_UINT8: lngValue = Marshal.ReadByte(pItems, i); break;
                            case TW_Type.TWTY_INT16: lngValue = Marshal.ReadInt16(pItems, i * 2); break;
                            case TW_Type.TWTY_UINT16:
                            case TW_Type.TWTY_BOOL: lngValue = (ushort)Marshal.ReadInt16(pItems, i * 2); break;
                            case TW_Type.TWTY_INT32: lngValue = Marshal.ReadInt32(pItems, i * 4); break;
                            case TW_Type.TWTY_UINT32: lngValue = (uint)Marshal.ReadInt32(pItems, i * 4); break;
                            default: throw new TwainException("The capability " + Cap + " holds items of the unsupported type " + intItemType + "!");
                        }
                        Type objType = typeof(T).IsEnum ? Enum.GetUnderlyingType(typeof(T)) : typeof(T);
                        object objValue = Convert.ChangeType(lngValue, objType, System.Globalization.CultureInfo.InvariantCulture);
                        arrResult[i] = typeof(T).IsEnum ? (T)Enum.ToObject(typeof(T), objValue) : (T)objValue;
                    }
                    return arrResult;
                }
                finally
                {
                    Windows.Win32.NativeMethods.GlobalUnlock(hContainer);
                }
            }

            protected override void Dispose(bool bIsDisposing)
            {
                base.Dispose(bIsDisposing);
                if (hContainer != IntPtr.Zero)
                {
                    Windows.Win32.NativeMethods.GlobalFree(hContainer);
                    hContainer = IntPtr.Zero;
                }
            }
        }

        #endregion

        #region Data source manager

        private const string TwainLibrary = "twain_32.dll";

        private static IntPtr s_hLibrary;

        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryNative(string lpFileName);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FreeLibraryNative(IntPtr hModule);

        /// <summary>Loads the data source manager library; it stays loaded until <see cref="FreeLibrary"/>.</summary>
        public static void LoadLibrary()
        {
            if (s_hLibrary == IntPtr.Zero)
            {
                IntPtr hLibrary;
                try
                {
                    hLibrary = LoadLibraryNative(TwainLibrary);
                }
                catch (DllNotFoundException objException)
                {
                    throw new TwainException("The TWAIN data source manager cannot be loaded: " + objException.Message);
                }
                if (hLibrary == IntPtr.Zero)
                {
                    throw new TwainException("The TWAIN data source manager (" + TwainLibrary + ") cannot be loaded: " + new Win32Exception(Marshal.GetLastWin32Error()).Message);
                }
                s_hLibrary = hLibrary;
            }
        }

        /// <summary>Frees the data source manager library.</summary>
        public static void FreeLibrary()
        {
            if (s_hLibrary != IntPtr.Zero)
            {
                FreeLibraryNative(s_hLibrary);
                s_hLibrary = IntPtr.Zero;
            }
        }

        [DllImport(TwainLibrary, EntryPoint = "#1")]
        private static extern TW_ReturnCode DSM_Entry(IntPtr pOrigin, IntPtr pDest, TW_DataGroup dg, TW_DataArgumentType dat, TW_Message msg, IntPtr pData);

        /// <summary>Sends the triplet to the data source manager itself.</summary>
        public static TW_ReturnCode DSM_Execute<T>(TW_IDENTITY objOrigin, TW_DataGroup intDataGroup, TW_DataArgumentType intArgumentType, TW_Message intMessage, T objData) where T : TW_OBJECT, new()
        {
            return Execute(objOrigin, null, intDataGroup, intArgumentType, intMessage, objData);
        }

        /// <summary>Sends the triplet to the data source.</summary>
        public static TW_ReturnCode DS_Execute<T>(TW_IDENTITY objOrigin, TW_IDENTITY objDestination, TW_DataGroup intDataGroup, TW_DataArgumentType intArgumentType, TW_Message intMessage, T objData) where T : TW_OBJECT, new()
        {
            if (objDestination == null) throw new ArgumentNullException(nameof(objDestination));
            return Execute(objOrigin, objDestination, intDataGroup, intArgumentType, intMessage, objData);
        }

        /// <summary>Writes the identities and the data to native memory, calls DSM_Entry and reads all of them back, since the manager fills in identities (the application Id, the chosen source) as well as the data.</summary>
        private static TW_ReturnCode Execute(TW_IDENTITY objOrigin, TW_IDENTITY objDestination, TW_DataGroup intDataGroup, TW_DataArgumentType intArgumentType, TW_Message intMessage, TW_OBJECT objData)
        {
            if (objOrigin == null) throw new ArgumentNullException(nameof(objOrigin));
            if (objData == null) throw new ArgumentNullException(nameof(objData));

            IntPtr pOrigin = IntPtr.Zero, pDestination = IntPtr.Zero, pData = IntPtr.Zero;
            try
            {
                pOrigin = ToNative(objOrigin);
                pDestination = objDestination != null ? ToNative(objDestination) : IntPtr.Zero;
                pData = ToNative(objData);

                TW_ReturnCode intReturnCode = DSM_Entry(pOrigin, pDestination, intDataGroup, intArgumentType, intMessage, pData);

                Marshal.PtrToStructure(pOrigin, objOrigin);
                if (objDestination != null)
                {
                    Marshal.PtrToStructure(pDestination, objDestination);
                }
                Marshal.PtrToStructure(pData, objData);
                return intReturnCode;
            }
            finally
            {
                FreeNative(pData, objData);
                FreeNative(pDestination, objDestination);
                FreeNative(pOrigin, objOrigin);
            }
        }

        private static IntPtr ToNative(TW_OBJECT objData)
        {
            IntPtr pNative = Marshal.AllocHGlobal(Marshal.SizeOf(objData.GetType()));
            Marshal.StructureToPtr(objData, pNative, false);
            return pNative;
        }

        private static void FreeNative(IntPtr pNative, TW_OBJECT objData)
        {
            if (pNative != IntPtr.Zero)
            {
                Marshal.DestroyStructure(pNative, objData.GetType());
                Marshal.FreeHGlobal(pNative);
            }
        }

        #endregion
    }
}
