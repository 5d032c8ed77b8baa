/*
 * Carries a form request raised by UiService.ShowNormalForm: the form type, display mode and
 * options, assigned only in the constructor.
 */
using System;

namespace Privivan.Ui.EntityModel.Forms {

    public class UiShowFormEventArgs : EventArgs {

        public UiShowFormEventArgs(Type objFormType, EUiShowFormMode intMode, EUiShowFormOptions intOptions) {
            FormType = objFormType;
            Mode = intMode;
            Options = intOptions;
        }

        public Type FormType { get; private set; }
        public EUiShowFormMode Mode { get; private set; }
        public EUiShowFormOptions Options { get; private set; }
    }
}
