/*
 * Builds and maintains the binding page for one mouse button. SetExtraData fills dic, either from
 * the caller or from cur_page.ini, and sets the header and tishi. That must happen before Loaded,
 * because create_axml reads dic and tishi to build one GroupBox per action line from get_drag.
 * bind_to opens the main window for a chosen action and adds that action to binding_lables. The
 * one-second timer then re-reads only those actions, so a binding finished elsewhere shows up on
 * this page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using talrotro.driver;
namespace talrotro.config
{
    /// <summary>
    /// bind_command.xaml 的交互逻辑
    /// </summary>
    public partial class bind_command : Page,IBasePage
    {
        /// <summary>
        /// Holds config_num, config_name, key_name and key_cn_name. Other methods index config_num,
        /// key_name and key_cn_name directly, so they throw if this is still empty.
        /// </summary>
        private Dictionary<string,string> dic = new Dictionary<string, string>();
        
        /// <summary>
        /// Comma-separated action keys that bind_to has opened for binding; check_binding polls
        /// only these, e.g. "x_click,x_down".
        /// </summary>
        public string binding_lables = "";//已绑定
        /// <summary>
        /// Display name of the button after symbol translation; get_drag inserts it into every
        /// description.
        /// </summary>
        public string tishi = "";


        public bind_command()
        {
            InitializeComponent();
            // A DispatcherTimer ticks on the UI thread, so check_binding can touch labels
            // directly. It is started here, stopped when the page leaves the window and started
            // again when it comes back.
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = new TimeSpan(TimeSpan.TicksPerSecond);//1秒
            timer.Tick += new EventHandler(check_binding);
            timer.Start();
            this.Unloaded += (s, e) => timer.Stop();
            this.Loaded += (s, e) => timer.Start();
        }

        private void check_binding(object sender, EventArgs e)
        {
            // Empty entries from a stray leading or doubled comma are skipped below instead of
            // being looked up.
            string[] sss = binding_lables.Split(new char[]{','});
            for(int a=0;a<sss.Length;a++)
            {
                string key_name = sss[a];
                if (key_name.Length > 0)
                {
                    f5(key_name);
                }

            }
            


        }
        /// <summary>
        /// Re-reads one action's binding into its label. It only ever reveals the clear button and
        /// never hides it again.
        /// </summary>
        private void f5(string key_name)
        { 
            //判断并刷新
            string label_id_name = "label_" + key_name;
            

            // The name resolves here because create_axml_sub registered it through div_linJi,
            // which places it in the page's name scope.
            Label label = (Label)this.FindName(label_id_name);

            
            string cur_command = get_cur_command(key_name);

            label.Content = cur_command;
            // Any bound value lacks the unbound marker text, so the clear button is shown as soon
            // as a binding appears.
            if (cur_command.Contains("未绑定") == false)
            {
                Button but_2 = (Button)this.FindName("but2_" + key_name);

                but_2.Visibility = Visibility.Visible;

            }


        }

        /// <summary>
        /// ExtraData is expected to be a Dictionary&lt;string,string&gt; with the four keys built
        /// below. A null value falls back to the last page saved in cur_page.ini.
        /// </summary>
        public void SetExtraData(object ExtraData)
        {

            
            if (ExtraData != null)
            {
                this.dic = (Dictionary<String, String>)ExtraData;
            }
            else
            {
                //从文件中取

                string cur_root = FileTools.file_read(file_dir.doc_dir + "/mouse_data/cur_page.ini");
                string[] cur_root_s = cur_root.Split(new char[]{','});
                

                // At least four comma fields are needed: config number, then encoded config name,
                // key name and key display name. With fewer fields dic stays empty and the header
                // is left blank.
                if (cur_root_s.Length > 3)
                {
                    this.dic.Add("config_num", cur_root_s[0]); 
                    this.dic.Add("config_name", FileTools.decode(cur_root_s[1]));
                    this.dic.Add("key_name", FileTools.decode(cur_root_s[2]));
                    this.dic.Add("key_cn_name", FileTools.decode(cur_root_s[3]));
                }
             
            }

            // Guards on the dictionary being filled at all; key_cn_name itself is still read
            // without a check.
            if (dic.Count > 0)
            {
                string key_cn_name = dic["key_cn_name"];
                //翻译
                if (key_cn_name.Contains("+"))
                {
                    // Longer symbol runs are replaced before shorter ones. Otherwise "①①" would
                    // first become two single "①" translations and never match the double-click
                    // text.
                    key_cn_name = key_cn_name
                    .Replace("①①①", "左键3击")
                    .Replace("①①", "左键双击")
                    .Replace("①", "左键")
                    .Replace("②②②", "中键3击")
                    .Replace("②②", "中键双击")
                    .Replace("②", "中键")
                    .Replace("③③③", "右键3击")
                    .Replace("③③", "右键双击")
                    .Replace("③", "右键")
                    .Replace("④④④", "前进键3击")
                    .Replace("④④", "前进键双击")
                    .Replace("④", "前进键")
                    .Replace("⑤⑤⑤", "后退键3击")
                    .Replace("⑤⑤", "后退键双击")
                    .Replace("⑤", "后退键")

                        .Replace("+", "＋");
                }
                // Translates any symbols left over, which covers names without "+" that skip the
                // block above.
                key_cn_name = recn(key_cn_name);
                tishi = key_cn_name;
                this.key_name.Text = "绑定键位：" + key_cn_name;
            
            }

        }
        private static string recn(string n)
        {
            n = n
                .Replace("①", "左键")
                    .Replace("②", "中键")
                    .Replace("③", "右键")
                    .Replace("④", "前进键")
                    .Replace("⑤", "后退键")
                    ;
            return n;
        }

        /// <summary>
        /// Each action's Uid holds its key, for example name + "_left_short". The main window is
        /// asked to pick a command for "config_num/key", with an encoded title naming the button
        /// and the action.
        /// </summary>
        private void bind_to(object sender, RoutedEventArgs e)
        {
            Button but = (Button)sender;
            string command = but.Uid;
            string new_title = String.Format("绑定到：{0}的{1}", this.dic["key_cn_name"], but.ToolTip);
            

            string c_s = "sel_ciku," + this.dic["config_num"] + "/" + command + "," + FileTools.encode(new_title);
            CommonHelpers.open_main(c_s);


            // Both sides are wrapped in commas so only whole entries match: ",x_up," is not found
            // inside ",x_up_short,".
            string yi = "," + binding_lables + ",";//已有
            string now = "," + command + ",";//当前
            if(yi.Contains(now)==false)
            {
               // Appends with a leading comma, then strips the edge commas. Starting from "", the
               // value becomes ",x_click" and then "x_click"; a second call gives
               // "x_click,x_down".
                binding_lables = (binding_lables + "," + command).Replace(",,", "").Trim(new char[]{','});
            }
        }

        /// <summary>
        /// 清除绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_del(object sender, RoutedEventArgs e)
        {
            Button but = (Button)sender;
            string name = but.Name;

            // The clear button is named "but2_" + key, so swapping the prefix yields both the
            // matching label's name and the action key.
            string name2 = name.Replace("but2_", "label_");

            string key_name = name.Replace("but2_", "");
            
            // The label changes only when the delete reports success. A failed delete leaves the
            // old text in place.
            if (FileTools.file_del(file_dir.doc_dir + "/mouse_data/" + this.dic["config_num"] + "/" + key_name + ".db"))
            {
                Label label = (Label)this.FindName(name2);

                label.Content = "绑定命令：已清除";
            }
        }

        /// <summary>
        /// The image's Uid carries the encoded diagram spec from get_drag, which is decoded and
        /// handed to the viewer window.
        /// </summary>
        private void look_pic2(object sender, MouseButtonEventArgs e)
        {
            Image but = (Image)sender;
            PictureViewer p = new PictureViewer(FileTools.decode(but.Uid));
            p.Show();
        }

        /// <summary>
        /// 页面加载后执行 画界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Drawing runs on Loaded, after SetExtraData has been called, because it needs dic and
            // tishi; with dic left empty there is nothing to draw.
            if (dic.Count > 0) create_axml();
        }





        
       


        /// <summary>
        /// Returns one line per action, each split by commas into key, title, usage text and a
        /// fourth field. The fourth field is "可绑定", a "classid:" tag, or a '-' separated diagram
        /// spec. Usage texts use full-width commas so they stay a single field.
        /// </summary>
        private string get_drag()
        {

            string name = dic["key_name"];
            string x_drag_max = FileTools.file_read(file_dir.doc_dir + "/mouse_data/" + dic["config_num"] + "/x_drag_max.ini");
            string y_drag_max =  FileTools.file_read(file_dir.doc_dir + "/mouse_data/" + dic["config_num"] + "/y_drag_max.ini");
            // The drag limits are read as raw text from x_drag_max.ini and y_drag_max.ini in the
            // config's folder, then spliced into the wording and ranges.
            string drag_content=
"\r\n"+name+"_click,点击,按下【"+this.tishi +"】时无其它操作算单击（放开后执行命令），其它操作包括：1.键盘操作，2.鼠标移动距离大于50像素，3.滚轮滚动，4.还有其它鼠标按钮没有弹起，可用于单键或组合键,可绑定"+
"\r\n"+name+"_down,按下,按下【" +  tishi+ "】后不松手（按住时才会执行命令）,classid:10"+
"\r\n"+name+"_up,弹起,弹起【" +  tishi+ "】时执行命令，即使按下后有其它操作，依然会执行，仅用于单键,classid:11"+
"\r\n"+name+"_down_sheel_go,滚轮前滚,按下【" +  tishi+ "】后不松手并向前滚动时发生（在放开按键之前执行命令）,可绑定"+
"\r\n"+name+"_down_sheel_back,滚轮后滚,按下【" +  tishi+ "】后不松手并向后滚动（人体方向）时发生（在放开按键之前执行命令）,可绑定"+
"\r\n"+name+"_left_short,左拖动,按下【" +  tishi+ "】后向左移动鼠标50到" +x_drag_max+ "像素之间，放开按键后执行命令,drag1.png-左拖动：长度在50到"+x_drag_max+"像素之间-50～"+x_drag_max+"-90-270"+
"\r\n"+name+"_up_short,上拖动,按下【" +  tishi+ "】后向上移动鼠标50到" +x_drag_max+ "像素之间，放开按键后执行命令,drag1.png-上拖动：长度在50到"+x_drag_max+"像素之间-50～"+x_drag_max+"-180-270"+
"\r\n"+name+"_right_short,右拖动,按下【" +  tishi+ "】后向右移动鼠标50到" +y_drag_max+ "像素之间，放开按键后执行命令,drag1.png-右拖动：长度在50到"+y_drag_max+"像素之间-50～"+y_drag_max+"-270-90"+
"\r\n"+name+"_down_short,下拖动,按下【" +  tishi+ "】后向下移动鼠标50到" +y_drag_max+ "像素之间，放开按键后执行命令,drag1.png-下拖动：长度在50到"+y_drag_max+"像素之间-50～"+y_drag_max+"-0-270"+
"\r\n"+name+"_left_long,左长拖动,按下【" +  tishi+ "】后向左移动鼠标" +x_drag_max+ "像素以上，放开按键后执行命令    ,drag1.png-左长拖动：长度在"+x_drag_max+"像素以上-"+x_drag_max+"～∞-90-270"+
"\r\n"+name+"_up_long,上长拖动,按下【" +  tishi+ "】后向上移动鼠标" +x_drag_max+ "像素以上，放开按键后执行命令      ,drag1.png-上长拖动：长度在"+x_drag_max+"像素以上-"+x_drag_max+"～∞-180-270"+
"\r\n"+name+"_right_long,右长拖动,按下【" +  tishi+ "】后向右移动鼠标" +y_drag_max+ "像素以上，放开按键后执行命令 ,drag1.png-右长拖动：长度在"+y_drag_max+"像素以上-"+y_drag_max+"～∞-270-90"+
"\r\n"+name+"_down_long,下长拖动,按下【" +  tishi+ "】后向下移动鼠标" +y_drag_max+ "像素以上，放开按键后执行命令    ,drag1.png-下长拖动：长度在"+y_drag_max+"像素以上-"+y_drag_max+"～∞-0-270"+
"\r\n"+name+"_left_up,左后上折拖,按下【" +  tishi+ "】后，向左平移鼠标100像素以上，然后再向上折回到少50像素，放开按键后执行命令     ,drag2.png-左后上折拖:左拖100像素以上，上折回50像素以上--90-270"+
"\r\n"+name+"_left_down,左后下折拖,按下【" +  tishi+ "】后，向左平移鼠标100像素以上，然后再向下折回到少50像素，放开按键后执行命令   ,drag3.png-左后下折拖:左拖100像素以上，下折回50像素以上--90-270"+
"\r\n"+name+"_up_left,上后左折拖,按下【" +  tishi+ "】后，向上垂直移动鼠标100像素以上，然后再向左折回到少50像素，放开按键后执行命令 ,drag3.png-上后左折拖:上拖100像素以上，左折回50像素以上--180-270"+
"\r\n"+name+"_up_right,上后右折拖,按下【" +  tishi+ "】后，向上垂直移动鼠标100像素以上，然后再向右折回到少50像素，放开按键后执行命令,drag2.png-上后右折拖:上拖100像素以上，右折回50像素以上--180-270"+
"\r\n"+name+"_right_up,右后上折拖,按下【" +  tishi+ "】后，向右平移鼠标100像素以上，然后再向上折回到少50像素，放开按键后执行命令,drag3.png-右后上折拖:右拖100像素以上，上折回50像素以上--270-270"+
"\r\n"+name+"_right_down,右后下折拖,按下【" +  tishi+ "】后，向右平移鼠标100像素以上，然后再向下折回到少50像素，放开按键后执行命令,drag2.png-右后下折拖:右拖100像素以上，下折回50像素以上--270-270"+
"\r\n"+name+"_down_left,下后左折拖,按下【" +  tishi+ "】后，向下垂直移动鼠标100像素以上，然后再向左折回到少50像素，放开按键后执行命令,drag2.png-下后左折拖:下拖100像素以上，左折回50像素以上--0-270"+
"\r\n"+name+"_down_right,下后右折拖,按下【" +  tishi+ "】后，向下垂直移动鼠标100像素以上，然后再向右折回到少50像素，放开按键后执行命令,drag3.png-下后右折拖:下拖100像素以上，右折回50像素以上--0-270"+
"\r\n";
return drag_content;

        }
        /// <summary>
        /// Lines are numbered in the order get_drag lists them, and that number appears in each
        /// GroupBox header.
        /// </summary>
        private void create_axml()
        {
            
            string drag_content = get_drag();
            
                // Splitting on '\r' leaves the '\n' on each piece; Trim removes it. The empty
                // first and last pieces have no comma and are skipped.
                string[] l = drag_content.Split(new char[]{'\r'});

                int count = 0;
                for (int i = 0; i < l.Length; i++)
                {
                    string ls = l[i].Trim();
                    if (ls.Contains(","))
                    {
                        count++;
                        // The appended ",,," ensures k2[3] exists even when a line has only three
                        // fields; such a line gets an empty fourth field.
                        create_axml_sub(ls + ",,,",count);
                    }
                   
                }

        }
        /// <summary>
        /// 创建明细
        /// </summary>
        private void create_axml_sub(string k,int c)
        {
                // Fields are k2[0] the action key, k2[1] the title, k2[2] the usage text and k2[3]
                // the bind flag or diagram spec.
                string[] k2 = k.Split(new char[]{','});

                TextBlock text = new TextBlock();
                text.Text = "使用说明：" + k2[2] ;

                text.FontWeight = FontWeights.Normal;
                text.Foreground = new SolidColorBrush(Color.FromRgb(120, 120, 120));
                text.TextWrapping = TextWrapping.Wrap;
                text.LineHeight = 30;
                text.Margin = new Thickness(10);

                Label l1 = new Label();
                string cur = get_cur_command(k2[0]);
                l1.Content = cur;
                l1.FontWeight = FontWeights.Normal;

                string label_id_name = "label_" + k2[0];
                l1.Name = label_id_name;
                // Registration lets f5 and Button_del find the label by name later. The same is
                // done for the clear button.
                this.div_linJi.RegisterName(label_id_name, l1);


                Button but = new Button();
                // The bind button reads "go bind" when the action is unbound and "rebind"
                // otherwise.
                but.Content = cur.Contains("未绑定")?"去绑定":"重新绑定";
                but.Uid = k2[0];
                but.ToolTip = k2[1];
                but.Click += new RoutedEventHandler(bind_to);
                but.Width = 85;
                but.Height = 25;
                but.FontWeight = FontWeights.Normal;

                Button but2 = new Button();
               
                but2.Content = "清除绑定";
                but2.ToolTip = "按下即清除，不可恢复，需重新绑定";
                but2.Click += new RoutedEventHandler(Button_del);
                but2.Width = 65;
                but2.Height = 25;
                but2.FontWeight = FontWeights.Normal;
                string but2name = "but2_" + k2[0];
                but2.Name = but2name;
                this.div_linJi.RegisterName(but2name, but2);

                but.HorizontalAlignment = HorizontalAlignment.Left;

                StackPanel info_panel = new StackPanel();
                StackPanel item_panel = new StackPanel();
                StackPanel but_panel = new StackPanel();
                but_panel.Orientation = Orientation.Horizontal;
                item_panel.Orientation = Orientation.Horizontal;

                if (k2[3] == "不可绑定")
                {
                    l1.Content = "不可绑定";
                    but_panel.Children.Add(l1);

                }
                else
                {
                    but_panel.Children.Add(but);
                    but_panel.Children.Add(l1);
                    but_panel.Children.Add(but2);
                    if (l1.Content.ToString().Contains("未绑定"))
                    {
                        // Hidden rather than collapsed, so the row keeps its width when f5 later
                        // reveals the button.
                        but2.Visibility = Visibility.Hidden;
                    }
                }

                info_panel.Children.Add(text);
                info_panel.Children.Add(but_panel);

                item_panel.Children.Add(info_panel);



                if (k2[3].Contains(".png"))
                {
                    Image f1 = new Image();
                    f1.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
                    f1.Width = 100;
                    f1.Height = 100;
                    f1.ToolTip = "查看图解";
                    f1.Uid = FileTools.encode( k2[3]);
                    f1.MouseDown += new MouseButtonEventHandler(look_pic2);


                    // For "drag2.png-caption--90-270" the split gives ["drag2.png", caption, "",
                    // "90", "270"]. fa[0] is therefore the image and fa[3] the rotation angle, and
                    // the same index holds for range specs like "-50～N-90-270".
                    string[] fa = k2[3].Split(new char[] {'-'});
                    TransformGroup myTransformGroup = new TransformGroup();
                    RotateTransform myRotateTransform = new RotateTransform();
                    // The turn is applied around the image centre, set by RenderTransformOrigin
                    // above. A non-numeric angle falls back to 0, leaving the image unrotated.
                    myRotateTransform.Angle = FileTools.ParseIntOrDefault(fa[3], 0);
                    myTransformGroup.Children.Add(myRotateTransform);

                    f1.RenderTransform = myTransformGroup;
                    f1.Cursor = System.Windows.Input.Cursors.Hand;
                    f1.Source = new BitmapImage(new Uri(fa[0], System.UriKind.RelativeOrAbsolute));
                    item_panel.Children.Add(f1);
                }

                GroupBox group = new GroupBox();
                // The header combines the running count c with the action title, e.g. 第3灵技
                // followed by the title from k2[1].
                group.Header = String.Format("第{0}灵技：{1}",c,k2[1])  ;
                group.FontWeight = FontWeights.Bold;
                group.Content = item_panel;
                group.Margin = new Thickness(10);

                div_linJi.Children.Add(group);
            
        }

        /// <summary>
        /// 获取当前绑定的信息
        /// </summary>
        /// <returns></returns>
        private string get_cur_command(string command)
        {
            // Reads the stored value for "config_num/action". Only a value containing a comma
            // counts as bound: its first field is shown in brackets, followed by the decoded
            // second field.
            string cur = "绑定命令：未绑定";
            //获取当前绑定的信息
            string info = FileTools.db_read(this.dic["config_num"] + "/" + command);
            if (info.Contains(","))
            {
                string[] info2 = info.Split(new char[] { ',' });
                cur = "绑定命令：【" + info2[0] + "】" + FileTools.decode(info2[1]);
            }
            return cur;

        }
    }
}
