/*
 * Component that stores three descriptive strings (manufacturer, product family, product name) and
 * a major and minor version number. Each property reads and writes a backing field with no
 * validation. The string setters go through private Set methods that only assign the value.
 * Nothing in this class reads the values except the property getters.
 */
using System;
using System.ComponentModel;

using Privivan.ComponentModel;

using static Privivan.Ui.Forms.Twain.Api.Twain32;

namespace Privivan.Ui.Forms
{
    public class TwainComponent : DisposableComponent
    {
        private string m_strManufacturer;
        private string m_strProductFamily;
        private string m_strProductName;
        /// <summary>
        /// The major version starts at 1, while the minor version starts at 0 by default. So an
        /// unconfigured component reports version 1.0.
        /// </summary>
        private short m_intMajorVersion = 1;
        private short m_intMinorVersion;
        private IntPtr m_objHandle = IntPtr.Zero;

        /// <summary>
        /// Takes a container argument, which is passed on to the base class.
        /// </summary>
        public TwainComponent(IContainer objContainer)
            : base(objContainer)
        {
            // Nothing to do.
        }

        public string Manufacturer
        {
            get
            {
                return m_strManufacturer;
            }
            set
            {
                this.SetManufacturer(value);
            }
        }

        private void SetManufacturer(string value)
        {
            m_strManufacturer = value;
        }

        public string ProductFamily
        {
            get
            {
                return m_strProductFamily;
            }
            set
            {
                this.SetProductFamily(value);
            }
        }

        private void SetProductFamily(string value)
        {
            m_strProductFamily = value;
        }

        public string ProductName
        {
            get
            {
                return m_strProductName;
            }
            set
            {
                this.SetProductName(value);
            }
        }

        private void SetProductName(string value)
        {
            m_strProductName = value;
        }

        public short MajorVersion
        {
            get
            {
                return m_intMajorVersion;
            }
            set
            {
                m_intMajorVersion = value;
            }
        }

        public short MinorVersion
        {
            get
            {
                return m_intMinorVersion;
            }
            set
            {
                m_intMinorVersion = value;
            }
        }
    }
}
