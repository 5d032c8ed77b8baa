/*
 * Groups the normal and hover appearance of a token, creating each state style on first access and
 * owning both. Content serialization makes the designer write the nested colors rather than
 * replace the objects. Dispose releases each style that was created, which in turn frees its
 * cached close-button images.
 */
using System;
using System.ComponentModel;
using Privivan.ComponentModel;

namespace Privivan.Ui.Forms;

/// <summary>
/// Описывает внешний вид токена.
/// </summary>
[TypeConverter(typeof(OrderedExpandableObjectConverter))]
[Serializable]
public class TokenItemStyle : DisposableObject
{
    #region Construction and Destruction

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="TokenItemStyle"/>.
    /// </summary>
    public TokenItemStyle() : base()
    {
    }

    #endregion

    #region Public members

    #region Properties (2)

    private TokenItemNormalStateStyle? m_objNormal;

    /// <summary>
    /// Внешний вид элемента в нормальном состоянии.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TokenItemNormalStateStyle Normal => m_objNormal ??= new TokenItemNormalStateStyle();

    private TokenItemHoverStateStyle? m_objHover;

    /// <summary>
    /// Внешний вид элемента в состоянии наведения курсора.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TokenItemHoverStateStyle Hover => m_objHover ??= new TokenItemHoverStateStyle();

    #endregion Properties (2)

    #region IDisposable

    protected override void Dispose(bool bIsDisposing)
    {
        if (!IsDisposed)
        {
            if (bIsDisposing)
            {
                // A style exists here only if it was read at least once. Because the fields are
                // nulled, a read after disposal creates a fresh style through the lazy getter.
                if (m_objNormal is not null)
                {
                    m_objNormal.Dispose();
                    m_objNormal = null;
                }

                if (m_objHover is not null)
                {
                    m_objHover.Dispose();
                    m_objHover = null;
                }
            }
        }

        base.Dispose(bIsDisposing);
    }

    #endregion IDisposable

    #endregion
}
