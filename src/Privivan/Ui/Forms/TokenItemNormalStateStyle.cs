/*
 * Holds the colors used to draw a token in its normal state, plus a cached close-button bitmap
 * built from one of them. Each color comes as a pair: a Default value with an internal setter that
 * also overwrites the public value, and the public value itself, whose ShouldSerialize method lets
 * the designer write it only when it differs from the default. CloseButtonImage is built lazily
 * from CloseButtonColor and kept until that color changes or the object is disposed. The hover
 * style derives from this class and reuses CreateCloseButtonImage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.ComponentModel;
using Privivan.Drawing;

namespace Privivan.Ui.Forms;

using drawingGraphicsPathExtension = GraphicsPathExtension;

/// <summary>
/// Описывает внешний вид токена в нормальном состоянии.
/// </summary>
[TypeConverter(typeof(OrderedExpandableObjectConverter))]
[Serializable]
public class TokenItemNormalStateStyle : DisposableObject
{
    #region Construction and Destruction

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="TokenItemNormalStateStyle"/>.
    /// </summary>
    public TokenItemNormalStateStyle() : base()
    {
    }

    #endregion

    #region Public members

    #region Methods (2)

    #region IDisposable

    /// <summary>
    /// Освобождает ресурсы, используемые объектом <see cref="TokenItemNormalStateStyle"/>.
    /// </summary>
    /// <param name="bIsDisposing">
    /// Значение <see langword="true"/>, если необходимо освободить ресурсы и управляемой области,
    /// и неуправляемой области, иначе значение <see langword="false"/>
    /// </param>
    protected override void Dispose(bool bIsDisposing)
    {
        // The IsDisposed guard keeps a repeated Dispose from touching the image again, while
        // base.Dispose is still called every time.
        if (!IsDisposed)
        {
            // The cached bitmap is released only on an explicit Dispose; a call with false leaves
            // the managed image alone.
            if (bIsDisposing)
            {
                // Отбрасываем кнопку закрытия
                if (m_objCloseButtonImage is not null)
                {
                    m_objCloseButtonImage.Dispose();
                    // Nulling the field means a later read of CloseButtonImage builds a new bitmap
                    // instead of returning a disposed one.
                    m_objCloseButtonImage = null;
                }
            }
        }
        base.Dispose(bIsDisposing);
    }

    #endregion IDisposable

    #endregion Methods (2)

    #region Properties (8)

    #region DefaultCloseButtonColor property

    private Color m_intDefaultCloseButtonColor = Color.Black;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color DefaultCloseButtonColor
    {
        get
        {
            return m_intDefaultCloseButtonColor;
        }
        internal set
        {
            if (value != m_intDefaultCloseButtonColor)
            {
                m_intDefaultCloseButtonColor = value;
                // Changing the default also replaces any custom color. For example, with
                // CloseButtonColor set to Red, setting DefaultCloseButtonColor to Gray leaves both
                // Gray and discards the cached image, so ShouldSerializeCloseButtonColor then
                // returns false.
                CloseButtonColor = value;
            }
        }
    }

    #endregion DefaultCloseButtonColor property

    #region CloseButtonColor property

    private Color m_intCloseButtonColor = Color.Black;

    /// <summary>
    /// Цвет кнопки закрытия.
    /// </summary>
    public Color CloseButtonColor
    {
        get
        {
            return m_intCloseButtonColor;
        }
        set
        {
            // The equality check skips the reset when the same color is assigned again, so the
            // cached bitmap survives.
            if (value != m_intCloseButtonColor)
            {
                m_intCloseButtonColor = value;

                // Сбрасываем кнопку закрытия
                if (m_objCloseButtonImage is not null)
                {
                    // The old bitmap was drawn in the previous color, so it is disposed here and
                    // the next CloseButtonImage read rebuilds it in the new one.
                    m_objCloseButtonImage.Dispose();
                    m_objCloseButtonImage = null;
                }
            }
        }
    }

    /// <summary>
    /// Определяет, нужно ли записывать значение свойства с цветом кнопки закрытия
    /// </summary>
    /// <returns>
    /// <see langword="true"/>, если нужно записывать значение свойства, иначе <see langword="false"/>
    /// </returns>
    private bool ShouldSerializeCloseButtonColor()
    {
        // The designer finds this through the ShouldSerialize naming pattern, and the value is
        // written only when it differs from the current default.
        return CloseButtonColor != DefaultCloseButtonColor;
    }

    #endregion CloseButtonColor property

    #region CloseButtonImage property

    private Image? m_objCloseButtonImage;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Image CloseButtonImage
    {
        get
        {
            // The image is built on first read and cached. It stays owned by this object, so a
            // caller holding it may find it disposed after a color change or after Dispose.
            if (m_objCloseButtonImage is null)
            {
                m_objCloseButtonImage = CreateCloseButtonImage(CloseButtonColor);
            }
            return m_objCloseButtonImage;
        }
    }

    #endregion CloseButtonImage property

    #region ForeColor property

    private Color m_intDefaultForeColor = Color.Black;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color DefaultForeColor
    {
        get
        {
            return m_intDefaultForeColor;
        }
        internal set
        {
            if (value != m_intDefaultForeColor)
            {
                m_intDefaultForeColor = value;
                // As with the close-button color, setting the default replaces any custom
                // ForeColor. The ForeColor, BackColor and BorderColor setters hold no cached
                // resource, so they only store the value.
                ForeColor = value;
            }
        }
    }

    private Color m_intForeColor = Color.Black;

    public Color ForeColor
    {
        get
        {
            return m_intForeColor;
        }
        set
        {
            if (value != m_intForeColor)
            {
                m_intForeColor = value;
            }
        }
    }

    /// <summary>
    /// Определяет, нужно ли записывать значение свойства с цветом текста
    /// </summary>
    /// <returns>
    /// <see langword="true"/>, если нужно записывать значение свойства, иначе <see langword="false"/>
    /// </returns>
    private bool ShouldSerializeForeColor()
    {
        return ForeColor != DefaultForeColor;
    }

    #endregion ForeColor property

    #region BackColor property

    private Color m_intDefaultBackColor = Color.White;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color DefaultBackColor
    {
        get
        {
            return m_intDefaultBackColor;
        }
        internal set
        {
            if (value != m_intDefaultBackColor)
            {
                m_intDefaultBackColor = value;
                BackColor = value;
            }
        }
    }

    private Color m_intBackColor = Color.White;

    public Color BackColor
    {
        get
        {
            return m_intBackColor;
        }
        set
        {
            if (value != m_intBackColor)
            {
                m_intBackColor = value;
            }
        }
    }

    /// <summary>
    /// Определяет, нужно ли записывать значение свойства с цветом фона
    /// </summary>
    /// <returns>
    /// <see langword="true"/>, если нужно записывать значение свойства, иначе <see langword="false"/>
    /// </returns>
    private bool ShouldSerializeBackColor()
    {
        return BackColor != DefaultBackColor;
    }

    #endregion BackColor property

    #region BorderColor property

    private Color m_intDefaultBorderColor = Color.Black;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color DefaultBorderColor
    {
        get
        {
            return m_intDefaultBorderColor;
        }
        internal set
        {
            if (value != m_intDefaultBorderColor)
            {
                m_intDefaultBorderColor = value;
                // Like the other defaults, this overwrites a custom BorderColor, after which
                // ShouldSerializeBorderColor returns false.
                BorderColor = value;
            }
        }
    }

    private Color m_intBorderColor = Color.Black;

    public Color BorderColor
    {
        get
        {
            return m_intBorderColor;
        }
        set
        {
            if (value != m_intBorderColor)
            {
                m_intBorderColor = value;
            }
        }
    }

    /// <summary>
    /// Определяет, нужно ли записывать значение свойства с цветом границы
    /// </summary>
    /// <returns>
    /// <see langword="true"/>, если нужно записывать значение свойства, иначе <see langword="false"/>
    /// </returns>
    private bool ShouldSerializeBorderColor()
    {
        return BorderColor != DefaultBorderColor;
    }

    #endregion BorderColor property

    #endregion Properties (8)

    #region Methods (2)

    /// <summary>
    /// Renders a new bitmap on each call by filling a closed twelve-point polygon, in fixed
    /// coordinates, with a solid brush of the given color. The caller owns the result, and the
    /// image getters cache it.
    /// </summary>
    protected static Image CreateCloseButtonImage(Color intColor)
    {
        using var path = new GraphicsPath(FillMode.Alternate);

        path.AddLines([
            new PointF(8.133728f, 4.938477f),
            new PointF(10.86639f, 2.278809f),
            new PointF(12.23947f, 3.605469f),
            new PointF(9.500061f, 6.265137f),
            new PointF(12.23947f, 8.924805f),
            new PointF(10.86639f, 10.25146f),
            new PointF(8.133728f, 7.591797f),
            new PointF(5.394318f, 10.25146f),
            new PointF(4.027588f, 8.924805f),
            new PointF(6.760651f, 6.265137f),
            new PointF(4.027588f, 3.605469f),
            new PointF(5.394318f, 2.278809f)
        ]);
        // Closing the figure joins the last point back to the first, so the outline is filled as
        // one shape.
        path.CloseFigure();

        // The path and brush are disposed when the method returns, after ToBitmap has drawn with
        // them.
        using var brush = new SolidBrush(intColor);
        return drawingGraphicsPathExtension.ToBitmap(path, brush, null, true);
    }

    #endregion Methods (2)

    #endregion Public members
}
