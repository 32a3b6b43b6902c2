/*
 * Drives a two-step phone login: the first button asks the server to send a code to an 11-digit
 * mobile number, and the second sends that number with a 6-digit code. Each request carries a
 * token from JWT_create over a comma-joined string of the current timestamp, the MAC address, the
 * number and, for login, the code. On success, the main window's login button shows the number, a
 * token of it is stored locally and the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using talrotro.driver;
namespace talrotro.words.window
{
    /// <summary>
    /// login.xaml 的交互逻辑
    /// </summary>
    public partial class login : Window
    {
        MainWindow MainWindow;
        public login(MainWindow mw)
        {
            MainWindow = mw;
            InitializeComponent();
            set_win_location(mw);
        }
        private void set_win_location(MainWindow mw)
        {
            //窗体相对于主窗体的位置，作为子窗体
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            // Same centering rule as the other child windows: half the size difference is added to
            // the main window's position.
            this.Top = mw.Top + (mw.Height - this.Height) / 2;
            this.Left = mw.Left + (mw.Width - this.Width) / 2;
        }
        private void but_next_Click(object sender, RoutedEventArgs e1)
        {
            string mob = mobile.Text;
            if (!CommonHelper.IsNumeric(mob) || mob.Length != 11)
            {
                MessageBox.Show("请输入11位手机号");
               
                return;
            }
            // The button label doubles as state: the processing or sent label blocks another
            // request, and after a code is sent the mobile box becomes read-only, so login uses
            // the same number.
            if ((string)but_next.Content == "处理中...")
            {
                MessageBox.Show("处理中，请稍后...");
                
                return;
            }
            if ((string)but_next.Content == "已发送") { MessageBox.Show("已发送"); return; }

            string mac1 = CommonHelper.get_mac();
            string in1 = CommonHelper.GetCurrentTimestamp() + "," + mac1+ "," + mob;
            string sjm = CommonHelper.JWT_create(in1, "2099-12-31 23:59:59");
            string url = MainWindow.server_url + "/user/mouse/login.aspx?exe=get_yzm&sjm=" + sjm;
            string json1 = CommonHelper.HttpGetText(url);
            string sjm_p = "";
            string mac_p = "";
            CommonHelper.JWT_check(sjm, out sjm_p, out mac_p);
            string state1 = CommonHelper.str2json2str(json1, "state");
            string msg1 = CommonHelper.str2json2str(json1, "msg");
            // Any server message is shown, whether or not the request succeeded.
            if (msg1 != "") { MessageBox.Show(msg1); }
            if (state1 == "ok")
            {
                mobile.IsReadOnly=true;
                but_next.Content = "已发送";
            }
        }

        private void but_login_Click(object sender, RoutedEventArgs e1)
        {
            string mob = mobile.Text;
            string yzm1 = CaptchaBox.Text;
            // Only the code is checked here; the mobile text is sent as it stands.
            if (yzm1.Length != 6 || !CommonHelper.IsNumeric(yzm1))
            {
                MessageBox.Show("请输入6位验证码");
                return;
            }

            string mac1 = CommonHelper.get_mac();
            string in1 = CommonHelper.GetCurrentTimestamp() + "," + mac1 + "," + mob + "," + yzm1;
            string sjm = CommonHelper.JWT_create(in1, "2099-12-31");
            string url = MainWindow.server_url + "/user/mouse/login.aspx?exe=login_in&sjm=" + sjm;
            string json1 = CommonHelper.HttpGetText(url);
            string state1 = CommonHelper.str2json2str(json1, "state");
            string msg1 = CommonHelper.str2json2str(json1, "msg");
            if (msg1 != "") { MessageBox.Show(msg1); }
            if (state1 == "ok")
            {
                MainWindow.but_login.Content = mob;
                string jm = CommonHelper.JWT_create(mob, "2099-12-31");
                CommonHelpers.db_write("mouse_data/userName",jm, false);
                MainWindow.div_ciku_login_tishi.Visibility = Visibility.Collapsed;
                Close();
            }

        }
    }
}
