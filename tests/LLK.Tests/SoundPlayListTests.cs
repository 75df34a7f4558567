/*
 * Checks how SoundPlayList builds its track list. With no Music.list it writes a default one, and
 * only tracks whose files exist enter the list. It cycles through the tracks, and an empty list
 * falls back to one fixed track. Each test runs with its own new folder as the working folder,
 * with the program's Music.list deleted before and after.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LLK.UI;
using Xunit;

namespace LLK.Tests
{
	/// <summary>
	/// SoundPlayList keeps Music.list beside the running program (under dotnet test, the test
	/// host's folder); the tracks it names are found from the working folder.
	/// </summary>
	public class SoundPlayListTests : IDisposable
	{
		private readonly string oldDir = Environment.CurrentDirectory;
		private readonly string dir = Path.Combine(Path.GetTempPath(), "llk-music-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// The list file lives in the running program's folder, not the test folder, so both the
		/// constructor and Dispose delete it.
		/// </summary>
		private readonly string programList = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Music.list");

		public SoundPlayListTests()
		{
			Directory.CreateDirectory(Path.Combine(dir, "sounds"));
			// xUnit builds a new instance for each test, so each test starts in a fresh folder
			// with no list.
			Environment.CurrentDirectory = dir;
			File.Delete(programList);
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = oldDir;
			File.Delete(programList);
		}

		private void WriteList(params string[] files)
		{
			File.WriteAllLines(programList, files);
		}

		[Fact]
		public void WithNoListTheDefaultOneIsWrittenAndOnlyExistingFilesEnter()
		{
			// Only these two of the default tracks exist, so only they enter MusicList.
			File.WriteAllText("sounds/bg-02.mid", "");
			File.WriteAllText("sounds/bg-10.rmi", "");

			SoundPlayList playList = new SoundPlayList();

			string[] written = File.ReadAllLines(programList);
			// The default list names twelve tracks, bg-01.mid through bg-12.rmi, relative to the
			// working folder.
			Assert.Equal(12, written.Length);
			Assert.Equal(@".\sounds\bg-01.mid", written[0]);
			Assert.Equal(@".\sounds\bg-12.rmi", written[11]);
			Assert.Equal(new object[] { @".\sounds\bg-02.mid", @".\sounds\bg-10.rmi" }, playList.MusicList.ToArray());
		}

		[Fact]
		public void PlaysEachTrackThenWrapsToTheFirst()
		{
			foreach (string name in new[] { "a.mid", "b.mid", "c.rmi" })
				File.WriteAllText(name, "");
			WriteList("a.mid", "b.mid", "c.rmi");

			SoundPlayList playList = new SoundPlayList();

			// Each call returns the next track and wraps after the last.
			Assert.Equal("a.mid", playList.CurrentMusic());
			Assert.Equal("b.mid", playList.CurrentMusic());
			Assert.Equal("c.rmi", playList.CurrentMusic());
			Assert.Equal("a.mid", playList.CurrentMusic());
		}

		[Fact]
		public void AnEmptyListGivesTheFallbackTrack()
		{
			WriteList();

			SoundPlayList playList = new SoundPlayList();

			// The fallback is built from the program's folder rather than the working folder, and
			// every call returns it.
			string fallback = Path.GetDirectoryName(Application.ExecutablePath) + @"\Sounds\bg-01.mid";
			Assert.Equal(fallback, playList.CurrentMusic());
			Assert.Equal(fallback, playList.CurrentMusic());
		}
	}
}
