/*
 * WPF start page for choosing among five mouse configurations stored under doc_dir/mouse_data. The
 * constructor checks the radio button named in my_config_selected.ini and fills box1 to box5 from
 * configN_name.ini. After that, the handlers write changes straight back to those files. Controls
 * are linked only through their names: radioN, boxN and a button Uid of configN all refer to the
 * same configuration, joined by string replacement.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using talrotro.driver;
using System.Windows.Navigation;
using System.Collections.Generic;

namespace talrotro.config
{
    partial class index : IBasePage
    {
        /// <summary>
        /// Handed as navigation extra data to key_config.xaml. The four keys are added once here,
        /// and Button_Click overwrites only config_num and config_name, leaving the key entries
        /// empty.
        /// </summary>
        public Dictionary<string, string> Parameters = new Dictionary<string, string>();
        
        public index()
        {
            this.InitializeComponent();
            Parameters.Add("config_num", "");
            Parameters.Add("config_name", "");
            Parameters.Add("key_name", "");
            Parameters.Add("key_cn_name", "");
            string config_selected = FileTools.file_read(file_dir.doc_dir + "/mouse_data/my_config_selected.ini");
            // A missing or empty selection file falls back to config1. Any other unrecognised
            // value leaves every radio button unchecked.
            if (config_selected == "") config_selected = "config1";

            switch (config_selected)
            {
                case "config1":
                    this.radio1.IsChecked = true;
                    break;
                case "config2":
                    this.radio2.IsChecked = true;
                    break;
                case "config3":
                    this.radio3.IsChecked = true;
                    break;
                case "config4":
                    this.radio4.IsChecked = true;
                    break;
                case "config5":
                    this.radio5.IsChecked = true;
                    break;
            }
            string config1_name = FileTools.file_read(file_dir.doc_dir + "/mouse_data/config1_name.ini");
            string config2_name = FileTools.file_read(file_dir.doc_dir + "/mouse_data/config2_name.ini");
            string config3_name = FileTools.file_read(file_dir.doc_dir + "/mouse_data/config3_name.ini");
            string config4_name = FileTools.file_read(file_dir.doc_dir + "/mouse_data/config4_name.ini");
            string config5_name = FileTools.file_read(file_dir.doc_dir + "/mouse_data/config5_name.ini");


            // When a name file is empty, the default label is only shown here, not saved.
            this.box1.Text = config1_name != "" ? config1_name : "办公常用";//配置1名称
            this.box2.Text = config2_name != "" ? config2_name : "自定义";//配置2名称
            this.box3.Text = config3_name != "" ? config3_name : "自定义";//配置3名称
            this.box4.Text = config4_name != "" ? config4_name : "自定义";//配置4名称

            this.box5.Text = config5_name != "" ? config5_name : "自定义";//配置5名称
        }


        public void SetExtraData(object ExtraData)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)//编辑
        {
            Button b = (Button)sender;
            // Uid must be configN with a matching boxN TextBox; otherwise FindName returns null
            // and reading Text throws.
            string config_temp = b.Uid; //因为Uid,Tag，都是配置文件夹

            string config_name_temp = config_temp.Replace("config", "box");
            TextBox config_name_box = (TextBox)this.FindName(config_name_temp);

            this.Parameters["config_num"] = config_temp;
            this.Parameters["config_name"] = config_name_box.Text.Replace(",", "，");//安装包不能有逗号
            this.NavigationService.Navigate(new Uri("key_config.xaml", UriKind.Relative), Parameters);
        }

        private void re(object sender, RoutedEventArgs e)//恢复
        {
            Button b = (Button)sender;
            string config_temp = b.Uid;


            if (MessageBox.Show("确认覆盖?", "提示", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
               
                // After confirmation, this configuration's folder is deleted and refilled from
                // mouse_data/config, a path relative to the current working directory. No message
                // is shown when CopyFolder returns false.
                string config_path = file_dir.doc_dir + "/mouse_data/" + config_temp;
                CommonHelpers.del_dir(config_path);
                if (CommonHelpers.CopyFolder("mouse_data/config", config_path, false))
                {
                    MessageBox.Show("覆盖成功");
                }
                

            }
              
        }
        private void radio_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            string name = rb.Name;
            // Maps radioN to configN.
            string rd = name.Replace("radio", "config");

            // With two arguments this call binds to the bool-returning file_write, so a failed
            // write is ignored silently.
            FileTools.file_write(file_dir.doc_dir + "/mouse_data/my_config_selected.ini", rd);
        }

        private void box1_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void box1_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Shared by the name boxes: boxN saves its text to configN_name.ini exactly as typed,
            // commas included, because the comma replacement happens only when navigating to the
            // editor.
            string selected_temp = tb.Name.Replace("box", "config");
            FileTools.file_write(file_dir.doc_dir + "/mouse_data/" + selected_temp + "_name.ini", tb.Text);
        }

        private void but_stop_Click(object sender, RoutedEventArgs e)//停止
        {
            // Clearing the selection makes the next start fall back to config1, since the
            // constructor treats an empty file that way.
            FileTools.file_write(file_dir.doc_dir + "/mouse_data/my_config_selected.ini", "");
            Environment.Exit(0);
        }

        private void but_ok_Click(object sender, RoutedEventArgs e)
        {
            FileTools.RunExecutable("", null);
            // The process exits whether or not RunExecutable reports success.
            Environment.Exit(0);
        }
    }
}
