/*
 * Adds one tag. The trimmed name is checked, encoded and sent to the server with the stored user
 * name. On success, the tag list the server returns replaces the local copy, the main window
 * redraws its tag views and this window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using talrotro.driver;

namespace talrotro.words.window
{
    /// <summary>
    /// add_biaoQian.xaml 的交互逻辑
    /// </summary>
    public partial class add_biaoQian : Window
    {
        MainWindow MainWindow;
        public add_biaoQian(MainWindow mw)
        {
            MainWindow = mw;
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string s = NameBox.Text.Trim();

            if (s == "") { MessageBox.Show("内容不能为空"); return; }
            // 我的收藏 is a reserved name, so it is refused here without asking the server.
            if (s== "我的收藏") { MessageBox.Show("已经存在"); return; }
            
            string userName = CommonHelpers.db_read("userName");
            string n1 = CommonHelper.encode(s);
            string url = MainWindow.server_url + "/user/mouse/exe.aspx?exe=add_biaoqian&userName=" + userName + "&n=" + n1;
            string json1 = CommonHelper.HttpGetText(url);
            string state1 = CommonHelper.str2json2str(json1, "state");
            string msg1 = CommonHelper.str2json2str(json1, "msg");
            string id1 = CommonHelper.str2json2str(json1, "id");
            string biaoqian= CommonHelper.str2json2str(json1, "biaoqian");
            if (state1 == "ok")
            {
                CommonHelpers.db_write("mouse_data/biaoqian", CommonHelper.base64_from_string(biaoqian), false);
                MainWindow.show_biaoqian();
                MainWindow.show_comboBox_biaqian(null, null);
                Close();
            }
            else
            {
                // A failed request shows the server's message, or a generic failure text when
                // there is none, and the window stays open for another try.
                if (msg1 != "") { MessageBox.Show(msg1); }
                else { MessageBox.Show("添加失败"); }
            }

           
        }
    }
}
