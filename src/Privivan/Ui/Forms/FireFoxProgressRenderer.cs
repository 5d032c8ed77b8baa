using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows.Forms;

using Privivan.Drawing;
using Privivan.Resource;
using Privivan.ComponentModel;

namespace Privivan.Ui.Forms
{
   /// <summary>
   /// A progress bar imitating the style of FireFox.
   /// </summary>
   public class FireFoxProgressRenderer : DisposableObject,IProgressStateProvider
   {
      // public events
      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="E:Privivan.Ui.Controls.WaitingProgressBar.Started"]/*'/>
      [field: NonSerialized]
      public event System.EventHandler Started;

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="E:Privivan.Ui.Controls.WaitingProgressBar.Stopped"]/*'/>
      [field: NonSerialized]
      public event System.EventHandler Stopped;

      #region [. Constant Field & Null .]

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultText"]/*'/>
      public static readonly string DefaultText = LoadingText;
      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultMaximum"]/*'/>
      public const int DefaultMaximum = 8;

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultRadius"]/*'/>
      public const int DefaultRadius = 50;

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultStyle"]/*'/>
      public const FireFoxProgressBarStyle DefaultStyle = FireFoxProgressBarStyle.Default;
      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultCurrentCircleColor"]/*'/>
      public static readonly Color DefaultCurrentCircleColor = Color.FromArgb(153,0,0);

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultNormalCircleColor"]/*'/>
      public static readonly Color DefaultNormalCircleColor = Color.DarkGray;
      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultCircleSize"]/*'/>
      public const int DefaultCircleSize = 14;

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultCircleBorderColor"]/*'/>
      public static readonly Color DefaultCircleBorderColor = Color.White;

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultCircleBorderWidth"]/*'/>
      public const int DefaultCircleBorderWidth = 1;
      
      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultBackColor"]/*'/>
      public static readonly Color DefaultBackColor = Color.Transparent;

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultForeColor"]/*'/>
      public static readonly Color DefaultForeColor = Color.Black;

      /// <summary>
      /// The default value for the <see cref="Interval"/> property (100).
      /// </summary>
      public const int DefaultInterval = 100;

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="F:Privivan.Ui.Controls.WaitingProgressBar.DefaultCustomDraw"]/*'/>
      public const bool DefaultCustomDraw = false;

      #endregion

      #region [. Field .]

      string m_strText = DefaultText;
      int m_intMaximum = DefaultMaximum;
      int m_intRadius = DefaultRadius;
      Color m_intCurrentCircleColor = DefaultCurrentCircleColor;
      Color m_intNormalCircleColor = DefaultNormalCircleColor;
      Color m_intCircleBorderColor = DefaultCircleBorderColor;
      int m_intCircleSize = DefaultCircleSize;
      int m_intCircleBorderWidth = DefaultCircleBorderWidth;
      Color m_intBackColor = DefaultBackColor;
      Color m_intForeColor = DefaultForeColor;
      int m_intInterval = DefaultInterval;

      //  The counter for the started behavior
      int m_intStartCounter;

      //  The Windows that is our target
      Control m_objControl;

      //  The progress style
      FireFoxProgressBarStyle m_intStyle;

      //  The progress gauge value
      int m_intValue;

      //  The timer used to updated the gauge value and repaint the control  
      SafeTimer m_objTimer;
      //  Custom draw
      bool m_bIsCustomDraw = DefaultCustomDraw;

      FireFoxProgressState m_objProgressState;
      #endregion

      #region [. Ctor .]

      ///<summary>
      ///Initialize a new instance of the <see cref="FireFoxProgressRenderer"/> class.
      ///</summary>
      ///<param name="objControl">The control associated with the <see cref="FireFoxProgressRenderer"/> instance.</param>
      public FireFoxProgressRenderer(Control objControl)
      {
         m_objControl = objControl;
      }

      #endregion

      #region [. ColorTable Method .]
      /// <summary>
      /// Apply the color table to the current  <see cref="FireFoxProgressRenderer"/> instance.
      /// </summary>
      /// <param name="objColorTable">The instance of <see cref="IProgressColorTable"/> to apply.</param>
      public void ApplyColorTable(IProgressColorTable objColorTable)
      {
         NormalCircleColor = objColorTable.ProgressNormalColor;
         CurrentCircleColor = objColorTable.ProgressCurrentColor;
         CircleBorderColor = objColorTable.ProgressBorderColor;

         ForeColor = objColorTable.ProgressForeColor;

         // The color setters above already invalidate on each change. This extra repaint only
         // matters when nothing changed, and it is skipped when the renderer is stopped, because
         // the indicator is not drawn then.
         if(IsRunning)
         {
            Invalidate();
         }
      }

      #endregion

      #region [. Property .]
      ///<summary>
      ///Gets the control associated with this progress renderer instance.
      ///</summary>
      protected Control Control
      {
         get
         {
            return m_objControl;
         }
      }

      ///<summary>
      ///Gets or sets the text to display below the <see cref="FireFoxProgressRenderer"/>.
      ///</summary>
      [DefaultValue("Loading...")]
      public string Text
      {
         get
         {
            return m_strText;
         }
         set
         {
            if(value != m_strText)
            {
               m_strText = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      /// Gets or sets value whether to use a customized draw mode.
      ///</summary>
      [DefaultValue(false)]
      public bool CustomDraw
      {
         get
         {
            return m_bIsCustomDraw;
         }
         set
         {
            if(value != m_bIsCustomDraw)
            {
               m_bIsCustomDraw = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      ///Gets or sets the style of the progress bar.
      ///</summary>
      [DefaultValue(FireFoxProgressBarStyle.Default)]
      public FireFoxProgressBarStyle Style
      {
         get
         {
            return m_intStyle;
         }
         set
         {
            if(value != m_intStyle)
            {
               m_intStyle = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      /// Gets or sets the maximum value of the <see cref="FireFoxProgressRenderer"/> range of values. Default is 8.
      ///</summary>
      [DefaultValue(DefaultMaximum)]
      public int Maximum
      {
         get
         {
            return m_intMaximum;
         }
         set
         {
            if(value != m_intMaximum)
            {
               m_intMaximum = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      ///Gets or sets the progress value.
      ///</summary>
      private int Value
      {
         get
         {
            return m_intValue;
         }
         set
         {
            if(value != m_intValue)
            {
               m_intValue = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      /// Gets or sets the radius of the <see cref="FireFoxProgressRenderer"/>.
      ///</summary>
      [DefaultValue(DefaultRadius)]
      public int Radius
      {
         get
         {
            return m_intRadius;
         }
         set
         {
            if(value != m_intRadius)
            {
               m_intRadius = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      /// Gets or sets the color of the circle which is current.
      ///</summary>
      public Color CurrentCircleColor
      {
         get
         {
            return m_intCurrentCircleColor;
         }
         set
         {
            if(value != m_intCurrentCircleColor)
            {
               m_intCurrentCircleColor = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      ///Gets or sets the progress normal color.
      ///</summary>
      public Color NormalCircleColor
      {
         get
         {
            return m_intNormalCircleColor;
         }
         set
         {
            if(value != m_intNormalCircleColor)
            {
               m_intNormalCircleColor = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      ///Gets or sets the circle border color.
      ///</summary>
      public Color CircleBorderColor
      {
         get
         {
            return m_intCircleBorderColor;
         }
         set
         {
            if(value != m_intCircleBorderColor)
            {
               m_intCircleBorderColor = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      /// Gets or sets the color of the background for the <see cref="FireFoxProgressRenderer"/> control.
      ///</summary>
      [DefaultValue(typeof(Color),"Transparent")]
      public Color BackColor
      {
         get
         {
            return m_intBackColor;
         }
         set
         {
            if(value != m_intBackColor)
            {
               m_intBackColor = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      /// Gets or sets the color of text in <see cref="FireFoxProgressRenderer"/>control.
      ///</summary>
      [DefaultValue(typeof(Color),"Black")]
      public Color ForeColor
      {
         get
         {
            return m_intForeColor;
         }
         set
         {
            if(value != m_intForeColor)
            {
               m_intForeColor = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      /// Gets or sets the circle size.
      ///</summary>
      [DefaultValue(DefaultCircleSize)]
      public int CircleSize
      {
         get
         {
            return m_intCircleSize;
         }
         set
         {
            if(value != m_intCircleSize)
            {
               m_intCircleSize = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      ///Gets or sets the width of the circle border.
      /// </summary>
      [DefaultValue(DefaultCircleBorderWidth)]
      public int CircleBorderWidth
      {
         get
         {
            return m_intCircleBorderWidth;
         }
         set
         {
            if(value != m_intCircleBorderWidth)
            {
               m_intCircleBorderWidth = value;

               Invalidate();
            }
         }
      }

      ///<summary>
      ///Gets or sets the time (in milliseconds) between each repaint operation.
      ///</summary>
      [DefaultValue(DefaultInterval)]
      private int Interval
      {
         get
         {
            return m_intInterval;
         }
         set
         {
            if(value != m_intInterval)
            {
               m_intInterval = value;

               if(IsRunning)
               {
                  // Start only restarts the timer when the counter goes from 0 to 1. While the
                  // renderer is running, the counter is at least 1, so this call only increments
                  // it, and the new interval is not applied until a full stop and start. It also
                  // leaves one extra Stop needed.
                  Start ();
               }
            }
         }
      }

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="P:Privivan.Ui.Controls.WaitingProgressBar.IsRunning"]/*'/>
      public bool IsRunning
      {
         get
         {
            return null != m_objTimer;
         }
      }
      /// <summary>
      /// Invalidates the control, and causes the paint code to run.
      /// </summary>
      protected void Invalidate()
      {
         Control objControl = Control;

         // The renderer can outlive its host control, for example a timer tick during teardown.
         // Invalidating a disposed control would fail, so in that case the request is silently
         // dropped.
         if(!DisposeUtility.IsDisposingOrDisposed(objControl))
         {
            objControl.Invalidate();
         }      
      }
      #endregion

      #region [. Event .]

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="M:Privivan.Ui.Controls.WaitingProgressBar.OnStarted(System.EventArgs)"]/*'/>
      protected virtual void OnStarted(EventArgs e)
      {
         if(null != Started)
         {
            Started(this,e);
         }
      }

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="M:Privivan.Ui.Controls.WaitingProgressBar.OnStopped(System.EventArgs)"]/*'/>
      protected virtual void OnStopped(EventArgs e)
      {
         if(null != Stopped)
         {
            Stopped(this,e);
         }
      }
      #endregion

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="M:Privivan.Ui.Controls.WaitingProgressBar.Start"]/*'/>
      public void Start()
      {
         // Start calls nest: only the first call (counter 0 to 1) hooks Paint, creates the timer
         // and raises Started, and later calls just count. Each Start needs a matching Stop, or
         // StopAll must be called.
         m_intStartCounter ++;

         //  Draw only for one time
         if(1 == m_intStartCounter)
         {
            //  First stop the timer if it's running
            StopInternal();


            //  We use the target's Paint event to draw
            //  the indicator on top of the already rendered target (because we need transparency)
            Control.Paint += Control_Paint;

            //  Setup the timer
            m_objTimer = new SafeTimer();
            m_objTimer.Tick += Timer_Tick;
            m_objTimer.IntervalInMilliseconds = Interval;

            //  Start the timer that animates the indicator
            m_objTimer.Start();

            //  Force invalidate
            Invalidate();


            // Started is raised last, once the Paint hook and the timer exist, so handlers see
            // IsRunning as true.
            OnStarted(EventArgs.Empty);
         }
      }

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="M:Privivan.Ui.Controls.WaitingProgressBar.Stop"]/*'/>
      public void Stop()
      {
         // The renderer stops only when the count drops back to exactly 0. An extra Stop call
         // pushes the counter negative, and after that the next Start no longer reaches 1, so the
         // indicator stays off until StopAll resets the count.
         m_intStartCounter --;

         if(0 == m_intStartCounter)
         {
            StopInternal();
         }
      }

      /// <include file='../CommentExtract/Ui.Controls.WaitingProgressBar.xml' path='doc/members/member[@name="M:Privivan.Ui.Controls.WaitingProgressBar.StopAll"]/*'/>
      public void StopAll()
      {
         // StopAll discards any outstanding nesting. The next Start then begins a fresh run from a
         // count of 0.
         m_intStartCounter = 0 ;

         StopInternal();
      }


      /// <summary>
      /// The internal implementation of the <see cref="Stop"/>.
      /// </summary>
      private void StopInternal()
      {
         // A null timer means the renderer is not running. This guard makes StopInternal a no-op
         // on repeat calls, so Paint is unhooked only once and Stopped is never raised twice.
         if(null != m_objTimer)
         {
            //  First remove the paint method from the target control
            Control.Paint -= Control_Paint;

            //  Stop the timer
            m_objTimer.Stop();

            //  Remove handler to release the timer
            m_objTimer.Tick -= Timer_Tick;
            // The Tick handler is removed before disposal, so the timer holds no reference back to
            // this renderer. IsRunning reads false only once the field is set to null.
            m_objTimer.Dispose();
            m_objTimer = null;

            //  Repaint the control so the indicator will be gone
            Invalidate();


            // Stopped is raised only after the timer is torn down and the repaint is requested, so
            // handlers see IsRunning as false.
            OnStopped(EventArgs.Empty);
         }
      }
      /// <summary>
      /// Update the progress value.
      /// </summary>
      private void Timer_Tick(object sender,EventArgs e)
      {
         // Update progress value
         Value = (Value + 1) % Maximum;
      }

      /// <summary>
      /// Paint the progress to the screen.
      /// </summary>
      private void Control_Paint(object sender,PaintEventArgs e)
      {
         // With CustomDraw on, the hooked Paint does nothing and the owner must call OnPaint or
         // Draw itself. The timer still advances Value and invalidates the control.
         if(!CustomDraw)
         {
            OnPaint(e);
         }
      }
      /// <summary>
      /// Paints the progress bar.
      /// </summary>
      /// <param name="e">Paint params.</param>
      public void OnPaint(PaintEventArgs e)
      {
         Graphics objGraphics = e.Graphics;

         Draw(objGraphics,Control.ClientRectangle);
      }

      /// <summary>
      /// Draws the progress bar.
      /// </summary>
      /// <param name="objGraphics">A device context</param>
      /// <param name="rcBounds">The draw area.</param>
      /// <param name="intCircleBorderColor">A color support transparent</param>
      public void Draw( Graphics objGraphics , in RectangleF rcBounds , Color intCircleBorderColor )
      {
         // This overload overrides only the border color and uses the renderer's own ForeColor.
         // The two-argument overload below uses the host control's ForeColor instead.
         Draw(objGraphics,rcBounds,Style,Radius,CircleSize,CircleBorderWidth,Maximum,Value,Text,Control.Font,intCircleBorderColor,CurrentCircleColor, NormalCircleColor, ForeColor , BackColor);
      }

      /// <summary>
      /// Draws the progress bar.
      /// </summary>
      /// <param name="objGraphics">A device context</param>
      /// <param name="rcBounds">The draw area.</param>
      public void Draw( Graphics objGraphics , in RectangleF rcBounds )
      {
         Draw(objGraphics,rcBounds,Style,Radius,CircleSize,CircleBorderWidth,Maximum,Value,Text,Control.Font,CircleBorderColor,CurrentCircleColor, NormalCircleColor, Control.ForeColor , BackColor);
      }
      /// <summary>
      /// Draws the progress bar.
      /// </summary>
      /// <param name="objGraphics">A device context</param>
      /// <param name="rcBounds">The draw area.</param>
      /// <param name="intStyle">Style</param>
      /// <param name="intRadius">Radius</param>
      /// <param name="intCircleSize">CircleSize</param>
      /// <param name="intCircleBorderWidth">Length and height of each circle</param>
      /// <param name="intMaximum">Maximum</param>
      /// <param name="intValue">Progress value</param>
      /// <param name="strText">Text with loading information</param>
      /// <param name="objFont">Font</param>
      /// <param name="intCircleBorderColor">CircleBorderColor</param>
      /// <param name="intCurrentCircleColor">CurrentCircleColor</param>
      /// <param name="intNormalCircleColor">NormalCircleColor</param>
      /// <param name="intForeColor">ForeColor</param>
      /// <param name="intBackColor">BackColor</param>
      public static void Draw( Graphics objGraphics , in RectangleF rcBounds , FireFoxProgressBarStyle intStyle , int intRadius , int intCircleSize,  int intCircleBorderWidth , int intMaximum , int intValue , string strText , Font objFont , Color intCircleBorderColor , Color intCurrentCircleColor , Color intNormalCircleColor , Color intForeColor , Color intBackColor )
      {
         //  Setup smooth drawing
         objGraphics.SmoothingMode = SmoothingMode.AntiAlias;

         // A zero or negative area draws nothing, and also avoids measuring text against a
         // negative layout size.
         if(rcBounds.Width > 0  && rcBounds.Height > 0)
         {
            #region [. Set the StringFormat text and clipping .]

            using(StringFormat objStringFormat = StringFormatUtility.CreateTypographic())
            {
               objStringFormat.Trimming |= StringTrimming.EllipsisCharacter ;

               objStringFormat.LineAlignment = StringAlignment.Near;
               objStringFormat.Alignment  = StringAlignment.Center;

               // Clearing NoClip, LineLimit and NoWrap lets the caption wrap across lines and clip
               // to its rectangle, with an ellipsis where it overflows.
               objStringFormat.FormatFlags  &= ~(StringFormatFlags.NoClip | StringFormatFlags.LineLimit | StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox); 


               #endregion



               //  Clear the target (just to make it clear's painted upon a transparent base)
               if( false == ColorUtility.IsTransparent(intBackColor) )
               {
                  using(Brush objBackBrush = new SolidBrush(intBackColor))
                  {
                     objGraphics.FillRectangle(objBackBrush,rcBounds);
                  }
               }

               //  GetPoint text size
               SizeF szText = new SizeF();

               if( false == String.IsNullOrEmpty(strText) )
               {
                  // Text is measured 60 wide narrower than the bounds, leaving 30 on each side,
                  // which matches the rectangle DrawString uses below. The height leaves room for
                  // the ring radius plus a 30 gap.
                  szText = objGraphics.MeasureString(strText,objFont,new SizeF(rcBounds.Width-60,rcBounds.Height-intRadius-30) ,objStringFormat);
               }

               //  Find center of control
               PointF ptCenter = rcBounds.GetMiddleCenter();

               if ( FireFoxProgressBarStyle.Default == intStyle )
               {
                  //  Find circle center
                  PointF ptCircle = new PointF(ptCenter.X,ptCenter.Y);

                  //  Move the circle center to up to make room for the text 
                  if(szText.Height > 0)
                     ptCircle.Y = rcBounds.Top+(rcBounds.Height - 30 - szText.Height)/2;

                  #region [. Circles .]

                  // Fewer than 4 steps skips the ring entirely. Exactly 4 gives a single loop
                  // pass, since the loop count is Maximum minus 3.
                  if(0 <= intMaximum - 4)
                  {
                     //  the rotation is the angle for every circle
                     float fltAngleStep = 360f/intMaximum;

                     //  Circle rectangle with size intCircleSize
                     RectangleF rcCircle = new RectangleF(0,0,intCircleSize,intCircleSize);

                     //  Translate to center of the control
                     objGraphics.TranslateTransform(ptCircle.X,ptCircle.Y);

                     //  Draw the circles with increasing alpha
                     int intCircleCounter    = 0;
                     // The ring starts at Value steps around, so each tick rotates the whole
                     // pattern by one step. For example, with Maximum 8 the step is 45 degrees and
                     // Value 2 starts at 90.
                     float fltCurrentAngle   = intValue*fltAngleStep;

                     //  draw the special last 4 circle
                     int intLoopCount            = intMaximum-3 ;
                     //  A.intAlpha 为 0 表示透明
                     int intNormalCircleAlpha    = 255/(intLoopCount) ;
                     int intAlpha                = intNormalCircleAlpha;
                     for( intCircleCounter = 0 ; intCircleCounter < intLoopCount && intCircleCounter < intMaximum ; intAlpha += intNormalCircleAlpha , fltCurrentAngle += fltAngleStep , intCircleCounter ++ )
                     {
                        // The border and fill alpha are capped by the color's own alpha, so a
                        // transparent border color stays transparent.
                        using(Pen objPen = new Pen(Color.FromArgb(Math.Min(intAlpha,intCircleBorderColor.A),intCircleBorderColor),intCircleBorderWidth))
                        {
                           Color intColor = intCircleCounter == intLoopCount - 1 ? intCurrentCircleColor : intNormalCircleColor;

                           using(Brush objCircleBrush = new SolidBrush(Color.FromArgb(Math.Min(intAlpha,intColor.A),intColor)))
                           {
                              DrawCircle(objGraphics,rcCircle,intRadius,fltCurrentAngle,objCircleBrush,objPen);
                           }
                        }
                     }

                     //  Return
                     objGraphics.TranslateTransform(-ptCircle.X,-ptCircle.Y);
                  }

                  #endregion

                  #region [. Text .]

                  //  Draw text
                  if(false == String.IsNullOrEmpty(strText))
                  {
                     //  Draw string
                     using(Brush objForeBrush = new SolidBrush(intForeColor))
                     {
                        // The caption sits one radius plus 30 below the ring center and is inset
                        // 30 from the left. Because X is fixed at 30 rather than offset by
                        // rcBounds.X, bounds with a nonzero left edge shift the ring but not the
                        // caption.
                        objGraphics.DrawString(strText,objFont,objForeBrush,new RectangleF(30,ptCircle.Y+intRadius+30,rcBounds.Width-60,szText.Height),objStringFormat);
                     }
                  }
                  #endregion
               }
            }
         }
      }

      /// <summary>
      /// The Graphics origin must already be at the ring center. Each circle is rotated by the
      /// given angle, then placed so its center lies intRadius above the origin. The saved state is
      /// restored, so the rotations do not accumulate between circles.
      /// </summary>
      static void DrawCircle( Graphics objGraphics , RectangleF rcCircle , int intRadius , float fltAngle , Brush objCircleBrush , Pen objCircleBorderPen)
      {
         GraphicsState objState = objGraphics.Save();

         try
         {


            //  move to position
            objGraphics.RotateTransform(fltAngle);
            //  XY is the current circle' center
            objGraphics.TranslateTransform(-rcCircle.Width / 2, -(intRadius - rcCircle.Height/2));

            objGraphics.FillEllipse(objCircleBrush,rcCircle );
            objGraphics.DrawEllipse(objCircleBorderPen,rcCircle );
         }
         finally
         {
            objGraphics.Restore(objState);
         }
      }

      #region [. Progress bar method .]

      ///<summary>
      /// Gets a string representing a loading progress.
      ///</summary>
      public static string LoadingText
      {
         get
         {
            return UIResourceManager.GetString<FireFoxProgressRenderer>("Loading");
         }
      }
      class FireFoxProgressState : ProgressState
      {
         public FireFoxProgressState(FireFoxProgressRenderer objOwner) : base(objOwner)
         {
         }

         public new FireFoxProgressRenderer Owner
         {
            get
            {
               return (FireFoxProgressRenderer)base.Owner;
            }
         }
         protected override void OnUpdate(ProgressStateUpdateEventArgs e)
         {
            if((e.Changed & EProgressStateChangedOptions.Description) == EProgressStateChangedOptions.Description)
            {
               // Only Description changes are forwarded. They become the caption, and setting it
               // triggers a repaint.
               Owner.Text = Description;
            }
         }
      }
      #region ProgressStateInternal Property

      FireFoxProgressState ProgressStateInternal
      {
         get
         {
            return m_objProgressState;
         }
         set
         {
            m_objProgressState = value;
         }
      }
      #endregion
      #region BeginProgress Method

      /// <include file='Const.Include.xml' path='//Interface[@Name="IProgressStateProvider"]/Method[@Name="BeginProgress"]/*'/>
      public IProgressState BeginProgress()
      {
         // Only one progress scope is allowed at a time. A second BeginProgress before EndProgress
         // throws, and it does so before Start, so the counter is left unchanged.
         if(ProgressStateInternal != null)
            throw new ApplicationException("Already in progress!");

         ProgressStateInternal = new FireFoxProgressState(this);

         Start();

         return ProgressStateInternal;
      }

      #endregion
      #region EndProgress Method

      /// <include file='Const.Include.xml' path='//Interface[@Name="IProgressStateProvider"]/Method[@Name="EndProgress"]/*'/>
      public void EndProgress(IProgressState objProgressState)
      {
         // Stop runs before the state check, so the nesting count is decremented even when the
         // state passed in does not match and an exception is thrown.
         Stop();

         if(objProgressState != m_objProgressState)
            throw new ApplicationException("Invalid progress object!");

         if(m_objProgressState != null)
         {
            m_objProgressState.Dispose();
            m_objProgressState = null;
         }
      }
      #endregion

      #endregion

      protected override void Dispose(bool bIsDisposing)
      {
         if(!IsDisposed)
         {
            if( bIsDisposing )
            {
               if(m_objProgressState != null)
               {
                  m_objProgressState.Dispose();
                  m_objProgressState = null;
               }

               // StopInternal unhooks Paint from the control, so it has to run while m_objControl
               // is still set, before it is cleared below.
               StopInternal();

               m_objTimer = null;
               m_objControl = null;

               m_strText = null;

               Started = null;
               Stopped = null;
            }
         }
         
         base.Dispose(bIsDisposing);
      }
   }
}
