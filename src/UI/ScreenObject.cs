/*
 * Loads the 39 object images, their _L1 and _L2 variants, six effect frames and the dot image from
 * ./Images. The constructor first writes any missing _L1 or _L2 file, because InitObjImage then
 * loads all of them and Image.FromFile throws on a missing file.
 */
using System.Drawing;

namespace LLK.UI
{
	public class ScreenObject
	{
		public Image[] objImage = new Image[39];
		public Image[] objImageL1 = new Image[39];
		public Image[] objImageL2 = new Image[39];
	
		public Bitmap[] objBombEff = new Bitmap[6];
		public Image objDot = null;

		public ScreenObject()
		{
			// 创建所有物体的灰度级 1、2 的图片
			InitCreateL1L2Image();

			// 初始化游戏所有物品单元格形状
			InitObjImage();
		}

		/// <summary>
		/// Disposes only the objImage entries.
		/// </summary>
		~ScreenObject()
		{
			foreach(Image img in objImage)
			{
				if(img != null)
					img.Dispose();
			}  // end foreach
		}

		private void InitObjImage()
		{
			for(int i=0; i<39; i++)
			{
				// Index i holds the image for ID i+1, matching Map's objImage[ID-1].
				objImage[i] = Image.FromFile(@"./Images/"+(i+1).ToString()+".bmp");
				objImageL1[i] = Image.FromFile(@"./Images/"+(i+1).ToString()+@"_L1.bmp");
				objImageL2[i] = Image.FromFile(@"./Images/"+(i+1).ToString()+@"_L2.bmp");

				if(i < 6)
				{
					// A 32-bit ARGB copy: under Mono, MakeTransparent on a 24-bit bitmap turns black into
					// opaque white.
					Image frame = Image.FromFile(@"./Images/B"+(i+1).ToString()+".bmp");
					objBombEff[i] = new Bitmap(frame);
					frame.Dispose();
					objBombEff[i].MakeTransparent(Color.Black);
				}
			}

			// 加载箭头图形
			objDot = Image.FromFile(@"./Images/dots.gif");
		}

		// 创建所有物体的灰度级 1、2 的图片
		private void InitCreateL1L2Image()
		{
			// 获取游戏图片数量
			int iLength = 39;

            // 设置 L1 灰度条图片
			for(int i=1; i<=iLength; i++)
			{
                // 如果存在 L1 结尾的图片，则跳过该项
				if(System.IO.File.Exists(@"./Images/"+ i.ToString() + "_L1.bmp"))
					continue;

				// Each missing _L1 file is made from the base image by ScreenDraw.Color with -200
				// three times, and each _L2 file with -150; existing files are kept.
				Bitmap bmp = (Bitmap)Image.FromFile(@"./Images/" + i + ".bmp", false);
				ScreenDraw.Color(bmp, -200, -200, -200);
				bmp.Save(@"./Images/" + i + "_L1.bmp");
				bmp.Dispose();
			}

            // 设置 L2 灰度条图片
			for(int i=1; i<=iLength; i++)
			{
				if(System.IO.File.Exists(@"./Images/"+ i.ToString() + "_L2.bmp"))
					continue;

				Bitmap bmp = (Bitmap)Image.FromFile(@"./Images/" + i + ".bmp", false);
				ScreenDraw.Color(bmp, -150, -150, -150);
				bmp.Save(@"./Images/" + i + "_L2.bmp");
				bmp.Dispose();
			}
		}
	}
}
