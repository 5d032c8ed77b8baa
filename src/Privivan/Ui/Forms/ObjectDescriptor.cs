/*
 * Plain settable model of an OLE object descriptor, read and written by the Object Descriptor
 * serializer. A null ClassId, Size or Location stands for a value the native structure leaves
 * empty or non-positive.
 */
using Privivan.Drawing;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;
using System;
using System.Runtime.Versioning;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Runtime.InteropServices.ComTypes;
using Privivan.Io;

namespace Privivan.Ui.Forms
{
    public class ObjectDescriptor
    {
        public ObjectDescriptor()
        {
        }

        public Guid? ClassId { get; set; }

        public DVASPECT DrawAspect { get; set; }

        public ScaleUnitSizeF Size { get; set; }

        public ScaleUnitPointF Location { get; set; }

        public NativeMethods.OLEMISC Status { get; set; }

        public string FullUserTypeName { get; set; }

        /// <summary>
        /// Application title and product version joined by one space. Nothing here assigns it to
        /// FullUserTypeName, so callers must copy it in themselves.
        /// </summary>
        public static string DefaultFullUserTypeName => ApplicationUtility.Title + " " + ApplicationUtility.ProductVersion;

        public string SourceName { get; set; }
    }
}
