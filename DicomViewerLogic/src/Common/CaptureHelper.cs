/*
 * Writes a picture of a WinForms control to an image file in one of two ways. CaptureControl
 * copies the control's own window device context into a memory bitmap with GDI BitBlt, so it reads
 * the window's drawing surface. SaveControlToImage copies the screen area the control covers using
 * GDI+. Both methods report the outcome as a bool and turn every exception into false instead of
 * throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DicomViewer.Logic.Common
{
	public static class CaptureHelper
	{
		[DllImport("gdi32.dll")]
		private static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest,
																	int wDest, int hDest, IntPtr hdcSource,
																	int xSrc, int ySrc, int dwRop);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		private static extern IntPtr DeleteDC(IntPtr hDc);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		private static extern IntPtr DeleteObject(IntPtr hDc);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		private static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

		[DllImport("gdi32.dll")]
		private static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		private static extern IntPtr SelectObject(IntPtr hdc, IntPtr bmp);


		[DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("user32.dll", EntryPoint = "GetWindowDC")]
		public static extern IntPtr GetWindowDC(IntPtr ptr);

		[DllImport("user32.dll", EntryPoint = "PrintWindow")]
		public static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, UInt32 nFlags);

		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		private static extern bool ReleaseDC(IntPtr hWnd, IntPtr hDc);

		public static bool CaptureControl(Control control, string file)
		{
            try
            {
                // The memory DC and bitmap are made compatible with the window DC and sized
                // control.Width by control.Height, so BitBlt can copy that area from the window's
                // top-left corner.
                IntPtr hscrdc = GetWindowDC(control.Handle);
                IntPtr hmemdc = CreateCompatibleDC(hscrdc);
                IntPtr hbitmap = CreateCompatibleBitmap(hscrdc, control.Width, control.Height);
                // The DC's previous bitmap is kept so it can be selected back before hbitmap is
                // deleted, because GDI requires that for an object still selected into a DC.
                IntPtr holdbitmap = SelectObject(hmemdc, hbitmap);
                const int SRCCOPY = 0x00CC0020; /* dest = source   */
                bool result = BitBlt(hmemdc, 0, 0, control.Width, control.Height, hscrdc, 0, 0, SRCCOPY);
                // The managed Bitmap is built while hbitmap is still alive. When BitBlt fails,
                // image stays null, and it is only used under the same result check further down.
                System.Drawing.Bitmap image = result ? System.Drawing.Image.FromHbitmap(hbitmap) : null;
                SelectObject(hmemdc, holdbitmap);
                DeleteObject(hbitmap);
                DeleteDC(hmemdc);
                ReleaseDC(control.Handle, hscrdc);
                if (result)
                {
                    image.Save(file);
                    image.Dispose();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
		}

	    /// <summary>
	    /// CopyFromScreen reads the screen, so anything covering the control, or a control that is
	    /// off-screen, ends up in the saved image. The using declarations dispose the Graphics and
	    /// the Bitmap on return.
	    /// </summary>
	    public static bool SaveControlToImage(Control control, string filename)
	    {
            try
            {
                using System.Drawing.Bitmap img = new System.Drawing.Bitmap(control.Width, control.Height);
                using System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(img);
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                // The client-area origin, converted to screen coordinates, is the source corner of
                // the copy.
                System.Drawing.Point point = control.PointToScreen(new System.Drawing.Point(0, 0));
                g.CopyFromScreen(point.X, point.Y, 0, 0, new System.Drawing.Size(control.Width, control.Height));
                img.Save(filename);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
	    }

	}
}
