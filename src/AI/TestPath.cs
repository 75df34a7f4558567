/*
 * Decides whether two cells of a grid can be joined by a path of at most three straight segments
 * that passes only through cells holding 0, and records the cells of the path it finds. The grid
 * is indexed map[x, y]. The two end cells are never tested; only the cells between them and the
 * corner cells are. Execute tries a straight line, then one corner, then two corners, and sets
 * pathPointCount to 1, 2 or 3, or to -1 when nothing links. All checks share PathRecord:
 * EmptyPathRecord resets it to the two end points, and the checks append cells when isAddPath is
 * true. Most checks run once without recording to test a route, then again with recording, so only
 * a route that passed is written.
 */
using System;
using System.Drawing;
using System.Collections;

namespace LLK.AI
{
    public class TestPath
    {
        private Point startPos;
        private Point endPos;
        /// <summary>
        /// Stays 0 until Execute runs. Execute sets it to -1 first and raises it only on success.
        /// </summary>
        private int pathPointCount = 0;
        private int[,] map = null;
        /// <summary>
        /// Output of the search, shared by all checks. After a reset it starts with startPos and
        /// then endPos, followed by corner and segment cells in the order the checks add them, not
        /// in walking order.
        /// </summary>
        private ArrayList PathRecord = new ArrayList();

        #region 初始化

        /// <summary>
        /// 構造函數
        /// </summary>
        public TestPath()
        {
        }

        /// <summary>
        /// 構造函數
        /// </summary>
        /// <param name="StartPos">搜索的起點</param>
        /// <param name="EndPos">搜索的終點</param>
        /// <param name="Map">存有地圖數據的二維數組</param>
        public TestPath(Point StartPos, Point EndPos, int[,] Map)
        {
            // The map array is kept by reference, so later changes to the caller's array affect
            // the next Execute.
            startPos = StartPos;
            endPos = EndPos;
            map = Map;
        }

        #endregion

        #region 實例方法

        /// <summary>
        /// 清空路徑記錄
        /// </summary>
        private void EmptyPathRecord()
        {
            //清空
            PathRecord.Clear();
            // TrimToSize also releases spare capacity left over from earlier, longer paths.
            PathRecord.TrimToSize();

            //加上這兩個點
            PathRecord.Add(startPos);
            PathRecord.Add(endPos);
        }

        /// <summary>
        /// 判斷某點是否為空；附搜索點，其實只用搜索這個點數值就可以了，為空的就是0x00000000,不為空的就不是
        /// </summary>
        /// <param name="p">要搜索的點</param>
        /// <returns></returns>
        private bool IsEmptyPoint(Point p)
        {
            // 0 means empty. p must lie inside the array bounds, or the indexer throws
            // IndexOutOfRangeException.
            return map[p.X, p.Y] == 0;
        }

        /// <summary>
        /// 是否橫向一條線能連上
        /// </summary>
        /// <param name="p1">起始點</param>
        /// <param name="p2">結束點</param>
        /// <returns></returns>
        private bool CheckHorizontal(Point p1, Point p2)
        {
            return CheckHorizontal(p1, p2, false);
        }

