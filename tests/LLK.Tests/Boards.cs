using LLK.UI;
using Xunit;

// The tests share the working folder, Music.list and the images, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LLK.Tests
{
	/// <summary>
	/// Boards as the game window makes them, from the images in the tests' output folder.
	/// </summary>
	static class Boards
	{
		private static ScreenObject screenObject;

		public static Map NewMap()
		{
			if (screenObject == null)
				screenObject = new ScreenObject();
			return new Map(screenObject, 10, 10);
		}

		// A board with no tiles, for the cases to lay out with SetCell.
		public static Map EmptyMap()
		{
			Map map = NewMap();
			for (int x = 0; x < Map.TileRowCount; x++)
				for (int y = 0; y < Map.TileColCount; y++)
					map.DestroyObject(x, y);
			return map;
		}
	}
}
