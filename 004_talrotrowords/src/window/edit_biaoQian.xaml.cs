/*
 * Lets the user rename tags. On opening, it fetches the tag list from the server and turns each
 * entry into an editable text box. On save, it rebuilds the list from those boxes and posts it,
 * and on success it stores a local copy; the main window then redraws its tag views. Each box's
 * Uid carries the entry's id from load to save.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using talrotro.driver;
namespace talrotro.words.window
{
    /// <summary>
    /// edit_biaoQian.xaml 的交互逻辑
    /// </summary>
    public partial class edit_biaoQian : Window
    {
        MainWindow MainWindow;
        public edit_biaoQian(MainWindow mw)
        {
            MainWindow = mw;
            InitializeComponent();
            read_old();
        }
        private void read_old()
        {
            string userName = CommonHelpers.db_read("userName");
            string url = MainWindow.server_url + "/user/mouse/exe.aspx?exe=edit_biaoqian&userName=" + userName;
            string json1 = CommonHelper.HttpGetText(url);
            string state1 = CommonHelper.str2json2str(json1, "state");
            string msg1 = CommonHelper.str2json2str(json1, "msg");
            string biaoqian = CommonHelper.str2json2str(json1, "biaoqian");
            if (state1 == "ok")
            {
                // The list is separated by carriage returns, with one comma-separated pair per
                // line; lines without a comma are skipped. The first field becomes the box's Uid
                // and the second becomes its text.
                string[] b = biaoqian.Trim().Split('\r');
                for (int i = 0; i < b.Length; i++)
                {
                    if (b[i].Contains(","))
                    {
                        string[] a=b[i].Trim().Split(',');
                        string a1_name = CommonHelper.decode(a[0]);
                        string a1_id = CommonHelper.decode(a[1]);
                        add_biaoQian_a(a1_name, a1_id);
                    }
                }

            }
            else
            {
                if (msg1 != "") { MessageBox.Show(msg1); }
                else { MessageBox.Show("取数据失败"); }
            }


        }

        public void add_biaoQian_a(string id, string s)
        {
            TextBox box = new TextBox();

            box.Text = s;
            box.Uid = id;
            box.Width = 160;
            // MaxLength limits only what the user types; text loaded from the server is not cut.
            box.MaxLength = 12;
            listbox.Items.Add(box);




        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //循环，将所有数据读取，并写入网络
            string biaoqian_local = "";
            string biaoqian_post = "";
            for (int i = 0; i < listbox.Items.Count; i++)
            {
                TextBox t = (TextBox)listbox.Items[i];
                string s=t.Text.Trim();
                string id=t.Uid;                 
                // The reserved name 我的收藏 stops the whole save before anything is sent.
                if (s == "我的收藏") { MessageBox.Show("【我的收藏】已经存在"); return; }

                // Emptied boxes are left out of the local copy but are still posted with their id
                // and an encoded empty name.
                if (s != "") { biaoqian_local += id + "," + CommonHelper.encode(s) + "\r"; }

               biaoqian_post += id + "," + CommonHelper.encode(s) + "\r";

            }
            string userName = CommonHelpers.db_read("userName");
            string url = MainWindow.server_url + "/user/mouse/exe.aspx?exe=edit_biaoqian_save&userName=" + userName;
            string json1 = CommonHelper.Post(url, "s=" + biaoqian_post);
            string state1 = CommonHelper.str2json2str(json1, "state");
            string msg1 = CommonHelper.str2json2str(json1, "msg");
            if (state1 == "ok")
            {
                CommonHelpers.db_write("mouse_data/biaoqian", CommonHelper.base64_from_string(biaoqian_local), false);
                if (msg1 != "") { MessageBox.Show(msg1); }
                Close();
            }
            else
            {
                if (msg1 != "") { MessageBox.Show(msg1); }
                else { MessageBox.Show("取数据失败"); }
            }
            // Runs after both success and failure, so the main window redraws its tag list and
            // combo box either way.
            MainWindow.show_biaoqian();
            MainWindow.show_comboBox_biaqian(null, null);
        }
    }
}
