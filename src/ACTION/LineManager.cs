/*
 * Keeps a list of chosen cells, each a Line with a grid position and an image ID, and decides
 * whether the last two added can be linked. TestLink reads only the final two entries, checks they
 * are two different cells with the same nonzero ID, orders them by X and passes them to TestPath
 * with the grid from oMap.TestMapArray. SearchLine uses the same list as scratch: it clears it,
 * then tries pairs of same-ID cells from the map's object list until one links.
 */
using System;
using System.Drawing;
using System.Collections;
using LLK.UI;
using LLK.AI;

namespace LLK.ACTION
{
    public class LineManager
    {
        /// <summary>
        /// TestLink accepts a path only if TestPath's PathPointCount is at most this: 1 for a
        /// straight line, 2 for one corner, 3 for two corners.
        /// </summary>
        public const int MaxTurnCount = 3;
        private ArrayList LineList = new ArrayList();
        private LLK.UI.Map oMap;
        public LineManager(LLK.UI.Map map)
        {
            oMap = map;
        }
        public int Count
        {
            get
            {
                return LineList.Count;
            }
        }
        public Line Items(int Index)
        {
            return (Line)LineList[Index];
        }

        public void Add(int x,int y,int ImageID)
        {
            Line oLine = new Line();
            oLine.X = x;
            oLine.Y = y;
            oLine.ID = ImageID;
            LineList.Add(oLine);
        }

        public void Add(Line line)
        {
            LineList.Add(line);
        }

        /// <summary>
        /// ArrayList.RemoveAt throws when the index is outside 0..Count-1; that exception, and any
        /// other, becomes a false result.
        /// </summary>
        public bool RemoveAt(int index)
        {
            try
            {
                LineList.RemoveAt(index);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void Clear()
        {
            LineList.Clear();
            LineList.TrimToSize();
        }

        /// <summary>
        /// Each unordered pair is tried once, in map order, because j starts after i; ID 0 marks an
        /// empty cell and is never paired. A pair that links is returned through the ref arguments
        /// and stays in this list. When no pair links, the list ends empty and the ref arguments
        /// keep the values passed in.
        /// </summary>
        public bool SearchLine(ref Line Point1,ref Line Point2)
        {
            ArrayList list = oMap.GetObjectList();

            this.Clear();

            for (int i = 0; i < list.Count; i++)
            {
                if ((list[i] as Line).ID > 0)
                {
                    Line p1 = list[i] as Line;

                    for (int j = i + 1; j < list.Count; j++)
                    {
                        if ((list[j] as Line).ID > 0 && (list[j] as Line).ID==p1.ID)
                        {
                            Line p2 = list[j] as Line;
                            this.Add(p1);
                            this.Add(p2);
                            // The list was emptied before these two adds, so it holds exactly this
                            // pair and TestLink examines p1 and p2.
                            if (this.CanStartLink())
                            {
                                ArrayList findPathPoints=null;
                                int turnCount=0;							
                                if (this.TestLink(out findPathPoints,out turnCount))
                                {
                                    Point1 = p1;
                                    Point2 = p2;
                                    return true;
                                }
                                else
                                {
                                    Clear();
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only for a nonzero even count, so a half-made selection is not tested: 1 gives
        /// false, 2 gives true, 3 gives false.
        /// </summary>
        public bool CanStartLink()
        {
            if (LineList.Count > 0)
            {
                return LineList.Count % 2 == 0;
            }
            else
                return false;
        }

        /// <summary>
        /// Both out values start as null and 0 and are filled only when TestPath finds a path.
        /// findPathPoints is TestPath's own PathRecord list, not a copy.
        /// </summary>
        public bool TestLink(out ArrayList findPathPoints,out int turnCount)
        {
            findPathPoints=null;
            turnCount = 0;
            if (!CanStartLink())
                return false;

            Line p1 = (Line)LineList[LineList.Count - 2];
            Line p2 = (Line)LineList[LineList.Count - 1];

            if (p1.ID != p2.ID)
                return false;

            if (p1.ID == 0 || p2.ID == 0)
                return false;

            if (p1.X == p2.X && p1.Y == p2.Y)
                return false;

            // Example: (5,2) and (3,4) are swapped, so the search starts at (3,4) and ends at
            // (5,2).
            if (p1.X > p2.X)
            {
                Line temp;
                //調換兩個方塊的位置座標（即：p1的位置恒小於p2的位置），以方便運算
                temp = p1;
                p1 = p2;
                p2 = temp;
            }

            //創建解析路徑的物件
            LLK.AI.TestPath oPath = new TestPath(new Point(p1.X, p1.Y), new Point(p2.X, p2.Y), oMap.TestMapArray(p1,p2));
            if (oPath.Execute())
            {
                findPathPoints=oPath.PathPointArray;
                turnCount=oPath.PathPointCount ;

                if (findPathPoints.Count>0
                    && turnCount>=0
                    && turnCount<=MaxTurnCount)
                { 
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true when l shares a column or a row with the last entry of al, and false when
        /// al is empty. al is only read.
        /// </summary>
        private bool findLine(ref ArrayList al,Line l)
        {
            if (al.Count > 0)
            {
                Line p = al[al.Count-1] as Line;

                bool vert = (p.X == l.X);
                bool horiz =(p.Y == l.Y);
                if (vert)
                {
                    return (p.X == l.X);
                }
                else if (horiz)
                {
                    return (p.Y == l.Y);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
