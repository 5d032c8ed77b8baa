using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Drawing;
namespace Privivan.Globalization.Design;
/// <summary>
///     Classe che implementa le API statiche per disegnare una data/ora.
/// </summary>
public static class TimeRenderer
{
    /// <summary>
    ///     Disegna l'orologio.
    /// </summary>
    /// <param name="objGraphics">
    ///     <see cref="Graphics" /> su cui effettuare l'operazione di disegno.
    /// </param>
    /// <param name="objTime">L'ora da disegnare.</param>
    /// <param name="rcBounds">Area di disegno.</param>
    /// <param name="bIsSelected">
    ///     Indica se l'elemento da disegnare risulta selezionato.
    /// </param>
    public static void PaintClock(Graphics objGraphics, Time objTime, RectangleF rcBounds, bool bIsSelected)
    {
        var dblHourAngle = GetHourAngle(objTime);
        var dblMinuteAngle = GetMinuteAngle(objTime);
        using (var objLocalTransform = objGraphics.Transform)
        {
            var flDim = Math.Min(rcBounds.Width, rcBounds.Height);
            var flRadius = flDim / 2F;
            var ptMiddle = rcBounds.GetMiddleCenter();
            // The hour hand is 3 units shorter than the minute hand, which reaches the full
            // radius.
            var intHourLenght = flRadius - 3F;
            var intMinuteLenght = flRadius;
            var objSmoothingMode = objGraphics.SmoothingMode;
            objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            // From here on the origin is the centre of the bounds, so every hand starts at (0, 0).
            objGraphics.TranslateTransform(ptMiddle.X, ptMiddle.Y);
            using (var objBlackPen = new Pen(Color.Black, 1F))
            using (var objWhitePen = new Pen(Color.White, 1F))
            using (var objCenteredLocalTransform = objGraphics.Transform)
            {
                for (float fltCircleSection = 0; fltCircleSection < 12; ++fltCircleSection)
                {
                    // Twelve ticks 30 degrees apart, each drawn one unit long at the rim.
                    var fltCurAngle = fltCircleSection * 30F;
                    objGraphics.RotateTransform(fltCurAngle);
                    objGraphics.TranslateTransform(0, flRadius);

                    if (bIsSelected)
                    {
                        // When selected, a white line offset one unit sits beside each black
                        // stroke.
                        objGraphics.DrawLine(objWhitePen, new PointF(1, -1), new PointF(1, 0));
                    }

                    objGraphics.DrawLine(objBlackPen, new PointF(0, -1), new PointF(0, 0));

                    // Resetting to the centred transform after each tick keeps the rotations from
                    // adding up between ticks.
                    objGraphics.Transform = objCenteredLocalTransform;
                }

                objGraphics.Transform = objCenteredLocalTransform;
                objGraphics.RotateTransform(dblHourAngle);

                if (bIsSelected)
                {
                    objGraphics.DrawLine(objWhitePen, new PointF(1, 0), new PointF(1, -intHourLenght));
                }

                objGraphics.DrawLine(objBlackPen, new PointF(0, 0), new PointF(0, -intHourLenght));

                objGraphics.Transform = objCenteredLocalTransform;
                objGraphics.RotateTransform(dblMinuteAngle);

                if (bIsSelected)
                {
                    objGraphics.DrawLine(objWhitePen, new PointF(1, 0), new PointF(1, -intMinuteLenght));
                }

                objGraphics.DrawLine(objBlackPen, new PointF(0, 0), new PointF(0, -intMinuteLenght));
            }

            // The caller's smoothing mode and transform are put back so drawing done later on the
            // same Graphics is unaffected.
            objGraphics.SmoothingMode = objSmoothingMode;
            objGraphics.Transform = objLocalTransform;
        }
    }
    /// <summary>
    /// Calcola l'angolo di rotazione delle ore per il disegno dell'orologio.
    /// </summary>
    /// <param name="objTime">Il valore dell'ora da usare per il calcolo.</param>
    /// <returns>L'angolo calcolato.</returns>
    public static float GetHourAngle(Time objTime) 
    {
        // Half a degree per minute on a 12-hour dial, e.g. 15:30 gives (3 * 60 + 30) * 0.5 = 105
        // degrees.
        return (objTime.Hour % 12 * 60F + objTime.Minute) * 0.5F;
    }
    /// <summary>
    /// Calcola l'angolo di rotazione dei minuti per il disegno dell'orologio.
    /// </summary>
    /// <param name="objTime">Il valore dell'ora da usare per il calcolo.</param>
    /// <returns>L'angolo calcolato.</returns>
    public static float GetMinuteAngle(Time objTime) 
    {
        // A tenth of a degree per second, e.g. 20:15 gives (20 * 60 + 15) * 0.1 = 121.5 degrees.
        return (objTime.Minute * 60F + objTime.Second) * 0.1F;
    }
}
