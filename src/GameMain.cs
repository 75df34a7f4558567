/*
 * Runs the game window after Main has loaded the images and the music list behind the splash. A 50
 * ms timer redraws each whole frame into the ScreenDraw buffer. Mouse clicks pick tiles through
 * the LineManager, and keys give a hint, reshuffle, pause or start over. Once two picks link, both
 * tiles leave the Map, explode in two slots and leave their path on screen until the explosion
 * ends. An emptied board starts a new one; otherwise the board is reshuffled until a linkable pair
 * exists. The input handlers set the shared fields, and the timer draws from them while advancing
 * the zoom and explosion frames.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using LLK.ACTION;
using LLK.UI;

namespace LLK
{
	/// <summary>
	/// 遊戲主視窗：joins the Map, the LineManager, the ScreenDraw buffer, the ScreenCursor and the
	/// BombPoints, and plays the background music as each board starts.
	/// </summary>
	public class GameMain : System.Windows.Forms.Form
	{
		// 地圖在視窗中的偏移
		private const int MapOffsetX = 10;
		private const int MapOffsetY = 10;
		// 爆炸效果的幀數（B1 到 B6）
		private const int BombFrameCount = 6;

		/// <summary>
		/// Fires every 50 ms, about 20 frames a second; each tick draws one whole frame and moves
		/// the zoom and the explosion on by one step.
		/// </summary>
		private System.Windows.Forms.Timer timerFrame;
		private System.ComponentModel.IContainer components = null;

		private SoundPlayList playList;
		private Map map;
		private LineManager lineManager;
		private ScreenDraw screenDraw;
		private ScreenCursor screenCursor;
		/// <summary>
		/// There is one explosion slot for each removed tile of a pair. Empty slots are skipped
		/// when drawing, and each new link replaces both slots.
		/// </summary>
		private BombPoint[] bombPoints = new BombPoint[] { new BombPoint(), new BombPoint() };
		/// <summary>
		/// Index of the explosion image drawn this tick, from 0 to BombFrameCount - 1; it is reset
		/// to 0 on each new link.
		/// </summary>
		private int bombFrame = 0;
		// 連線路徑，爆炸期間畫出
		private ArrayList pathPoints = null;
		// 提示的兩個單元格，下次點選前畫出
		private int[,] hintPoints = null;
		/// <summary>
		/// Tile kind passed with hintPoints to DrawPathPoints.
		/// </summary>
		private int hintID = 0;
		// 新地圖出現時的縮放
		private float zoom = 1.0f;
		/// <summary>
		/// While set, clicks are ignored and the frame uses the pause form of Map.Draw; keys still
		/// work.
		/// </summary>
		private bool isPause = false;

		public GameMain(ScreenObject screenObject, SoundPlayList soundPlayList)
		{
			InitializeComponent();

			playList = soundPlayList;
			map = new Map(screenObject, MapOffsetX, MapOffsetY);
			lineManager = new LineManager(map);
			screenCursor = new ScreenCursor();
			// Must follow InitializeComponent, which sets the ClientSize that sizes the buffers;
			// Flip draws the finished frame onto this window Graphics.
			screenDraw = new ScreenDraw(this.CreateGraphics(), this.ClientSize.Width, this.ClientSize.Height);

			// Runs before the timer starts, so the first frame already zooms the board in and the
			// first track is playing.
			StartBoard();
			timerFrame.Enabled = true;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗體設計器生成的代碼
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerFrame = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// timerFrame
			// 
			this.timerFrame.Interval = 50;
			this.timerFrame.Tick += new System.EventHandler(this.timerFrame_Tick);
			// 
			// GameMain
			// 
			this.ClientSize = new System.Drawing.Size(Map.TileRowCount * Map.TileWidth + 2 * MapOffsetX, Map.TileColCount * Map.TileHeight + 2 * MapOffsetY);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "GameMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "LLK - H: hint, R: reshuffle, P: pause, N: new game";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GameMain_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GameMain_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GameMain_MouseMove);
			this.MouseEnter += new System.EventHandler(this.GameMain_MouseEnter);
			this.MouseLeave += new System.EventHandler(this.GameMain_MouseLeave);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 應用程式的主進入點：the splash shows while the images and the music list load, then the
		/// game window runs; the splash closes itself through its scroll thread.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			GameLoading gameLoading = new GameLoading();
			gameLoading.Show();
			// No message loop runs while loading, and under Mono no Activated event paints the
			// splash before it, so its controls are painted here.
			foreach (Control control in gameLoading.Controls)
				control.Refresh();

			gameLoading.UpdateLoadingInfo("loading images");
			ScreenObject screenObject = new ScreenObject();

			gameLoading.UpdateLoadingInfo("loading music");
			SoundPlayList soundPlayList = new SoundPlayList();

			// Blocks until the game window closes; the window is handed the images and play list
			// loaded above.
			Application.Run(new GameMain(screenObject, soundPlayList));
		}

		/// <summary>
		/// A new board zooms in from a small size and starts the next background track.
		/// </summary>
		private void StartBoard()
		{
			// A pick left from the previous board would name a cell of the new one, so picks and
			// the hint are dropped.
			lineManager.Clear();
			hintPoints = null;
			zoom = 0.1f;
			// Each call takes the next track of the list, wrapping to the first after the last.
			SoundDevice.Play(playList.CurrentMusic());
		}

		// 畫出一幀
		private void timerFrame_Tick(object sender, System.EventArgs e)
		{
			// Fill, Surface and Flip work on the buffer's current image. Flip shows it and then
			// swaps buffers, so every tick redraws from the background up.
			screenDraw.Fill(Color.MidnightBlue);
			Graphics g = screenDraw.Surface();

			if (isPause)
			{
				map.Draw(g, true, 1);
			}
			else if (zoom < 1.0f)
			{
				map.Draw(g, zoom);
				// Zoom climbs by 0.15 a tick from 0.1 (0.25, 0.4, ...) and is capped at 1, so the
				// board reaches full size in about six ticks, roughly 300 ms.
				zoom = Math.Min(1.0f, zoom + 0.15f);
			}
			else
			{
				map.Draw(g);
			}
			// Removes any clip left by the Map drawing, so the marks, paths, explosions and cursor
			// below can reach the whole frame.
			g.ResetClip();

			// 一對中的第一個選取加上標記
			if (lineManager.Count % 2 == 1)
			{
				// With an odd count, the last pick still waits for its partner. Its X and Y are
				// column and row, which GetMapTile turns into the pixel rectangle outlined here.
				Line pick = lineManager.Items(lineManager.Count - 1);
				MapTile tile = map.GetMapTile(pick.X, pick.Y);
				g.DrawRectangle(Pens.Yellow, tile.X, tile.Y, tile.Width - 1, tile.Height - 1);
			}

			if (hintPoints != null)
			{
				// The hint stays drawn until the next click on a tile clears it.
				map.DrawPathPoints(g, hintPoints, hintID);
			}

			if (pathPoints != null)
			{
				map.DrawPathPoints(g, pathPoints);
			}

			DrawBombs(g);

			screenCursor.DrawCursor(g);
			// The Graphics is released before Flip shows the image it drew on.
			g.Dispose();

			screenDraw.Flip(0, 0);
		}

		// 爆炸效果：每幀一張，與正在畫的這一幀混合
		private void DrawBombs(Graphics g)
		{
			bool isBombing = false;
			foreach (BombPoint bombPoint in bombPoints)
			{
				if (bombPoint.IsEmpty)
					continue;

				MapTile tile = map.GetMapTile(bombPoint.CurrentPoint.X, bombPoint.CurrentPoint.Y);
				Bitmap bombEff = map.DrawBombEff(screenDraw.Image(), bombFrame, tile);
				g.DrawImage(bombEff, bombPoint.TransOffsetX(tile.X), bombPoint.TransOffsetY(tile.Y));
				// Each tick makes a new effect bitmap, so it is disposed right after drawing.
				bombEff.Dispose();
				isBombing = true;
			}

			// bombFrame advances only while an explosion shows. After a link it is 0 and the ticks
			// draw frames 0 to 5. The sixth tick raises it to 6, which empties both slots and
			// removes the link path.
			if (isBombing && ++bombFrame >= BombFrameCount)
			{
				foreach (BombPoint bombPoint in bombPoints)
				{
					bombPoint.SetEmpty();
				}
				pathPoints = null;
			}
		}

		private void GameMain_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left || isPause)
				return;

			// Null outside the board; an empty cell (ID 0) cannot be picked.
			MapTile tile = map.TranPointToMapTile(e.X, e.Y);
			if (tile == null || tile.ID == 0)
				return;

			// Any click on a tile ends the hint display.
			hintPoints = null;
			lineManager.Add(tile.Column, tile.Row, tile.ID);
			// Returns until a second pick is made; with one pick the frame outlines it in yellow.
			if (!lineManager.CanStartLink())
				return;

			ArrayList path;
			int turns;
			if (lineManager.TestLink(out path, out turns))
			{
				// 消去兩個方塊，並在它們的位置爆炸
				for (int i = 0; i < 2; i++)
				{
					Line cell = lineManager.Items(i);
					map.DestroyObject(cell.X, cell.Y);
					// Items 0 and 1 are the pair just linked; each slot gets its removed cell's
					// grid position.
					bombPoints[i] = new BombPoint(map, screenDraw.Image(), new Point(cell.X, cell.Y));
				}
				// A new link restarts the explosion from its first frame, even if an earlier one
				// was still playing.
				bombFrame = 0;
				pathPoints = path;
				lineManager.Clear();

				if (map.GetCount() == 0)
				{
					// 地圖已清空，開始新的一局
					map.ResetMap();
					// StartBoard clears the picks again, zooms the new board in and moves to the
					// next track.
					StartBoard();
				}
				else
				{
					// 沒有可以連接的一對時重新洗牌
					Line p1 = null;
					Line p2 = null;
					// SearchLine reports whether any linkable pair remains; the board is shuffled
					// until one does, so play goes on with a move available.
					while (!lineManager.SearchLine(ref p1, ref p2))
					{
						map.RandomRefresh();
					}
					// SearchLine leaves the pair it found in the LineManager, so it is cleared
					// before the next click adds a pick.
					lineManager.Clear();
				}
			}
			else
			{
				// 不能連接：丟掉較早的選取，較新的成為下一對的第一個
				lineManager.RemoveAt(0);
			}
		}

		private void GameMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.H:
					Line p1 = null;
					Line p2 = null;
					// A found pair is marked by its kind in a board-sized grid indexed by column
					// and row; with none found, no hint shows.
					if (lineManager.SearchLine(ref p1, ref p2))
					{
						hintPoints = new int[Map.TileRowCount, Map.TileColCount];
						hintID = p1.ID;
						hintPoints[p1.X, p1.Y] = hintID;
						hintPoints[p2.X, p2.Y] = hintID;
					}
					// Drops the pair SearchLine left behind, together with any pick the player had
					// made.
					lineManager.Clear();
					break;
				case Keys.R:
					// 洗牌後舊的選取和提示已不對
					map.RandomRefresh();
					lineManager.Clear();
					hintPoints = null;
					break;
				case Keys.P:
					isPause = !isPause;
					break;
				case Keys.N:
					// N starts over at once, even partway through a board.
					map.ResetMap();
					StartBoard();
					break;
			}
		}

		private void GameMain_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The cursor is drawn at this point on the next tick.
			screenCursor.CursorPoint = new Point(e.X, e.Y);
		}

		// 視窗內隱藏系統游標，改畫 ScreenCursor
		private void GameMain_MouseEnter(object sender, System.EventArgs e)
		{
			Cursor.Hide();
		}

		private void GameMain_MouseLeave(object sender, System.EventArgs e)
		{
			Cursor.Show();
		}
	}
}
