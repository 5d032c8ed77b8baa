/*
 * Extension helpers that read and write typed payloads on an ICustomDataObject: images, text, file
 * lists, virtual files, drop descriptions, OLE objects, owner controls and custom state. Each
 * payload is mapped to one or more DataObjectFormat entries, each with its own serializer. Writers
 * usually store one value under several formats, so a consumer asking for any of them finds it.
 * Readers walk format lists in order and return the first hit, so list order sets the priority.
 * Higher-level readers build on lower ones: image readers fall back from image formats to
 * image-named file streams, and file stream readers fall back from real file drops to virtual
 * files. GetCustomDataObject turns WinForms, COM or existing custom data objects into an
 * ICustomDataObject, wrapping the custom case so its source can be overridden and its lifetime
 * pinned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Io;
using Privivan.Resource;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;
using DataObject = System.Windows.Forms.DataObject;
using IDataObject = System.Windows.Forms.IDataObject;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Holds no state of its own, so its helpers can be called in any order; a reader only finds
    /// what a writer or the source object already put into the data object.
    /// </summary>
    public static class CustomDataObjectUtility
    {
        /// <summary>
        /// S_OK, the HRESULT of a successful OLE clipboard or data object call.
        /// </summary>
        public const int S_OK = NativeMethods.S_OK;

        /// <summary>
        /// The stored object is cast to TValue, so a value of another type throws
        /// InvalidCastException instead of returning false; a missing name yields default(TValue)
        /// and false.
        /// </summary>
        public static bool TryGetCustomState<TValue>(this ICustomDataObject objDataObject, string strName,
            out TValue objOutState)
        {
            if (objDataObject.TryGetCustomState(strName, out var objState))
            {
                objOutState = (TValue)objState;
                return true;
            }

            objOutState = default(TValue);
            return false;
        }

        /// <summary>
        /// Asks for the format list across every scope; a null or empty list counts as no data, so
        /// the result is true only when at least one format name is reported.
        /// </summary>
        public static object ContainsAnyData(this ICustomDataObject objDataObject)
        {
            string[] arrFormats = objDataObject.GetFormats(ECustomDataObjectScope.All);
            return arrFormats != null && arrFormats.Length > 0;
        }

        /// <summary>
        /// Reads through the given serializer and casts the result; a missing format gives
        /// default(T) and false, while data of the wrong type throws InvalidCastException.
        /// </summary>
        public static bool TryGetData<T>(this ICustomDataObject objDataObject, string strFormat,
            DataObjectFormatSerializer objSerializer, out T objOutData)
        {
            if (objDataObject.TryGetData(strFormat, objSerializer, out var objData))
            {
                objOutData = (T)objData;
                return true;
            }

            objOutData = default(T);
            return false;
        }

        /// <summary>
        /// Throwing counterpart of TryGetData: a missing format is reported as
        /// ArgumentOutOfRangeException naming strFormat, never as a null return.
        /// </summary>
        public static object GetData(this ICustomDataObject objDataObject, string strFormat,
            DataObjectFormatSerializer objSerializer)
        {
            if (objDataObject.TryGetData(strFormat, objSerializer, out var objData))
            {
                return objData;
            }

            throw new ArgumentOutOfRangeException("strFormat");
        }

        /// <summary>
        /// Writes the same value under every name in the serializer's SupportedFormats, so one call
        /// makes the data visible to readers asking for any of them; a serializer listing no
        /// formats writes nothing.
        /// </summary>
        public static void SetData(this ICustomDataObject objDataObject, object objData,
            DataObjectFormatSerializer objSerializer, bool bShouldDispose = false,
            ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            foreach (var strFormat in objSerializer.SupportedFormats)
            {
                objDataObject.SetData(strFormat, objData, objSerializer, bShouldDispose, intScope);
            }
        }

        /// <summary>
        /// Applies the single-serializer overload once per serializer in array order, with
        /// bShouldDispose false; a format name listed by two serializers is written once by each,
        /// in that order.
        /// </summary>
        public static void SetData(this ICustomDataObject objDataObject, object objData,
            ECustomDataObjectScope intScope, params DataObjectFormatSerializer[] arrSerializers)
        {
            var l = arrSerializers.Length;
            for (var i = 0; i < l; i++)
            {
                var objSerializer = arrSerializers[i];
                SetData(objDataObject, objData, objSerializer, false, intScope);
            }
        }

        /// <summary>
        /// Returned by CustomDataObjectWrapper.BeginRemoteAsyncOperation with the wrapper as its
        /// owner; it keeps the inner object's async-operation handle and releases it when the base
        /// class ends the operation.
        /// </summary>
        private sealed class RemoteAsyncOperationStateWrapper : CustomDataObject.RemoteAsyncOperationStateBase
        {
            /// <summary>
            /// Handle returned by the inner BeginRemoteAsyncOperation; it may be null and is
            /// cleared once disposed.
            /// </summary>
            private IDisposable m_objDataObjectState;

            public RemoteAsyncOperationStateWrapper(CustomDataObjectWrapper objOwner, IDisposable objDataObjectState)
                : base(objOwner)
            {
                m_objDataObjectState = objDataObjectState;
            }

            /// <summary>
            /// Disposes the inner handle once and clears the field, so a repeated end call does
            /// nothing; a null handle from the inner object is tolerated.
            /// </summary>
            protected override void EndRemoteAsyncOperation(ICustomDataObject objOwner)
            {
                if (m_objDataObjectState != null)
                {
                    m_objDataObjectState.Dispose();
                    m_objDataObjectState = null;
                }
            }
        }

        /// <summary>
        /// Forwards each ICustomDataObject and WinForms IDataObject member to the wrapped object,
        /// adding only its own Source value and pinning. After Dispose(true) clears the inner
        /// reference, the ICustomDataObject GetDataPresent overloads and the two async flags return
        /// false, while the other forwarding members throw NotSupportedException.
        /// </summary>
        private sealed class CustomDataObjectWrapper : PinneableObject, ICustomDataObject
        {
            /// <summary>
            /// Target of every forwarded call; it is null after Dispose(true), which switches each
            /// member to its false or NotSupportedException path.
            /// </summary>
            private ICustomDataObject m_objDataObject;

            /// <summary>
            /// Source reported by the wrapper in place of the inner object's own, as chosen by the
            /// caller of GetCustomDataObject.
            /// </summary>
            private ECustomDataObjectSource m_intSource;

            /// <summary>
            /// Pin handle on the inner object, held only while the wrapper itself is pinned; it is
            /// set in OnAddPin and disposed in OnReleasePin.
            /// </summary>
            private IDisposable m_objDataObjectPin;

            public CustomDataObjectWrapper(ICustomDataObject objDataObject, ECustomDataObjectSource intSource)
            {
                m_objDataObject = objDataObject;
                m_intSource = intSource;
            }

            #region ICustomDataObject Members

            public ECustomDataObjectSource Source
            {
                get { return m_intSource; }
            }

            public bool GetDataPresent(string strFormat,
                ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
            {
                return m_objDataObject != null && m_objDataObject.GetDataPresent(strFormat, intScope);
            }

            public bool GetDataPresent(string strFormat, IDataObjectFormatSerializer objSerializer,
                ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
            {
                return m_objDataObject != null &&
                       m_objDataObject.GetDataPresent(strFormat, objSerializer, intScope);
            }

            /// <summary>
            /// Unlike the presence checks, listing formats needs a live inner object and throws
            /// NotSupportedException once the reference has been cleared.
            /// </summary>
            public string[] GetFormats(ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
            {
                if (m_objDataObject != null)
                {
                    return m_objDataObject.GetFormats(intScope);
                }
                throw new NotSupportedException();
            }

            public void SetData(string strFormat, object objData, IDataObjectFormatSerializer objSerializer,
                bool bShouldDispose = false, ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
            {
                if (m_objDataObject != null)
                {
                    m_objDataObject.SetData(strFormat, objData, objSerializer, bShouldDispose, intScope);
                    return;
                }
                throw new NotSupportedException();
            }

            public bool TryGetData(string strFormat, IDataObjectFormatSerializer objSerializer, out object objOutData)
            {
                if (m_objDataObject != null)
                {
                    return m_objDataObject.TryGetData(strFormat, objSerializer, out objOutData);
                }
                throw new NotSupportedException();
            }

            System.Runtime.InteropServices.ComTypes.IDataObject ICustomDataObject.GetIComDataObject()
            {
                if (m_objDataObject != null)
                {
                    return m_objDataObject.GetIComDataObject();
                }
                throw new NotSupportedException();
            }

            IDataStore ICustomDataObject.GetDataStore()
            {
                if (m_objDataObject != null)
                {
                    return m_objDataObject.GetDataStore();
                }
                throw new NotSupportedException();
            }

            public bool SupportsRemoteAsyncOperation
            {
                get { return m_objDataObject != null && m_objDataObject.SupportsRemoteAsyncOperation; }
            }

            public bool IsAsyncEnabled
            {
                get { return m_objDataObject != null && m_objDataObject.IsAsyncEnabled; }
            }

            /// <summary>
            /// Starts the operation on the inner object and returns a
            /// RemoteAsyncOperationStateWrapper owned by this wrapper; ending that wrapper disposes
            /// the handle the inner object returned.
            /// </summary>
            public IDisposable BeginRemoteAsyncOperation()
            {
                if (m_objDataObject != null)
                {
                    var objDataObjectState = m_objDataObject.BeginRemoteAsyncOperation();
                    return new RemoteAsyncOperationStateWrapper(this, objDataObjectState);
                }
                throw new NotSupportedException();
            }

            public bool TryGetCustomState(string strName, out object objOutState)
            {
                if (m_objDataObject != null)
                {
                    return m_objDataObject.TryGetCustomState(strName, out objOutState);
                }
                throw new NotSupportedException();
            }

            public void SetCustomState(string strName, object objState)
            {
                if (m_objDataObject != null)
                {
                    m_objDataObject.SetCustomState(strName, objState);
                    return;
                }
                throw new NotSupportedException();
            }

            /// <summary>
            /// On explicit disposal only the reference to the inner object is dropped, and the
            /// inner object itself is not disposed here; finalizer-path calls leave the field
            /// alone, and both paths reach the base Dispose.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        m_objDataObject = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }

            /// <summary>
            /// The explicit IDataObject members cast the inner object to the WinForms interface and
            /// call the same member on it. The exceptions are the string-only GetDataPresent and
            /// the parameterless GetFormats, which go through the ICustomDataObject overloads with
            /// an explicit scope.
            /// </summary>
            object IDataObject.GetData(string format, bool autoConvert)
            {
                if (m_objDataObject != null)
                {
                    return ((IDataObject)m_objDataObject).GetData(format, autoConvert);
                }
                throw new NotSupportedException();
            }

            object IDataObject.GetData(string format)
            {
                if (m_objDataObject != null)
                {
                    return ((IDataObject)m_objDataObject).GetData(format);
                }
                throw new NotSupportedException();
            }

            object IDataObject.GetData(Type format)
            {
                if (m_objDataObject != null)
                {
                    return ((IDataObject)m_objDataObject).GetData(format);
                }
                throw new NotSupportedException();
            }

            void IDataObject.SetData(string format, bool autoConvert, object data)
            {
                if (m_objDataObject != null)
                {
                    ((IDataObject)m_objDataObject).SetData(format, autoConvert, data);
                    return;
                }
                throw new NotSupportedException();
            }

            void IDataObject.SetData(string format, object data)
            {
                if (m_objDataObject != null)
                {
                    ((IDataObject)m_objDataObject).SetData(format, data);
                    return;
                }
                throw new NotSupportedException();
            }

            void IDataObject.SetData(Type format, object data)
            {
                if (m_objDataObject != null)
                {
                    ((IDataObject)m_objDataObject).SetData(format, data);
                    return;
                }
                throw new NotSupportedException();
            }

            void IDataObject.SetData(object data)
            {
                if (m_objDataObject != null)
                {
                    ((IDataObject)m_objDataObject).SetData(data);
                    return;
                }
                throw new NotSupportedException();
            }

            bool IDataObject.GetDataPresent(string format, bool autoConvert)
            {
                if (m_objDataObject != null)
                {
                    return ((IDataObject)m_objDataObject).GetDataPresent(format, autoConvert);
                }
                throw new NotSupportedException();
            }

            /// <summary>
            /// Goes through the ICustomDataObject overload with CustomDataObject.DefaultScope, the
            /// same scope the extension helpers use for their presence checks.
            /// </summary>
            bool IDataObject.GetDataPresent(string format)
            {
                if (m_objDataObject != null)
                {
                    return m_objDataObject.GetDataPresent(format,
                        CustomDataObject.DefaultScope);
                }
                throw new NotSupportedException();
            }

            bool IDataObject.GetDataPresent(Type format)
            {
                if (m_objDataObject != null)
                {
                    return ((IDataObject)m_objDataObject).GetDataPresent(format);
                }
                throw new NotSupportedException();
            }

            string[] IDataObject.GetFormats(bool autoConvert)
            {
                if (m_objDataObject != null)
                {
                    return ((IDataObject)m_objDataObject).GetFormats(autoConvert);
                }
                throw new NotSupportedException();
            }

            /// <summary>
            /// Lists formats from all scopes, matching the ICustomDataObject default rather than
            /// DefaultScope.
            /// </summary>
            string[] IDataObject.GetFormats()
            {
                if (m_objDataObject != null)
                {
                    return m_objDataObject.GetFormats(ECustomDataObjectScope.All);
                }
                throw new NotSupportedException();
            }

            #endregion

            /// <summary>
            /// Pinning the wrapper also pins the inner object; a wrapper already cleared by Dispose
            /// pins nothing extra.
            /// </summary>
            protected sealed override void OnAddPin()
            {
                base.OnAddPin();
                if (m_objDataObject != null)
                {
                    m_objDataObjectPin = Pin(m_objDataObject);
                }
            }

            /// <summary>
            /// The base release runs first; then the inner pin handle is disposed once and cleared,
            /// so a second release does nothing.
            /// </summary>
            protected sealed override void OnReleasePin()
            {
                base.OnReleasePin();
                if (m_objDataObjectPin != null)
                {
                    m_objDataObjectPin.Dispose();
                    m_objDataObjectPin = null;
                }
            }
        }

        /// <summary>
        /// Checks two sources: any entry of DataObjectFormat.ImageFormats present, or else a
        /// dropped file or virtual file whose filename ImageSelectorUtility recognises as an image.
        /// </summary>
        public static bool ContainsImageAny(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.ImageFormats) ||
                   objDataObject.ContainsImageStream();
        }

        /// <summary>
        /// The same two-source check limited to one format: either objFormat is present directly,
        /// or a file stream can be reached through that format alone.
        /// </summary>
        public static bool ContainsImageAny(this ICustomDataObject objDataObject, DataObjectFormat objFormat)
        {
            return objDataObject.GetDataPresent(objFormat) ||
                   objDataObject.ContainsImageStream(objFormat);
        }

        /// <summary>
        /// Reads an image under objFormat; if that fails, it decodes the first image-named file
        /// stream reachable through that format. Decode errors are swallowed and leave a null image
        /// with false, so a missing image and an unreadable one look the same to the caller.
        /// </summary>
        public static bool TryGetImageAny(this ICustomDataObject objDataObject, DataObjectFormat objFormat,
            out Image objOutImage)
        {
            if (objDataObject.TryGetImage(objFormat, out objOutImage))
            {
                return true;
            }

            if (objDataObject.TryGetImageStream(objFormat, out IFileStreamDrop objImageStream))
            {
                try
                {
                    // The source stream is disposed as soon as decoding returns, whether or not an
                    // image came back.
                    using (var objStream = objImageStream.GetStream())
                    {
                        objOutImage = ImageUtility.FromStream(objStream);
                    }
                    // A null result from FromStream counts as failure, and the null stays in
                    // objOutImage.
                    return objOutImage != null;
                }
                catch (Exception)
                {
                    //ignore
                }
            }

            objOutImage = null;
            return false;
        }

        /// <summary>
        /// Tries the ImageFormats entries in list order first, then the first image-named file
        /// stream. Only the list returned by TryGetFileStreamDrop is searched, so when real files
        /// are dropped but none is an image, virtual files are not consulted.
        /// </summary>
        public static bool TryGetImageAny(this ICustomDataObject objDataObject, out Image objOutImage)
        {
            if (objDataObject.TryGetImage(out objOutImage))
            {
                return true;
            }

            if (objDataObject.TryGetImageStream(out var objImageStream))
            {
                try
                {
                    using (var objStream = objImageStream.GetStream())
                    {
                        objOutImage = ImageUtility.FromStream(objStream);
                    }
                    return objOutImage != null;
                }
                catch (Exception)
                {
                    //ignore
                }
            }

            objOutImage = null;
            return false;            
        }

        /// <summary>
        /// True when the file stream list (real files first, otherwise virtual files) holds at
        /// least one image-named entry; a data object with no usable file list gives false.
        /// </summary>
        public static bool ContainsImageStream(this ICustomDataObject objDataObject)
        {
            IList<IFileStreamDrop> arrImages;
            return objDataObject.TryGetFileStreamDrop(out arrImages) && ContainsImageStreamInternal(arrImages);
        }

        public static bool ContainsImageStream(this ICustomDataObject objDataObject, DataObjectFormat objFormat)
        {
            IList<IFileStreamDrop> arrImages;
            return objDataObject.TryGetFileStreamDrop(objFormat, out arrImages) &&
                   ContainsImageStreamInternal(arrImages);
        }

        /// <summary>
        /// Linear scan that stops at the first entry whose non-empty Filename passes
        /// ImageSelectorUtility.IsImageFilename; an empty list, or one holding only blank or
        /// non-image names, gives false. For example, ["notes.txt", "a.png"] returns true on the
        /// second entry.
        /// </summary>
        private static bool ContainsImageStreamInternal(IList<IFileStreamDrop> objStreams)
        {
            var i = 0;
            var l = objStreams.Count;
            for (; i < l; i++)
            {
                var strFilename = objStreams[i].Filename;
                if (!string.IsNullOrEmpty(strFilename) &&
                ImageSelectorUtility.IsImageFilename(strFilename))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks the first image-named stream from the file list read through objFormat. The format
        /// may be a file-drop format or a virtual-file format, because TryGetFileStreamDrop tries
        /// both.
        /// </summary>
        public static bool TryGetImageStream(this ICustomDataObject objDataObject, DataObjectFormat objFormat,
            out IFileStreamDrop objOutImageStream)
        {
            if (objDataObject.TryGetFileStreamDrop(objFormat, out var arrStreams))
            {
                return TryGetImageStream(arrStreams, out objOutImageStream);
            }

            objOutImageStream = null;
            return false;
        }

        public static bool TryGetImageStream(this ICustomDataObject objDataObject, out IFileStreamDrop objOutImageStream)
        {
            if (objDataObject.TryGetFileStreamDrop(out var arrStreams))
            {
                return TryGetImageStream(arrStreams, out objOutImageStream);
            }

            objOutImageStream = null;
            return false;
        }

        /// <summary>
        /// Returns the first entry in list order whose non-empty Filename is an image name, so
        /// ["a.txt", "b.jpg", "c.png"] yields b.jpg; with no match the result is null and false.
        /// </summary>
        public static bool TryGetImageStream(IList<IFileStreamDrop> objStreams, out IFileStreamDrop objOutImageStream)
        {
            var i = 0;
            var l = objStreams.Count;
            for (; i < l; i++)
            {
                var objStream = objStreams[i];
                var strFilename = objStream.Filename;

                if (!string.IsNullOrEmpty(strFilename) && ImageSelectorUtility.IsImageFilename(strFilename))
                {
                    objOutImageStream = objStream;
                    return true;
                }
            }

            objOutImageStream = null;
            return false;
        }

        /// <summary>
        ///     Attempts to retrieve an image from stream.
        /// </summary>
        /// <param name="objDataObject">The data object.</param>
        /// <param name="objFormat"></param>
        /// <param name="objOutImage">A valid System.Drawing.Image if sucess; otherwise null.</param>
        /// <returns>true if sucess; otherwise false.</returns>
        public static bool TryGetImageStream(this ICustomDataObject objDataObject, DataObjectFormat objFormat, out Image objOutImage)
        {
            // Uses the format-specific stream lookup, then decodes the same way as TryGetImageAny;
            // any exception while opening or decoding is swallowed and reported as false with a
            // null image.
            if (objDataObject.TryGetImageStream(objFormat, out IFileStreamDrop objStream))
            {
                try
                {
                    using (var strm = objStream.GetStream())
                    {
                        objOutImage = ImageUtility.FromStream(strm);
                    }
                    return objOutImage != null;
                }
                catch (Exception)
                {
                    //ignore
                }
            }

            objOutImage = null;
            return false;
        }

        public static bool ContainsOleObject(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.OleObjectFormats);
        }

        /// <summary>
        /// Reads the first available OLE object format and loads it through OleLoad with the given
        /// client site. Data that is present but is not an IStorage throws ApplicationException
        /// rather than returning false; absent data returns false.
        /// </summary>
        public static bool TryGetOleObject<TInterface>(this ICustomDataObject objDataObject,
            NativeMethods.IOleClientSite objClientSite, out TInterface objOutOleObject) where TInterface : class
        {
            if (objDataObject.TryGetData(DataObjectFormat.OleObjectFormats, out object objData))
            {
                var objStorage = objData as NativeMethods.IStorage;
                if (objStorage != null)
                {
                    try
                    {
                        objOutOleObject = NativeMethods.OleLoad<TInterface>(objStorage, objClientSite);
                        return true;
                    }
                    finally
                    {
                        // The storage is released whether OleLoad succeeds or throws, so the
                        // caller never has to release it; only COM objects are passed to
                        // Marshal.ReleaseComObject, which rejects other objects with
                        // ArgumentException.
                        if (objStorage != null)
                        {
                            if (Marshal.IsComObject(objStorage))
                            {
                                Marshal.ReleaseComObject(objStorage);
                            }
                            objStorage = null;
                        }
                    }
                }
                throw new ApplicationException("Unsupported data type!");
            }
            objOutOleObject = default(TInterface);
            return false;
        }

        public static bool ContainsObjectDescriptor(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.ObjectDescriptor);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the descriptor format is absent, and
        /// ApplicationException when the stored value is null or not an ObjectDescriptor.
        /// </summary>
        public static ObjectDescriptor GetObjectDescriptor(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetData<ObjectDescriptor>(DataObjectFormat.ObjectDescriptor);
        }

        public static void SetObjectDescriptor(this ICustomDataObject objDataObject, ObjectDescriptor objValue,
            bool bShouldDispose = false, ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            objDataObject.SetData(DataObjectFormat.ObjectDescriptor, objValue, false,
                CustomDataObject.DefaultScope);
        }

        /// <summary>
        /// Writes under every format the callback-based serializer supports, passing a new object()
        /// as the data value; the descriptor's content is left to objObjectDescriptorCallback
        /// through that serializer.
        /// </summary>
        public static void SetObjectDescriptor(this ICustomDataObject objDataObject,
            CustomObjectDescriptorDataObjectFormatCallback objObjectDescriptorCallback, bool bShouldDispose = false,
            ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            objDataObject.SetData(new object(),
                new CustomObjectDescriptorDataObjectFormatSerializer(objObjectDescriptorCallback), bShouldDispose,
                intScope);
        }

        /// <summary>
        /// Non-throwing read on absence; a stored value of another type still throws
        /// InvalidCastException from the generic cast.
        /// </summary>
        public static bool TryGetObjectDescriptor(this ICustomDataObject objDataObject,
            out ObjectDescriptor objOutObjectDescriptor)
        {
            return objDataObject.TryGetData(DataObjectFormat.ObjectDescriptor, out objOutObjectDescriptor);
        }

        /// <summary>
        ///     A helper function that can check a data object for file drop data.
        /// </summary>
        /// <param name="objDataObject">The data object to check.</param>
        /// <returns>Returns TRUE if a file drop or file group descriptor format is available.</returns>
        public static bool ContainsFileStreamDrop(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.FileDropFormats) ||
                   objDataObject.GetDataPresent(DataObjectFormat.FileGroupDescriptorFormats);
        }

        /// <summary>
        /// Real file drops take precedence: virtual-file formats are consulted only when the
        /// file-drop formats yield no existing file that is not a directory.
        /// </summary>
        public static bool TryGetFileStreamDrop(this ICustomDataObject objDataObject,
            out IList<IFileStreamDrop> objOutFiles)
        {
            if (objDataObject.TryGetFileDrop(out objOutFiles))
            {
                return true;
            }

            if (objDataObject.TryGetVirtualFileDrop(out objOutFiles))
            {
                return true;
            }

            objOutFiles = null;
            return false;
        }

        /// <summary>
        /// objFormat can succeed through the file-drop branch only if it belongs to
        /// FileDropFormats, and through the virtual branch only if it belongs to
        /// FileGroupDescriptorFormats; any other format returns false.
        /// </summary>
        public static bool TryGetFileStreamDrop(this ICustomDataObject objDataObject, DataObjectFormat objFormat,
            out IList<IFileStreamDrop> objOutFiles)
        {
            if (objDataObject.TryGetFileDrop(objFormat, out objOutFiles))
            {
                return true;
            }

            if (objDataObject.TryGetVirtualFileDrop(objFormat, out objOutFiles))
            {
                return true;
            }

            objOutFiles = null;
            return false;
        }

        /// <summary>
        /// Stores the control reference with ECustomDataObjectScope.Local instead of All, and with
        /// bShouldDispose false.
        /// </summary>
        public static void SetOwnerControl(this ICustomDataObject objDataObject,
            System.Windows.Forms.Control objOwnerControl)
        {
            objDataObject.SetData(DataObjectFormat.OwnerControl, objOwnerControl, false,
                ECustomDataObjectScope.Local);
        }

        public static bool ContainsOwnerControl(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.OwnerControl);
        }

        /// <summary>
        /// Casts the stored value to Control, so a value of another type throws
        /// InvalidCastException.
        /// </summary>
        public static bool TryGetOwnerControl(this ICustomDataObject objDataObject,
            out System.Windows.Forms.Control objOutOwnerControl)
        {
            if (objDataObject.TryGetData(DataObjectFormat.OwnerControl, out object objData))
            {
                objOutOwnerControl = (System.Windows.Forms.Control)objData;
                return true;
            }
            objOutOwnerControl = null;
            return false;
        }

        /// <summary>
        /// Compares references, since Control does not overload ==; when no owner is stored the
        /// result is false, even if objOwnerControl is null.
        /// </summary>
        public static bool IsOwnerControl(this ICustomDataObject objDataObject,
            System.Windows.Forms.Control objOwnerControl)
        {
            System.Windows.Forms.Control objDataOwnerControl;
            return objDataObject.TryGetOwnerControl(out objDataOwnerControl) && objOwnerControl == objDataOwnerControl;
        }

        /// <summary>
        /// The order of the type tests matters. A WinForms DataObject also implements the COM
        /// IDataObject and the WinForms IDataObject, so it is tested before either to get a
        /// DataObjectDataStore, and COM objects are tested before the general WinForms interface.
        /// An existing ICustomDataObject is wrapped, not returned, so the new Source applies and it
        /// can be pinned. Anything else throws ArgumentOutOfRangeException.
        /// </summary>
        public static ICustomDataObject GetCustomDataObject(object objSource,
            ECustomDataObjectSource intSource = ECustomDataObjectSource.None)
        {
            var objCustomDataObject = objSource as ICustomDataObject;
            if (objCustomDataObject != null)
            {
                return new CustomDataObjectWrapper(objCustomDataObject, intSource);
            }
            var objWinFormsDataObject = objSource as DataObject;
            if (objWinFormsDataObject != null)
            {
                return new CustomDataObject(new DataObjectDataStore(objWinFormsDataObject, intSource));
            }
            var objIComDataObject = objSource as System.Runtime.InteropServices.ComTypes.IDataObject;
            if (objIComDataObject != null)
            {
                return new CustomDataObject(new RemoteDataStore(objIComDataObject, intSource));
            }
            var objWinFormsDataObjectAny = objSource as IDataObject;
            if (objWinFormsDataObjectAny != null)
            {
                return new CustomDataObject(new OtherLocalDataStore(objWinFormsDataObjectAny, intSource));
            }
            throw new ArgumentOutOfRangeException("objSource");
        }

        /// <summary>
        /// Checks one format through its own serializer in CustomDataObject.DefaultScope, not in
        /// all scopes.
        /// </summary>
        public static bool GetDataPresent(this ICustomDataObject objDataObject, DataObjectFormat objFormat)
        {
            return objDataObject.GetDataPresent(objFormat.FormatName, objFormat.Serializer,
                CustomDataObject.DefaultScope);
        }

        /// <summary>
        /// Stops at the first present format; an empty list gives false.
        /// </summary>
        public static bool GetDataPresent(this ICustomDataObject objDataObject, IList<DataObjectFormat> objFormats)
        {
            var l = objFormats.Count;
            for (var i = 0; i < l; i++)
            {
                var objFormat = objFormats[i];

                if (objDataObject.GetDataPresent(objFormat))
                {
                    return true;
                }
            }
            return false;
        }

        public static object GetData(this ICustomDataObject objDataObject, DataObjectFormat objFormat)
        {
            return objDataObject.GetData(objFormat.FormatName, objFormat.Serializer);
        }

        /// <summary>
        /// A missing format throws ArgumentOutOfRangeException from GetData; a value that fails the
        /// is-test, which includes null, throws ApplicationException naming the requested type.
        /// </summary>
        public static T GetData<T>(this ICustomDataObject objDataObject, DataObjectFormat objFormat)
        {
            var objData = objDataObject.GetData(objFormat);
            if (objData is T)
            {
                return (T)objData;
            }
            throw new ApplicationException("Unable to get the " + typeof(T).FullName + "!");
        }

        public static bool TryGetData(this ICustomDataObject objDataObject, DataObjectFormat objFormat,
            out object objOutData)
        {
            return objDataObject.TryGetData(objFormat.FormatName, objFormat.Serializer, out objOutData);
        }

        public static bool TryGetData<T>(this ICustomDataObject objDataObject, DataObjectFormat objFormat,
            out T objOutData)
        {
            object objData;
            if (objDataObject.TryGetData(objFormat, out objData))
            {
                objOutData = (T)objData;
                return true;
            }
            objOutData = default(T);
            return false;
        }

        /// <summary>
        /// Tries the formats in list order and returns the first that yields data, so list order
        /// sets the priority: if the first and third formats both hold data, the first one's value
        /// is returned.
        /// </summary>
        public static bool TryGetData(this ICustomDataObject objDataObject, IList<DataObjectFormat> objFormats,
            out object objOutData)
        {
            var l = objFormats.Count;
            for (var i = 0; i < l; i++)
            {
                var objFormat = objFormats[i];

                if (objDataObject.TryGetData(objFormat, out objOutData))
                {
                    return true;
                }
            }

            objOutData = null;
            return false;
        }

        /// <summary>
        /// The cast applies to whichever format won; a type mismatch throws InvalidCastException.
        /// </summary>
        public static bool TryGetData<T>(this ICustomDataObject objDataObject, IList<DataObjectFormat> objFormats,
            out T objOutData)
        {
            object objData;
            if (objDataObject.TryGetData(objFormats, out objData))
            {
                objOutData = (T)objData;
                return true;
            }

            objOutData = default(T);
            return false;
        }

        public static void SetData(this ICustomDataObject objDataObject, DataObjectFormat objFormat, object objData,
            bool bShouldDispose = false, ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            objDataObject.SetData(objFormat.FormatName, objData, objFormat.Serializer, bShouldDispose, intScope);
        }

        /// <summary>
        /// Writes the same value under each format with that format's own serializer; the disposal
        /// flag and scope apply to every entry.
        /// </summary>
        public static void SetData(this ICustomDataObject objDataObject, IList<DataObjectFormat> objFormats,
            object objData, bool bShouldDispose = false,
            ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            var l = objFormats.Count;
            for (var i = 0; i < l; i++)
            {
                var objFormat = objFormats[i];
                var objSerializer = objFormat.Serializer;
                var strFormat = objFormat.FormatName;
                objDataObject.SetData(strFormat, objData, objSerializer, bShouldDispose, intScope);
            }
        }

        /// <summary>
        /// Format-name variant, checked in DefaultScope without a serializer; it stops at the first
        /// present name and gives false for an empty list.
        /// </summary>
        public static bool GetDataPresent(this ICustomDataObject objDataObject, IList<string> objFormats)
        {
            var l = objFormats.Count;
            for (var i = 0; i < l; i++)
            {
                var strFormat = objFormats[i];

                if (objDataObject.GetDataPresent(strFormat, CustomDataObject.DefaultScope))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the same filename list under three formats, FileDrop, FileNameW and FileName,
        /// each through its own serializer and with bShouldDispose false.
        /// </summary>
        public static void SetFileDrop(this ICustomDataObject objDataObject, IList<string> objFilenames,
            ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            objDataObject.SetData(DataObjectFormat.FileDrop, objFilenames, false, intScope);
            objDataObject.SetData(DataObjectFormat.FileNameW, objFilenames, false, intScope);
            objDataObject.SetData(DataObjectFormat.FileName, objFilenames, false, intScope);
        }

        public static bool ContainFileDrop(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.FileDropFormats);
        }

        /// <summary>
        /// Reads the first available file-drop format as a string list; a value of another type
        /// throws InvalidCastException.
        /// </summary>
        public static bool TryGetFileDrop(this ICustomDataObject objDataObject, out IList<string> objOutFilenames)
        {
            return objDataObject.TryGetData(DataObjectFormat.FileDropFormats, out objOutFilenames);
        }

        public static bool TryGetFileDrop(this ICustomDataObject objDataObject, DataObjectFormat objFormat,
            out IList<string> objOutFilenames)
        {
            // Formats outside FileDropFormats are refused without querying the data object.
            if (DataObjectFormat.Contains(DataObjectFormat.FileDropFormats, objFormat))
            {
                return objDataObject.TryGetData(objFormat, out objOutFilenames);
            }
            objOutFilenames = null;
            return false;
        }

        /// <summary>
        /// A null filename list counts as failure before any conversion to file streams.
        /// </summary>
        public static bool TryGetFileDrop(this ICustomDataObject objDataObject, out IList<IFileStreamDrop> objOutFiles)
        {
            IList<string> arrFilenames;
            if (objDataObject.TryGetFileDrop(out arrFilenames) && arrFilenames != null)
            {
                return TryGetFileStreamDropFromFilenameInternal(arrFilenames, out objOutFiles);
            }
            objOutFiles = null;
            return false;
        }

        public static bool TryGetFileDrop(this ICustomDataObject objDataObject, DataObjectFormat objFormat,
            out IList<IFileStreamDrop> objOutFiles)
        {
            IList<string> arrFilenames;
            if (objDataObject.TryGetFileDrop(objFormat, out arrFilenames) && arrFilenames != null)
            {
                return TryGetFileStreamDropFromFilenameInternal(arrFilenames, out objOutFiles);
            }
            objOutFiles = null;
            return false;
        }

        /// <summary>
        /// Keeps only names that are non-blank and exist on disk as files, wrapping each in a
        /// FileDrop. For ["a.png", "", "missing.txt"] with only a.png present, one FileDrop is
        /// returned. If every name is filtered out, the result is null and false even though the
        /// source held names.
        /// </summary>
        private static bool TryGetFileStreamDropFromFilenameInternal(IList<string> objFilenames,
            out IList<IFileStreamDrop> objOutFiles)
        {
            var arrFiles = new List<IFileStreamDrop>();
            var i = 0;
            var l = objFilenames.Count;

            for (; i < l; i++)
            {
                var strFilename = objFilenames[i];
                if (!string.IsNullOrWhiteSpace(strFilename) && System.IO.File.Exists(strFilename))
                {
                    var objFile = new System.IO.FileInfo(strFilename);
                    if ((objFile.Attributes & System.IO.FileAttributes.Directory) != System.IO.FileAttributes.Directory)
                    {
                        var objFileDrop = new FileDrop(objFile);
                        arrFiles.Add(objFileDrop);
                    }
                }
            }

            if (arrFiles.Count > 0)
            {
                objOutFiles = arrFiles;
                return true;
            }

            objOutFiles = null;
            return false;
        }

        public static bool ContainsDropDescription(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.DropDescription);
        }

        /// <summary>
        /// Same failure rules as GetObjectDescriptor, applied to DropDescription.
        /// </summary>
        public static DropDescription GetDropDescription(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetData<DropDescription>(DataObjectFormat.DropDescription);
        }

        /// <summary>
        /// Unlike the overload below, any error from the store propagates to the caller.
        /// </summary>
        public static void SetDropDescription(this ICustomDataObject objDataObject, DropDescription objValue)
        {
            objDataObject.SetData(DataObjectFormat.DropDescription, objValue, false,
                CustomDataObject.DefaultScope);
        }

        /// <summary>
        /// Returns false instead of throwing when the store raises a COMException with
        /// DRAGDROP_E_INVALIDHWND or a NotImplementedException; any other exception is rethrown via
        /// ExceptionUtility.PreserveStackTrace.
        /// </summary>
        public static bool SetDropDescription(this ICustomDataObject objDataObject,
            EDropImageType intImageType = EDropImageType.None, string strMessage = null, string strInsert = null)
        {
            try
            {
                objDataObject.SetData(DataObjectFormat.DropDescription,
                    new DropDescription {ImageType = intImageType, Message = strMessage, Insert = strInsert}, false,
                    CustomDataObject.DefaultScope);
                return true;
            }
            catch (COMException objException) when (objException.ErrorCode == NativeMethods.DRAGDROP_E_INVALIDHWND)
            {
                // ignore
            }
            catch (NotImplementedException)
            {
                // ignore
            }
            catch (Exception objException)
            {
                throw ExceptionUtility.PreserveStackTrace(objException);
            }
            return false;
        }

        /// <summary>
        /// Direct cast, so a stored value of another type throws InvalidCastException.
        /// </summary>
        public static bool TryGetDropDescription(this ICustomDataObject objDataObject,
            out DropDescription objOutDropDescription)
        {
            object objData;
            if (objDataObject.TryGetData(DataObjectFormat.DropDescription, out objData))
            {
                objOutDropDescription = (DropDescription)objData;
                return true;
            }
            objOutDropDescription = null;
            return false;
        }

        /// <summary>
        /// IList&lt;T&gt; is invariant, so a list of a derived type is not an
        /// IList&lt;IVirtualFileDrop&gt;. When T is not exactly IVirtualFileDrop, the items are
        /// first copied through ListUtility.ToArray into IVirtualFileDrop elements; otherwise the
        /// list is passed unchanged.
        /// </summary>
        public static void SetVirtualFileDrop<TVirtualFileDrop>(this ICustomDataObject objDataObject,
            IList<TVirtualFileDrop> objVirtualFiles,
            System.Windows.Forms.DragDropEffects intPreferredDropEffect = System.Windows.Forms.DragDropEffects.Copy)
            where TVirtualFileDrop : class, IVirtualFileDrop
        {
            if (typeof(IVirtualFileDrop) != typeof(TVirtualFileDrop))
            {
                var arrVirtualFiles = ListUtility.ToArray<TVirtualFileDrop, IVirtualFileDrop >(objVirtualFiles);
                SetVirtualFileDrop(objDataObject, arrVirtualFiles, VirtualFileDropDataObjectFormatSerializer.Default,
                    intPreferredDropEffect);
                return;
            }
            SetVirtualFileDrop(objDataObject, objVirtualFiles, VirtualFileDropDataObjectFormatSerializer.Default,
                intPreferredDropEffect);
        }

        public static void SetVirtualFileDrop(this ICustomDataObject objDataObject,
            object objData,
            CustomVirtualFileDropDataObjectFormatVirtualFilesCallback objVirtualFilesCallback,
            CustomVirtualFileDropDataObjectFormatFileContentsCallback objFileContentsCallback,
            System.Windows.Forms.DragDropEffects intPreferredDropEffect = System.Windows.Forms.DragDropEffects.Copy)
        {
            // Wraps the two callbacks in a CustomVirtualFileDropDataObjectFormatSerializer and
            // registers it exactly like any other virtual-file serializer.
            SetVirtualFileDrop(objDataObject, objData, 
                new CustomVirtualFileDropDataObjectFormatSerializer(objVirtualFilesCallback, objFileContentsCallback),
                intPreferredDropEffect);
        }

        /// <summary>
        /// Registers the shell virtual-file formats. Both descriptor variants and FileContents
        /// receive objData, while Preferred DropEffect receives intPreferredDropEffect. All four
        /// share the serializer, have bShouldDispose true and use all scopes, and their names are
        /// passed as literal strings rather than DataObjectFormat entries.
        /// </summary>
        public static void SetVirtualFileDrop(this ICustomDataObject objDataObject,
            object objData,
            VirtualFileDropDataObjectFormatSerializer objSerializer,
            System.Windows.Forms.DragDropEffects intPreferredDropEffect = System.Windows.Forms.DragDropEffects.Copy)
        {
            objDataObject.SetData("FileGroupDescriptor",
                objData, objSerializer, true, ECustomDataObjectScope.All);

            objDataObject.SetData("FileGroupDescriptorW",
                objData, objSerializer, true, ECustomDataObjectScope.All);

            objDataObject.SetData("FileContents",
                objData, objSerializer, true, ECustomDataObjectScope.All);

            objDataObject.SetData("Preferred DropEffect",
                intPreferredDropEffect, objSerializer, true, ECustomDataObjectScope.All);
        }

        /// <summary>
        /// Registers an empty AutoVirtualFileDrop list with the auto-generate serializer, so the
        /// entries are left to that serializer.
        /// </summary>
        public static void SetAutoGenerateVirtualFileDrop(this ICustomDataObject objDataObject,
            System.Windows.Forms.DragDropEffects intPreferredDropEffect = System.Windows.Forms.DragDropEffects.Copy)
        {
            objDataObject.SetVirtualFileDrop(new List<AutoVirtualFileDrop>(), AutoGenerateVirtualFileDropDataObjectFormatSerializer.Default,
                intPreferredDropEffect);
        }

        public static bool ContainsVirtualFileDrop(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.FileGroupDescriptorFormats);
        }

        /// <summary>
        /// Reads the first available file group descriptor format. Data that is present but not an
        /// IList&lt;IVirtualFileDropGet&gt; gives false instead of the cast exception the generic
        /// TryGetData helpers would throw.
        /// </summary>
        public static bool TryGetVirtualFileDrop(this ICustomDataObject objDataObject,
            out IList<IVirtualFileDropGet> objOutVirtualFiles)
        {
            object objData;
            if (objDataObject.TryGetData(DataObjectFormat.FileGroupDescriptorFormats, out objData) && objData != null)
            {
                var arrVirtualFiles = objData as IList<IVirtualFileDropGet>;
                if (arrVirtualFiles != null)
                {
                    objOutVirtualFiles = arrVirtualFiles;
                    return true;
                }
            }
            objOutVirtualFiles = null;
            return false;
        }

        /// <summary>
        /// The same rules limited to objFormat, which must be one of FileGroupDescriptorFormats.
        /// </summary>
        public static bool TryGetVirtualFileDrop(this ICustomDataObject objDataObject, DataObjectFormat objFormat,
            out IList<IVirtualFileDropGet> objOutVirtualFiles)
        {
            object objData;
            if (DataObjectFormat.Contains(DataObjectFormat.FileGroupDescriptorFormats, objFormat) &&
                objDataObject.TryGetData(objFormat, out objData) && objData != null)
            {
                var arrVirtualFiles = objData as IList<IVirtualFileDropGet>;
                if (arrVirtualFiles != null)
                {
                    objOutVirtualFiles = arrVirtualFiles;
                    return true;
                }
            }
            objOutVirtualFiles = null;
            return false;
        }

        /// <summary>
        /// Exposes virtual files as file streams through the shared conversion helper; a null list
        /// is treated as failure.
        /// </summary>
        public static bool TryGetVirtualFileDrop(this ICustomDataObject objDataObject,
            out IList<IFileStreamDrop> objOutFiles)
        {
            IList<IVirtualFileDropGet> arrVirtualFiles;
            if (objDataObject.TryGetVirtualFileDrop(out arrVirtualFiles) && arrVirtualFiles != null)
            {
                return TryGetFileStreamDropFromVirtualFilesInternal(arrVirtualFiles, out objOutFiles);
            }
            objOutFiles = null;
            return false;
        }

        public static bool TryGetVirtualFileDrop(this ICustomDataObject objDataObject,
            DataObjectFormat objFormat, out IList<IFileStreamDrop> objOutFiles)
        {
            IList<IVirtualFileDropGet> arrVirtualFiles;
            if (objDataObject.TryGetVirtualFileDrop(objFormat, out arrVirtualFiles) && arrVirtualFiles != null)
            {
                return TryGetFileStreamDropFromVirtualFilesInternal(arrVirtualFiles, out objOutFiles);
            }
            objOutFiles = null;
            return false;
        }


        /// <summary>
        /// An empty descriptor list counts as no files; otherwise ListUtility.ToArray copies the
        /// entries into IFileStreamDrop elements.
        /// </summary>
        private static bool TryGetFileStreamDropFromVirtualFilesInternal(IList<IVirtualFileDropGet> objVirtualFiles,
            out IList<IFileStreamDrop> objOutFiles)
        {
            if (objVirtualFiles.Count > 0)
            {
                objOutFiles = ListUtility.ToArray<IVirtualFileDropGet, IFileStreamDrop >(objVirtualFiles);
                return true;
            }

            objOutFiles = null;
            return false;
        }

        /// <summary>
        /// A Metafile is stored under the metafile formats and a Bitmap under the bitmap formats.
        /// Each is paired with the converter serializer named for the opposite image kind,
        /// registered with a new object() as its data. Other Image subclasses throw
        /// ArgumentOutOfRangeException before anything is written.
        /// </summary>
        public static void SetImage(this ICustomDataObject objDataObject, Image objImage, bool bShouldDispose = false,
            ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            var objMetafile = objImage as System.Drawing.Imaging.Metafile;
            if (objMetafile != null)
            {
                objDataObject.SetMetafile(objMetafile, bShouldDispose, intScope);
                objDataObject.SetData(new object(),
                    AutoMetafileToBitmapConverterDataObjectFormatSerializer.Default, bShouldDispose, intScope);
            }
            else
            {
                var objBitmap = objImage as Bitmap;
                if (objBitmap != null)
                {
                    objDataObject.SetBitmap(objBitmap, bShouldDispose, intScope);
                    objDataObject.SetData(new object(),
                        AutoBitmapToMetafileConverterDataObjectFormatSerializer.Default, bShouldDispose,
                        intScope);
                }
                else 
                {
                    throw new ArgumentOutOfRangeException("objImage");
                }
            }
        }

        #region ImageDataObjectUtility

        public static bool ContainsImage(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.ImageFormats);
        }

        /// <summary>
        /// Returns the first ImageFormats entry that yields data; a value that is not an Image
        /// throws InvalidCastException.
        /// </summary>
        public static bool TryGetImage(this ICustomDataObject objDataObject, out Image objOutImage)
        {
            return objDataObject.TryGetData(DataObjectFormat.ImageFormats, out objOutImage);
        }

        public static bool TryGetImage(this ICustomDataObject objDataObject, DataObjectFormat objFormat,
            out Image objOutImage)
        {
            // Formats outside ImageFormats are rejected without querying the data object.
            if (DataObjectFormat.Contains(DataObjectFormat.ImageFormats, objFormat))
            {
                return objDataObject.TryGetData(objFormat, out objOutImage);
            }
            objOutImage = null;
            return false;
        }
        #endregion

        #region BitmapDataObjectUtility

        public static bool ContainsBitmap(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.Bitmap);
        }

        /// <summary>
        /// Same failure rules as GetObjectDescriptor, applied to DataObjectFormat.Bitmap.
        /// </summary>
        public static Bitmap GetBitmap(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetData<Bitmap>(DataObjectFormat.Bitmap);
        }

        /// <summary>
        /// Writes under every entry of BitmapFormats, while ContainsBitmap and GetBitmap look only
        /// at DataObjectFormat.Bitmap.
        /// </summary>
        public static void SetBitmap(this ICustomDataObject objDataObject, Bitmap objValue, bool bShouldDispose = false,
            ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            objDataObject.SetData(DataObjectFormat.BitmapFormats, objValue, bShouldDispose,
                intScope);
        }

        #endregion

        #region EnhancedMetafileDataObjectUtility

        public static bool ContainsEnhancedMetafile(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.EnhancedMetafile);
        }

        public static System.Drawing.Imaging.Metafile GetEnhancedMetafile(this ICustomDataObject objDataObject)
        {
            // Same failure rules as GetObjectDescriptor, applied to the enhanced metafile format.
            return objDataObject.GetData<System.Drawing.Imaging.Metafile>(DataObjectFormat.EnhancedMetafile);
        }

        #endregion

        #region MetafileDataObjectUtility

        /// <summary>
        /// Writes under all MetafileFormats, the same list ContainsMetafile checks, unlike the
        /// single-format enhanced metafile and metafile picture helpers.
        /// </summary>
        public static void SetMetafile(this ICustomDataObject objDataObject,
            System.Drawing.Imaging.Metafile objValue, bool bShouldDispose = false,
            ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            objDataObject.SetData(DataObjectFormat.MetafileFormats, objValue, bShouldDispose,
                intScope);
        }

        public static bool ContainsMetafile(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.MetafileFormats);
        }

        public static void SetEnhancedMetafile(this ICustomDataObject objDataObject,
            System.Drawing.Imaging.Metafile objValue, bool bShouldDispose = false,
            ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            objDataObject.SetData(DataObjectFormat.EnhancedMetafile, objValue, bShouldDispose,
                intScope);
        }

        #endregion

        #region MetafilePictDataObjectUtility

        public static bool ContainsMetafilePict(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.MetafilePict);
        }

        public static System.Drawing.Imaging.Metafile GetMetafilePict(this ICustomDataObject objDataObject)
        {
            // Same failure rules as GetObjectDescriptor, applied to the metafile picture format.
            return objDataObject.GetData<System.Drawing.Imaging.Metafile>(DataObjectFormat.MetafilePict);
        }

        public static void SetMetafilePict(this ICustomDataObject objDataObject,
            System.Drawing.Imaging.Metafile objValue, bool bShouldDispose = false,
            ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            objDataObject.SetData(DataObjectFormat.MetafilePict, objValue, bShouldDispose,
                intScope);
        }

        #endregion

        #region TextDataObjectUtility

        /// <summary>
        /// Writes the same string under every text format with bShouldDispose false; a null string
        /// is passed on to each format's serializer as it is.
        /// </summary>
        public static void SetText(this ICustomDataObject objDataObject, string strText,
            ECustomDataObjectScope intScope = ECustomDataObjectScope.All)
        {
            objDataObject.SetData(DataObjectFormat.TextFormats, strText, false, intScope);
        }

        public static bool ContainsText(this ICustomDataObject objDataObject)
        {
            return objDataObject.GetDataPresent(DataObjectFormat.TextFormats);
        }

        /// <summary>
        /// The first text format that yields data wins, and its value is cast to string.
        /// </summary>
        public static bool TryGetText(this ICustomDataObject objDataObject, out string strOutText)
        {
            return objDataObject.TryGetData(DataObjectFormat.TextFormats, out strOutText);
        }
        #endregion
    };
};
