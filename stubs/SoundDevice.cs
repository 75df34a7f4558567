// Stand-in for the sound device that plays the background music: this machine has none, so Play
// plays nothing and writes "play: <file>" on standard output.
using System;

namespace LLK
{
	public class SoundDevice
	{
		public static void Play(string file)
		{
			Console.WriteLine("play: " + file);
		}
	}
}
