namespace LLK.UI
{
	/// <summary>
	/// One cell of the Map: X and Y are its pixel position, Column and Row its place in the grid,
	/// ID the tile kind shown there (0 for an empty cell).
	/// </summary>
	public class MapTile
	{
		private int x;
		private int y;
		private int column;
		private int row;
		public int ID;

		public MapTile(int X, int Y, int ImageID, int Column, int Row)
		{
			this.x = X;
			this.y = Y;
			this.ID = ImageID;
			this.column = Column;
			this.row = Row;
		}

		public int X
		{
			get{return x;}
		}
		public int Y
		{
			get{return y;}
		}
		public int Width
		{
			get{return Map.TileWidth;}
		}
		public int Height
		{
			get{return Map.TileHeight;}
		}
		public int Column
		{
			get{return column;}
		}
		public int Row
		{
			get{return row;}
		}
	}
}
