using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows.Forms;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Provides notification about custom data loaded via a custom data loader method
    /// from a CustomDataObject instance in the com.
    /// </summary>
    public class CustomDataObjectLoadEventArgs : EventArgs
    {
        public CustomDataObjectLoadEventArgs(ECustomDataObjectScope intScope)
        {
            // The scope is fixed at construction; the private setter keeps handlers from changing
            // it.
            Scope = intScope;
        }

        public ECustomDataObjectScope Scope { get; private set; }
    }

    /// <summary>
    /// Provides notifications about changed data in a custom data format
    /// of CustomDataObject in the inter-process communication (com).
    /// </summary>
    public class CustomDataObjectDataChangedEventArgs : EventArgs
    {
        public CustomDataObjectDataChangedEventArgs(ECustomDataObjectChangedType intChangedType, string strFormat)
        {
            // The format is stored as given; no check is made for null or empty names.
            ChangedType = intChangedType;
            Format = strFormat;
        }

        public ECustomDataObjectChangedType ChangedType { get; private set; }
        public string Format { get; private set; }
    }
} // Privivan.Ui.Forms
