namespace Privivan.Ui.Forms;

/// <summary>
/// Предоставляет данные для события изменения режима редактирования токена.
/// </summary>
public class TokenItemEditModeChangingEventArgs : TokenItemEventArgs
{
    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="TokenItemEditModeChangingEventArgs"/>.
    /// </summary>
    /// <param name="objItem">Новый токен.</param>
    /// <param name="bIsNew">Является ли токен новым.</param>
    public TokenItemEditModeChangingEventArgs(ITokenItem objItem, bool bIsNew)
        : base(objItem)
    {
        // Cancel starts out false, so the change goes ahead unless a handler sets it.
        Cancel = false;
        IsNew = bIsNew;
    }

    /// <summary>
    /// Определяет, нужно ли отменить изменение режима редактирования токена.
    /// </summary>
    public bool Cancel { get; set; }

    /// <summary>
    /// Является ли токен новым (а не отредактированным).
    /// </summary>
    public bool IsNew { get; private set; }
}
