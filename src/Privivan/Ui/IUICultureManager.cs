using System;
using Privivan.Globalization;

namespace Privivan.Ui
{
    /// <summary>
    /// The culture manager of a <see cref="UIManager"/>: a culture manager that also resolves the
    /// services of the UI manager it belongs to.
    /// </summary>
    public interface IUICultureManager : ICultureManager, IServiceProvider
    {
    }
}
