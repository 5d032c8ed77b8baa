/*
 * Declares the handler signature that receives a sender and AppointmentEventArgs.
 */
namespace Privivan.Ui.Forms {
    public delegate void AppointmentEventHandler(object sender, AppointmentEventArgs e);
}
