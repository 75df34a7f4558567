/*
 * Keeps two same-sized bitmaps for double buffering, with one Boolean choosing which is the front
 * image (returned by Surface and Image) and which is the back one (returned by BackSurface and
 * BackImage). Callers draw on the front surface, then Flip copies that bitmap onto the Graphics
 * given at construction and swaps the roles, so the next drawing goes to the other bitmap. The
 * image methods edit pixels in place through LockBits as 24-bit blue-green-red rows, either on the
 * front image or on any bitmap passed in.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace LLK.UI
{
    /// <summary>
    /// 图片缓冲器。用于双缓冲。
    /// </summary>
    public class ScreenDraw
    {
        private Bitmap bakBmp = null;
        private Bitmap priBmp = null;
        private Graphics g = null;
        /// <summary>
        /// False makes priBmp the front bitmap and bakBmp the back one; each Flip toggles it.
        /// </summary>
        private bool canFlip = false;

        #region ScreenBuffer constructions
        /// <summary>
        /// The Graphics is kept as given and never disposed here; it must stay usable for every
        /// later Flip.
        /// </summary>
        public ScreenDraw(Graphics Surface, int Width, int Height)
        {
            this.bakBmp = new Bitmap(Width, Height);
            this.priBmp = new Bitmap(Width, Height);
            this.g = Surface;
        }
        #endregion

        public void Flip(int x, int y)
        {
            // Shows the front bitmap before toggling, so what was just drawn through Surface
            // appears and Surface then returns the other bitmap.
            this.g.DrawImage(this.Image(), x, y);
            this.canFlip = !this.canFlip;
        }

        public void Fill(Color color)
        {
            Graphics dc = this.Surface();
            RectangleF rectF = dc.ClipBounds;
            SolidBrush brush = new SolidBrush(color);
            // Widens the clip rectangle by one unit right and down; the brush and the Graphics
            // from Surface are disposed here.
            dc.FillRectangle(brush, rectF.Left, rectF.Top, rectF.Width + 1, rectF.Height + 1);
            brush.Dispose();
            dc.Dispose();
        }

        /// <summary>
        /// Each call makes a new Graphics from the bitmap, which the caller owns and should
        /// dispose, as Fill does.
        /// </summary>
        public Graphics BackSurface()
        {
            if (this.canFlip)
                return Graphics.FromImage(this.priBmp);
            else
                return Graphics.FromImage(this.bakBmp);
        }

        /// <summary>
        /// Always draws on the bitmap Image returns, so drawing here is what the next Flip shows.
        /// </summary>
        public Graphics Surface()
        {
            if (this.canFlip)
                return Graphics.FromImage(this.bakBmp);
            else
                return Graphics.FromImage(this.priBmp);
        }

        public Bitmap Image()
        {
            if (this.canFlip)
                return this.bakBmp;
            else
                return this.priBmp;
        }

        /// <summary>
        /// The bitmap that becomes Image after the next Flip.
        /// </summary>
        public Bitmap BackImage()
        {
            if (this.canFlip)
                return this.priBmp;
            else
                return this.bakBmp;
        }

        #region Image mothod
        /// <summary>
        /// 转灰度图。
        /// </summary>
        public unsafe bool GrayScale()
        {
            //24位
            Bitmap bmp = this.Image();
            // Format24bppRgb gives three bytes per pixel in blue, green, red order; ReadWrite
            // makes changes go back to the bitmap on UnlockBits.
            BitmapData bmData1 = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int scanline = bmData1.Stride;
            IntPtr Scan01 = bmData1.Scan0;
            byte *p1 = (byte*)(void*)Scan01;
            // Stride may exceed width times three because rows are padded, e.g. width 10 and
            // stride 32 leave 2 bytes to skip at each row end.
            int nOffset = scanline - bmp.Width * 3;
            byte red, green, blue;
            for (int y = 0; y < bmp.Height; ++y)
            {
                for (int x = 0; x < bmp.Width; ++x)
                {
                    blue = *p1;
                    green = *(p1 + 1);
                    red = *(p1 + 2);

                    // Weighted sum with red, green and blue weights 0.299, 0.587 and 0.114; e.g.
                    // 200, 100, 50 gives 124.2, cut to 124 and written to all three bytes.
                    byte newColor = (byte)(0.299 * red + 0.587 * green + 0.114 * blue);
                    *(p1 + 2) = newColor;
                    *(p1 + 1) = newColor;
                    *p1 = newColor;

                    p1 += 3;
                } //for x
                p1 += nOffset;
            } //for y

            bmp.UnlockBits(bmData1);
            // Always returns true.
            return true;
        }

        /// <summary>
        /// Same loop as the instance GrayScale, but on the bitmap passed in rather than the front
        /// image.
        /// </summary>
        public static unsafe bool GrayScale(Bitmap b)
        {
            //24位
            BitmapData bmData1 = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int scanline = bmData1.Stride;
            IntPtr Scan01 = bmData1.Scan0;
            byte *p1 = (byte*)(void*)Scan01;
            int nOffset = scanline - b.Width * 3;
            byte red, green, blue;
            for (int y = 0; y < b.Height; ++y)
            {
                for (int x = 0; x < b.Width; ++x)
                {
                    blue = *p1;
                    green = *(p1 + 1);
                    red = *(p1 + 2);

                    byte newColor = (byte)(0.299 * red + 0.587 * green + 0.114 * blue);
                    *(p1 + 2) = newColor;
                    *(p1 + 1) = newColor;
                    *p1 = newColor;

                    p1 += 3;
                } //for x
                p1 += nOffset;
            } //for y

            b.UnlockBits(bmData1);
            return true;
        }

        /// <summary>
        /// 底片。
        /// </summary>
        public unsafe bool Invert()
        {
            //24位
            Bitmap bmp = this.Image();
            BitmapData bmData1 = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int scanline = bmData1.Stride;
            IntPtr Scan01 = bmData1.Scan0;
            byte *p1 = (byte*)(void*)Scan01;
            // Treats each row as Width*3 independent bytes, since inversion is the same for every
            // channel.
            int width = bmp.Width * 3;
            int nOffset = scanline - bmp.Width * 3;
            for (int y = 0; y < bmp.Height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    *p1 = (byte)(255 - *p1);
                    p1++;
                }
                p1 += nOffset;
            }

            bmp.UnlockBits(bmData1);
            return true;
        }

        /// <summary>
        /// Static twin of Invert for any bitmap; e.g. a byte of 30 becomes 225.
        /// </summary>
        public static unsafe bool Invert(Bitmap b)
        {
            //24位
            BitmapData bmData1 = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int scanline = bmData1.Stride;
            IntPtr Scan01 = bmData1.Scan0;
            byte *p1 = (byte*)(void*)Scan01;
            int width = b.Width * 3;
            int nOffset = scanline - b.Width * 3;
            for (int y = 0; y < b.Height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    *p1 = (byte)(255 - *p1);
                    p1++;
                }
                p1 += nOffset;
            }

            b.UnlockBits(bmData1);
            return true;
        }

        /// <summary>
        /// Gamma值改变。
        /// </summary>
        public static unsafe bool Gamma(Bitmap b, double red, double green, double blue)
        {
            // Each factor must lie in 0.2 to 5; otherwise false is returned before the bitmap is
            // touched.
            if ((red < 0.2 || red > 5) || (green < 0.2 || green > 5) || (blue < 0.2 || blue > 5))
                return false;

            byte[] gammaR = new byte[256];
            byte[] gammaG = new byte[256];
            byte[] gammaB = new byte[256];

            for (int i = 0; i < 256; ++i)
            {
                // Lookup tables map each of the 256 levels once, with output 255 *
                // (i/255)^(1/factor) rounded by adding 0.5; e.g. i 64 with factor 2 gives 127.75 +
                // 0.5, so 128. Factors above 1 brighten and factors below 1 darken.
                gammaR[i] = (byte)Math.Min(255, (int)((255.0 * Math.Pow(i / 255.0, 1.0 / red)) + 0.5));
                gammaG[i] = (byte)Math.Min(255, (int)((255.0 * Math.Pow(i / 255.0, 1.0 / green)) + 0.5));
                gammaB[i] = (byte)Math.Min(255, (int)((255.0 * Math.Pow(i / 255.0, 1.0 / blue)) + 0.5));
            }

            //24位
            BitmapData bmData1 = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int scanline = bmData1.Stride;
            IntPtr Scan01 = bmData1.Scan0;
            byte *p1 = (byte*)(void*)Scan01;
            int nOffset = scanline - b.Width * 3;
            for (int y = 0; y < b.Height; ++y)
            {
                for (int x = 0; x < b.Width; ++x)
                {
                    *(p1 + 2) = gammaR[*(p1 + 2)];
                    *(p1 + 1) = gammaG[*(p1 + 1)];
                    *p1 = gammaB[*(p1)];
                    p1 += 3;
                } //for x
                p1 += nOffset;
            } //for y

            b.UnlockBits(bmData1);
            return true;
        }

        public static unsafe bool Color(Bitmap b, int red, int green, int blue)
        {
            // Offsets outside -255 to 255 return false without changing anything.
            if (red < -255 || red > 255 || green < -255 || green > 255 || blue < -255 || blue > 255)
                return false;

            //24位
            BitmapData bmData1 = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int scanline = bmData1.Stride;
            IntPtr Scan01 = bmData1.Scan0;
            byte *p1 = (byte*)(void*)Scan01;
            int nOffset = scanline - b.Width * 3;
            int nPixel;
            for (int y = 0; y < b.Height; ++y)
            {
                for (int x = 0; x < b.Width; ++x)
                {
                    // Adds the offset and clamps to 0..255 per channel: red 200 plus 100 gives
                    // 255, and blue 30 plus -50 gives 0.
                    nPixel = *(p1 + 2) + red;
                    nPixel = (Math.Max(nPixel, 0));
                    *(p1 + 2) = (byte)(Math.Min(255, nPixel));

                    nPixel = *(p1 + 1) + green;
                    nPixel = (Math.Max(nPixel, 0));
                    *(p1 + 1) = (byte)(Math.Min(255, nPixel));

                    nPixel = *(p1) + blue;
                    nPixel = (Math.Max(nPixel, 0));
                    *p1 = (byte)(Math.Min(255, nPixel));

                    p1 += 3;
                } //for x
                p1 += nOffset;
            } //for y

            b.UnlockBits(bmData1);
            return true;
        }
        #endregion
    }
}
