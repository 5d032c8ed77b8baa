/*
 * Designer for the help box that lets a user resize it at design time only horizontally, since the
 * box works out its own height from its content.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// HelpBox designer.
	/// </summary>
   public class HelpBoxDesigner : ParentControlDesigner
   {
      #region SelectionRules Property

      /// <summary>
      /// Clears only the top and bottom sizing flags from the base rules, so moving and left or
      /// right sizing still work as before.
      /// </summary>
      public override SelectionRules SelectionRules
      {
         get
         {
            // remove vertical sizing rules
            return base.SelectionRules & ~(SelectionRules.TopSizeable | SelectionRules.BottomSizeable);
         }
      }
      #endregion
   }
}
