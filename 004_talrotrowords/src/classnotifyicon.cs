using System;
using System.Drawing;
using System.Windows.Forms;

namespace talrotro.words
{
    public class classnotifyicon
    {
        private MainWindow mainWindow;
        private NotifyIcon icon;

        public classnotifyicon(MainWindow mw)
        {
            mainWindow = mw;
        }

        //托盘图标：双击打开主窗口，菜单有 打开、关于、退出
        public void InitialTray(ref NotifyIcon notifyIcon)
        {
            notifyIcon = new NotifyIcon();
            notifyIcon.Icon = SystemIcons.Application;
            notifyIcon.Text = "词库";
            notifyIcon.DoubleClick += (sender, e) => mainWindow.show_all_msg("");
            notifyIcon.ContextMenu = new ContextMenu(new MenuItem[]
            {
                new MenuItem("打开", (sender, e) => mainWindow.show_all_msg("")),
                new MenuItem("关于", (sender, e) => mainWindow.show_about()),
                new MenuItem("退出", (sender, e) => ExitApplication())
            });
            notifyIcon.Visible = true;
            icon = notifyIcon;
        }

        //去掉托盘图标并结束进程（端口线程是前台线程，只关窗口不够）
        public void ExitApplication()
        {
            if (icon != null)
            {
                icon.Visible = false;
                icon.Dispose();
            }
            Environment.Exit(0);
        }
    }
}
