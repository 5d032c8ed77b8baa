/*
 * Pairs an EditableObjectChanged event with a public method that raises it.
 */
namespace Privivan.Ui
{
   #region Public types

   public delegate void UIEditableObjectChangedEventHandler(object sender, UIEditableObjectChangedEventArgs e);

   public interface IUIEditableObject
   {
      /// <summary>
      /// IUIObject declares the same event without inheriting this interface.
      /// </summary>
      event UIEditableObjectChangedEventHandler EditableObjectChanged;

      void RaiseEditableObjectChanged(UIEditableObjectChangedEventArgs e);
   }

   #endregion
}
