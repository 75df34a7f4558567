/*
 * Checks the board that Map builds: four tiles of each kind, an empty border ring, a shuffle that
 * moves kinds but not cells, and the mapping from window pixels to cells.
 */
using System.Collections.Generic;
using System.Linq;
using LLK.UI;
using Xunit;

namespace LLK.Tests
{
	public class MapTests
	{
		private static Dictionary<int, int> Kinds(Map map)
		{
			Dictionary<int, int> kinds = new Dictionary<int, int>();
			foreach (MapTile tile in map.MapView)
			{
				if (tile.ID != 0)
					kinds[tile.ID] = (kinds.ContainsKey(tile.ID) ? kinds[tile.ID] : 0) + 1;
			}
			return kinds;
		}

		private static List<int> Occupied(Map map)
		{
			// Each occupied cell becomes Column * 100 + Row, so column 3, row 2 gives 302. Sorting
			// makes two boards comparable whatever the order of the tiles.
			return map.MapView.Cast<MapTile>().Where(t => t.ID != 0).Select(t => t.Column * 100 + t.Row).OrderBy(c => c).ToList();
		}

		[Fact]
		public void NewBoardHoldsFourOfEachKindInsideTheBorder()
		{
			Map map = Boards.NewMap();

			Assert.Equal(Enumerable.Range(1, 28), Kinds(map).Keys.OrderBy(k => k));
			Assert.All(Kinds(map).Values, count => Assert.Equal(4, count));
			// 28 kinds times 4 tiles gives 112.
			Assert.Equal(112, map.GetCount());
			foreach (MapTile tile in map.MapView)
			{
				// The border is the outer ring of cells; Column runs to TileRowCount - 1 and Row
				// to TileColCount - 1.
				bool border = tile.Column == 0 || tile.Row == 0 || tile.Column == Map.TileRowCount - 1 || tile.Row == Map.TileColCount - 1;
				if (border)
					Assert.Equal(0, tile.ID);
			}
		}

		[Fact]
		public void RandomRefreshKeepsTheCellsAndTheKinds()
		{
			Map map = Boards.NewMap();
			MapTile first = map.MapView.Cast<MapTile>().First(t => t.ID != 0);
			map.DestroyObject(first.Column, first.Row);
			// Removing one tile leaves 111, so one kind has only three tiles, and the shuffle must
			// keep that uneven count.
			Assert.Equal(111, map.GetCount());
			List<int> cells = Occupied(map);
			Dictionary<int, int> kinds = Kinds(map);

			map.RandomRefresh();

			Assert.Equal(cells, Occupied(map));
			Assert.Equal(kinds.OrderBy(k => k.Key), Kinds(map).OrderBy(k => k.Key));
		}

		[Fact]
		public void TranPointToMapTileFindsTheTileUnderAPoint()
		{
			Map map = Boards.NewMap();

			// The offset of 10, plus three tiles across and two down, plus 5 pixels, lands inside
			// column 3, row 2.
			MapTile tile = map.TranPointToMapTile(10 + 3 * Map.TileWidth + 5, 10 + 2 * Map.TileHeight + 5);
			Assert.Equal(new[] { 3, 2 }, new[] { tile.Column, tile.Row });
			Assert.Same(map.GetMapTile(3, 2), tile);

			// Points just past the right or bottom edge of the board give null.
			Assert.Null(map.TranPointToMapTile(10 + Map.TileRowCount * Map.TileWidth + 5, 50));
			Assert.Null(map.TranPointToMapTile(50, 10 + Map.TileColCount * Map.TileHeight + 5));
		}
	}
}
