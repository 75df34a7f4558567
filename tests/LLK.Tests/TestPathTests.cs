using System.Drawing;
using LLK.ACTION;
using LLK.AI;
using LLK.UI;
using Xunit;

namespace LLK.Tests
{
	public class TestPathTests
	{
		// As LineManager.TestLink runs it: on the board's occupancy with both ends counted empty.
		private static TestPath Run(Map map, int x1, int y1, int x2, int y2)
		{
			Line p1 = new Line { X = x1, Y = y1, ID = map.GetMapTile(x1, y1).ID };
			Line p2 = new Line { X = x2, Y = y2, ID = map.GetMapTile(x2, y2).ID };
			TestPath path = new TestPath(new Point(x1, y1), new Point(x2, y2), map.TestMapArray(p1, p2));
			path.Execute();
			return path;
		}

		[Fact]
		public void StraightOneTurnAndTwoTurnRoutes()
		{
			Map map = Boards.EmptyMap();
			map.SetCell(2, 3, 5);
			map.SetCell(5, 3, 5);
			TestPath straight = Run(map, 2, 3, 5, 3);
			Assert.Equal(1, straight.PathPointCount);
			Assert.Equal(new[] { new Point(2, 3), new Point(5, 3), new Point(3, 3), new Point(4, 3) }, straight.PathPointList);

			// The corner (5,3) holds a tile, so the route turns at the other corner (2,6).
			map.SetCell(5, 6, 5);
			TestPath oneTurn = Run(map, 2, 3, 5, 6);
			Assert.Equal(2, oneTurn.PathPointCount);
			Assert.Contains(new Point(2, 6), oneTurn.PathPointList);
			Assert.Contains(new Point(4, 6), oneTurn.PathPointList);

			// A tile between the two on row 1 leaves only the way over the empty border row 0.
			map.SetCell(1, 1, 7);
			map.SetCell(2, 1, 8);
			map.SetCell(3, 1, 7);
			TestPath twoTurns = Run(map, 1, 1, 3, 1);
			Assert.Equal(3, twoTurns.PathPointCount);
			Assert.Contains(new Point(2, 0), twoTurns.PathPointList);
			Assert.DoesNotContain(new Point(2, 1), twoTurns.PathPointList);
		}

		[Fact]
		public void BlockedPairAndTheSameCellHaveNoRoute()
		{
			Map map = Boards.EmptyMap();
			map.SetCell(2, 2, 5);
			map.SetCell(8, 5, 5);
			map.SetCell(7, 5, 1);
			map.SetCell(9, 5, 1);
			map.SetCell(8, 4, 1);
			map.SetCell(8, 6, 1);

			TestPath blocked = Run(map, 2, 2, 8, 5);
			Assert.False(blocked.Execute());
			Assert.Equal(-1, blocked.PathPointCount);

			TestPath same = Run(map, 2, 2, 2, 2);
			Assert.False(same.Execute());
			Assert.Equal(-1, same.PathPointCount);
		}
	}
}
