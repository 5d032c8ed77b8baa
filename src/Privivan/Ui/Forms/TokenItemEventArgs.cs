using System;

namespace Privivan.Ui.Forms;

/// <summary>
/// Предоставляет данные для событий токенов.
/// </summary>
public class TokenItemEventArgs : EventArgs
{
    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="TokenItemEventArgs"/>.
    /// </summary>
    /// <param name="objItem">Токен.</param>
    public TokenItemEventArgs(ITokenItem objItem)
    {
        // The item may be null even though the parameter is non-nullable, and the property is
        // nullable to match.
        Item = objItem;
    }

    /// <summary>
    /// Token.
    /// </summary>
    public ITokenItem? Item { get; private set; }
}
