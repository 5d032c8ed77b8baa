/*
 * Measures and paints one wizard menu entry: an icon, a title and a description over a rounded,
 * horizontally fading background whose alpha follows Opacity. Measure must run before OnPaint,
 * because it fills the image, title and description rectangles that OnPaint draws into and sets
 * the item's Bounds. All of these rectangles are local to the item, and OnPaint draws from the
 * item's origin. Changes reach the screen through Invalidate, which asks the parent page to
 * repaint this item's Bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Ui.Forms
{
	public class WizardMenuItem : WizardMenuObject
	{
		/// <summary>
		/// Alpha bounds for an item; a new item starts at ITEM_MIN_ALPHA, and because the painted
		/// colours take their alpha from Opacity through Color.FromArgb, Opacity has to stay within
		/// 0–255.
		/// </summary>
		internal const int ITEM_MAX_ALPHA = 255;
		internal const int ITEM_MIN_ALPHA = 128;

		internal const int ITEM_STEP_OUT_ALPHA = 10;
		internal const int ITEM_STEP_IN_ALPHA = 20;

		/// <summary>
		/// Item-local layout rectangles that Measure fills and OnPaint reads; until Measure runs
		/// they are empty and OnPaint's size checks skip the text.
		/// </summary>
		internal RectangleF m_rcImageRect;
		internal RectangleF m_rcTitleRect;
		internal RectangleF m_rcDescriptionRect;

		internal HoverDirection m_intHoverDirection;

		public WizardMenuItem( string strTitle, string strDescription, int intImage ) 
		{
			this.Title = strTitle;
			this.Description = strDescription;
			this.Icon = intImage;

			// There is no parent page yet, so the Invalidate this setter triggers finds no page
			// and, as the object is not initialized, returns without throwing.
			this.Opacity = ITEM_MIN_ALPHA;
		}
		
		internal static void PrepareGraphics( Graphics gDraw ) 
		{
			gDraw.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;	
		}
		private Brush CreateGradientBrush( in RectangleF rcDraw, Color crColor1, Color crColor2 ) 
		{
			return new LinearGradientBrush( rcDraw, crColor1, crColor2, LinearGradientMode.Horizontal );
		}
		public WizardMenuPage Page
		{
			get 
			{ 
				// A null Parent gives null, and a parent that is not a WizardMenuPage makes the
				// cast throw.
				return (WizardMenuPage)this.Parent; 
			}
		}
		public override void Invalidate() 
		{
			WizardMenuPage menuPage = this.Page;
			// Before Initialize, a missing page is tolerated so that constructors and setters can
			// run unattached; once initialized, a missing page throws.
			if( menuPage == null ) 
			{
				if( this.IsInitialized )
				{
					throw new ApplicationException( "Invalid page reference!" );
				}
			
				return;
			}
					
			menuPage.Invalidate( this.Bounds );

			return;
		}
		/// <summary>
		/// The point arrives in item-local coordinates and any point is accepted, so landing inside
		/// Bounds is enough to select the item.
		/// </summary>
		internal bool HitTest( PointF pntLocation ) 
		{
			return true;
		}

		internal SizeF Measure( 
			Graphics gDraw, Font fntTitle, Font fntDescription, StringFormat sfFormat, 
			SizeF szLayout, 
			ImageList ilImageList, SizeF szImage 
			) 
		{
			// Example with a 400-wide layout, a 32x32 image, a 120x18 title and a 200x30
			// description: the layout shrinks to 340, so the text wraps at 340-32-11-40 = 257.
			szLayout.Width -= 60;

			SizeF szThis = new SizeF();

			SizeF szTitleLayout = new SizeF( szLayout.Width - szImage.Width - 10 - 1 - 40, szLayout.Height );

			this.m_rcImageRect = new RectangleF( 20, 20, szImage.Width, szImage.Height );
			
			szThis = gDraw.MeasureString( Title, fntTitle, szTitleLayout, sfFormat );
			// The title sits 10 px right of the image, at x = 62 in the example, with 1 px added
			// to the measured size so the text is not clipped by rounding.
			this.m_rcTitleRect = new RectangleF( this.m_rcImageRect.Right + 10, 20, szThis.Width + 1, szThis.Height + 1 );

			szThis.Width += 1;
			szThis.Height += 1;

			SizeF szDescription = gDraw.MeasureString( this.Description, fntDescription, szTitleLayout, sfFormat );
			// The description starts where the title ends, so the text column is stacked with no
			// gap.
			this.m_rcDescriptionRect = new RectangleF( this.m_rcImageRect.Right + 10, this.m_rcTitleRect.Bottom, szDescription.Width + 1, szDescription.Height + 1 );

			// The height grows only by the description; in the example 19+30 = 49, and the width
			// becomes max(121, 200, 32) = 200.
			szThis.Height += szDescription.Height;
			if( szDescription.Width > szThis.Width ) 
			{
				szThis.Width = szDescription.Width;
			}
			if( szImage.Width > szThis.Width ) 
			{
				szThis.Width = szImage.Width;
			}
			if( szImage.Height > szThis.Height ) 
			{
				szThis.Height = szImage.Height;
			}

			// Adds 20 px margins on each side, giving 240x89 in the example.
			szThis.Width += 40;
			szThis.Height += 40;

			// Bounds take the whole layout width (340) rather than the measured width, at height
			// 90, and are set without invalidating because layout is still in progress.
			SetBounds( new RectangleF( 0, 0, szLayout.Width, szThis.Height + 1 ), false );

			return szThis;
		}
		
		internal void OnPaint( Graphics objGraphics, bool bSelected, Color crMain, Font fntTitle, Font fntDescription, StringFormat sfFormat, ImageList ilImageList ) 
		{
			RectangleF rcClient = this.ClientRectangle;

			if( rcClient.Width <= 0 || rcClient.Height <= 0 ) 
			{
				return;
			}

			RectangleF rcDraw = rcClient;

			// The clip reaches 1 px above and below the item so the 2 px border pen is not cut at
			// the top and bottom edges.
			RectangleF rcClip = new RectangleF( rcDraw.X, rcDraw.Y - 1, rcDraw.Width, rcDraw.Height + 2 );

			// The clip in effect on entry is captured here and assigned back at the end, so the
			// caller's later drawing is not confined to this item.
			using( Region objClip = objGraphics.Clip ) 
			{
				objGraphics.IntersectClip( rcClip );

				if( rcDraw.Width > 0 && rcDraw.Height > 0 ) 
				{
					Brush objFade = CreateGradientBrush( rcDraw, Color.FromArgb( this.Opacity, Color.White ), Color.Transparent );
					System.Drawing.Pen objPen = new Pen( objFade, 2 );

					Brush objBack = CreateGradientBrush( rcDraw, Color.FromArgb( this.Opacity, crMain ), Color.Transparent );					

					// Insets the background by 2 px on the left and 1 px on the right and bottom,
					// leaving room for the pen.
					rcDraw.X += 2;
					rcDraw.Width -= 3;
					rcDraw.Height -= 1;

					GraphicsFactory.FillRoundedRectangle( objGraphics, ref rcDraw, 10, 0, 0, 10, objPen, objBack );

					objPen.Dispose();
					objFade.Dispose();
					objBack.Dispose();
				}

				if( ilImageList != null ) 
				{
					ImageAttributes objImageAttributes = BitmapFactory.CreateTransparentImageAttributesFromOpacity( this.Opacity );

					// An icon index of -1 or one past the list draws no image rather than
					// throwing.
					if( this.Icon >= 0 && this.Icon < ilImageList.Images.Count ) 
					{					
						Image objImage = ilImageList.Images[ this.Icon ];
						if( objImage != null ) 
						{
							objGraphics.DrawImage( objImage, Rectangle.Round( this.m_rcImageRect ), 0, 0, this.m_rcImageRect.Width, this.m_rcImageRect.Height, GraphicsUnit.Pixel, objImageAttributes );
						}
					}
				}

				if( this.m_rcTitleRect.Width > 0 && this.m_rcTitleRect.Height > 0 ) 
				{
					// The shadow is 60 alpha weaker than the text and clamped at 0; at the
					// starting opacity of 128 it has alpha 68.
					using( Brush objShadowBrush = new SolidBrush( Color.FromArgb( System.Math.Max( this.Opacity - 60, 0 ), Color.Black  ) ) ) 
					{
						RectangleF rcDrawText = this.m_rcTitleRect;
						rcDrawText.X += 1;
						rcDrawText.Y += 1;
						objGraphics.DrawString( this.Title, fntTitle, objShadowBrush, rcDrawText, sfFormat );
					}
					using( Brush objBrush = new SolidBrush( Color.FromArgb( this.Opacity, Color.White  ) ) ) 
					{						
						objGraphics.DrawString( this.Title, fntTitle, objBrush, this.m_rcTitleRect, sfFormat );
					}
				}

				if( this.m_rcDescriptionRect.Width > 0 && this.m_rcDescriptionRect.Height > 0 ) 
				{
					using( Brush objBrush = new SolidBrush( Color.FromArgb( this.Opacity, Color.White  ) ) ) 
					{
						objGraphics.DrawString( this.Description, fntDescription, objBrush, this.m_rcDescriptionRect, sfFormat );
					}
				}
				
				if( bSelected ) 
				{
					// The focus rectangle is inset 10 px on the left and top and shrunk by 20, so
					// it sits inside the rounded background.
					Rectangle rcFocus = new Rectangle( (int)rcDraw.X + ITEM_STEP_OUT_ALPHA, (int)rcDraw.Y + ITEM_STEP_OUT_ALPHA, (int)rcClient.Width - ITEM_STEP_IN_ALPHA, (int)rcDraw.Height - ITEM_STEP_IN_ALPHA + 1 );
					if( rcFocus.Width > 0 && rcFocus.Height > 0 ) 
					{
						using( Pen objPen = new Pen( Color.FromArgb( 255, Color.White ), 1 ) ) 
						{
							objPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
							objGraphics.DrawRectangle( objPen, rcFocus );
						}
					}
				}

				objGraphics.Clip = objClip;
			}
		}
	}
}
