// Stand-in for the outside ImageBlender class, which no package registry serves: a small working
// replacement with only the members that Map.DrawBombEff calls.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace LLK
{
	public class ImageBlender
	{
		public enum BlendOperation
		{
			Blend_Lighten
		}

		/// <summary>
		/// Blends the source area at (srcX, srcY) into the destination area: with Blend_Lighten each
		/// destination pixel takes, channel by channel, the lighter of itself and the source pixel,
		/// and keeps its own alpha.
		/// </summary>
		public void BlendImages(Image destImage, int destX, int destY, int destWidth, int destHeight,
			Image srcImage, int srcX, int srcY, BlendOperation BlendOp)
		{
			Bitmap destBmp = (Bitmap)destImage;
			Bitmap srcBmp = (Bitmap)srcImage;
			BitmapData destData = destBmp.LockBits(new Rectangle(destX, destY, destWidth, destHeight), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData srcData = srcBmp.LockBits(new Rectangle(srcX, srcY, destWidth, destHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			int[] dest = new int[destWidth * destHeight];
			int[] src = new int[dest.Length];
			// A row of the locked area may be followed by the rest of the bitmap's row (Stride).
			for (int y = 0; y < destHeight; y++)
			{
				Marshal.Copy(destData.Scan0 + y * destData.Stride, dest, y * destWidth, destWidth);
				Marshal.Copy(srcData.Scan0 + y * srcData.Stride, src, y * destWidth, destWidth);
			}

			for (int i = 0; i < dest.Length; i++)
			{
				int pixel = dest[i] & unchecked((int)0xFF000000);
				for (int shift = 0; shift < 24; shift += 8)
				{
					pixel |= Math.Max((dest[i] >> shift) & 0xFF, (src[i] >> shift) & 0xFF) << shift;
				}
				dest[i] = pixel;
			}

			for (int y = 0; y < destHeight; y++)
			{
				Marshal.Copy(dest, y * destWidth, destData.Scan0 + y * destData.Stride, destWidth);
			}
			srcBmp.UnlockBits(srcData);
			destBmp.UnlockBits(destData);
		}
	}
}
