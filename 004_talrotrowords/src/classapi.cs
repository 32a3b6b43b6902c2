using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;

namespace talrotro.words
{
    public class classapi
    {
        //无边框窗口
        public static void windowstylenone(Window w)
        {
            w.WindowStyle = WindowStyle.None;
        }
    }

    public class classtitlebar
    {
        //标题栏：拖动窗口，双击最大化/还原
        public void titlebar(Grid g, Window w)
        {
            g.MouseLeftButtonDown += (sender, e) =>
            {
                if (e.ClickCount == 2)
                {
                    w.WindowState = w.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
                }
                else
                {
                    w.DragMove();
                }
            };
        }

        //无边框窗口也能拖边框改变大小
        public void adjustmentsizea(Window w)
        {
            w.ResizeMode = ResizeMode.CanResize;
            WindowChrome.SetWindowChrome(w, new WindowChrome
            {
                CaptionHeight = 0,
                GlassFrameThickness = new Thickness(0),
                ResizeBorderThickness = new Thickness(6)
            });
        }
    }
}
