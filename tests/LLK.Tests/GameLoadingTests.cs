/*
 * Checks that a long welcome text on the splash scrolls in and that the splash then closes. Every
 * redraw of TextInfo must happen on the thread that showed the splash, and the text must end
 * inside the splash width. No Application.Run loop drives the splash, so the loop pumps window
 * messages by hand for up to 20 seconds.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace LLK.Tests
{
	public class GameLoadingTests
	{
		[Fact]
		public void ALongWelcomeScrollsInOnTheUIThreadThenTheSplashCloses()
		{
			GameLoading gameLoading = new GameLoading();
			Control textInfo = gameLoading.Controls["TextInfo"];
			textInfo.Text = new string('x', 60);
			int uiThread = Thread.CurrentThread.ManagedThreadId;
			ArrayList drawnOn = ArrayList.Synchronized(new ArrayList());
			textInfo.Invalidated += delegate { drawnOn.Add(Thread.CurrentThread.ManagedThreadId); };
			bool closed = false;
			gameLoading.Closed += delegate { closed = true; };

			gameLoading.Show();
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!closed && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(1);
			}

			Assert.True(closed);
			Assert.NotEmpty(drawnOn);
			Assert.All(drawnOn.ToArray(), id => Assert.Equal(uiThread, id));
			Assert.True(textInfo.Right <= gameLoading.Width);
		}
	}
}
