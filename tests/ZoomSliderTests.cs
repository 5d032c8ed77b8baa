/*
 * Checks ZoomSliderControl. Zooming steps the value inside one Begin, Scroll and End sequence, and
 * state set at Begin reaches End. Values are kept in range except between BeginInit and EndInit,
 * and SetRange is validated. Values map to track positions with the middle value at the centre,
 * and no events are raised when the value does not change. Every test uses CreateSlider so track
 * positions are predictable.
 */
using System.Collections.Generic;
using Privivan.Drawing;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
    [Collection(WindowsFormsCollection.Name)]
    public class ZoomSliderTests
    {
        private static ZoomSliderControl CreateSlider()
        {
            // 10 + 2 * 20 pixels of buttons leave a track of 100 pixels.
            var objSlider = new ZoomSliderControl { AutoSize = false };
            // The width of 140 sets the 100-pixel track that the position figures in
            // TheMiddleValueSitsInTheMiddleOfTheTrack depend on.
            objSlider.Size = new System.Drawing.Size(140, 20);
            return objSlider;
        }

        [Fact]
        public void ZoomInStepsTheValueAsOneScrollFromBeginToEnd()
        {
            using (var objSlider = CreateSlider())
            {
                var lstEvents = new List<string>();
                objSlider.Scroll += (s, e) => lstEvents.Add(e.Reason + ":" + e.Value);

                objSlider.ZoomIn();

                // From the default value of 100, one zoom step gives 110.
                Assert.Equal(110, objSlider.Value);
                // Begin reports the old value; Scroll and End report the new one.
                Assert.Equal(new[] { "Begin:100", "Scroll:110", "End:110" }, lstEvents);
            }
        }

        [Fact]
        public void ScrollStateStoredAtBeginReachesEnd()
        {
            using (var objSlider = CreateSlider())
            {
                object objStateAtEnd = null;
                objSlider.Scroll += (s, e) =>
                {
                    // State written by the handler at Begin is handed on to the End event.
                    if (e.Reason == EScrollValueReason.Begin) e.State = "old";
                    if (e.Reason == EScrollValueReason.End) objStateAtEnd = e.State;
                };

                objSlider.SetScrollValueF(2f);

                Assert.Equal("old", objStateAtEnd);
                Assert.Equal(2f, objSlider.ValueF);
            }
        }

        [Fact]
        public void ValueIsKeptInTheRangeButNotWhileInitializing()
        {
            using (var objSlider = CreateSlider())
            {
                objSlider.Value = 900;
                // The default maximum is 500, so 900 is cut down to 500.
                Assert.Equal(500, objSlider.Value);

                objSlider.BeginInit();
                objSlider.Value = 900;
                objSlider.SetRange(50, 100, 1000);
                objSlider.EndInit();
                // While initializing the value is not clamped; after EndInit, 900 lies inside the
                // new range of 50 to 1000 and stays.
                Assert.Equal(900, objSlider.Value);
            }
        }

        [Fact]
        public void SetRangeRefusesAMiddleOutsideTheRange()
        {
            using (var objSlider = CreateSlider())
            {
                // The middle value of 50 lies below the minimum of 100.
                Assert.Throws<System.ArgumentException>(() => objSlider.SetRange(100, 50, 500));
            }
        }

        [Fact]
        public void TheMiddleValueSitsInTheMiddleOfTheTrack()
        {
            using (var objSlider = CreateSlider())
            {
                // The default range 10, 100 and 500 maps to 0, 50 and 100 pixels.
                Assert.Equal(50f, objSlider.ValueToPosition(100));
                Assert.Equal(0f, objSlider.ValueToPosition(10));
                Assert.Equal(100f, objSlider.ValueToPosition(500));
                // Each half is linear: 300 lies half way between 100 and 500.
                Assert.Equal(75f, objSlider.ValueToPosition(300));
                // Mapping the position back gives the value again.
                Assert.Equal(300, objSlider.PositionToValue(75f));
            }
        }

        [Fact]
        public void NoScrollIsRaisedWhenTheValueStaysTheSame()
        {
            using (var objSlider = CreateSlider())
            {
                // At the maximum, ZoomIn cannot raise the value, so not even a Begin event is
                // raised.
                objSlider.Value = 500;
                int intEvents = 0;
                objSlider.Scroll += (s, e) => intEvents++;

                objSlider.ZoomIn();

                Assert.Equal(0, intEvents);
            }
        }
    }
}
