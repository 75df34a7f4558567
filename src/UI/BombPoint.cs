/*
 * Bundles a Map, a Bitmap surface and a Point into one value that counts as empty until all three
 * are set and neither coordinate is -1. It also shifts raw coordinates by fixed offsets.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace LLK.UI
{
    public class BombPoint
    {
        private Map oMap = null;
        private Bitmap oSurface = null;
        /// <summary>
        /// A -1 in either coordinate marks the point as unset.
        /// </summary>
        private Point oPoint = new Point(-1, -1);

        #region BombPoint constructors
        public BombPoint()
        {
            ;
        }

        public BombPoint(Map map, Bitmap surface, Point point)
        {
            this.oMap = map;
            this.oSurface = surface;
            this.oPoint = point;
        }
        #endregion

        #region Public methods
        public bool IsEmpty
        {
            get
            {
                // True if any one part is missing, so a point of (-1, 7) is empty even with map
                // and surface set.
                return this.oMap == null || this.oPoint.X == -1 || this.oPoint.Y == -1 || this.oSurface == null;
            }
        }

        public void SetEmpty()
        {
            this.oMap = null;
            // oPoint is a field, so its X and Y can be changed in place here.
            this.oPoint.X = -1;
            this.oPoint.Y = -1;
            this.oSurface = null;
        }

        public Map CurrentMap
        {
            get
            {
                return this.oMap;
            }
            set
            {
                this.oMap = value;
            }
        }

        public Bitmap CurrentSurface
        {
            get
            {
                return this.oSurface;
            }
            set
            {
                this.oSurface = value;
            }
        }

        public Point CurrentPoint
        {
            get
            {
                return this.oPoint;
            }
            set
            {
                this.oPoint = value;
            }
        }

        public int TransOffsetX(int srcX)
        {
            // Subtracts a fixed 15, so 40 becomes 25; TransOffsetY does the same with 13.
            return srcX - 15;
        }

        public int TransOffsetY(int srcY)
        {
            return srcY - 13;
        }
        #endregion
    }
}
