using System;
using System.ComponentModel;
using System.Drawing;
using Privivan.ComponentModel;

namespace Privivan.Ui.Forms;

/// <summary>
/// Описывает внешний вид токена в состоянии наведения курсора.
/// </summary>
[TypeConverter(typeof(OrderedExpandableObjectConverter))]
[Serializable]
public class TokenItemHoverStateStyle : TokenItemNormalStateStyle
{
    #region Construction and Destruction

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="TokenItemHoverStateStyle"/>.
    /// </summary>
    public TokenItemHoverStateStyle()
        : base()
    {
    }

    #endregion

    #region Public members

    #region Properties (2)

    #region DefaultCloseButtonHoverColor property

    /// <summary>
    /// DefaultCloseButtonHoverColor can be changed only from inside the assembly; setting it also
    /// sets the current hover colour, which overrides any colour chosen by the user.
    /// </summary>
    private Color m_intDefaultCloseButtonHoverColor = Color.Black;


    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color DefaultCloseButtonHoverColor
    {
        get
        {
            return m_intDefaultCloseButtonHoverColor;
        }
        internal set
        {
            if (value != m_intDefaultCloseButtonHoverColor)
            {
                m_intDefaultCloseButtonHoverColor = value;
                CloseButtonHoverColor = value;
            }
        }
    }

    #endregion DefaultCloseButtonHoverColor property

    #region CloseButtonHoverColor property

    private Color m_intCloseButtonHoverColor = Color.Black;

    public Color CloseButtonHoverColor
    {
        get
        {
            return m_intCloseButtonHoverColor;
        }
        set
        {
            if (value != m_intCloseButtonHoverColor)
            {
                // The cached image is disposed when the colour changes, so the next read of
                // CloseButtonHoverImage draws the image again in the new colour.
                m_intCloseButtonHoverColor = value;

                // Сбрасываем кнопку закрытия
                if (m_objCloseButtonHoverImage is not null)
                {
                    m_objCloseButtonHoverImage.Dispose();
                    m_objCloseButtonHoverImage = null;
                }
            }
        }
    }

    /// <summary>
    /// Определяет, нужно ли записывать значение свойства с цветом кнопки закрытия в состоянии наведения
    /// </summary>
    /// <returns>
    /// <see langword="true"/>, если нужно записывать значение свойства, иначе <see langword="false"/>
    /// </returns>
    private bool ShouldSerializeCloseButtonHoverColor()
    {
        // The value is written only when it differs from the default, which keeps designer code
        // small.
        return CloseButtonHoverColor != DefaultCloseButtonHoverColor;
    }

    #endregion CloseButtonHoverColor property

    #region CloseButtonHoverImage property

    private Image? m_objCloseButtonHoverImage;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Image CloseButtonHoverImage
    {
        get
        {
            // The image is created lazily on first use and kept until the colour changes or the
            // object is disposed; callers must not dispose the returned image.
            if (m_objCloseButtonHoverImage is null)
            {
                m_objCloseButtonHoverImage = CreateCloseButtonImage(CloseButtonHoverColor);
            }
            return m_objCloseButtonHoverImage;
        }
    }

    #endregion CloseButtonHoverImage property

    #endregion Properties (2)

    #region IDisposable

    /// <summary>
    /// Освобождает ресурсы, используемые объектом <see cref="TokenItemHoverStateStyle"/>.
    /// </summary>
    /// <param name="bIsDisposing">
    /// Значение <see langword="true"/>, если необходимо освободить ресурсы и управляемой области,
    /// и неуправляемой области, иначе значение <see langword="false"/>
    /// </param>
    protected override void Dispose(bool bIsDisposing)
    {
        if (!IsDisposed)
        {
            if (bIsDisposing)
            {
                // Отбрасываем кнопку закрытия
                if (m_objCloseButtonHoverImage is not null)
                {
                    m_objCloseButtonHoverImage.Dispose();
                    m_objCloseButtonHoverImage = null;
                }
            }
        }
        base.Dispose(bIsDisposing);
    }

    #endregion IDisposable

    #endregion Public members
}
