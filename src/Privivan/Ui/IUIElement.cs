using System;
using System.Diagnostics.CodeAnalysis;


namespace Privivan.Ui
{
    /// <summary>
    /// Объект пользовательского интерфейса, который может нахаодится на форме.
    /// </summary>
    public interface IUIElement : IUIObjectInUse
    {
        /// <summary>
        /// Occurs before an element's index (zero-based position in the <seealso cref="Parent"/> list) is going to change.
        /// </summary>
        event UIElement.IndexChangingEventHandler IndexChanging;

        /// <summary>
        /// Occurs after an element's index (zero-based position in the <seealso cref="Parent"/> list) has changed.
        /// </summary>
        event UIElement.IndexChangedEventHandler IndexChanged;

        #region Parent

        /// <summary>
        /// Получает или задает родительский объекта пользовательского интерфейса.
        /// </summary>
        IUIElement Parent { get; set; }

        /// <summary>
        /// Occurs before <see cref="Index"/> property will change.
        /// </summary>
        void OnIndexChanging(UIElement.IndexChangingEventArgs e);

        /// <summary>
        /// Occurs after <see cref="Index"/> property changed.
        /// </summary>
        void OnIndexChanged(UIElement.IndexChangedEventArgs e);

        /// <summary>
        /// Получает список родителей.
        /// </summary>
        UIElement.ParentCollection Parents { get; }

        /// <summary>
        /// Определяет, может ли элемент иметь родительский объект.
        /// </summary>
        bool SupportsParents { get; }

        /// <summary>
        /// Определяет, может ли элемент иметь несколько родителей.
        /// </summary>
        bool SupportsMultipleParents { get; }
        #endregion

        #region Children

        /// <summary>
        /// Определяет, может ли элемент иметь дочерний объект.
        /// </summary>
        bool SupportsChildren { get; }

        /// <summary>
        /// Определяет, имеет ли объект дочерные элементы.
        /// </summary>
        bool HasChildren { get; }

        /// <summary>
        /// Получает список дочерних объектoв.
        ///</summary>
        UIElementChildCollection Children { get; }

        /// <summary>
        /// Occurs before element is going to add as a child.
        ///</summary>
        void OnChildAdding(UIElement.ChildAddingEventArgs e);

        /// <summary>
        /// Occurs after element added as a child.
        ///</summary>
        void OnChildAdded(UIElement.ChildAddedEventArgs e);

        /// <summary>
        /// Occurs before element's index is going to change as a child.
        ///</summary>
        void OnChildIndexChanging(UIElement.ChildIndexChangingEventArgs e);

        /// <summary>
        /// Occurs after element's index changed as a child.
        ///</summary>
        void OnChildIndexChanged(UIElement.ChildIndexChangedEventArgs e);

        /// <summary>
        /// Occurs before element is going to remove as a child.
        ///</summary>
        void OnChildRemoving(UIElement.ChildRemovingEventArgs e);

        /// <summary>
        /// Occurs after element removed as a child.
        ///</summary>
        void OnChildRemoved(UIElement.ChildRemovedEventArgs e);

        /// <summary>
        /// Occurs before element is going to add as a parent.
        ///</summary>
        void OnParentAdding(UIElement.ParentChangeEventArgs e);

        /// <summary>
        /// Occurs after element added as a parent.
        ///</summary>
        void OnParentAdded(UIElement.ParentChangeEventArgs e);

        /// <summary>
        /// Occurs before element is going to remove as a parent.
        ///</summary>
        void OnParentRemoving(UIElement.ParentRemovingEventArgs e);

        /// <summary>
        /// Occurs after element removed as a parent.
        ///</summary>
        void OnParentRemoved(UIElement.ParentRemovedEventArgs e);

        /// <summary>
        /// Получает или задает индекс объекта в списке родителя.
        /// </summary>
        int Index { get; set; }
        #endregion

        /// <summary>
        /// Перемещает объект в конец списка.
        /// </summary>
        /// <param name="objParent">Родительский объект.</param>
        /// <returns>Целочисленное значение, указывающее новый индекс объекта.</returns>
        int SendToBack(IUIElement objParent);
   }
}
