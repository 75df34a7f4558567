/*
 * Shows a borderless, topmost splash window with a banner label that a worker thread scrolls left
 * until the label's right edge is inside the window; the window then closes itself. Load starts
 * ScrollText. Every scroll step runs on the UI thread, and the worker waits for each one. Closing
 * sets isClose so the loop stops early, and Closed aborts the worker if it is still running.
 * Callers can show progress text through UpdateLoadingInfo.
 */
using System;
using System.Threading;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LLK
{
	/// <summary>
	/// UIGameLoading 的摘要描述。
	/// </summary>
	public class GameLoading : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label TextInfo;
		private System.Windows.Forms.Label LoadingInfo;
		// 執行文字滾動的線程
		private Thread updateScrollText = null;
		// 標示視窗是否已經被關閉
		private bool isClose = false;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// 設計的必需變數
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public GameLoading()
		{
			//
			// Windows 窗體項目的必需支持
			//
			Control.CheckForIllegalCrossThreadCalls = false;

			InitializeComponent();
		}

		/// <summary>
		/// 清理任何正在使用的資源。
		/// </summary>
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
		/// <summary>
		/// 設計器支持所需的方法 - 不要使用代碼編輯器修改
		/// 此方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GameLoading));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.TextInfo = new System.Windows.Forms.Label();
			this.LoadingInfo = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(400, 200);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// TextInfo
			// 
			this.TextInfo.AutoSize = true;
			this.TextInfo.BackColor = System.Drawing.Color.DarkBlue;
			this.TextInfo.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.TextInfo.ForeColor = System.Drawing.Color.Gainsboro;
			this.TextInfo.Location = new System.Drawing.Point(145, 208);
			this.TextInfo.Name = "TextInfo";
			this.TextInfo.Size = new System.Drawing.Size(819, 12);
			this.TextInfo.TabIndex = 1;
			this.TextInfo.Text = "欢迎！ ";
			// 
			// LoadingInfo
			// 
			this.LoadingInfo.AutoSize = true;
			this.LoadingInfo.BackColor = System.Drawing.Color.White;
			this.LoadingInfo.Location = new System.Drawing.Point(16, 240);
			this.LoadingInfo.Name = "LoadingInfo";
			this.LoadingInfo.Size = new System.Drawing.Size(0, 12);
			this.LoadingInfo.TabIndex = 3;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.DarkBlue;
			this.panel1.ForeColor = System.Drawing.Color.White;
			this.panel1.Location = new System.Drawing.Point(0, 207);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(400, 18);
			this.panel1.TabIndex = 4;
			// 
			// GameLoading
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(400, 272);
			this.ControlBox = false;
			this.Controls.Add(this.LoadingInfo);
			this.Controls.Add(this.TextInfo);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GameLoading";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "GameLoading";
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.White;
			this.Activated += new System.EventHandler(this.GameLoading_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.GameLoading_Closing);
			this.Closed += new System.EventHandler(this.GameLoading_Closed);
			this.Load += new System.EventHandler(this.GameLoading_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// 更新正在讀取什麼的提示資訊
		/// </summary>
		/// <param name="Msg">要更新的資訊</param>
		public void UpdateLoadingInfo(string Msg)
		{
			// Refresh repaints the label at once instead of waiting for the message loop.
			LoadingInfo.Text = Msg;
			LoadingInfo.Refresh();
			this.ResumeLayout();
		}


		private void GameLoading_Activated(object sender, System.EventArgs e)
		{
			this.Refresh();
			this.pictureBox1.Refresh();
			
		}


		/// <summary>
		/// 滾動文字
		/// </summary>
		private void ScrollText()
		{
			bool find = false;
			int scrollModel = 0;
			while(true)
			{
				// The controls belong to the UI thread, so each step runs there and is waited for.
				// Under Mono, Load comes before the handle is finished, when Invoke would run the
				// step on this thread; BeginInvoke always queues it.
				this.EndInvoke(this.BeginInvoke((MethodInvoker)delegate
				{
					// Steps alternate between 1 and 2 pixels, 1.5 on average. Example: a right
					// edge 300 pixels past the window width takes 200 steps, which is at least 2
					// seconds with the 10 ms pauses.
					if (TextInfo.Left + TextInfo.Width > this.Width)
					{
						//若當前scrollModel為雙數
						if (scrollModel % 2 == 0)
						{
							//一次移動1個pixel
							TextInfo.Left -= 1;
						}
						else
						{
							//一次移動2個pixel
							TextInfo.Left -= 2;						
						}

					}
					else
					{
						find = true;//标示文字循环一次完成
					}

					TextInfo.Refresh();
					this.pictureBox1.Refresh();
					this.LoadingInfo.Refresh();
				}));

				// find is set inside the delegate, and EndInvoke has already waited for that
				// delegate, so the value read here is current.
				if (this.isClose || find)//如果窗体关闭或循环滚动一次完成,则退出循环
				{
					break;
				}

				Thread.Sleep(10); //暫停
				++scrollModel;
			}

			// Close must run on the UI thread, so it is queued there rather than called from the
			// worker.
			this.BeginInvoke(new MethodInvoker(this.Close));
		}

		
		private void GameLoading_Load(object sender, System.EventArgs e)
		{
			//啟動滾動文字的線程
			updateScrollText = new Thread(new ThreadStart(ScrollText));
			updateScrollText.Start();
		}

		private void GameLoading_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// 表示視窗已經被關閉
			isClose = true;
			
			
		}

		private void GameLoading_Closed(object sender, System.EventArgs e)
		{
			//線程仍在執行（不處於Unstarted或Stopped狀態）時，終止該線程
			while ((updateScrollText.ThreadState & (ThreadState.Unstarted | ThreadState.Stopped)) == 0)
			{
				try
				{
					updateScrollText.Abort();
				}
				catch (ThreadAbortException)
				{
					return;
				}
			}

		}
	}
}
