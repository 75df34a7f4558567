/*
 * Loads the cursor bitmap with black made transparent and draws it so that its pixel (4,4) sits on
 * the given screen point, which by default is CursorPoint.
 */
using System.Drawing;

namespace LLK.UI
{
    public class ScreenCursor
    {
        // =======================================================
        // 鼠标所在点对应 Bitmap 的坐标为 (4,4)
        public const int offsetX = 4;
        public const int offsetY = 4;

        // =======================================================
        // 由外部赋值,保存鼠标所在的屏幕坐标
        public Point CursorPoint = new Point(0, 0);

        // =======================================================
        private Bitmap cursor = null;

        public ScreenCursor()
        {
            // 加载光标图片
            // A 32-bit ARGB copy, as in ScreenObject, so that MakeTransparent works under Mono.
            Image image = Image.FromFile(@"./Images/cursor.bmp");
            // Copying the loaded image and disposing it releases the file, which Image.FromFile
            // keeps open while the image lives.
            cursor = new Bitmap(image);
            image.Dispose();
            cursor.MakeTransparent(Color.Black);
        }

        // =======================================================
        public Image CursorImage
        {
            get
            {
                return cursor;
            }
        }

        // =======================================================
        public void DrawCursor(Graphics Surface, Point pCursorPoint)
        {
            // For example, point (100, 50) draws the bitmap from (96, 46).
            Surface.DrawImage(cursor, pCursorPoint.X - offsetX, pCursorPoint.Y - offsetY);
        }

        public void DrawCursor(Graphics Surface)
        {
            // Uses whatever CursorPoint the caller last stored.
            DrawCursor(Surface, CursorPoint);
        }
    }
}
