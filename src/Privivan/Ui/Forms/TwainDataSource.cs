/*
 * Wraps one TWAIN data source and sends every capability get, capability set and status read
 * through Execute. Open asks the manager to open the source and then caches the sorted list of
 * capabilities the source reports; the Supports* properties search that cached list. The value
 * properties instead query the source afresh on every get or set. A failed call becomes a
 * TwainException whose condition code comes from a follow-up status request. The user-interface
 * and transfer helpers are created on first use and disposed by Close, which Dispose runs on
 * explicit disposal.
 */
using System;

using Privivan;

using Privivan.Ui.Forms.Twain.Api;
using static Privivan.Ui.Forms.Twain.Api.Twain32;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A TWAIN data source. Open must run before the Supports* queries, because it fills the sorted
    /// capability list they search.
    /// </summary>
    public class TwainDataSource : DisposableObject
    {
        /// <summary>
        /// Required by the constructor and set to null only by Dispose; Open, Close, Execute and
        /// IsOpen all go through it.
        /// </summary>
        private TwainDataSourceManager m_objDataSourceManager;
        /// <summary>
        /// May be null, since the constructor does not check it; the descriptive properties then
        /// return null or 0, and Close throws if it is still null while the source is open.
        /// </summary>
        private TW_IDENTITY m_objIdentity;
        /// <summary>
        /// Empty until Open, so every Supports* query returns false before then.
        /// </summary>
        private TW_Capability[] m_arrSupportedCapabilities =
            new TW_Capability[0];
        /// <summary>
        /// Owned by this source: created lazily by GetUserInterface and disposed and cleared by
        /// Close.
        /// </summary>
        private TwainUserInterface m_objUserInterface;
        private TwainDataSourceTransfer m_objTransfer;

        /// <summary>
        /// Only a null manager is rejected here; the identity is stored as given, even when null.
        /// </summary>
        internal TwainDataSource(
            TwainDataSourceManager objDataSourceManager,
            TW_IDENTITY objSourceId) : base()
        {
            if (objDataSourceManager == null)
            {
                throw new ArgumentNullException(
                    nameof(objDataSourceManager));
            }

            m_objDataSourceManager = objDataSourceManager;
            m_objIdentity = objSourceId;
        }

        public TwainDataSourceManager DataSourceManager
        {
            get
            {
                return m_objDataSourceManager;
            }
        }

        /// <summary>
        /// Like ProductFamily and ProductName, this returns null when no identity is set, instead
        /// of throwing.
        /// </summary>
        public string Manufacturer
        {
            get
            {
                if (m_objIdentity == null)
                {
                    return null;
                }
                else
                {
                    return m_objIdentity.Manufacturer;
                }
            }
        }

        public string ProductFamily
        {
            get
            {
                if (m_objIdentity == null)
                {
                    return null;
                }
                else
                {
                    return m_objIdentity.ProductFamily;
                }
            }
        }

        public string ProductName
        {
            get
            {
                if (m_objIdentity == null)
                {
                    return null;
                }
                else
                {
                    return m_objIdentity.ProductName;
                }
            }
        }

        /// <summary>
        /// Returns 0 when either the identity or its version is missing, so a result of 0 can also
        /// mean the version is unknown.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                if (m_objIdentity == null || m_objIdentity.Version == null)
                {
                    return 0;
                }
                else
                {
                    TW_VERSION objVersion = m_objIdentity.Version;
                    return objVersion.MajorNumber;
                }
            }
        }

        public int MinorVersion
        {
            get
            {
                if (m_objIdentity == null || m_objIdentity.Version == null)
                {
                    return 0;
                }
                else
                {
                    TW_VERSION objVersion = m_objIdentity.Version;
                    return objVersion.MinorNumber;
                }
            }
        }

        /// <summary>
        /// Neither accessor caches anything: each get or set is a separate request to the source,
        /// and any failure surfaces as a TwainException.
        /// </summary>
        public short MaxTransferCount
        {
            get
            {
                return this.GetMaxTransferCount();
            }
            set
            {
                SetMaxTransferCount(value);
            }
        }

        /// <summary>
        /// Reads the XferCount capability and takes its single value; the result keeps the short
        /// range of -32768 to 32767.
        /// </summary>
        private short GetMaxTransferCount()
        {
            using (TW_CAPABILITY objCapability = this.GetCapability(
                TW_Capability.XferCount))
            {
                // The single value travels as a pointer-sized field; it is narrowed to int and
                // then to short.
                return (short)(int)(objCapability.GetOneValue().
                    IntPtrValue);
            }
        }

        /// <summary>
        /// The container is disposed after the call whether SetCapability succeeds or throws.
        /// </summary>
        private void SetMaxTransferCount(short value)
        {
            // TWAIN sends the transfer count as a 16-bit integer.
            using (TW_ONEVALUE objOneValue = new TW_ONEVALUE(
                TW_Type.TWTY_INT16, value))
            {
                this.SetCapability(TW_Capability.XferCount, objOneValue);
            }
        }

        /// <summary>
        /// Reports only whether XferCount was in the list cached by Open; MaxTransferCount does not
        /// consult it before querying the source.
        /// </summary>
        public bool SupportsMaxTransferCount
        {
            get
            {
                return this.QuerySupports(TW_Capability.XferCount);
            }
        }

        public bool ShowProgressIndicator
        {
            get
            {
                return this.GetShowProgressIndicator();
            }
            set
            {
                this.SetShowProgressIndicator(value);
            }
        }

        private bool GetShowProgressIndicator()
        {
            using (TW_CAPABILITY objCapability = this.GetCapability(
                TW_Capability.Indicators))
            {
                // The Get* capability reads throw TwainException when the source rejects the
                // request.
                return objCapability.GetOneValue().BoolValue;
            }
        }

        private void SetShowProgressIndicator(bool value)
        {
            // The one-value container wraps the bool and is disposed once the set returns or
            // throws.
            using (TW_ONEVALUE objOneValue = new TW_ONEVALUE(value))
            {
                this.SetCapability(TW_Capability.Indicators, objOneValue);
            }
        }

        public bool IsUiControllable
        {
            get
            {
                // The capability is read whether or not the source reported supporting it.
                using (TW_CAPABILITY objCapability = this.GetCapability(
                    TW_Capability.UIControlable))
                {
                    return objCapability.GetOneValue().BoolValue;
                }
            }
        }

        public bool SupportsIsUiControllable
        {
            get
            {
                return this.QuerySupports(TW_Capability.UIControlable);
            }
        }

        /// <summary>
        /// There is no matching Supports* property for this capability, so a source that rejects it
        /// makes this getter throw TwainException.
        /// </summary>
        public bool HasCameraPreviewUi
        {
            get
            {
                using (TW_CAPABILITY objCapability = this.GetCapability(
                    TW_Capability.CameraPreviewUI))
                {
                    return objCapability.GetOneValue().BoolValue;
                }
            }
        }

        /// <summary>
        /// Reads the SupportedCaps capability as an array of capability identifiers; a null array
        /// is treated as a failure rather than as an empty list.
        /// </summary>
        private TW_Capability[] GetSupportedCapabilities()
        {
            using (TW_CAPABILITY objCapability = this.GetCapability(
                TW_Capability.SupportedCaps))
            {
                TW_Capability[] arrComponents =
                    objCapability.GetArray<TW_Capability>();
                if (arrComponents == null)
                {
                    throw new TwainException(
                        "Returned arrComponents is null!");
                }
                // Sorted because QuerySupports uses a binary search.
                Array.Sort(arrComponents);
                return arrComponents;
            }
        }

        /// <summary>
        /// BinarySearch returns the index when the value is found and a negative number otherwise;
        /// on the empty array it returns -1, which gives false.
        /// </summary>
        private bool QuerySupports(TW_Capability intCapability)
        {
            return Array.BinarySearch(m_arrSupportedCapabilities,
                intCapability) >= 0;
        }

        /// <summary>
        /// If OpenDataSource throws, the cached list is left as it was. If the capability read
        /// throws, the manager has already opened the source, but the list keeps its old contents.
        /// </summary>
        public void Open()
        {
            m_objDataSourceManager.OpenDataSource(this);
            // Capabilities can only be queried after the manager has opened the source.
            m_arrSupportedCapabilities = this.GetSupportedCapabilities();
        }

        /// <summary>
        /// Returns the same instance on every read until Close disposes it; the next read after
        /// that creates a new one.
        /// </summary>
        public TwainUserInterface UserInterface
        {
            get
            {
                return GetUserInterface();
            }
        }

        /// <summary>
        /// Created on first use and kept until Close disposes it.
        /// </summary>
        private TwainUserInterface GetUserInterface()
        {
            if (m_objUserInterface == null)
            {
                m_objUserInterface = new TwainUserInterface(this);
            }
            return m_objUserInterface;
        }

        /// <summary>
        /// Follows the same lazy pattern as UserInterface and is disposed and cleared by Close.
        /// </summary>
        public TwainDataSourceTransfer Transfer
        {
            get
            {
                return GetTransfer();
            }
        }

        private TwainDataSourceTransfer GetTransfer()
        {
            if (m_objTransfer == null)
            {
                m_objTransfer = new TwainDataSourceTransfer(this);
            }
            return m_objTransfer;
        }

        /// <summary>
        /// Wraps the contents in a capability container and sends a Set message; success returns
        /// without a value, and every other return code ends in an exception. The caller keeps
        /// ownership of objContents.
        /// </summary>
        private void SetCapability(TW_Capability intCapability,
            ITW_CAPABILITY_CONTENTS objContents)
        {
            if (objContents == null)
            {
                throw new ArgumentNullException(nameof(objContents));
            }

            using (TW_CAPABILITY objCapability = new TW_CAPABILITY(
                intCapability, objContents))
            {
                TW_ReturnCode intReturnCode = Execute(
                    TW_DataGroup.Control,
                    TW_DataArgumentType.Capability,
                    TW_Message.Set, objCapability);
                if (intReturnCode != TW_ReturnCode.Success)
                {
                    TW_ConditionCode intConditionCode =
                        this.GetConditionCode();
                    // The condition code is fetched with a separate status call after the failure.
                    switch (intConditionCode)
                    {
                        case TW_ConditionCode.BadCapability:
                            throw new TwainException(
                                "Bad capability!",
                                intReturnCode, intConditionCode);

                        case TW_ConditionCode.BadValue:
                            throw new TwainException(
                                "Bad Value!",
                                intReturnCode, intConditionCode);

                        case TW_ConditionCode.CapabilityUnsupported:
                            // This case throws without the return and condition codes.
                            throw new TwainException(
                                "Unsupported Capability!");
                        default:
                            throw new TwainException(
                                "Failed to set the capability!",
                                intReturnCode, intConditionCode);
                    }
                }

            }
        }

        /// <summary>
        /// Sends a Get message so the source fills the new container; on success the filled
        /// container is returned to the caller.
        /// </summary>
        private TW_CAPABILITY GetCapability(TW_Capability intCapability)
        {
            // The caller owns the returned capability and must dispose it.
            TW_CAPABILITY objCapability = new TW_CAPABILITY(intCapability);

            TW_ReturnCode intReturnCode = Execute(
                TW_DataGroup.Control,
                TW_DataArgumentType.Capability,
                TW_Message.Get, objCapability);
            if (intReturnCode != TW_ReturnCode.Success)
            {
                TW_ConditionCode intConditionCode = this.GetConditionCode();
                throw new TwainException(
                    "Failed to set the capability!",
                    intReturnCode, intConditionCode);
            }

            return objCapability;
        }

        /// <summary>
        /// Status is read from the source itself; if that read fails, the condition code is given
        /// as Failure.
        /// </summary>
        private TW_STATUS GetStatus()
        {
            // A new status container is filled in place by the source through Execute.
            TW_STATUS objStatus = new TW_STATUS();
            TW_ReturnCode intReturnCode = Execute(
                TW_DataGroup.Control,
                TW_DataArgumentType.Status,
                TW_Message.Get, objStatus);

            // Here the condition code is fixed as Failure, because asking for the status again
            // would repeat the request that just failed.
            if (intReturnCode != TW_ReturnCode.Success)
            {
                throw new TwainException(
                    "Failed to get the status!",
                    intReturnCode, TW_ConditionCode.Failure);
            }

            return objStatus;
        }

        /// <summary>
        /// Internal, so other types in the assembly can read the last condition; each call is a
        /// full status request to the source.
        /// </summary>
        internal TW_ConditionCode GetConditionCode()
        {
            return this.GetStatus().ConditionCode;
        }

        /// <summary>
        /// Safe to call more than once; helpers are disposed first, and the manager is told to
        /// close only while this source is the active one.
        /// </summary>
        public void Close()
        {
            // The helpers are disposed and cleared even when the source is not open, so they are
            // always rebuilt on next use.
            if (m_objUserInterface != null)
            {
                m_objUserInterface.Dispose();
                m_objUserInterface = null;
            }

            if (m_objTransfer != null)
            {
                m_objTransfer.Dispose();
                m_objTransfer = null;
            }

            // When another source is active, or none is, only the helpers are released and the
            // manager is not called.
            if (this.IsOpen)
            {
                if (m_objIdentity == null)
                {
                    throw new TwainException(
                        "Identity is missing for active DataSource!");
                }

                m_objDataSourceManager.CloseDataSource(this);
                // The list is cleared so the Supports* queries return false after closing.
                m_arrSupportedCapabilities = new TW_Capability[0];
            }
        }

        public bool IsOpen
        {
            get
            {
                // Open means this exact instance is the manager's active source.
                return m_objDataSourceManager != null &&
                    m_objDataSourceManager.ActiveDataSource == this;
            }
        }

        /// <summary>
        /// The constraint accepts only TW_OBJECT types that have a parameterless constructor. A
        /// null data object is rejected before any native call is made.
        /// </summary>
        internal TW_ReturnCode Execute<T>(
            TW_DataGroup intDataGroup,
            TW_DataArgumentType intArgumentType,
            TW_Message intMessage,
            T objData) where T : TW_OBJECT, new()
        {
            if (objData == null)
            {
                throw new ArgumentNullException(nameof(objData));
            }

            // Every call sends the manager's identity as the application and this source's
            // identity as the destination.
            return Twain32.DS_Execute<T>(
                m_objDataSourceManager.Identity, m_objIdentity,
                intDataGroup, intArgumentType, intMessage, objData);
        }

        /// <summary>
        /// Exposes the same identity that Execute sends as the destination of each call.
        /// </summary>
        internal TW_IDENTITY Identity
        {
            get
            {
                return m_objIdentity;
            }
        }

        /// <summary>
        /// Lets lists and combo boxes that call ToString show the product name.
        /// </summary>
        public override string ToString()
        {
            // May return null when no identity is set.
            return this.ProductName;
        }

        /// <summary>
        /// The IsDisposed guard makes later calls skip Close and the field clearing, while
        /// base.Dispose still runs each time.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Close runs only on explicit disposal, because it calls into other managed
                    // objects.
                    this.Close();
                }

                // Cleared on both paths, so after disposal IsOpen returns false and the
                // descriptive properties return null or 0.
                m_objIdentity = null;
                m_objDataSourceManager = null;
            }

            base.Dispose(bIsDisposing);
        }
    }
}
