/*
 * Checks the ScreenDraw double buffer and its static pixel effects on small solid bitmaps.
 */
using System.Drawing;
using System.Drawing.Imaging;
using LLK.UI;
using Xunit;

namespace LLK.Tests
{
	public class ScreenDrawTests
	{
		private static Bitmap Solid(Color color)
		{
			// A 3 x 2 bitmap in one colour, so an effect must change every pixel alike.
			Bitmap bmp = new Bitmap(3, 2, PixelFormat.Format24bppRgb);
			using (Graphics g = Graphics.FromImage(bmp))
				g.Clear(color);
			return bmp;
		}

		[Fact]
		public void FlipShowsTheDrawnFrameAndSwapsTheBuffers()
		{
			Bitmap window = new Bitmap(4, 4);
			ScreenDraw screenDraw = new ScreenDraw(Graphics.FromImage(window), 4, 4);
			Bitmap front = screenDraw.Image();
			Bitmap back = screenDraw.BackImage();

			screenDraw.Fill(Color.Red);
			// Fill paints the current image, and Flip copies it to the window at (0, 0) and then
			// swaps. The former back bitmap becomes the one Surface draws on, while the shown
			// frame keeps its red.
			screenDraw.Flip(0, 0);

			Assert.Equal(Color.Red.ToArgb(), window.GetPixel(3, 3).ToArgb());
			Assert.Same(back, screenDraw.Image());
			Assert.Same(front, screenDraw.BackImage());
			using (Graphics g = screenDraw.Surface())
				g.FillRectangle(Brushes.Blue, 0, 0, 4, 4);
			Assert.Equal(Color.Blue.ToArgb(), back.GetPixel(0, 0).ToArgb());
			Assert.Equal(Color.Red.ToArgb(), front.GetPixel(0, 0).ToArgb());
		}

		[Fact]
		public void EffectsKeepEachChannelInRange()
		{
			Bitmap red = Solid(Color.FromArgb(255, 0, 0));
			Assert.True(ScreenDraw.GrayScale(red));
			// Pure red comes out as gray 76 in every channel.
			Assert.Equal(Color.FromArgb(76, 76, 76).ToArgb(), red.GetPixel(1, 1).ToArgb());

			Bitmap colour = Solid(Color.FromArgb(200, 50, 10));
			Assert.True(ScreenDraw.Invert(colour));
			// Invert takes each channel from 255, so 200, 50, 10 give 55, 205, 245; inverting
			// again restores the colour.
			Assert.Equal(Color.FromArgb(55, 205, 245).ToArgb(), colour.GetPixel(2, 1).ToArgb());
			ScreenDraw.Invert(colour);
			Assert.Equal(Color.FromArgb(200, 50, 10).ToArgb(), colour.GetPixel(2, 1).ToArgb());

			// Adding 100, -100 and 0: 300 clamps to 255, -50 clamps to 0, and 10 stays.
			Assert.True(ScreenDraw.Color(colour, 100, -100, 0));
			Assert.Equal(Color.FromArgb(255, 0, 10).ToArgb(), colour.GetPixel(0, 0).ToArgb());
		}

		[Fact]
		public void GammaRefusesAFactorOutOfRange()
		{
			Bitmap bmp = Solid(Color.FromArgb(64, 64, 64));
			// Factors 0.1 and 5.5 are refused and leave the pixels as they were.
			Assert.False(ScreenDraw.Gamma(bmp, 0.1, 1, 1));
			Assert.False(ScreenDraw.Gamma(bmp, 1, 1, 5.5));
			Assert.Equal(Color.FromArgb(64, 64, 64).ToArgb(), bmp.GetPixel(0, 0).ToArgb());

			// A factor of 2 on 64 matches 255 × (64/255)^(1/2) ≈ 127.7, read back as 128.
			Assert.True(ScreenDraw.Gamma(bmp, 2, 2, 2));
			Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), bmp.GetPixel(0, 0).ToArgb());
		}
	}
}
