using System;
using System.ComponentModel;
using System.Drawing;
using Privivan.Drawing;
using Privivan.Windows;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Privivan.Ui.Forms;

/// <summary>
/// Элемент ComboBox с поддержкой токенов.
/// Имеет кнопку прокрутки или кнопку «Обзор».
/// </summary>
[DefaultProperty("ButtonType")]
[DefaultEvent("ButtonClick")]
public class TokenComboBoxControl : TokenTextBoxControl
{
    #region Fields

    private Rectangle m_rcButtonBounds;
    private bool m_bIsButtonHover;
    private bool m_bIsButtonMouseDown;

    #endregion

    #region Construction and Destruction

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="TokenComboBoxControl"/>.
    /// </summary>
    public TokenComboBoxControl() : base()
    {
    }

    #endregion

    #region Private members

    /// <summary>
    /// Получает прямоугольник для рисования фона элемента управления.
    /// </summary>
    /// <param name="rcClient">Клиентская область.</param>
    /// <returns>Прямоугольник для рисования фона.</returns>
    protected override RectangleF GetCanvasRectangle(RectangleF rcClient)
    {
        // Если есть кнопка, уменьшаем ширину
        var rcCanvas = base.GetCanvasRectangle(rcClient);

        // The canvas is narrowed by the button width so that tokens are not drawn underneath the
        // button.
        if (HasButton)
        {
            rcCanvas.Width -= ButtonWidth;
        }
        return rcCanvas;
    }

    #endregion

    #region Public members

    #region Properties (1)

    /// <summary>
    /// The default value and the DefaultValue attribute use the same constant, so the designer
    /// writes the property only when it differs.
    /// </summary>
    private ETokenComboBoxButtonType m_intButtonType = DefaultButtonType;

    /// <summary>
    /// Тип кнопки
    /// </summary>
    [DefaultValue(DefaultButtonType)]
    public ETokenComboBoxButtonType ButtonType
    {
        get
        {
            return m_intButtonType;
        }
        set
        {
            if (m_intButtonType != value)
            {
                m_intButtonType = value;

                // Выполняем макет заново
                PerformLayout();
                // Layout comes before the repaint, so the button bounds are recalculated for the
                // new type before anything is drawn.
                Invalidate();
            }
        }
    }

    #endregion

    #region Events (1)

    /// <summary>
    /// Возникает при нажатии кнопки.
    /// </summary>
    public event EventHandler? ButtonClick;

    #endregion

    #endregion

    #region Protected members

    #region Constants (1)

    /// <summary>
    /// Тип кнопки по умолчанию
    /// </summary>
    public const ETokenComboBoxButtonType DefaultButtonType = ETokenComboBoxButtonType.ComboBox;

    #endregion

    #region Properties (5)

    /// <summary>
    /// Есть ли кнопка
    /// </summary>
    protected bool HasButton => ButtonType != ETokenComboBoxButtonType.None;

    /// <summary>
    /// The button takes the system vertical scroll bar width, so it follows the user's display
    /// settings in the same way as a native combo box.
    /// </summary>
    private int ButtonWidth => SystemInformation.VerticalScrollBarWidth;

    /// <summary>
    /// Границы кнопки
    /// </summary>
    protected Rectangle ButtonBounds
    {
        get
        {
            return m_rcButtonBounds;
        }
        private set
        {
            m_rcButtonBounds = value;
        }
    }

    /// <summary>
    /// Находится ли мышь над кнопкой
    /// </summary>
    protected bool IsButtonHover
    {
        get
        {
            return m_bIsButtonHover;
        }
        private set
        {
            m_bIsButtonHover = value;
        }
    }

    /// <summary>
    /// Нажата ли мышь над кнопкой
    /// </summary>
    protected bool IsButtonMouseDown
    {
        get { return m_bIsButtonMouseDown; }
        private set { m_bIsButtonMouseDown = value; }
    }

    /// <summary>
    /// Состояние визуального стиля кнопки
    /// </summary>
    protected PushButtonState VisualStyleState
    {
        get
        {
            // Priority is Disabled, then Pressed, then Hot; a disabled control is never drawn
            // pressed, even while the mouse is held down.
            if (Enabled == false)
            {
                return PushButtonState.Disabled;
            }
            if (IsButtonMouseDown)
            {
                return PushButtonState.Pressed;
            }
            if (IsButtonHover)
            {
                return PushButtonState.Hot;
            }
            return PushButtonState.Normal;
        }
    }

    #endregion

    #region Methods (9)

    /// <summary>
    /// Подсвечивает кнопку
    /// </summary>
    /// <param name="bIsHover">Находится ли мышь над кнопкой</param>
    protected void HoverButton(bool bIsHover)
    {
        // Repainting only on a real change avoids redrawing on every mouse move.
        if (m_bIsButtonHover != bIsHover)
        {
            m_bIsButtonHover = bIsHover;

            // Основной метод Invalidate прозрачен в случае кнопки, поэтому придется использовать точный прямоугольник для обновления
            Invalidate(RectangleUtility.Ceiling(ButtonBounds));
        }
    }

