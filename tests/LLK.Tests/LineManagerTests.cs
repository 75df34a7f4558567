/*
 * Checks how LineManager takes picks, tests a pair for a link across the board and searches for
 * any linkable pair, on boards laid out by hand from an empty one.
 */
using System.Collections;
using System.Drawing;
using LLK.ACTION;
using LLK.UI;
using Xunit;

namespace LLK.Tests
{
	public class LineManagerTests
	{
		/// <summary>
		/// Uses a fresh manager on each call, so earlier picks never count; it returns only whether
		/// the two picks link.
		/// </summary>
		private static bool Link(Map map, int x1, int y1, int id1, int x2, int y2, int id2)
		{
			LineManager lineManager = new LineManager(map);
			lineManager.Add(x1, y1, id1);
			lineManager.Add(x2, y2, id2);
			ArrayList path;
			int turns;
			return lineManager.TestLink(out path, out turns);
		}

		[Fact]
		public void LinkedPairGivesItsPath()
		{
			Map map = Boards.EmptyMap();
			map.SetCell(4, 2, 9);
			map.SetCell(4, 5, 9);
			LineManager lineManager = new LineManager(map);
			lineManager.Add(4, 5, 9);
			// One pick is not enough to start a link.
			Assert.False(lineManager.CanStartLink());
			lineManager.Add(4, 2, 9);

			ArrayList path;
			int turns;
			Assert.True(lineManager.TestLink(out path, out turns));
			Assert.Equal(1, turns);
			// A straight route reports 1. The path lists the two picks in pick order, then the
			// empty cells between them.
			Assert.Equal(new object[] { new Point(4, 5), new Point(4, 2), new Point(4, 3), new Point(4, 4) }, path.ToArray());
		}

		[Fact]
		public void TestLinkRefusesOtherKindsTheSameCellAndEmptyCells()
		{
			Map map = Boards.EmptyMap();
			map.SetCell(4, 2, 9);
			map.SetCell(5, 2, 3);

			Assert.False(Link(map, 4, 2, 9, 5, 2, 3));
			Assert.False(Link(map, 4, 2, 9, 4, 2, 9));
			// Cells with ID 0 never link, even two of them side by side.
			Assert.False(Link(map, 6, 2, 0, 7, 2, 0));
		}

		[Fact]
		public void SearchLineFindsALinkablePairOrNone()
		{
			// Two kinds crossed in a 2 x 2 square: neither pair has a route of two turns or less.
			Map map = Boards.EmptyMap();
			map.SetCell(1, 1, 1);
			map.SetCell(2, 2, 1);
			map.SetCell(2, 1, 2);
			map.SetCell(1, 2, 2);
			LineManager lineManager = new LineManager(map);
			Line p1 = null;
			Line p2 = null;
			Assert.False(lineManager.SearchLine(ref p1, ref p2));

			// A third kind-2 tile in open board gives that kind a route, so the search now
			// succeeds and reports it.
			map.SetCell(9, 6, 2);
			Assert.True(lineManager.SearchLine(ref p1, ref p2));
			Assert.Equal(2, p1.ID);
			Assert.Equal(new[] { 9, 6 }, new[] { p2.X, p2.Y });
			// The found pair stays in the manager as two picks.
			Assert.Equal(2, lineManager.Count);
		}
	}
}
