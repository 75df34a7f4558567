/*
 * Holds the board as a 19 by 12 grid of MapTile objects indexed [column, row]. initMap creates the
 * outer ring empty (ID 0) and fills the 17 by 10 interior from a shuffled array that holds each of
 * level IDs four times, with zeros elsewhere. The constructors take the image arrays from a
 * ScreenObject and then call initMap; ResetMap and RandomRefresh reshuffle later, and SetCell and
 * DestroyObject change single cells. Drawing, hit testing and path dots place a cell at index
 * times tile size plus the offset, and a nonzero ID draws image ID-1.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LLK.ACTION;

namespace LLK.UI
{
	public class Map
	{
		public const int TileRowCount = 19;
		public const int TileColCount = 12;
		public const int TileWidth = 31;
		public const int TileHeight = 34;
		public const int DotWidth = 16;
		public const int DotHeight = 16;
		public const int BombWidth = 61;
		public const int BombHeight = 60;

		/// <summary>
		/// The first index is the column (0 to 18, TileRowCount of them) and the second is the row
		/// (0 to 11); every method keeps this order.
		/// </summary>
		private MapTile[,] oMapTile;
		public MapTile[,] MapView
		{
			get{return oMapTile;}
		}

		#region Map methods
		/// <summary>
		/// Returns a 0/1 copy of the board in which empty cells and the cells named by StartPoint
		/// and EndPoint are 0 and the rest are 1, so the two chosen tiles read as empty; X is
		/// matched to the column, Y to the row.
		/// </summary>
		public int[,] TestMapArray(Line StartPoint, Line EndPoint)
		{
			int i, j;
			int[,] arMap = new int[TileRowCount, TileColCount];

			for(i=0; i < TileColCount; i++)
			{
				for(j=0; j < TileRowCount; j++)
				{
					// 如果坐标(X1,Y1)或(X2,Y2)的单元格，表示删除
					// 如果删除单元格，则它的值为0，否则值为非零	
					if(((StartPoint.X == j) && (StartPoint.Y == i)) || 
						((EndPoint.X == j) && (EndPoint.Y == i)) || (oMapTile[j, i].ID == 0))
					{
						// 删除单元格
						arMap[j, i] = 0;
					}
					else
					{
						arMap[j, i] = 1;
					}
				}  // end for j
			}  // end for i

			return arMap;
		}
		#endregion

		// 定义物体图片对象
		private Image[] objImage = null;
		private Image[] objImageL1 = null;
		private Image[] objImageL2 = null;
		private Bitmap[] objBombEff = null;
		private Image objDot = null;

		/// <summary>
		/// One entry per interior cell, 17 times 10 = 170; initMap fills the first level*4 entries,
		/// so level may be at most 42.
		/// </summary>
		private int[] array = new int[170];
		private int level = 0;

		private int offsetX = 0;
		private int offsetY = 0;

		#region Map构造函数
		/// <summary>
		/// Offsets are set before initMap because each tile's pixel position is fixed from them
		/// when the tile is created.
		/// </summary>
		public Map(ScreenObject screenObject, int Offset_X, int Offset_Y)
		{
			oMapTile = new MapTile[TileRowCount, TileColCount];

			level = 28;

			offsetX = Offset_X;
			offsetY = Offset_Y;

			objImage = screenObject.objImage;
			objImageL1 = screenObject.objImageL1;
			objImageL2 = screenObject.objImageL2;

			objBombEff = screenObject.objBombEff;
			objDot = screenObject.objDot;

			initMap();
		}
		public Map(ScreenObject screenObject, int iLevel, int Offset_X, int Offset_Y)
		{
			oMapTile = new MapTile[TileRowCount, TileColCount];

			level = iLevel;

			offsetX = Offset_X;
			offsetY = Offset_Y;

			objImage = screenObject.objImage;

			objImageL1 = screenObject.objImageL1;
			objImageL2 = screenObject.objImageL2;

			objBombEff = screenObject.objBombEff;
			objDot = screenObject.objDot;

			initMap();
		}
		#endregion

		public int Level
		{
			get{return this.level;}
			set{this.level = value;}
		}
		public int Offset_X
		{
			get{return this.offsetX;}
			// A new offset moves the clip, the path dots and the hit test at once, but tiles keep
			// their built positions until ResetMap rebuilds them.
			set{this.offsetX = value;}
		}
		public int Offset_Y
		{
			get{return this.offsetY;}
			set{this.offsetY = value;}
		}

		/// <summary>
		/// array must be cleared because initMap writes only the first level*4 entries, while the
		/// last shuffle scattered IDs over all 170 and those would be dealt again. The tiles must
		/// already exist.
		/// </summary>
		public void ResetMap()
		{
			int i = 0;
			int j = 0;
			for(i=0; i < array.Length; i++)
			{
				array[i] = 0;
			}
			
			for(i=0; i < TileColCount; i++)
			{
				for(j=0; j < TileRowCount; j++)
				{
					oMapTile[j, i].ID = 0;
				}
			}

			initMap();
		}

		private void initMap()
		{
			int i = 0;

			// 初始化游戏地图数组 LLK.UI.Map.array
			for(i=0; i < level; i++)
			{
				array[i*4] = i+1;
				array[i*4+1] = i+1;
				array[i*4+2] = i+1;
				array[i*4+3] = i+1;
			}  // end for i

			// 打乱数组
			RandomObject(array);

			// 总共 TileColCount * TileRowCount 个单元格
			// 即 228 个单元格
			for(i=0; i < TileColCount; i++)
			{
				int j = 0;

				for(j=0; j < TileRowCount; j++)
				{
					// 对于边框单元格
					if((j == 0) || (j == TileRowCount-1))
					{
						oMapTile[j, i] = new MapTile(j*TileWidth + offsetX, i*TileHeight + offsetY, 0, j, i);
					}
					else if((i == 0) || (i == TileColCount-1))
					{
						oMapTile[j, i] = new MapTile(j*TileWidth + offsetX, i*TileHeight + offsetY, 0, j, i);
					}
				}
			}  // end for i

			// Cell (j, i) takes entry (i-1)*17 + (j-1), so (1,1) takes 0 and (17,10) takes 9*17 +
			// 16 = 169, the last.
			for(i=1; i < TileColCount-1; i++)
			{
				int j = 0;

				for(j=1; j < TileRowCount-1; j++)
				{
					// i = 1, 2, 3, ... 9, 10
					// 总共 10 行
					oMapTile[j, i] = new MapTile(j*TileWidth + offsetX, i*TileHeight + offsetY, array[(i-1)*(TileRowCount-2) + (j-1)], j, i);
				}
			}  // end for i
		}

		/// <summary>
		/// Fisher-Yates shuffle in place: each pass swaps a random slot from [0, index) into the
		/// last unshuffled slot and then shrinks the range. For length 3, slot 2 is drawn from 0-2,
		/// then slot 1 from 0-1.
		/// </summary>
		private void RandomObject(int[] array)
		{
			Random ra = new Random(DateTime.Now.Millisecond);

			int index = array.Length;
			int npos;
			int tmp;
			while(index > 0)
			{
				npos = ra.Next(index);
				tmp = array[npos];

				array[npos] = array[index-1];
				array[index-1] = tmp;

				index--;
			}  // end while
		}

		public void Draw(Graphics g)
		{
			Draw(g,1.0f);
		}
		/// <summary>
		/// Scales each tile about its centre: at Zoom 0.5 a 31-pixel tile is drawn 15.5 wide and
		/// shifted 7.75 right.
		/// </summary>
		public void Draw(Graphics g,float Zoom)
		{
			// The clip covers the board, 589 by 408 pixels, and stays set on g after return.
			g.SetClip(new Rectangle(offsetX,offsetY,TileRowCount*TileWidth, TileColCount*TileHeight));

			// 绘制游戏地图单元格
			for(int y=0; y < TileColCount; y++)
			{
				int x;
				for(x=0; x < TileRowCount; x++)
				{
					if(oMapTile[x, y].ID != 0)
					{
						g.DrawImage(objImage[oMapTile[x,y].ID-1], oMapTile[x,y].X+(oMapTile[x,y].Width-oMapTile[x,y].Width*Zoom)/2, oMapTile[x,y].Y+(oMapTile[x,y].Height-oMapTile[x,y].Height*Zoom)/2,oMapTile[x,y].Width*Zoom, oMapTile[x,y].Height*Zoom);
					}
				}  // end for x
			}  // end for y
		}
		public void Draw(Graphics g, bool IsGrayScale, int Lv)
		{
			g.SetClip(new Rectangle(offsetX,offsetY,TileRowCount*TileWidth, TileColCount*TileHeight));
			// 绘制游戏地图单元格
			for(int y=0; y < TileColCount; y++)
			{
				int x;
				for(x=0; x < TileRowCount; x++)
				{
					if(oMapTile[x, y].ID != 0)
					{
						Image objectImage = null;
						if(IsGrayScale)
						{
							if(Lv==1)
								objectImage = objImageL1[oMapTile[x,y].ID-1];
							else
								objectImage = objImageL2[oMapTile[x,y].ID-1];
						}
						else
						{
							objectImage = objImage[oMapTile[x,y].ID-1];
						}

						g.DrawImage(objectImage, oMapTile[x,y].X, oMapTile[x,y].Y, oMapTile[x,y].Width, oMapTile[x,y].Height);
					}  // end if
				}  // end for x
			}  // end for y
		}

		/// <summary>
		/// PathPoints is indexed [column, row]; +7 and +9 centre the 16-pixel dot in a 31 by 34
		/// tile, from (31-16)/2 rounded down and (34-16)/2.
		/// </summary>
		public void DrawPathPoints(Graphics g, int[,] PathPoints, int PathID)
		{
			for(int i=0; i < TileColCount; i++)
			{
				for(int j=0; j < TileRowCount; j++)
				{
					if(PathPoints[j,i] == PathID)
					{
						g.DrawImage(objDot, j*TileWidth + offsetX + 7, i*TileHeight + offsetY + 9, DotWidth, DotHeight);
					}
				}
			}
		}

		public void DrawPathPoints(Graphics g, ArrayList PathPoints)
		{
			for(int i=0; i < PathPoints.Count; i++)
			{
				Point pt = (Point)PathPoints[i];
				g.DrawImage(objDot, pt.X*TileWidth + offsetX + 7, pt.Y*TileHeight + offsetY + 9, DotWidth, DotHeight);
			}
		}

		public Bitmap DrawBombEff(Bitmap SurfaceImage, int FrameIndex, MapTile mapTile)
		{
			// Centres the 61 by 60 region on the tile, with (61-31)/2 = 15 and (60-34)/2 = 13; the
			// region must lie inside SurfaceImage for Clone to succeed.
			int x = mapTile.X - 15;
			int y = mapTile.Y - 13;
			ImageBlender imgBlender = new ImageBlender();

			Bitmap bmpBombEff = (Bitmap)this.objBombEff[FrameIndex].Clone();

			Bitmap bmpBackground = SurfaceImage.Clone(new Rectangle(x, y, BombWidth, BombHeight), PixelFormat.Format24bppRgb);

			imgBlender.BlendImages(bmpBombEff, 0, 0, bmpBombEff.Width,bmpBombEff.Height, bmpBackground, 0, 0, ImageBlender.BlendOperation.Blend_Lighten);
			
			try
			{
				// The copy is made before finally disposes both working bitmaps, so it survives
				// them, and the caller owns it.
				return (Bitmap)bmpBombEff.Clone();
			}
			finally
			{
				bmpBombEff.Dispose();
				bmpBackground.Dispose();
			}
		}

		// 返回当前鼠标坐标下的对应的 MapTile 对象
		public MapTile TranPointToMapTile(int PointX, int PointY)
		{
			// Ceiling division minus one maps pixels (k*31, (k+1)*31] to column k: x 31 gives 0, x
			// 45 gives 1, and x 0 gives -1, which returns null. Rows use 34 the same way.
			int x = PointX - offsetX;
			int y = PointY - offsetY;
			
			int tileX;
			int tileY;

			if(x % TileWidth != 0)
			{
				tileX = x/TileWidth + 1;
			}
			else
			{
				tileX = x/TileWidth;
			}

			if(y % TileHeight != 0)
			{
				tileY = y/TileHeight + 1;
			}
			else
			{
				tileY = y/TileHeight;
			}
	
			tileX = tileX - 1;
			tileY = tileY - 1;

			if(tileX >= 0 && tileX < TileRowCount && tileY >= 0 && tileY < TileColCount)
			{
				try
				{
					return oMapTile[tileX, tileY];
				}
				catch(IndexOutOfRangeException)
				{
					return null;
				}
			}  // end if
			else
			{
				return null;
			}
		}

		public int GetCount()
		{
			int count=0;
			for(int y=0; y<TileRowCount;y++)
			{
				int x=0;
				for(x=0;x<TileColCount;x++)
				{
					if(oMapTile[y,x].ID>0)
					{
						count++;
					}
				}
			}
			return count;
		}
		/// <summary>
		/// Each Line holds the column in X, the row in Y and the ID.
		/// </summary>
		public ArrayList GetObjectList()
		{
			ArrayList objects = new ArrayList();
			for(int y=0; y<TileRowCount;y++)
			{
				int x=0;
				for(x=0;x<TileColCount;x++)
				{
					if(oMapTile[y,x].ID>0)
					{
						Line l = new Line();
						l.X = y;
						l.Y = x;
						l.ID = oMapTile[y,x].ID; 

						objects.Add(l);
					}
				}
			}

			return objects;
		}

		/// <summary>
		/// Both passes scan in the same order, so the shuffled IDs return to exactly the occupied
		/// cells: empty cells stay empty and every ID keeps its count.
		/// </summary>
		public void RandomRefresh()
		{
			int nCount = GetCount();
			if(nCount > 0)
			{
				int[] arr = new int[nCount];
				nCount = 0;
				
				for(int y=0; y<TileRowCount;y++)
				{
					for(int x=0;x<TileColCount;x++)
					{
						if(oMapTile[y,x].ID>0)
						{
							arr[nCount] = oMapTile[y,x].ID;
							nCount++;
						}  // end if
					}  // end for
				}  // end for

                // 随机排序
				this.RandomObject(arr);

				nCount = 0;
				for(int y=0;y<TileRowCount;y++)
				{
					for(int x=0;x<TileColCount;x++)
					{
						if(oMapTile[y,x].ID>0)
						{
							oMapTile[y,x].ID = arr[nCount];
							nCount++;
						}  // end if
					}  // end for
				}  // end for
			}
		}

		// 修改 MapTile
		#region public void SetCell(int x, int y, int ImageID)
		public void SetCell(int x, int y, int ImageID)
		{
			oMapTile[x, y].ID = ImageID;
		}
		#endregion

		#region public void DestroyObject(int x, int y)
		public void DestroyObject(int x, int y)
		{
			// 修改 Cell 为空
			oMapTile[x,y].ID = 0;
		}
		#endregion

		#region GetMapTile
		public MapTile GetMapTile(int x, int y)
		{
			return oMapTile[x,y];
		}
		#endregion
	}
}
