/*
 * Checks ScreenObject started in a folder that holds the plain tile images plus one ready greyed
 * image. It must load all three tile sets, the explosion frames and the dot. It must also write
 * each missing _L2 image and keep the _L1 file it found.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LLK.UI;
using Xunit;

namespace LLK.Tests
{
	public class ScreenObjectTests
	{
		[Fact]
		public void FirstStartWritesTheGreyedSetsAndKeepsAnExistingOne()
		{
			string dir = Path.Combine(Path.GetTempPath(), "llk-images-" + Guid.NewGuid().ToString("N"));
			string images = Path.Combine(dir, "Images");
			Directory.CreateDirectory(images);
			// Files with _L in the name are left out, so the darker sets must be made from the
			// plain tiles.
			foreach (string file in Directory.GetFiles("Images"))
			{
				if (!file.Contains("_L"))
					File.Copy(file, Path.Combine(images, Path.GetFileName(file)));
			}
			using (Bitmap kept = new Bitmap(31, 34, PixelFormat.Format24bppRgb))
			{
				using (Graphics g = Graphics.FromImage(kept))
					g.Clear(Color.Magenta);
				// A magenta 1_L1.bmp; if it survives loading, an existing file is used as found.
				kept.Save(Path.Combine(images, "1_L1.bmp"), ImageFormat.Bmp);
			}

			string old = Environment.CurrentDirectory;
			// ScreenObject reads the Images folder relative to the working folder.
			Environment.CurrentDirectory = dir;
			try
			{
				ScreenObject screenObject = new ScreenObject();

				for (int i = 0; i < 39; i++)
				{
					Assert.NotNull(screenObject.objImage[i]);
					Assert.NotNull(screenObject.objImageL1[i]);
					Assert.NotNull(screenObject.objImageL2[i]);
					Assert.True(File.Exists(Path.Combine(images, (i + 1) + "_L2.bmp")));
				}
				Assert.All(screenObject.objBombEff, Assert.NotNull);
				Assert.NotNull(screenObject.objDot);

				Color tile = ((Bitmap)screenObject.objImage[1]).GetPixel(5, 5);
				Color l1 = ((Bitmap)screenObject.objImageL1[1]).GetPixel(5, 5);
				Color l2 = ((Bitmap)screenObject.objImageL2[1]).GetPixel(5, 5);
				// The L1 set is each channel darkened by 200 and the L2 set by 150, floored at 0,
				// so a channel of 230 gives 30 and 80.
				Assert.Equal(new[] { Math.Max(0, tile.R - 200), Math.Max(0, tile.G - 200), Math.Max(0, tile.B - 200) }, new int[] { l1.R, l1.G, l1.B });
				Assert.Equal(new[] { Math.Max(0, tile.R - 150), Math.Max(0, tile.G - 150), Math.Max(0, tile.B - 150) }, new int[] { l2.R, l2.G, l2.B });

				Assert.Equal(Color.Magenta.ToArgb(), ((Bitmap)screenObject.objImageL1[0]).GetPixel(5, 5).ToArgb());
			}
			finally
			{
				// Restored even when an assertion fails, since later tests rely on the working
				// folder.
				Environment.CurrentDirectory = old;
			}
		}
	}
}
