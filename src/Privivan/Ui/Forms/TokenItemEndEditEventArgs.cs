namespace Privivan.Ui.Forms;

/// <summary>
/// Предоставляет данные для события окончания редактирования токена.
/// </summary>
public class TokenItemEndEditEventArgs : TokenItemEventArgs
{
    #region Construction and Destruction

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="TokenItemEndEditEventArgs"/>.
    /// </summary>
    /// <param name="objOwner">Элемент управления, владелец токена.</param>
    /// <param name="objItem">Токен.</param>
    /// <param name="bIsNew">Является ли токен проинициированным в результате ввода текста.</param>
    /// <param name="intCaretIndex">Индекс маркера ввода текста.</param>
    public TokenItemEndEditEventArgs(
        TokenTextBoxControl objOwner,
        ITokenItem objItem,
        bool bIsNew,
        int intCaretIndex
    )
        : base(objItem)
    {
        Owner = objOwner;
        Cancel = false;
        IsNew = bIsNew;
        CaretIndex = intCaretIndex;
    }

    #endregion

    #region Public members

    #region Properties (3)

    /// <summary>
    /// The control that raised the event; AddNew inserts new tokens into this control.
    /// </summary>
    public TokenTextBoxControl Owner { get; private set; }

    /// <summary>
    /// Определяет, нужно ли отменить окончание редактирования токена.
    /// </summary>
    public bool Cancel { get; set; }

    /// <summary>
    /// Является ли токен проинициированным в результате ввода текста.
    /// </summary>
    public bool IsNew { get; private set; }

    /// <summary>
    /// Индекс маркера ввода текста
    /// </summary>
    public int CaretIndex { get; set; }

    #endregion Properties (3)

    public ITokenItem AddNew(string strText)
    {
        // Each call inserts at the caret position and then moves the caret on by one, so several
        // tokens added in a row keep their order; for example, caret 3 places tokens at 3, 4 and
        // 5.
        return Owner.AddNew(CaretIndex++, strText);
    }

    #endregion Public members
}
