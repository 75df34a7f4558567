using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace LLK.UI
{
	/// <summary>
	/// SoundPlayList 用于保存背景音乐列表信息
	/// </summary>
	public class SoundPlayList
	{
		private int musicIndex;
		private ArrayList mlist;

		// 构造函数
		public SoundPlayList()
		{
			// 初始化 musicIndex
			// 播放序列中的第一首歌曲
			musicIndex = -1;

			// 创建 ArrayList 对象
			mlist = new ArrayList();

			// 初始化当前游戏的背景音乐列表
			LoadMusicList();
		}
		public void ClearReInit()
		{
			musicIndex = -1;
			mlist.Clear();

			LoadMusicList();
		}

		#region ArrayList 播放列表
		/// <summary>
		/// 播放列表声音对象 ArrayList
		/// </summary>
		public ArrayList MusicList
		{
			get{return mlist;}
		}
		/// <summary>
		/// 添加背景音乐文件
		/// </summary>
		/// <param name="MusicFile">MP3音乐文件</param>
		public void Add(string MusicFile)
		{
			// 存在该文件时，添加（因为背景音全部通过和LLK在一个目录）
			if(File.Exists(MusicFile))
				mlist.Add(MusicFile);  // 加入列表
		}
		#endregion

		/// <summary>
		/// 返回当前背景音乐
		/// </summary>
		public string CurrentMusic()
		{
			return Next();
		}

		/// <summary>
		/// 返回播放列表中的下一首歌曲
		/// </summary>
		private string Next()
		{
			// 当播放索引已是播放列表的最后一首歌曲时
			// 将索引设置为音乐列表的第一首音乐
			// 因此，播放列表播放完后会重新播放背景音乐列表
			if(musicIndex >= mlist.Count-1)
			{
				musicIndex = 0;
			}
			else
			{
				// 播放下一首歌曲
				musicIndex++;
			}

			try
			{
				// 返回存在ArrayList中指定索引的值
				return (string)mlist[musicIndex];
			}
			catch
			{
				// 否则，默认播放第一首音乐
				string Path = Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
				return Path + @"\Sounds\bg-01.mid";
			}  // end try
		}

		/// <summary>
		/// 根据 Music.list 文件创建播放音乐列表
		/// </summary>
		private void LoadMusicList()
		{
			// 获取LLK主程序(LLK.exe)路径，去掉路径中最后一个 \\
			string GamePath = Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));

			// 如果程序目录下没有 Music.list 文件
			// 则创建它并且写入从【.\\sounds\\bg-01.mid】到【.\\sounds\\bg-12.rmi】
			if(!File.Exists(GamePath + @"\Music.list"))
			{
				// 从当前的写文件流写入到 \\Music.list 中
				StreamWriter sw = new StreamWriter(GamePath + @"\Music.list", false, Encoding.Default);
				sw.WriteLine(@".\sounds\bg-01.mid");
				sw.WriteLine(@".\sounds\bg-02.mid");
				sw.WriteLine(@".\sounds\bg-03.mid");
				sw.WriteLine(@".\sounds\bg-04.mid");
				sw.WriteLine(@".\sounds\bg-05.rmi");
				sw.WriteLine(@".\sounds\bg-06.rmi");
				sw.WriteLine(@".\sounds\bg-07.mid");
				sw.WriteLine(@".\sounds\bg-08.rmi");
				sw.WriteLine(@".\sounds\bg-09.rmi");
				sw.WriteLine(@".\sounds\bg-10.rmi");
				sw.WriteLine(@".\sounds\bg-11.rmi");
				sw.WriteLine(@".\sounds\bg-12.rmi");
				sw.Close();
			}  // end if

			// 使用读文件流打开 Music.list 
			// 一次性读取 Music.list 文件的所有内容
			StreamReader sr = new StreamReader(GamePath + @"\Music.list", Encoding.Default);
			string playList = sr.ReadToEnd();
			sr.Close();

			// 分割字符串，加入默认声音列表中
			string[] lists = playList.Split(Environment.NewLine.ToCharArray());
			for(int i=0; i<lists.Length; i++)
			{
				if(lists[i].Trim() != "")
				{
					Add(lists[i]);
					Console.WriteLine(lists[i]);
				}
			}  // end for
		}

	}  // end class
}
