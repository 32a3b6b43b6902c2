/*
 * Shows a payment page in an embedded browser beside a text message, centered over the main
 * window. Page script can reach the main window through an OprateBasic2 scripting object.
 */
using System;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using talrotro.words;
using System.Timers;
using talrotro.driver;

namespace talrotro.words.window
{
    /// <summary>
    /// PayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PayWindow : Window
    {
        MainWindow mainWindow;
        public PayWindow(MainWindow mw,string url2,string t)
        {
            mainWindow = mw;
            InitializeComponent();
            MyIE.ObjectForScripting = new OprateBasic2(mw);
            MyIE.Source = new Uri(url2);
            // Full-width commas become line breaks, so each clause of t shows on its own line.
            uping.Text = t.Replace("，", "\r");
            set_win_location(mainWindow);
        }
        private void set_win_location(MainWindow mw)
        {
            //窗体相对于主窗体的位置，作为子窗体
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            this.Top = mw.Top + (mw.Height - this.Height) / 2;
            this.Left = mw.Left + (mw.Width - this.Width) / 2;
        }
    }
}
