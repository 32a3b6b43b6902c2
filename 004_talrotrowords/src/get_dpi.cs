using System;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Security.Principal;
using System.Timers;
using System.Web;
using System.Web.UI.WebControls;
using System.Windows.Forms;
namespace talrotro.words
{
    class get_dpi
    {
        [DllImport("User32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("User32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        [DllImport("User32.dll")]
        public static extern int GetSystemMetrics(int hWnd);

        const int DESKTOPVERTRES = 117;    //垂直高度     
        const int DESKTOPHORZRES = 118;    //水平宽度     
        const int SM_CXSCREEN = 0;
        const int SM_CYSCREEN = 1;
        public static void GetDPIScale(ref float dpiscalex, ref float dpiscaley)
        {
            int nScreenWidth = GetSystemMetrics(SM_CXSCREEN);
            int nScreenHeight = GetSystemMetrics(SM_CYSCREEN);

            IntPtr hdcScreen = GetDC(IntPtr.Zero);
            int nRealWidth = GetDeviceCaps(hdcScreen, DESKTOPHORZRES);
            int nRealHeight = GetDeviceCaps(hdcScreen, DESKTOPVERTRES);
            ReleaseDC(IntPtr.Zero, hdcScreen);

            dpiscalex = nRealWidth / (float)nScreenWidth;
            dpiscaley = nRealHeight / (float)nScreenHeight;
        }

        public static void getDpi(ref float dpiscalex, ref float dpiscaley)
        {
        }
        
        
    }
}
