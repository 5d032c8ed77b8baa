/*
 * IUIObject inherits this, so every UI object can return its UIManager.
 */
namespace Privivan.Ui
{
   public interface IUIManagerProvider
   {
      UIManager GetUIManager();
   }
}
