/*
 * Provides an abstract base that lets a .NET object act as an embeddable OLE object. Hosts reach
 * it through explicit implementations of IOleObject, the view-object interfaces and the
 * persistence interfaces, and most of these forward to a protected Com* method or to the virtual
 * Load, Save and OnPaint hooks that subclasses override. Size and Unit hold the object's extent:
 * GetExtent and SetExtent convert it to and from HIMETRIC, and ComDraw uses it to map the host's
 * device rectangle into Unit coordinates before calling OnPaint. A byte of state flags tracks
 * dirtiness, re-entrant extent changes, view-advise options and in-place activation, and the
 * extent, advise and persistence paths all share it. Every persistence route passes through a
 * property bag; IPersistStorage additionally stores the serialized bag in a named stream behind a
 * uint length prefix.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.IO;
using Privivan.Drawing;
using Privivan.Io;
using Privivan.Text;
using Privivan.Windows;
using Privivan.Windows.Win32;
using Privivan.Ui.Serialization;
using System.Runtime.InteropServices.ComTypes;
using OLE = Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Ui.Forms
{
    #region Class OleObject

    /// <summary>
    /// OLE Object
    /// </summary>
    [ComVisible(true)]
    public abstract class OleObject :
        OLE.IOleObject,
        OLE.IViewObject,
        OLE.IViewObject2,
        OLE.IPersist,
        OLE.IPersistStorage,
        OLE.IPersistStream,
        OLE.IPersistStreamInit,
        OLE.IPersistPropertyBag
    {
        #region OleObject Stuff

        #region Enums and Constants

        /// <summary>
        /// Bits combined in m_intState. Several can be set at once, for example IsDirty |
        /// InPlaceActive gives 34.
        /// </summary>
        [Flags]
        private enum EOleObjectStates : byte
        {
            None = 0,
            Saving = 1,
            IsDirty = 2,
            ChangingExtents = 4,
            ViewAdvisePrimeFirst = 8,
            ViewAdviseOnlyOnce = 16,
            InPlaceActive = 32
        }

        /// <summary>
        /// HRESULTs handed back to hosts. Values above 0x7FFFFFFF need unchecked casts to fit a
        /// signed int.
        /// </summary>
        private const int S_OK = 0;
        private const int E_NOTIMPL = unchecked((int)0x80004001);
        private const int UNSUPPORTED_DRAW_ASPECT = unchecked((int)0x8004006B);
        private const int VIEW_E_DRAW = unchecked((int)0x80040140);
        private const int OLEOBJ_E_NOCONNECTION = unchecked((int)0x80040004);

        /// <summary>
        /// IPersistStorage.Load and Save both use this stream name, so data written by Save is
        /// found again by Load.
        /// </summary>
        private const string OleNativeStreamName = "\u0001Ole10Native";

        /// <summary>
        /// A new object measures one by one in inches, which ComGetExtent reports as 2540 by 2540
        /// HIMETRIC.
        /// </summary>
        public const EScaleUnit DefaultUnit = EScaleUnit.Inch;
        public static readonly SizeF DefaultSize = new SizeF(1f, 1f);

        #endregion

        #region Fields

        /// <summary>
        /// Set by the host through SetClientSite or the ClientSite property and may be null, so
        /// each use here tests it first.
        /// </summary>
        private OLE.IOleClientSite m_objOleClientSite;
        /// <summary>
        /// The single sink registered through IViewObject.SetAdvise. Registering a replacement
        /// releases the previous COM sink first.
        /// </summary>
        private OLE.IAdviseSink m_objViewAdviseSink;
        /// <summary>
        /// Sinks from IOleObject.Advise, created on the first Advise. Cookie n refers to index n-1,
        /// and Unadvise nulls a slot instead of removing it so later cookies keep pointing at their
        /// own sink.
        /// </summary>
        private List<OLE.IAdviseSink> m_objAdviseList;
        private EOleObjectStates m_intState;

        #endregion

        #region Protected functions

        /// <summary>
        /// Serves both IViewObject Draw methods and supports only the content aspect, refusing
        /// metafile DCs. It maps the host bounds to device pixels, sets up a Graphics whose units
        /// equal Unit, converts the bounds into Unit and hands both to OnPaint, then returns 0.
        /// </summary>
        protected int ComDraw(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, in OLE.RECT lprcBounds, IntPtr lprcWBounds, IntPtr pfnContinue, int dwContinue)
        {
            if ((dwDrawAspect & DVASPECT.DVASPECT_CONTENT) != DVASPECT.DVASPECT_CONTENT)
            {
                return UNSUPPORTED_DRAW_ASPECT;
            }

            if (OLE.GetObjectType(hdcDraw) == OLE.OBJ.METADC)
            {
                // Drawing into a metafile device context is not supported.
                return VIEW_E_DRAW;
            }

            // The bounds arrive in the DC's logical units. Converting them to device pixels gives
            // a known unit for the Pixel-to-Unit conversion below.
            var objRect = OLE.LPtoDP(hdcDraw, lprcBounds);

            using (var objGraphics = Graphics.FromHdc(hdcDraw))
            {
                // The state is restored in finally, so the page unit and scale set here are undone
                // before disposal even if OnPaint throws.
                var objSavedState = objGraphics.Save();
                try
                {
                    // Starting from inches, scaling by the reciprocal of the Inch-to-Unit ratio
                    // makes one drawing unit equal one Unit. If no ratio is found, the page stays
                    // in inches.
                    objGraphics.PageUnit = GraphicsUnit.Inch;

                    if (ScaleUnitUtility.TryGetConversionRatio(new GraphicsDpiProvider(objGraphics), EScaleUnit.Inch, Unit, out var szRatio))
                    {
                        objGraphics.ScaleTransform(1 / szRatio.Width, 1 / szRatio.Height);
                    }

                    // The conversion uses the same Graphics' DPI, so the rectangle given to
                    // OnPaint lines up with the scaled page.
                    RectangleF rcBounds = ScaleUnitUtility.Convert(objRect.ToRectangleF(), EScaleUnit.Pixel, Unit, new GraphicsDpiProvider(objGraphics));

                    OnPaint(objGraphics, rcBounds);
                }
                finally
                {
                    if (objSavedState != null)
                    {
                        objGraphics.Restore(objSavedState);
                        objSavedState = null;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Reports Size in HIMETRIC. For example, a Size of 2 by 1.5 with Unit Inch gives 5080 by
        /// 3810; any fractions are dropped by the int casts.
        /// </summary>
        protected int ComGetExtent(DVASPECT dwDrawAspect, out OLE.SIZE szOutSizeInHimetric)
        {
            if ((dwDrawAspect & DVASPECT.DVASPECT_CONTENT) != DVASPECT.DVASPECT_CONTENT)
            {
                szOutSizeInHimetric = default;
                return UNSUPPORTED_DRAW_ASPECT;
            }

            var szSize = ScaleUnitUtility.Convert(Size, Unit, EScaleUnit.Himetric);

            szOutSizeInHimetric = new OLE.SIZE((int)szSize.Width, (int)szSize.Height);
            return S_OK;
        }

        /// <summary>
        /// Applies a host-requested extent. The HIMETRIC size is converted into Unit and stored
        /// only if it differs from the current size; an in-place site, the view sink and the client
        /// site are told about the change as described below.
        /// </summary>
        protected virtual int ComSetExtent(DVASPECT dwDrawAspect, in OLE.SIZE szComSizeInHimetric)
        {
            if ((dwDrawAspect & DVASPECT.DVASPECT_CONTENT) != DVASPECT.DVASPECT_CONTENT)
            {
                return UNSUPPORTED_DRAW_ASPECT;
            }

            // Re-entrancy guard: OnPosRectChange and RequestNewObjectLayout may call SetExtent
            // again, and such a nested call returns S_OK without changing anything. The flag is
            // cleared in finally.
            if (!m_intState.HasFlag(EOleObjectStates.ChangingExtents))
            {
                m_intState |= EOleObjectStates.ChangingExtents;

                try
                {
                    // For example, 2540 by 2540 HIMETRIC with Unit Inch becomes 1 by 1. If that
                    // equals the current size, nothing happens and the dirty flag is left alone.
                    SizeF szNew = ScaleUnitUtility.Convert(szComSizeInHimetric.ToSizeF(), EScaleUnit.Himetric, Unit);

                    if (m_szSize != szNew)
                    {
                        // While in-place active, the site is given the new size in pixels. The
                        // rectangle is anchored at 0,0 because rcBounds is an empty Rectangle.
                        if (m_intState.HasFlag(EOleObjectStates.InPlaceActive))
                        {
                            if (m_objOleClientSite is OLE.IOleInPlaceSite objInPlaceSite)
                            {
                                var szScaledSizeInCom = ScaleUnitUtility.Convert(szComSizeInHimetric.ToSize(), EScaleUnit.Himetric, EScaleUnit.Pixel);
                                Rectangle rcBounds = new Rectangle();

                                OLE.RECT lpRect = OLE.RECT.FromXYWH(rcBounds.X, rcBounds.Y, szScaledSizeInCom.Width, szScaledSizeInCom.Height);

                                objInPlaceSite.OnPosRectChange(ref lpRect);
                            }
                        }

                        // The field is written directly, bypassing the Size setter. Marking the
                        // object dirty makes IsDirty return S_OK and lets Close trigger a save.
                        m_szSize = szNew;
                        m_intState |= EOleObjectStates.IsDirty;

                        // Only when not in-place active are the view sink and client site
                        // notified, so their cached presentation and layout are refreshed.
                        if (!m_intState.HasFlag(EOleObjectStates.InPlaceActive))
                        {
                            ComRaiseOnViewChanged();
                            m_objOleClientSite?.RequestNewObjectLayout();
                        }
                    }
                }
                finally
                {
                    m_intState &= ~EOleObjectStates.ChangingExtents;
                }
            }


            return S_OK;
        }

        /// <summary>
        /// The CLSID comes from the runtime type's GUID. Every GetClassID implementation and
        /// GetUserClassID return this value, so an override changes all of them together.
        /// </summary>
        protected virtual Guid ComGetClassID()
        {
            return GetType().GUID;
        }

        /// <summary>
        /// FULL yields the namespace-qualified type name; every other form yields the short name.
        /// </summary>
        protected virtual int ComGetUserType(OLE.USERCLASSTYPE dwFormOfType, out string strOutUserType)
        {
            if (dwFormOfType == OLE.USERCLASSTYPE.FULL)
            {
                strOutUserType = GetType().FullName;
            }
            else
            {
                strOutUserType = GetType().Name;
            }

            return OLE.S_OK;
        }

        /// <summary>
        /// Reports an unsupported aspect by throwing its HRESULT as an exception rather than
        /// returning it. For content, RECOMPOSEONRESIZE and SETCLIENTSITEFIRST are always set, and
        /// ACTSLIKEBUTTON is added when the subclass implements IButtonControl.
        /// </summary>
        protected virtual int ComGetMiscStatus(DVASPECT dwAspect, out OLE.OLEMISC intOutMiscStatus)
        {
            if ((dwAspect & DVASPECT.DVASPECT_CONTENT) != DVASPECT.DVASPECT_CONTENT)
            {
                throw Marshal.GetExceptionForHR(UNSUPPORTED_DRAW_ASPECT);
            }

            intOutMiscStatus = OLE.OLEMISC.None;

            intOutMiscStatus |= OLE.OLEMISC.RECOMPOSEONRESIZE;
            intOutMiscStatus |= OLE.OLEMISC.SETCLIENTSITEFIRST;

            if (this is IButtonControl) { intOutMiscStatus |= OLE.OLEMISC.ACTSLIKEBUTTON; }

            return OLE.S_OK;
        }

        /// <summary>
        /// Subclasses add verbs and return true. EnumVerbs treats false, or true with an empty
        /// list, as having no verbs.
        /// </summary>
        protected virtual bool ComPopulateVerbs(List<OLE.OLEVERB> objVerbs)
        {
            return false;
        }

        /// <summary>
        /// By default no verb is carried out; hosts receive E_NOTIMPL.
        /// </summary>
        protected virtual int ComDoVerb(int iVerb, IntPtr lpmsg, OLE.IOleClientSite pActiveSite, int lindex, WindowHandle objParent, IntPtr lprcPosRect)
        {
            return E_NOTIMPL;
        }

        /// <summary>
        /// Returns S_OK (0) when dirty and S_FALSE (1) when clean, matching the IsDirty convention
        /// of the persistence interfaces.
        /// </summary>
        protected virtual int ComIsDirty()
        {
            if (!m_intState.HasFlag(EOleObjectStates.IsDirty))
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Limits the type's full name with 0x1F, which is 31, the length limit of
        /// structured-storage element names.
        /// </summary>
        protected virtual string ComGetStreamName()
        {
            return StringUtility.Truncate(GetType().FullName, 0x1F);
        }

        /// <summary>
        /// Sends OnSave to each registered sink, skipping null slots left behind by Unadvise.
        /// </summary>
        protected void ComRaiseOnSave()
        {
            if (m_objAdviseList != null)
            {
                for (int i = 0; i < m_objAdviseList.Count; i++)
                {
                    OLE.IAdviseSink objAdviseSink = m_objAdviseList[i];
                    if (objAdviseSink != null) { objAdviseSink.OnSave(); }
                }
            }
        }

        /// <summary>
        /// Reports a content change with lindex -1. Nothing is sent while the Saving flag is set.
        /// An ONLYONCE registration is released after its first notification.
        /// </summary>
        protected void ComRaiseOnViewChanged()
        {
            if (m_objViewAdviseSink != null && !m_intState.HasFlag(EOleObjectStates.Saving))
            {
                m_objViewAdviseSink.OnViewChange(DVASPECT.DVASPECT_CONTENT, -1);

                if (m_intState.HasFlag(EOleObjectStates.ViewAdviseOnlyOnce))
                {
                    ComReleaseViewAdviseSink();
                }
            }
        }

        /// <summary>
        /// Only a COM object's runtime wrapper is released; a managed sink is simply dropped.
        /// </summary>
        protected void ComReleaseViewAdviseSink()
        {
            if (m_objViewAdviseSink != null)
            {
                if (Marshal.IsComObject(m_objViewAdviseSink))
                {
                    Marshal.ReleaseComObject(m_objViewAdviseSink);
                }
                m_objViewAdviseSink = null;
            }
        }

        /// <summary>
        /// Records PRIMEFIRST and ONLYONCE from the advise flags, then replaces the sink; passing
        /// null just clears it. With PRIMEFIRST a notification is sent at once, and if ONLYONCE is
        /// also set, that first notification releases the new sink again.
        /// </summary>
        protected virtual int ComSetViewAdvise(DVASPECT intAspect, ADVF intAdvice, OLE.IAdviseSink pAdvSink)
        {
            if ((intAspect & DVASPECT.DVASPECT_CONTENT) != DVASPECT.DVASPECT_CONTENT)
            {
                return UNSUPPORTED_DRAW_ASPECT;
            }

            EnumUtility.SetFlag(ref m_intState, EOleObjectStates.ViewAdvisePrimeFirst, (intAdvice & ADVF.ADVF_PRIMEFIRST) == ADVF.ADVF_PRIMEFIRST);
            EnumUtility.SetFlag(ref m_intState, EOleObjectStates.ViewAdviseOnlyOnce, (intAdvice & ADVF.ADVF_ONLYONCE) == ADVF.ADVF_ONLYONCE);

            ComReleaseViewAdviseSink();
            m_objViewAdviseSink = pAdvSink;

            if (m_intState.HasFlag(EOleObjectStates.ViewAdvisePrimeFirst))
            {
                ComRaiseOnViewChanged();
            }

            return S_OK;
        }

        /// <summary>
        /// Each array is optional, and only its first element is filled. The advise flags are
        /// rebuilt from the stored state bits.
        /// </summary>
        protected virtual int ComGetViewAdvise(DVASPECT[] paspects, ADVF[] advf, OLE.IAdviseSink[] pAdvSink)
        {
            if (paspects != null)
            {
                paspects[0] = DVASPECT.DVASPECT_CONTENT;
            }

            if (advf != null)
            {
                advf[0] = 0;
                if (m_intState.HasFlag(EOleObjectStates.ViewAdviseOnlyOnce))
                {
                    advf[0] |= ADVF.ADVF_ONLYONCE;
                }
                if (m_intState.HasFlag(EOleObjectStates.ViewAdvisePrimeFirst))
                {
                    advf[0] |= ADVF.ADVF_PRIMEFIRST;
                }
            }

            if (pAdvSink != null)
            {
                pAdvSink[0] = m_objViewAdviseSink;
            }

            return S_OK;

        }

        #endregion

        #endregion

        #region Construction

        protected OleObject() { }

        #endregion

        #region Properties

        /// <summary>
        /// Changing Unit does not convert Size. For example, a 1 by 1 Size stays 1 by 1 and is read
        /// in the new unit.
        /// </summary>
        [DefaultValue(DefaultUnit)]
        public EScaleUnit Unit
        {
            get => m_intUnit;
            set
            {
                if (m_intUnit != value)
                {
                    m_intUnit = value;
                }
            }
        }
        private EScaleUnit m_intUnit = DefaultUnit;

        /// <summary>
        /// Unlike ComSetExtent, this setter neither marks the object dirty nor notifies sinks or
        /// the site.
        /// </summary>
        public SizeF Size
        {
            get => m_szSize;
            set
            {
                if (m_szSize != value)
                {
                    m_szSize = value;
                }
            }
        }
        private SizeF m_szSize = DefaultSize;

        /// <summary>
        /// Follows the designer's ShouldSerialize convention, so Size is serialized only when it
        /// differs from 1 by 1.
        /// </summary>
        private bool ShouldSerializeSize()
        {
            return Size != DefaultSize;
        }

        /// <summary>
        /// Hidden from both serializers. The setter runs OnClientSiteChanging before the field
        /// changes and OnClientSiteChanged after it, and only when a different reference is
        /// assigned.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [UISerializableProperty(EUISerializationVisibility.Hidden)]
        public OLE.IOleClientSite ClientSite
        {
            get => m_objOleClientSite;
            set
            {
                if (value != m_objOleClientSite)
                {
                    OnClientSiteChanging(EventArgs.Empty);
                    m_objOleClientSite = value;
                    OnClientSiteChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Event Handling

        protected virtual void OnClientSiteChanging(EventArgs e)
        {
        }

        protected virtual void OnClientSiteChanged(EventArgs e)
        {
        }

        /// <summary>
        /// Override to draw. The Graphics is already scaled so one unit equals Unit, and the bounds
        /// are given in that same unit.
        /// </summary>
        protected virtual void OnPaint(Graphics objGraphics, in RectangleF rcBoundsInScaleUnits)
        {
        }

        #endregion

        #region Load/Save overrides

        /// <summary>
        /// Fills a new property bag through the overridable Save, then writes the bag to the
        /// stream. Load(Stream) performs the reverse steps.
        /// </summary>
        public virtual void Save(Stream objStream, bool bClearDirty)
        {
            OLE.PropertyBag objPropertyBag = new OLE.PropertyBag();
            Save(objPropertyBag, bClearDirty, false);
            objPropertyBag.Write(objStream);
        }

        /// <summary>
        /// The base implementation only clears the dirty flag when asked. An override that skips
        /// the base call leaves IsDirty reporting dirty.
        /// </summary>
        protected virtual void Save(OLE.IPropertyBag objPropertyBag, bool bClearDirty, bool bSaveAllProperties)
        {
            if (bClearDirty)
            {
                EnumUtility.SetFlag(ref m_intState, EOleObjectStates.IsDirty, false);
            }

            // Called by IPersistPropertyBag.Save(...)
        }

        /// <summary>
        /// Reads a property bag from the stream and passes it to Load with no error log.
        /// </summary>
        protected virtual void Load(Stream objStream)
        {
            OLE.PropertyBag objPropertyBag = new OLE.PropertyBag();
            objPropertyBag.Read(objStream);
            Load(objPropertyBag, null);
        }

        /// <summary>
        /// The base implementation loads nothing. pErrorLog is null when this is reached through
        /// the stream or storage paths.
        /// </summary>
        protected virtual void Load(OLE.IPropertyBag pPropBag, OLE.IErrorLog pErrorLog)
        {
            // Called by IPersistPropertyBag.Load(...)
        }

        #endregion

        #region IOleObject

        /// <summary>
        /// Assigning through the ClientSite property runs the change hooks.
        /// </summary>
        int OLE.IOleObject.SetClientSite(OLE.IOleClientSite objClientSite)
        {
            ClientSite = objClientSite;
            return S_OK;
        }

        int OLE.IOleObject.GetClientSite(out OLE.IOleClientSite objOutClientSite)
        {
            objOutClientSite = ClientSite;
            return S_OK;
        }

        int OLE.IOleObject.SetHostNames(string szContainerApp, string szContainerObj)
        {
            return OLE.S_OK;
        }

        /// <summary>
        /// With SAVEIFDIRTY or PROMPTSAVE on a dirty object, the site is asked to save and the
        /// advise sinks receive OnSave. The dirty flag is not cleared here. Other options, or a
        /// clean object, just return S_OK.
        /// </summary>
        int OLE.IOleObject.Close(OLE.OLECLOSE dwSaveOption)
        {
            if (dwSaveOption == OLE.OLECLOSE.SAVEIFDIRTY || dwSaveOption == OLE.OLECLOSE.PROMPTSAVE)
            {
                if (m_intState.HasFlag(EOleObjectStates.IsDirty))
                {
                    if (m_objOleClientSite != null)
                    {
                        m_objOleClientSite.SaveObject();
                    }

                    ComRaiseOnSave();
                }
            }

            return S_OK;
        }

        int OLE.IOleObject.SetMoniker(int dwWhichMoniker, object pmk)
        {
            return E_NOTIMPL;
        }

        int OLE.IOleObject.GetMoniker(int dwAssign, int dwWhichMoniker, out object moniker)
        {
            moniker = null;
            return E_NOTIMPL;
        }

        int OLE.IOleObject.InitFromData(System.Runtime.InteropServices.ComTypes.IDataObject pDataObject, int fCreation, int dwReserved)
        {
            return E_NOTIMPL;
        }

        int OLE.IOleObject.GetClipboardData(int dwReserved, out System.Runtime.InteropServices.ComTypes.IDataObject data)
        {
            data = null;
            return E_NOTIMPL;
        }

        /// <summary>
        /// A zero parent window handle reaches ComDoVerb as a null WindowHandle.
        /// </summary>
        int OLE.IOleObject.DoVerb(int iVerb, IntPtr lpmsg, OLE.IOleClientSite pActiveSite, int lindex, IntPtr hwndParent, IntPtr lprcPosRect)
        {
            return ComDoVerb(iVerb, lpmsg, pActiveSite, lindex, hwndParent == IntPtr.Zero ? null : new WindowHandle(hwndParent), lprcPosRect);
        }

        /// <summary>
        /// Returns an enumerator only when ComPopulateVerbs returns true and has added at least one
        /// verb; otherwise it returns E_NOTIMPL with a null enumerator.
        /// </summary>
        int OLE.IOleObject.EnumVerbs(out OLE.IEnumOLEVERB e)
        {
            List<OLE.OLEVERB> objVerbs = new List<OLE.OLEVERB>();

            if (ComPopulateVerbs(objVerbs) && objVerbs.Count > 0)
            {
                e = new OLE.OleVerbEnumerator(objVerbs);
                return S_OK;
            }

            e = null;
            return E_NOTIMPL;
        }

        int OLE.IOleObject.Update()
        {
            return OLE.S_OK;
        }

        int OLE.IOleObject.IsUpToDate()
        {
            return OLE.S_OK;
        }

        int OLE.IOleObject.GetUserClassID(out Guid pClsid)
        {
            pClsid = ComGetClassID();

            return S_OK;
        }

        int OLE.IOleObject.GetUserType(OLE.USERCLASSTYPE dwFormOfType, out string userType)
        {
            return ComGetUserType(dwFormOfType, out userType);
        }

        int OLE.IOleObject.SetExtent(DVASPECT dwDrawAspect, in OLE.SIZE pSizel)
        {
            return ComSetExtent(dwDrawAspect, in pSizel);
        }

        int OLE.IOleObject.GetExtent(DVASPECT dwDrawAspect, out OLE.SIZE pSizel)
        {
            return ComGetExtent(dwDrawAspect, out pSizel);
        }

        /// <summary>
        /// The cookie is the sink's 1-based position, and null sinks are stored as well. For
        /// example, three Advise calls return 1, 2 and 3.
        /// </summary>
        int OLE.IOleObject.Advise(OLE.IAdviseSink pAdvSink, out int cookie)
        {
            if (m_objAdviseList == null)
            {
                m_objAdviseList = new List<OLE.IAdviseSink>();
            }

            m_objAdviseList.Add(pAdvSink);

            cookie = m_objAdviseList.Count;

            return S_OK;
        }

        /// <summary>
        /// Throws OLEOBJ_E_NOCONNECTION for a missing list, an out-of-range cookie or an already
        /// cleared slot. Example: after cookies 1 to 3, Unadvise(2) clears index 1, cookie 3 still
        /// works, and a second Unadvise(2) throws.
        /// </summary>
        int OLE.IOleObject.Unadvise(int dwConnection)
        {
            if (m_objAdviseList == null || dwConnection < 1 || dwConnection > m_objAdviseList.Count || m_objAdviseList[dwConnection - 1] == null)
            {
                throw Marshal.GetExceptionForHR(OLEOBJ_E_NOCONNECTION);
            }

            OLE.IAdviseSink objAdviseSink = m_objAdviseList[dwConnection - 1];

            m_objAdviseList[dwConnection - 1] = null;

            if (objAdviseSink != null && Marshal.IsComObject(objAdviseSink))
            {
                Marshal.ReleaseComObject(objAdviseSink);
            }
            return S_OK;
        }

        int OLE.IOleObject.EnumAdvise(out System.Runtime.InteropServices.ComTypes.IEnumSTATDATA e)
        {
            e = null;
            return E_NOTIMPL;
        }

        int OLE.IOleObject.GetMiscStatus(DVASPECT dwAspect, out OLE.OLEMISC intOutMiscStatus)
        {
            return ComGetMiscStatus(dwAspect, out intOutMiscStatus);
        }

        int OLE.IOleObject.SetColorScheme(IntPtr pLogpal)
        {
            return OLE.S_OK;
        }

        #endregion

        #region IPersist

        int OLE.IPersist.GetClassID(out Guid pClassID)
        {
            pClassID = ComGetClassID();

            return OLE.S_OK;
        }

        #endregion

        #region IPersistPropertyBag

        int OLE.IPersistPropertyBag.GetClassID(out Guid pClassID)
        {
            pClassID = ComGetClassID();

            return OLE.S_OK;
        }

        /// <summary>
        /// No state is reset; a new object simply keeps its field defaults.
        /// </summary>
        int OLE.IPersistPropertyBag.InitNew()
        {
            return OLE.S_OK;
        }

        /// <summary>
        /// S_OK is returned after Load completes; an exception thrown by an override leaves this
        /// method without a return value.
        /// </summary>
        int OLE.IPersistPropertyBag.Load(OLE.IPropertyBag pPropBag, OLE.IErrorLog pErrorLog)
        {
            Load(pPropBag, pErrorLog);

            return OLE.S_OK;
        }

        int OLE.IPersistPropertyBag.Save(OLE.IPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties)
        {
            Save(pPropBag, fClearDirty, fSaveAllProperties);

            return OLE.S_OK;
        }

        #endregion

        #region IPersistStorage

        int OLE.IPersistStorage.GetClassID(out Guid pClassID)
        {
            pClassID = ComGetClassID();

            return OLE.S_OK;
        }

        int OLE.IPersistStorage.IsDirty()
        {
            return ComIsDirty();
        }

        int OLE.IPersistStorage.InitNew(OLE.IStorage objStorage)
        {
            return OLE.S_OK;
        }

        /// <summary>
        /// Opens the named stream read-only and returns any failure HRESULT unchanged. It reads a
        /// uint length and, if that length is non-zero, copies exactly that many bytes into memory
        /// and loads from there. A zero length loads nothing and still returns S_OK.
        /// </summary>
        int OLE.IPersistStorage.Load(OLE.IStorage objStorage)
        {
            OLE.STGM intMode = OLE.STGM.STGM_READ | OLE.STGM.STGM_SHARE_EXCLUSIVE;

            int hr = OLE.IStorage_OpenStream(objStorage, OleNativeStreamName, intMode, out Stream objStream);
            if (hr != OLE.S_OK) return hr;
            using (objStream)
            {
                uint ulSize = StreamUtility.Read<uint>(objStream);

                if (ulSize > 0)
                {
                    using (MemoryStream objMemoryStream = new MemoryStream())
                    {
                        StreamUtility.CopyDataTo(objStream, objMemoryStream, ulSize);
                        // The copy leaves the position at the end; rewinding lets Load read from
                        // the first byte.
                        objMemoryStream.Position = 0;
                        Load(objMemoryStream);
                        return S_OK;
                    }
                }
            }

            return S_OK;
        }

        /// <summary>
        /// Serializes to memory first so the length is known before the prefix is written. It
        /// always passes true, so the dirty flag is cleared. A CreateStream failure is returned
        /// before anything is written.
        /// </summary>
        int OLE.IPersistStorage.Save(OLE.IStorage objStorage, bool fSameAsLoad)
        {
            using (MemoryStream objMemoryStream = new MemoryStream())
            {
                Save(objMemoryStream, true);
                // CopyTo starts from the current position, which after Save is at the end, so the
                // stream must be rewound first.
                objMemoryStream.Position = 0;

                OLE.STGM intMode = OLE.STGM.STGM_CREATE | OLE.STGM.STGM_WRITE | OLE.STGM.STGM_SHARE_EXCLUSIVE;

                int hr = OLE.IStorage_CreateStream(objStorage, OleNativeStreamName, intMode, out Stream objStream);
                if (hr != OLE.S_OK) return hr;
                using (objStream)
                {
                    // This prefix is the value that IPersistStorage.Load reads to know how many
                    // bytes follow.
                    StreamUtility.Write(objStream, (uint)objMemoryStream.Length);
                    objMemoryStream.CopyTo(objStream);
                }
            }

            return OLE.S_OK;
        }

        int OLE.IPersistStorage.SaveCompleted(OLE.IStorage pStgNew)
        {
            return OLE.S_OK;
        }

        int OLE.IPersistStorage.HandsOffStorage()
        {
            return OLE.S_OK;
        }

        #endregion

        #region IPersistStream

        int OLE.IPersistStream.GetClassID(out Guid pClassID)
        {
            pClassID = ComGetClassID();

            return OLE.S_OK;
        }

        int OLE.IPersistStream.IsDirty()
        {
            return ComIsDirty();
        }

        /// <summary>
        /// LeaveOpen keeps the host's COM stream open when the wrapper is disposed. Read or Write
        /// limits the wrapper to the one direction needed.
        /// </summary>
        int OLE.IPersistStream.Load(OLE.IStream objComStream)
        {
            using (ComToNativeStream objStream = new ComToNativeStream(objComStream, EComStreamOptions.Read | EComStreamOptions.LeaveOpen))
            {
                Load((Stream)objStream);
            }

            return OLE.S_OK;
        }

        int OLE.IPersistStream.Save(OLE.IStream objComStream, bool fClearDirty)
        {
            using (ComToNativeStream objStream = new ComToNativeStream(objComStream, EComStreamOptions.Write | EComStreamOptions.LeaveOpen))
            {
                Save(objStream, fClearDirty);
            }

            return OLE.S_OK;
        }

        /// <summary>
        /// Reports 0 as the maximum size. The IPersistStreamInit version below does the same.
        /// </summary>
        int OLE.IPersistStream.GetSizeMax(out Int64 pcbSize)
        {
            pcbSize = 0;

            return OLE.S_OK;
        }

        #endregion

        #region IPersistStreamInit

        int OLE.IPersistStreamInit.GetClassID(out Guid pClassID)
        {
            pClassID = ComGetClassID();

            return OLE.S_OK;
        }

        int OLE.IPersistStreamInit.IsDirty()
        {
            return ComIsDirty();
        }

        int OLE.IPersistStreamInit.Load(OLE.IStream objComStream)
        {
            using (ComToNativeStream objStream = new ComToNativeStream(objComStream, EComStreamOptions.Read | EComStreamOptions.LeaveOpen))
            {
                Load((Stream)objStream);
            }

            return OLE.S_OK;
        }

        int OLE.IPersistStreamInit.Save(OLE.IStream objComStream, bool fClearDirty)
        {
            using (ComToNativeStream objStream = new ComToNativeStream(objComStream, EComStreamOptions.Write | EComStreamOptions.LeaveOpen))
            {
                Save(objStream, fClearDirty);
            }

            return OLE.S_OK;
        }

        int OLE.IPersistStreamInit.GetSizeMax(out Int64 pcbSize)
        {
            pcbSize = 0;

            return OLE.S_OK;
        }

        int OLE.IPersistStreamInit.InitNew()
        {
            return OLE.S_OK;
        }

        #endregion

        #region IViewObject

        /// <summary>
        /// Both view interfaces pass Draw to ComDraw unchanged, so their callers get the same
        /// result.
        /// </summary>
        int OLE.IViewObject.Draw(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, in OLE.RECT lprcBounds, IntPtr lprcWBounds, IntPtr pfnContinue, int dwContinue)
        {
            return ComDraw(dwDrawAspect, lindex, pvAspect, ptd, hdcTargetDev, hdcDraw, in lprcBounds, lprcWBounds, pfnContinue, dwContinue);
        }

        int OLE.IViewObject.GetColorSet(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hicTargetDev, out IntPtr ppColorSet)
        {
            ppColorSet = default;
            return E_NOTIMPL;
        }

        int OLE.IViewObject.Freeze(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr pdwFreeze)
        {
            return E_NOTIMPL;
        }

        int OLE.IViewObject.Unfreeze(int dwFreeze)
        {
            return E_NOTIMPL;
        }

        /// <summary>
        /// Both view interfaces share ComSetViewAdvise and ComGetViewAdvise and therefore one
        /// stored sink.
        /// </summary>
        int OLE.IViewObject.SetAdvise(DVASPECT intAspect, ADVF intAdvice, OLE.IAdviseSink pAdvSink)
        {
            return ComSetViewAdvise(intAspect, intAdvice, pAdvSink);
        }

        int OLE.IViewObject.GetAdvise(DVASPECT[] paspects, ADVF[] advf, OLE.IAdviseSink[] pAdvSink)
        {
            return ComGetViewAdvise(paspects, advf, pAdvSink);
        }

        #endregion

        #region IViewObject2

        int OLE.IViewObject2.Draw(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, in OLE.RECT lprcBounds, IntPtr lprcWBounds, IntPtr pfnContinue, int dwContinue)
        {
            return ComDraw(dwDrawAspect, lindex, pvAspect, ptd, hdcTargetDev, hdcDraw, in lprcBounds, lprcWBounds, pfnContinue, dwContinue);
        }

        int OLE.IViewObject2.GetColorSet(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hicTargetDev, out IntPtr ppColorSet)
        {
            ppColorSet = default;
            return E_NOTIMPL;
        }

        int OLE.IViewObject2.Freeze(DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr pdwFreeze)
        {
            return E_NOTIMPL;
        }

        int OLE.IViewObject2.Unfreeze(int dwFreeze)
        {
            return E_NOTIMPL;
        }

        int OLE.IViewObject2.SetAdvise(DVASPECT intAspect, ADVF intAdvice, OLE.IAdviseSink pAdvSink)
        {
            return ComSetViewAdvise(intAspect, intAdvice, pAdvSink);
        }

        int OLE.IViewObject2.GetAdvise(DVASPECT[] paspects, ADVF[] advf, OLE.IAdviseSink[] pAdvSink)
        {
            return ComGetViewAdvise(paspects, advf, pAdvSink);
        }

        /// <summary>
        /// lindex and ptd are ignored; the extent is the same as IOleObject.GetExtent returns.
        /// </summary>
        int OLE.IViewObject2.GetExtent(DVASPECT dwDrawAspect, int lindex, IntPtr ptd, out OLE.SIZE lpsizel)
        {
            return ComGetExtent(dwDrawAspect, out lpsizel);
        }

        #endregion
    }

    #endregion
}
