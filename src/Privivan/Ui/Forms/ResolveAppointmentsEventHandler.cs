/*
 * Declares the handler signature that receives a sender and ResolveAppointmentsEventArgs.
 */
namespace Privivan.Ui.Forms {
    public delegate void ResolveAppointmentsEventHandler(object sender, ResolveAppointmentsEventArgs e);
}
