/*
 * Declares the handler signature that receives a sender and AppointmentEditCompletedEventArgs.
 */
namespace Privivan.Ui.Forms {
    public delegate void AppointmentEditCompletedEventHandler(object sender, AppointmentEditCompletedEventArgs e);
}
