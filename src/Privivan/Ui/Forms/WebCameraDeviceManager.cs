/*
 * Lists video capture drivers through capGetDriverDescription and keeps them in a device
 * collection that this object owns. The list is built on the first read of Devices by probing
 * every index below MAX_DEVICES, and the same collection is returned afterwards, so drivers that
 * appear later are not picked up. Disposing releases the collection.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Privivan.Ui.Forms.WebCamera.Api;

namespace Privivan.Ui.Forms
{
    public sealed class WebCameraDeviceManager : DisposableObject
    {
        private WebCameraDeviceCollection m_objDevices;
        public WebCameraDeviceManager()
        {
            // do nth.
        }
        public WebCameraDeviceCollection Devices
        {
            get
            {
                if (m_objDevices == null)
                {
                    m_objDevices = new WebCameraDeviceCollection();
                    for (UInt16 i = 0; i < Avicap32.MAX_DEVICES; i++)
                    {
                        // The 256-character capacities match the buffer lengths passed to the call
                        // below.
                        StringBuilder name = new StringBuilder(256);
                        StringBuilder version = new StringBuilder(256);
                        // A positive result counts as a driver at that index. Indices without one
                        // are skipped, so device indices can have gaps, e.g. drivers found only at
                        // 0 and 2.
                        bool bIsSucceeded = (Avicap32.capGetDriverDescription(i, name, 256, version, 256).ToInt32() > 0);
                        if (bIsSucceeded)
                        {
                            m_objDevices.Add(
                                new WebCameraDevice(
                                    i,
                                    name.ToString(),
                                    version.ToString()
                                )
                            );
                        }
                    }
                }
                return m_objDevices;
            }
        }
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objDevices != null)
                    {
                        m_objDevices.Dispose();
                        m_objDevices = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