        /// <summary>
        /// 檢查橫向線，並可以添加路徑點
        /// </summary>
        /// <param name="p1">起始點</param>
        /// <param name="p2">結束點</param>
        /// <param name="isAddPath">是否加入路徑點到記錄中</param>
        /// <returns></returns>
        private bool CheckHorizontal(Point p1, Point p2, bool isAddPath)
        {
            // Only cells strictly between the two X values are checked, on the row of p1, so both
            // points are taken to share a row. Example: (2,3) and (6,3) check x = 3, 4 and 5.
            // Adjacent or equal X values check nothing and return true. When the X values are
            // equal, both names pick p2.
            Point pLeft = p1.X < p2.X ? p1 : p2;
            Point pRight = p2.X < p1.X ? p1 : p2;

            for (int i = pLeft.X + 1; i < pRight.X; ++i)
            {
                if (isAddPath)
                {
                    // With isAddPath set, a cell is recorded before it is tested, so a blocked
                    // cell is also appended before false is returned. Callers record only after a
                    // test run has passed.
                    PathRecord.Add(new Point(i, p1.Y));
                }

                if (map[i, p1.Y] != 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 判斷是否垂直一條線能連上
        /// </summary>
        /// <param name="p1">起點</param>
        /// <param name="p2">終點</param>
        /// <returns></returns>
        private bool CheckVertical(Point p1, Point p2)
        {
            return CheckVertical(p1, p2, false);
        }

        /// <summary>
        /// 判斷是否垂直一條線能連上，同時可添加路徑
        /// </summary>
        /// <param name="p1">起始點</param>
        /// <param name="p2">結束點</param>
        /// <param name="isAddPath">是否加入路徑點到記錄中</param>
        /// <returns></returns>
        private bool CheckVertical(Point p1, Point p2, bool isAddPath)
        {
            // Same scheme as the horizontal check, but in the column of p1: (4,1) and (4,5) check
            // y = 2, 3 and 4.
            Point pUp = p1.Y < p2.Y ? p1 : p2;
            Point pDown = p2.Y < p1.Y ? p1 : p2;

            for (int i = pUp.Y + 1; i < pDown.Y; ++i)
            {
                if (isAddPath)
                {
                    PathRecord.Add(new Point(p1.X, i));
                }

                if (map[p1.X, i] != 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 是否一個拐點能連接
        /// </summary>
        /// <param name="p1">起始點</param>
        /// <param name="p2">結束點</param>
        /// <returns></returns>
        private bool CheckOneCorner(Point p1, Point p2)
        {
            // Records the path and resets the record first, which is what Execute needs when it
            // calls this overload.
            return CheckOneCorner(p1, p2, true, true);
        }

        /// <summary>
        /// 判斷1個拐點是否能連接
        /// </summary>
        /// <param name="p1">起始點</param>
        /// <param name="p2">結束點</param>
        /// <param name="isAddPath">加入路徑到記錄</param>
        /// <param name="isClear">清空記錄</param>
        /// <returns></returns>
        private bool CheckOneCorner(Point p1, Point p2, bool isAddPath, bool isClear)
        {
            // Treats pLeft and pRight as opposite corners of a rectangle and tries each of the two
            // other corners, p01 and p02, as the single turn point. A corner must itself be empty,
            // because the segment checks skip their end cells. isClear resets the record to the
            // end points. The two-corner scans pass false, so the cells they have walked stay in
            // the record.
            Point pLeft;
            Point pRight;

            //確認最左端的和最右端的點
            if (p1.X < p2.X)
            {
                pLeft = p1;
                pRight = p2;
            }
            else
            {
                pLeft = p2;
                pRight = p1;
            }

            //再判斷對角線的兩個點
            Point p01;
            Point p02;
            if (pLeft.Y < pRight.Y)
            {
                // Example: pLeft (1,1) and pRight (4,3) give p01 (4,1), reached along row 1 and
                // then down column 4. They give p02 (1,3), reached down column 1 and then along
                // row 3.
                p01 = new Point(Math.Max(pLeft.X, pRight.X), Math.Min(pLeft.Y, pRight.Y));
                p02 = new Point(Math.Min(pLeft.X, pRight.X), Math.Max(pLeft.Y, pRight.Y));
            }
            else
            {
                // Example: pLeft (1,3) and pRight (4,1) give p01 (1,1), linked along row 1 to
                // pRight and down column 1 to pLeft. They give p02 (4,3), linked down column 4
                // from pRight and along row 3 to pLeft.
                p01 = new Point(Math.Min(pLeft.X, pRight.X), Math.Min(pLeft.Y, pRight.Y));
                p02 = new Point(Math.Max(pLeft.X, pRight.X), Math.Max(pLeft.Y, pRight.Y));
            }

            //如果這兩個點都不是空，那麼就不能連接，直接返回false
            if (!IsEmptyPoint(p01) && !IsEmptyPoint(p02))
            {
                return false;
            }
            else
            {
                if (IsEmptyPoint(p01))
                {
                    if (pLeft.Y < pRight.Y)
                    {
                        // The test run comes first, and the record is touched only if both legs
                        // are clear. The corner is added before the leg cells.
                        if (CheckHorizontal(pLeft, p01) && CheckVertical(p01, pRight))
                        {
                            if (isClear)
                            {
                                //因為已經可以連接，所以將原有記錄清空
                                EmptyPathRecord();
                            }

                            if (isAddPath)
                            {
                                PathRecord.Add(p01);
                            }

                            return CheckHorizontal(pLeft, p01, true) && CheckVertical(p01, pRight, true);
                        }
                    }
                    else
                    {
                        if (CheckHorizontal(p01, pRight) && CheckVertical(p01, pLeft))
                        {
                            if (isClear)
                            {
                                //因為已經可以連接，所以將原有記錄清空
                                EmptyPathRecord();
                            }

                            if (isAddPath)
                            {
                                PathRecord.Add(p01);
                            }

                            return CheckHorizontal(p01, pRight, true) && CheckVertical(p01, pLeft, true);
                        }
                    }
                }

                // Reached when p01 or one of its legs is blocked; p02 is then tried on its own.
                if (IsEmptyPoint(p02))
                {
                    if (pLeft.Y < pRight.Y)
                    {
                        if (CheckVertical(pLeft, p02) && CheckHorizontal(p02, pRight))
                        {
                            if (isClear)
                            {
                                //因為已經可以連接，所以將原有記錄清空
                                EmptyPathRecord();
                            }

                            if (isAddPath)
                            {
                                PathRecord.Add(p02);
                            }

                            return CheckVertical(pLeft, p02, true) && CheckHorizontal(p02, pRight, true);
                        }

                    }
                    else
                    {
                        if (CheckVertical(pRight, p02) && CheckHorizontal(p02, pLeft))
                        {
                            if (isClear)
                            {
                                //因為已經可以連接，所以將原有記錄清空
                                EmptyPathRecord();
                            }

                            if (isAddPath)
                            {
                                PathRecord.Add(p02);
                            }

                            return CheckVertical(pRight, p02, true) && CheckHorizontal(p02, pLeft, true);
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 判斷是否可以向左連接
        /// </summary>
        /// <param name="p1">透過p1點(p1存在)作為搜索點</param>
        /// <param name="p2">p2必須是存在的有方塊的點</param>
        /// <returns></returns>
        private bool CheckTwoCornerLeft(Point p1, Point p2, bool isAddPath)
        {
            //先empty記錄，再添加
            EmptyPathRecord();

            // Walks left from p1 along its row and stops at the first occupied cell or at x = 0.
            // Each empty cell is tried as the first turn of a one-corner link to p2, and the first
            // cell that works ends the search. The record is reset on entry even for a test run.
            // When isAddPath is set, walked cells are appended before the corner legs.
            for (int i = p1.X - 1; i > -1; --i)
            {
                if (map[i, p1.Y] != 0)
                    return false;

                if (isAddPath)
                {
                    PathRecord.Add(new Point(i, p1.Y));
                }

                // Tests first, then repeats with recording, so a failed corner attempt adds no
                // cells.
                if (CheckOneCorner(new Point(i, p1.Y), p2, false, false))
                {
                    return CheckOneCorner(new Point(i, p1.Y), p2, isAddPath, false);
                }
            }

            return false;
        }

        /// <summary>
        /// 判斷是否可以向右連接
        /// </summary>
        /// <param name="p1">透過p1點(p1存在)作為搜索點</param>
        /// <param name="p2">p2必須是存在的有方塊的點</param>
        /// <returns></returns>
        private bool CheckTwoCornerRight(Point p1, Point p2, bool isAddPath)
        {
            //先empty，再添加
            EmptyPathRecord();

            // Rightward counterpart; it scans up to the last column, index map.GetLength(0) - 1.
            for (int i = p1.X + 1; i < map.GetLength(0); ++i)
            {
                if (map[i, p1.Y] != 0)
                    return false;

                if (isAddPath)
                {
                    PathRecord.Add(new Point(i, p1.Y));
                }

                if (CheckOneCorner(new Point(i, p1.Y), p2, false, false))
                {
                    return CheckOneCorner(new Point(i, p1.Y), p2, isAddPath, false);
                }
            }
            return false;
        }

        /// <summary>
        /// 判斷是否可以向上連接
        /// </summary>
        /// <param name="p1">透過p1點(p1存在)作為搜索點</param>
        /// <param name="p2">p2必須是存在的有方塊的點</param>
        /// <returns></returns>
        private bool CheckTwoCornerUp(Point p1, Point p2, bool isAddPath)
        {
            //先點empty記錄，再添加
            EmptyPathRecord();

            // Upward counterpart; it scans y down to 0 in the column of p1.
            for (int i = p1.Y - 1; i > -1; --i)
            {
                if (map[p1.X, i] != 0)
                    return false;

                if (isAddPath)
                {
                    PathRecord.Add(new Point(p1.X, i));
                }

                if (CheckOneCorner(new Point(p1.X, i), p2, false, false))
                {
                    return CheckOneCorner(new Point(p1.X, i), p2, isAddPath, false);
                }

            }
            return false;
        }

        /// <summary>
        /// 判斷是否可以向下連接
        /// </summary>
        /// <param name="p1">透過p1點(p1存在)作為搜索點</param>
        /// <param name="p2">p2必須是存在的有方塊的點</param>
        /// <returns></returns>
        private bool CheckTwoCornerDown(Point p1, Point p2, bool isAddPath)
        {
            //先empty記錄，再添加
            EmptyPathRecord();

            // Downward counterpart; it scans up to index map.GetLength(1) - 1 of the second
            // dimension.
            for (int i = p1.Y + 1; i < map.GetLength(1); ++i)
            {
                if (map[p1.X, i] != 0)
                    return false;

                if (isAddPath)
                {
                    PathRecord.Add(new Point(p1.X, i));
                }

                if (CheckOneCorner(new Point(p1.X, i), p2, false, false))
                {
                    return CheckOneCorner(new Point(p1.X, i), p2, isAddPath, false);
                }
            }
            return false;
        }

        /// <summary>
        /// 由source到destination複製ArrayList
        /// </summary>
        /// <param name="srcAl">來源ArrayList</param>
        /// <param name="destAl">目的ArrayList</param>
        private void CopyArrayListTo(ref ArrayList srcAl, ref ArrayList destAl)
        {
            // Does nothing if either list is null. Otherwise destAl is cleared and receives every
            // Point of srcAl, in order.
            if (null == srcAl || null == destAl)
                return;

            destAl.Clear();
            destAl.TrimToSize();

            foreach (Point p in srcAl)
            {
                destAl.Add(new Point(p.X, p.Y));
            }
        }

        /// <summary>
        /// 是否2個拐點能連接
        /// </summary>
        /// <param name="p1">起始點</param>
        /// <param name="p2">終遍點</param>
        /// <returns></returns>
        private bool CheckTwoCorner(Point p1, Point p2)
        {
            Point pLeft;
            Point pRight;

            //確認最左端的和最右端的點
            if (p1.X < p2.X)
            {
                pLeft = p1;
                pRight = p2;
            }
            else
            {
                pLeft = p2;
                pRight = p1;
            }

            //儲存上下左右的4組路徑於allClear陣列中 ; 用以判斷是否可以連接
            ArrayList[] allClear = new ArrayList[4];
            bool isSuccess = false;

            int clearIndex = 0;
            // Each pass tries Up, Down, Left and Right, and each success fills the next free slot;
            // a pass that finds nothing ends the loop. The map does not change between passes, so
            // later passes repeat the same directions until four slots are filled. Example: if
            // only Left succeeds, slots 0 to 3 all hold the Left route.
            while (clearIndex < 4)
            {
                allClear[clearIndex] = null;

                //判斷向上可以連接
                if (CheckTwoCornerUp(pLeft, pRight, false))
                {
                    PathRecord.Clear();
                    //再判斷一次並記錄路徑
                    CheckTwoCornerUp(pLeft, pRight, true);

                    //標示為成功找到；及將路徑轉位置綰
                    allClear[clearIndex] = new ArrayList();
                    // PathRecord is reused by the next direction, so the route is copied out
                    // before that call resets it.
                    CopyArrayListTo(ref PathRecord, ref allClear[clearIndex]);

                    isSuccess = true;

                    ++clearIndex;
                }

                if (clearIndex < 4 && CheckTwoCornerDown(pLeft, pRight, false))
                {
                    PathRecord.Clear();
                    //再判斷一次並記錄路徑
                    CheckTwoCornerDown(pLeft, pRight, true);

                    //標示為成功找到；及將路徑轉位置綰
                    allClear[clearIndex] = new ArrayList();
                    CopyArrayListTo(ref PathRecord, ref allClear[clearIndex]);

                    isSuccess = true;

                    ++clearIndex;
                }

                if (clearIndex < 4 && CheckTwoCornerLeft(pLeft, pRight, false))
                {
                    PathRecord.Clear();
                    CheckTwoCornerLeft(pLeft, pRight, true);

                    //標示為成功找到；及將路徑轉位置綰
                    allClear[clearIndex] = new ArrayList();
                    CopyArrayListTo(ref PathRecord, ref allClear[clearIndex]);

                    isSuccess = true;

                    ++clearIndex;
                }

                if (clearIndex < 4 && CheckTwoCornerRight(pLeft, pRight, false))
                {
                    PathRecord.Clear();
                    CheckTwoCornerRight(pLeft, pRight, true);

                    //標示為成功找到；及將路徑轉位置綰
                    allClear[clearIndex] = new ArrayList();
                    CopyArrayListTo(ref PathRecord, ref allClear[clearIndex]);

                    isSuccess = true;

                    ++clearIndex;
                }

                //沒有找到任何路線就結束
                if (!isSuccess)
                {
                    break;
                }
            }

            if (isSuccess)
            {
                //找到了正確的路徑
                //在allClear中，取最短路徑；
                int minLength = 0;
                int minIndex = 0;
                // Picks the route with the fewest recorded points. minLength 0 means there is no
                // candidate yet. Ties keep the earlier slot, so the order Up, Down, Left, Right
                // breaks them. Example: slot counts 9, 7, 7, 9 select slot 1.
                for (int i = 0; i < 4; ++i)
                {
                    if (allClear[i] != null)
                    {
                        if (allClear[i].Count > 0)
                        {
                            if (minLength == 0)
                            {
                                minLength = allClear[i].Count;
                                minIndex = i;
                            }
                            else if (allClear[i].Count < minLength)
                            {
                                minLength = allClear[i].Count;
                                minIndex = i;
                            }
                        }
                    }
                }

                PathRecord.Clear();
                PathRecord.TrimToSize();

                //將最短路線填入PathRecord
                CopyArrayListTo(ref allClear[minIndex], ref PathRecord);

                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Execute()
        {
            // Set to -1 up front so that any failing return reports no route.
            pathPointCount = -1;

            if (startPos.X == endPos.X && startPos.Y == endPos.Y)
            {
                pathPointCount = -1;
                return false;
            }

            //首先看看是不是最簡單的橫線連線
            if (startPos.Y == endPos.Y)
            {
                // If the row gap is clear, the record is reset and the gap cells are recorded. The
                // test run already passed, so the recording run returns true. A blocked row falls
                // through to the corner checks.
                if (CheckHorizontal(startPos, endPos))
                {
                    EmptyPathRecord();

                    pathPointCount = 1;

                    return CheckHorizontal(startPos, endPos, true);
                }
            }

            //看看是不是垂直線
            if (startPos.X == endPos.X)
            {
                if (CheckVertical(startPos, endPos))
                {
                    EmptyPathRecord();

                    pathPointCount = 1;

                    return CheckVertical(startPos, endPos, true);
                }
            }

            //兩條線不能解決問題；判斷一個拐點的情況
            if (CheckOneCorner(startPos, endPos))
            {
                // CheckOneCorner(startPos, endPos) has already reset and filled PathRecord.
                pathPointCount = 2;

                return true;
            }

            //判斷兩個拐點的情況
            if (CheckTwoCorner(startPos, endPos))
            {
                pathPointCount = 3;

                return true;
            }

            return false;
        }
        #endregion

        #region 實體屬性

        /// <summary>
        /// Setting the positions or MapData does not rerun the search. Call Execute again to
        /// refresh PathRecord and PathPointCount.
        /// </summary>
        public Point StartPosition
        {
            get
            {
                return startPos;
            }
            set
            {
                startPos = value;
            }
        }

        public Point EndPosition
        {
            get
            {
                return endPos;
            }
            set
            {
                endPos = value;
            }
        }

        public int[,] MapData
        {
            get
            {
                return map;
            }
            set
            {
                map = value;
            }
        }

        /// <summary>
        /// 可获得从开始点至结束点的连线类型
        /// <para>注意：1表示直线、2表示拐一个弯、3表示拐两个弯、-1表示没有这条路线</para>
        /// </summary>
        public int PathPointCount
        {
            get
            {
                return pathPointCount;
            }
        }

        /// <summary>
        /// 可获得从开始点至结束点所经过的座标（包括起点和终点）
        /// </summary>
        public Point[] PathPointList
        {
            get
            {
                if (PathRecord.Count >= 0)
                {
                    // Builds a new array, so changes to it do not reach PathRecord.
                    Point[] list = new Point[PathRecord.Count];
                    int i = 0;

                    foreach (Point p in PathRecord)
                    {
                        list[i] = new Point(p.X, p.Y);
                        i++;
                    }

                    return list;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 可获得从开始点至结束点所经过的座标（包括起点和终点）
        /// </summary>
        public ArrayList PathPointArray
        {
            get
            {
                // Returns the live PathRecord list, which the next Execute overwrites.
                // LineManager.TestLink hands this same list out as its path.
                return PathRecord;
            }
        }

        #endregion
    }
}
