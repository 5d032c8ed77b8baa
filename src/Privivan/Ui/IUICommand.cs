using System.Collections;
using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// Объект представляет операцию пользовательского интерфейса.
    /// </summary>
    public interface IUICommand : IPinneableObject, IDisposableObject
    {
        /// <summary>
        /// Выполняет команду.
        /// </summary>
        void Execute(UICommandExecuteEventArgs e);

        /// <summary>
        /// Отменяет выполнение команды.
        /// </summary>
        void Rollback(UICommandExecuteEventArgs e);

        /// <summary>
        /// Получает состояние команды.
        /// </summary>
        EUICommandState State { get; }

        /// <summary>
        /// Получает описание команды.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Получает объект компонента прерасчета с учетом отмены и повторов команд.
        /// </summary>
        object GetComponent(UndoEngine objUndoEngine);

        /// <summary>
        /// Получает список компонента прерасчета с учетом отмены и повторов команд.
        /// </summary>
        IList GetList(UndoEngine objUndoEngine);
    }
}
