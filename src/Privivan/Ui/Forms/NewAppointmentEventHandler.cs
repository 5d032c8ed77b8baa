/*
 * Declares the handler signature that receives a sender and NewAppointmentEventArgs.
 */
namespace Privivan.Ui.Forms {
    public delegate void NewAppointmentEventHandler(object sender, NewAppointmentEventArgs e);
}
