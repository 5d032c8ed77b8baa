/*
 * Checks that ResolveAppointmentsEventArgs keeps what is added to Appointments and reports its
 * reloading flag, that each FireOnMoved or FireOnResized call raises its own event once, and that
 * a null title reads back as empty.
 */
using System;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, not in parallel with other Windows
    /// Forms tests.
    /// </summary>
    [Collection(WindowsFormsCollection.Name)]
    public class AppointmentTests
    {
        [Fact]
        public void ResolvedAppointmentsStayOnTheEventArgs()
        {
            var e = new ResolveAppointmentsEventArgs(new DateTime(2026, 1, 5), new DateTime(2026, 1, 10), true);
            var objAppointment = new Appointment("Meeting", new DateTime(2026, 1, 5, 9, 0, 0), new DateTime(2026, 1, 5, 10, 0, 0));

            e.Appointments.Add(objAppointment);

            Assert.Same(objAppointment, Assert.Single(e.Appointments));
            // The constructor's third argument, true, is what IsReloading reports.
            Assert.True(e.IsReloading);
        }

        [Fact]
        public void AppointmentReportsMovesAndResizes()
        {
            var objAppointment = new Appointment();
            int intMoved = 0, intResized = 0;
            objAppointment.Moved += (s, e) => intMoved++;
            objAppointment.Resized += (s, e) => intResized++;

            objAppointment.FireOnMoved(EventArgs.Empty);
            objAppointment.FireOnResized(EventArgs.Empty);
            objAppointment.FireOnResized(EventArgs.Empty);

            // One move call and two resize calls give counts 1 and 2, so neither event fires for
            // the other's call.
            Assert.Equal(1, intMoved);
            Assert.Equal(2, intResized);
        }

        [Fact]
        public void AppointmentKeepsANullTitleAsEmpty()
        {
            var objAppointment = new Appointment { Title = null };

            Assert.Equal(string.Empty, objAppointment.Title);
        }
    }
}