    /// <summary>
    /// Обрабатывает движение мыши для подсвечивания кнопки
    /// </summary>
    /// <param name="e">Параметры события</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        // Если есть кнопка, и мышь над ней, то подсвечиваем кнопку
        if (HasButton)
        {
            // The hover state is refreshed on every move, so leaving the button rectangle inside
            // the control also clears the highlight.
            if (ButtonBounds.Contains(e.Location))
            {
                // Есть вхождение, подсвечиваем
                HoverButton(true);
            }
            else
            {
                HoverButton(false);
            }
        }
        base.OnMouseMove(e);
    }

    /// <summary>
    /// Обрабатывает уход курсора мыши с элемента
    /// </summary>
    /// <param name="e">Параметры события</param>
    protected override void OnMouseLeave(EventArgs e)
    {
        HoverButton(false);
        base.OnMouseLeave(e);
    }

    /// <summary>
    /// Обрабатывает нажатие кнопки мыши
    /// </summary>
    /// <param name="e">Параметры события</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        // Если нажата левая кнопка и есть кнопка
        if (e.Button == MouseButtons.Left && HasButton)
        {
            // Если нажатие попало в прямоугольник кнопки, то устанавливаем состояние
            if (ButtonBounds.Contains(e.Location))
            {
                // The mouse is captured so that the release is received even when the pointer
                // leaves the control, and the pressed state cannot stay stuck.
                IsButtonMouseDown = true;
                Invalidate();
                Capture = true;
            }
        }
        base.OnMouseDown(e);
    }

    /// <summary>
    /// Обрабатывает отпускание кнопки мыши
    /// </summary>
    /// <param name="e">Параметры события</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        // Если есть кнопка и она была нажата
        if (HasButton && IsButtonMouseDown)
        {
            // Сбрасываем состояние
            IsButtonMouseDown = false;
            // The pressed state is cleared on any release; the click handler below fires only when
            // the release came before the click, so the order of these events matters.
            Invalidate();
            Capture = false;
        }
        base.OnMouseUp(e);
    }

    /// <summary>
    /// Обрабатывает щелчок мыши по кнопке
    /// </summary>
    /// <param name="e">Параметры события</param>
    protected override void OnMouseClick(MouseEventArgs e)
    {
        // ButtonClick is raised only while the pressed state set in OnMouseDown is still active,
        // which means the press must have started on the button.
        if (HasButton && IsButtonMouseDown)
        {
            // Сбрасываем состояние
            IsButtonMouseDown = false;
            Invalidate();
            Capture = false;

            OnButtonClick(System.EventArgs.Empty);
        }

        base.OnMouseClick(e);
    }

    /// <summary>
    /// Возникает при нажатии кнопки
    /// </summary>
    /// <param name="e">Параметры события</param>
    protected virtual void OnButtonClick(EventArgs e)
    {
        // The delegate is copied to a local so that a handler removed on another thread between
        // the check and the call cannot cause a null call.
        var objButtonClick = ButtonClick;

        objButtonClick?.Invoke(this, e);
    }

    /// <summary>
    /// Предоставляет возможность переопределить курсор мыши
    /// </summary>
    /// <param name="pntLocation">Текущее местоположение курсора</param>
    /// <param name="objOutCursor">Переопределенный курсор</param>
    /// <returns>Следует ли использовать переопределенный курсор</returns>
    protected override bool TryGetControlCursor(Point pntLocation, out Cursor? objOutCursor)
    {
        if (Enabled && HasButton)
        {
            if (ButtonBounds.Contains(pntLocation))
            {
                // Over the button the default arrow cursor is used instead of the text cursor used
                // elsewhere in the control.
                objOutCursor = Cursors.Default;
                return true;
            }
        }
        return base.TryGetControlCursor(pntLocation, out objOutCursor);
    }

    /// <summary>
    /// Отрисовывает элемент управления.
    /// </summary>
    /// <param name="e">Параметры события.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
        // Для кнопки и обзора
        var objGraphics = e.Graphics;

        // Финальное обрезание
        var canvasRectangle = CanvasRectangle;
        using (var region = objGraphics.Clip)
        {
            // The clip is widened by one unit so that the border at the canvas edge is not cut
            // off, while tokens still cannot spill into the button area.
            canvasRectangle.InflateF(1);
            objGraphics.IntersectClip(canvasRectangle);
            base.OnPaint(e);
            // The saved clip is restored before the button is drawn; otherwise the button, which
            // lies outside the canvas, would be clipped away.
            objGraphics.Clip = region;
        }

        switch (ButtonType)
        {
            case ETokenComboBoxButtonType.None:
                return;
            case ETokenComboBoxButtonType.Normal:
                ButtonRendererUtility.DrawButton(objGraphics, ButtonBounds, IsButtonMouseDown,
                    VisualStyleState);
                return;
            case ETokenComboBoxButtonType.ComboBox:
                ComboBoxRendererUtility.DrawDropDownButton(objGraphics, ButtonBounds, IsButtonMouseDown,
                    VisualStyleState);
                return;
            case ETokenComboBoxButtonType.Browse:
                BrowseButtonRendererUtility.DrawBrowseButton(objGraphics, ButtonBounds, IsButtonMouseDown,
                    VisualStyleState);
                return;
        }
    }

    /// <summary>
    /// Выполняет макет внутренних элементов управления.
    /// </summary>
    /// <param name="e">Параметры события.</param>
    protected override void OnLayout(LayoutEventArgs e)
    {
        // Вычисляем границы кнопки
        if (HasButton)
        {
            var rcClient = ClientRectangle;
            var nWidth = ButtonWidth;
            // The button sits against the right edge for the full client height; its bounds are
            // not reset when there is no button, and HasButton guards every use.
            ButtonBounds = new Rectangle(
                rcClient.Width - nWidth,
                rcClient.Top,
                nWidth,
                rcClient.Height
            );
        }

        // The button bounds are set before the base layout runs, because the base layout reads the
        // canvas rectangle, which depends on HasButton.
        base.OnLayout(e);
    }

    #endregion Methods (9)

    #endregion Protected members

    #region IDisposable

    protected override void Dispose(bool bIsDisposing)
    {
        if (!IsDisposed)
        {
            if (bIsDisposing)
            {
                // Следует удалять ссылки
                ButtonClick = null;
            }
        }

        base.Dispose(bIsDisposing);
    }

    #endregion IDisposable
}
