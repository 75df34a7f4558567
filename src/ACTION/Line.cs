namespace LLK.ACTION
{
    /// <summary>
    /// A picked grid cell: X is the column, Y the row, ID the tile kind (0 for no tile).
    /// </summary>
    public class Line
    {
        public int X;
        public int Y;
        public int ID;
    }
}
