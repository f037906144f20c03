/*
 * Paints a progress bar itself into an offscreen bitmap. It draws an optional themed frame, then a
 * vertical gradient bar whose width is proportional to Value over Maximum, inset by Margin.All.
 * The finished bitmap is copied to the control in one step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Cydetec.Patch.InstallerApp.UI
{
    public class ProgressBarEx : ProgressBar
    {
        public ProgressBarEx()
        {
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>
        /// The offscreen bitmap covers the whole control, so skipping the background paint loses
        /// nothing.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // None... Helps control the flicker. 
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int inset = Margin.All; // The margin controls the sizing of the inner rect.

            using (Image offscreenImage = new Bitmap(Width, Height))
            {
                using (Graphics offscreen = Graphics.FromImage(offscreenImage))
                {
                    Rectangle rect = new Rectangle(0, 0, Width, Height);

                    // The themed frame is drawn only when visual styles are available and the
                    // margin leaves room for it.
                    if (ProgressBarRenderer.IsSupported && inset > 0)
                        ProgressBarRenderer.DrawHorizontalBar(offscreen, rect);

                    rect.Inflate(new Size(-inset, -inset)); // Deflate inner rect.
                    // E.g. Width 200 and Margin 2 give an inner width of 196; Value 25 of Maximum
                    // 100 gives 49 pixels.
                    rect.Width = (int) (rect.Width * ((double) Value / Maximum));
                    // Keeps the gradient brush's rectangle non-empty when Value is 0.
                    rect.Width = Math.Max(1, rect.Width); // Can't draw a rect with 0 width.

                    // Vertical gradient from BackColor at the top to ForeColor at the bottom.
                    using (LinearGradientBrush brush = new LinearGradientBrush(rect, this.BackColor,
                        this.ForeColor, LinearGradientMode.Vertical))
                    {
                        offscreen.FillRectangle(brush, inset, inset, rect.Width, rect.Height);
                    }
                    e.Graphics.DrawImage(offscreenImage, 0, 0);
                }
            }
        }
    }
}
