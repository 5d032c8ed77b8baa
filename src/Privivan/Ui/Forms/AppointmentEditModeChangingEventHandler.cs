/*
 * Declares the handler signature that receives a sender and AppointmentEditModeChangingEventArgs.
 */
namespace Privivan.Ui.Forms {
    public delegate void AppointmentEditModeChangingEventHandler(object sender, AppointmentEditModeChangingEventArgs e);
}
