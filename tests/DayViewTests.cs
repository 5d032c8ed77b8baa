/*
 * Drives the day view control without showing it. A helper builds a two-day view of fixed size,
 * feeds it appointments through the ResolveAppointments event and runs one resolve. The tests then
 * check how client points map to times, how overlapping appointments share a day column, how a
 * resolve trims the selection, how resolves are held while suspended, and which timescales are
 * accepted. The class sits in a shared Windows Forms test collection, so xUnit never runs it in
 * parallel with the other classes of that collection.
 */
using System;
using System.Drawing;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
    [Collection(WindowsFormsCollection.Name)]
    public class DayViewTests
    {
        /// <summary>
        /// Returns a view whose resolve has already run, so AppointmentViews is filled before any
        /// assertion. The handler adds the same appointments on every resolve, and with no
        /// arguments the view holds none.
        /// </summary>
        private static DayViewControl CreateDayView(params Appointment[] arrAppointments)
        {
            // 50 pixels of hour captions and 20 of day captions; with no scroll bar the two days
            // are 100 pixels wide each.
            var objView = new DayViewControl { StartDate = new DateTime(2026, 3, 2), DaysToShow = 2 };
            objView.VScrollBar.Visible = false;
            objView.Size = new Size(250, 500);
            objView.ResolveAppointments += (s, e) => e.Appointments.AddRange(arrAppointments);
            // Cache mode is the only query mode these tests raise.
            objView.PerformResolveAppointments(EDayViewQueryMode.Cache);
            // With the view scrolled to the top, the first slot under the day captions starts at
            // midnight. Every pixel sum in the tests below counts from there.
            objView.VScrollBar.Value = 0;
            return objView;
        }

        [Fact]
        public void TimeAtAPointIsTheStartOfTheSlotUnderIt()
        {
            // Each 30-minute slot is 20 pixels high. y = 20 + 87 lies inside the 5th slot, which
            // starts 4 × 30 = 120 minutes after midnight, at 02:00. x = 160 is 110 pixels past the
            // hour captions, so it falls in the second column (100 to 200).
            using (var objView = CreateDayView())
            {
                // Second day column, 5th slot of 30 minutes below the captions.
                Assert.Equal(new DateTime(2026, 3, 3, 2, 0, 0), objView.GetTimeAt(new Point(160, 20 + 4 * 20 + 7)));
                // Above the grid is midnight of the column's day.
                Assert.Equal(new DateTime(2026, 3, 2), objView.GetTimeAt(new Point(60, 5)));
            }
        }

        [Fact]
        public void OverlappingAppointmentsShareTheColumn()
        {
            var objA = new Appointment("A", new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 11, 0, 0));
            var objB = new Appointment("B", new DateTime(2026, 3, 2, 10, 0, 0), new DateTime(2026, 3, 2, 12, 0, 0));
            var objC = new Appointment("C", new DateTime(2026, 3, 2, 13, 0, 0), new DateTime(2026, 3, 2, 14, 0, 0));
            using (var objView = CreateDayView(objA, objB, objC))
            {
                // A and B overlap from 10:00 to 11:00, so they split the column with A on the
                // left. C overlaps nothing and gets a wider box.
                Rectangle rcA = objView.AppointmentViews[objA].Bounds;
                Rectangle rcB = objView.AppointmentViews[objB].Bounds;
                Rectangle rcC = objView.AppointmentViews[objC].Bounds;

                Assert.True(rcA.Right <= rcB.Left);
                Assert.True(rcC.Width > rcA.Width);
                // 09:00 is 18 half-hour slots after midnight, so A starts 18 × 20 pixels below the
                // 20-pixel captions. Its two hours span four slots.
                Assert.Equal(20 + 18 * 20, rcA.Top);
                Assert.Equal(4 * 20, rcA.Height);
            }
        }

        [Fact]
        public void AResolveDropsSelectedAppointmentsThatAreGone()
        {
            var objA = new Appointment("A", new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 10, 0, 0));
            bool bIncludeA = true;
            using (var objView = new DayViewControl { StartDate = new DateTime(2026, 3, 2) })
            {
                // Clearing the flag makes the second resolve return nothing, as if A had been
                // removed from the source.
                objView.ResolveAppointments += (s, e) => { if (bIncludeA) e.Appointments.Add(objA); };
                objView.PerformResolveAppointments(EDayViewQueryMode.Cache);
                objView.SelectedItems.Add(objA);
                int intChanges = 0;
                // The handler is attached only after A is selected, so the count holds just the
                // change made by the resolve that drops A.
                objView.SelectionChanged += (s, e) => intChanges++;

                bIncludeA = false;
                objView.PerformResolveAppointments(EDayViewQueryMode.Cache);

                Assert.Empty(objView.SelectedItems);
                Assert.Equal(1, intChanges);
            }
        }

        [Fact]
        public void ResolvingWhileSuspendedRunsOnceOnResume()
        {
            using (var objView = new DayViewControl())
            {
                int intResolves = 0;
                objView.ResolveAppointments += (s, e) => intResolves++;

                // While suspended, resolve requests are only noted. Both requests below collapse
                // into the single resolve that ResumeResolveAppointments raises.
                objView.SuspendResolveAppointments();
                objView.PerformResolveAppointments(EDayViewQueryMode.Cache);
                objView.PerformResolveAppointments(EDayViewQueryMode.Cache);
                Assert.Equal(0, intResolves);
                objView.ResumeResolveAppointments();

                Assert.Equal(1, intResolves);
            }
        }

        [Fact]
        public void TheTimescaleMustDivideAnHour()
        {
            using (var objView = new DayViewControl())
            {
                // 7 does not divide 60 evenly and is refused; 15 divides it and is kept.
                Assert.Throws<ArgumentOutOfRangeException>(() => objView.MinuteTimescale = 7);
                objView.MinuteTimescale = 15;
                Assert.Equal(15, objView.MinuteTimescale);
            }
        }
    }
}
