/*
 * Shows either a stock system icon chosen by IconType or a caller-supplied image, painted at the
 * top-left corner. Changing IconType or BackColor calls AdjustSize, and so does changing
 * CustomIcon while the type is Custom. AdjustSize lets the fixed-size base ask GetFixedContentSize
 * for the icon size plus one pixel. That size comes from GetIconSize, which reads the custom image
 * or the system icon depending on IconType, and OnPaint follows the same split. Tab stop, text and
 * back color are hidden from the designer and property grid, and the paired designer blocks
 * resizing by hand.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a control that displays a system icon.
    /// </summary>
    [Designer(typeof(SystemIconControlDesigner))]
    public class SystemIconControl : FixedSizeControl
    {
        /// <summary>
        /// The default icon type.
        /// </summary>
        private const ESystemIconType DefaultIconType = ESystemIconType.Application;

        /// <summary>
        /// The default border style.
        /// </summary>
        private const BorderStyle DefaultBorderStyle = BorderStyle.None;

        /// <summary>
        /// The custom icon.
        /// </summary>
        private Image m_objCustomIcon;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemIconControl"/> class.
        /// </summary>
        public SystemIconControl()
            : this(EFixedSizeControlStyle.FixDesiredSize | EFixedSizeControlStyle.FixHeightRetainAspectRatio)
        {

        }

        /// <summary>
        /// The type of system icon.
        /// </summary>
        private ESystemIconType m_intIconType = ESystemIconType.Application;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemIconControl"/> class
        /// with the specified styles.
        /// </summary>
        /// <param name="intStyle">
        /// The styles.
        /// </param>
        protected SystemIconControl(EFixedSizeControlStyle intStyle)
            : base(intStyle)
        {
            // The control takes no focus by default; the hidden TabStop below keeps this out of
            // the designer.
            TabStop = false;
            // Set on base so the BackColor override, which calls AdjustSize, is bypassed during
            // construction.
            base.BackColor = Color.Transparent;
            BorderStyle = BorderStyle.None;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Recomputes the size once loaded, so an icon chosen through properties before then is
            // reflected.
            AdjustSize();
        }

        /// <summary>
        /// Matches the None set in the constructor, so the designer serializes only other styles.
        /// </summary>
        [DefaultValue(BorderStyle.None)]
        public override BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }

            set
            {
                base.BorderStyle = value;
            }
        }

        /// <summary>
        /// Hidden from the property grid, IntelliSense and designer serialization; it still reads
        /// and writes the base value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Boolean TabStop
        {
            get
            {
                return base.TabStop;
            }

            set
            {
                base.TabStop = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new event EventHandler TabStopChanged
        {
            add
            {
                base.TabStopChanged += value;
            }

            remove
            {
                base.TabStopChanged -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(Color), "Transparent")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }

            set
            {
                base.BackColor = value;
                // Re-runs sizing whenever the color is set, even to the same value.
                AdjustSize();
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                base.Text = value;
            }
        }

        [DefaultValue(ESystemIconType.Application)]
        public ESystemIconType IconType
        {
            get
            {
                return m_intIconType;
            }

            set
            {
                m_intIconType = value;
                // Sizing runs on every set, including a set to the current type.
                AdjustSize();
            }
        }

        public Image CustomIcon
        {
            get
            {
                return m_objCustomIcon;
            }

            set
            {
                // Only a new reference counts as a change, and sizing runs only when the image is
                // the one shown, that is when IconType is Custom.
                if (!ReferenceEquals(value, m_objCustomIcon))
                {
                    // The control disposes whatever image it holds when it is disposed; the
                    // previous image is not disposed here.
                    m_objCustomIcon = value;

                    if (IconType == ESystemIconType.Custom)
                    {
                        AdjustSize();
                    }
                }
            }
        }

        /// <summary>
        /// Looked up on each read. For None it is null; for Custom, GetSystemIcon has no matching
        /// case and throws, which is why GetIconSize and OnPaint test for Custom before reading it.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Icon Icon
        {
            get
            {
                return SystemIconUtility.GetSystemIcon(IconType);
            }
        }

        /// <summary>
        /// Returns the custom image size for Custom, otherwise the system icon size through the
        /// virtual overload; a missing image or the None icon yields an empty size.
        /// </summary>
        protected Size GetIconSize()
        {
            if (IconType == ESystemIconType.Custom)
            {
                var objImage = CustomIcon;
                if (objImage != null)
                {
                    return objImage.Size;
                }
            }
            else
            {
                var objIcon = Icon;
                if (objIcon != null)
                {
                    return GetIconSize(objIcon);
                }
            }

            return new Size();
        }

        /// <summary>
        /// Hook for subclasses that render the icon at a size other than Icon.Size reports.
        /// </summary>
        protected virtual Size GetIconSize(Icon objIcon)
        {
            return objIcon.Size;
        }

        protected override Size GetFixedContentSize(FixedSizeArgs e)
        {
            // Tells the base that only the size changed in this layout pass.
            e.LayoutUpdated = EFixedSizeLayoutOptions.Size;

            if (IconType != ESystemIconType.None)
            {
                var szIcon = GetIconSize();

                // One extra pixel each way: a 32x32 icon gives a 33x33 content size. None gives
                // 0x0.
                szIcon.Width += 1;
                szIcon.Height += 1;

                return szIcon;
            }

            return new Size();
        }

        /// <summary>
        /// Both branches draw at the origin at natural size; for Custom the method returns early,
        /// so Icon is never read.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            var objGraphics = e.Graphics;
            PrepareGraphics(objGraphics);

            if (IconType == ESystemIconType.Custom)
            {
                var objImage = CustomIcon;
                if (objImage != null)
                {
                    objGraphics.DrawImage(objImage, 0, 0);
                }

                return;
            }

            var objIcon = Icon;
            if (objIcon != null)
            {
                objGraphics.DrawIcon(objIcon, 0, 0);
            }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // Guards against disposing twice; the custom image is released only on an explicit
            // dispose, not from a finalizer.
            if (!IsDisposed)
            {
                if (bIsDisposing && m_objCustomIcon != null)
                {
                    m_objCustomIcon.Dispose();
                    m_objCustomIcon = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
