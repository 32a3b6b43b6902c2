/*
 * Runs a settings page for one profile. On load it reads that profile's feature level,
 * phrase-library picks, enabled buttons and drag/timing limits from files under the document
 * folder, then builds the generated lists from them. Each checkbox click or edited box writes its
 * file back and marks the profile as the selected one. The chosen buttons feed two generated
 * lists: fixed multi-click sequences and recursively enumerated combinations. Their counts live in
 * label text and are summed into the total line. Clicking any sequence stores the profile and key,
 * then opens the binding page with PageData.
 */
#region Using directives

using talrotro.driver;
using System; 
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Data;

#endregion

namespace talrotro.config
{
    //
    // 摘要:
    //     talrotro.config.Page1 的交互逻辑
    public partial class Page1 : Page,IBasePage
    {
        public Page1()
        {
            this.InitializeComponent();
        }


        #region 灵按列表
        /// <summary>
        /// Per-button click codes walked by get_234, for example "001" and "011" for the left
        /// button; refilled on every get_zuheKey call.
        /// </summary>
        public string[] CommandSequences;//可用的键
        //组合灵技
        public string CommandList = "";
        /// <summary>
        /// Counts get_234 calls; reset before each rebuild and capped at 30000 to bound the
        /// enumeration.
        /// </summary>
        public int RecursionCount = 0;
        #endregion

        /// <summary>
        /// Holds config_num, config_name, key_name and key_cn_name. The load helpers index
        /// config_num directly, so SetExtraData must fill it first; it is passed along on every
        /// navigation.
        /// </summary>
        public Dictionary<string,string> PageData = new Dictionary<string,string>();

        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Order matters: get_old ticks the button boxes that get_rongheKey and get_zuheKey
            // read. tongji_all reads the counts those three write into their labels, so it runs
            // after them. Without a profile (no navigation data and no cur_page.ini) there is
            // nothing to load.
            if (PageData.Count == 0) return;
            check_use_linzhi();
            read_zhiku();
            get_old();
            get_rongheKey();
            get_zuheKey();
            tongji_all();
            read_old_drag();
        }

        /// <summary>
        /// 检查是否开启了灵技
        /// </summary>
        void check_use_linzhi()
        {
            // The file holds the feature level as a number; content that cannot be parsed counts
            // as 3.
            string sz = CommonHelpers.file_read(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/linzhi_level.ini");
          
            //开启灵技键盘
            int level = FileTools.ParseIntOrDefault(sz, 3);
            // Everything is hidden first, then shown by level. Level 0 leaves all hidden. Level 1
            // or 2 shows the feature controls with the keyboard box unchecked. Level 3 or more
            // also checks it and shows the main panel.
            LinZhiLabel.Visibility = Visibility.Hidden;//1不开启灵技
            LinZhiButton.Visibility = Visibility.Hidden;
            ZhikuPanel.Visibility = Visibility.Hidden;
            use_lin_key.Visibility = Visibility.Hidden;
            div_main.Visibility = Visibility.Hidden;
            use_lin_key.IsChecked = false;

            if (level > 0)
            {
                use_linZhi_yn.IsChecked = true;
                LinZhiLabel.Visibility = Visibility.Visible;
                LinZhiButton.Visibility = Visibility.Visible;
                ZhikuPanel.Visibility = Visibility.Visible;
                use_lin_key.Visibility = Visibility.Visible;
            }
            if (level >= 3)
            {
                use_lin_key.IsChecked = true;
                div_main.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 开启或关闭灵技
        /// </summary>
        void use_linZhi_yn_Click(object sender, RoutedEventArgs e)
        { 
            CheckBox checkbox = (CheckBox)sender;
            // Unchecking writes 0, which hides everything on the re-read below; checking writes 1,
            // so the feature is on with the keyboard off.
            int level=(checkbox.IsChecked == true) ? 1 : 0;
            //保存配置文件
            FileTools.file_write(file_dir.doc_dir + "/mouse_data/"+PageData["config_num"]+"/linzhi_level.ini", level.ToString());
            //设为当前配置
            mod_config();
            check_use_linzhi();
        }
        /// <summary>
        /// 开启或关闭灵技键盘
        /// </summary>
        void use_lin_key_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;
            // 3 shows the keyboard panel; 1 keeps the feature on but hides the panel.
            int level = (checkbox.IsChecked == true) ? 3 : 1;
            //保存配置文件
            FileTools.file_write(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/linzhi_level.ini", level.ToString());
            //设为当前配置
            mod_config();
            check_use_linzhi();
        }
        /// <summary>
        /// 统计
        /// </summary>
        void tongji_all()
        {
            // The counts are read back from the "N个" label text, so the three list builders must
            // have set it before this runs.
            string sz1 = tongji_key1.Content.ToString().Replace("个", "");
            string sz2 = tongji_ronghe.Content.ToString().Replace("个", "");
            string sz3 = tongji_zuhe.Content.ToString().Replace("个", "");
            
            int number_all = FileTools.ParseInt32OrDefault(sz1,0) + FileTools.ParseInt32OrDefault(sz2,0) + FileTools.ParseInt32OrDefault(sz3,0);
            // Example: 2 buttons, 4 fusion sequences and 6 combinations give 12 groups, 240 skills
            // and "240+". A zero total shows "0" and the plain logo.
            int zi_number = number_all * 20;
            string sz_zidiao = string.Format("{0}+",zi_number);
            if (zi_number == 0) sz_zidiao = "0";

            TotalLabel.Content = string.Format("当前开启灵键总数：{0}组，每组灵键拥有20个灵技，共有灵技{1}个，可绑定命令为：{2}", number_all, number_all*20, sz_zidiao);

            BitmapImage b_image = new BitmapImage(new Uri("logo_bg2.png", UriKind.Relative));
            if (zi_number == 0)
            {
                b_image = new BitmapImage(new Uri("logo_bg.png", UriKind.Relative));
            }
            BackgroundImage.Source = b_image;
        }
        #region IBasePage 成员
        public void SetExtraData(object ExtraData)
        {            
            // Navigation data wins. Without it, the context comes from cur_page.ini as written by
            // save_info: number, then the encoded config name, key name and key label. Fewer than
            // four fields leave PageData empty.
            if (ExtraData != null)
            {
                PageData = (Dictionary<string, string>)ExtraData;
            }
            else
            {
                string sz = FileTools.file_read(file_dir.doc_dir + "/mouse_data//cur_page.ini");
                string[] arr = sz.Split(',');
                if (arr.Length > 3)
                {
                    PageData.Add("config_num", arr[0]);
                    PageData.Add("config_name", FileTools.decode(arr[1]));
                    PageData.Add("key_name", FileTools.decode(arr[2]));
                    PageData.Add("key_cn_name", FileTools.decode(arr[3]));
                }
            }            

            if (PageData.Count > 0)
            {
                string sz_num = PageData["config_num"];
                //当前配置的名
                string a_name = PageData["config_name"];
                // An empty name falls back to the number, so "config2" shows as "配置2".
                if (a_name == "")
                {
                    a_name = sz_num.Replace("config", "配置");
                }
                config_Name.Text = a_name;
               
            }
            
        }
        #endregion

        #region 灵技
        /// <summary>
        /// 左键快捷 组合灵按
        /// </summary>
        void get_rongheKey()
        {
            // Each block lists "code,label" lines for one button and is added only if that button
            // is checked.
            string sz = "";
            string z1 = @"
11,①①   (左键双击)
111,①①①(左键三击)  
";
            string z2 = @"
22,②②   (中键双击)
222,②②②(中键三击)
22222,②②②②②(中键五击)
";

            string z3 = @"

33,③③   (右键双击)
333,③③③(右键三击)
";


            string z4 = @"
44,④④   (前键键双击)
444,④④④(前键键三击) 
";

            string z5 = @"
55,⑤⑤   (后退键双击)
555,⑤⑤⑤(后退键三击)
";


            //构建选项
            if (left.IsChecked == true) sz += z1;
            if (middle.IsChecked == true) sz += z2;
            if (right.IsChecked == true) sz += z3;
            if (go.IsChecked == true) sz += z4;
            if (back.IsChecked == true) sz += z5;

            // Splitting on '\n' and keeping only lines with a comma drops the blank lines; Trim
            // then removes a leftover carriage return (CRLF checkouts) and spaces. "11,①①   (左键双击)" gives key "11" and
            // label "①①   (左键双击)".
            string[] arr = sz.Split('\n');
            //清空
            div_keys.Children.Clear();

            int number=0;//统计

            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i].Contains(","))
                {
                    string[] arr2 = arr[i].Trim().Split(',');
                    //获取按钮
                    get_buts(arr2[0], arr2[1]);
                    number++;
                }                
            }

            // The middle button adds three sequences; each other button adds two.
            tongji_ronghe.Content = string.Format("{0}个", number);
        }
        /// <summary>
        /// 组合灵按
        /// </summary>
        void get_zuheKey()
        {
            ComboPanel.Children.Clear();
            //获取可用的键位            
            string keys = get_keys();
            //对应数字0--小键值无效
            if (click3.IsChecked == true)
            {//启用三击
                // Each button name becomes its single and double codes, plus the triple code when
                // click3 is on. Codes are zero-padded to three characters so all have equal
                // length; left plus middle gives "001,011,002,022".
                keys = keys.Replace("left", "001,011,111").Replace("middle", "002,022,222").Replace("right", "003,033,333").Replace("go", "004,044,444").Replace("back", "005,055,555");
            }else{
                keys = keys.Replace("left", "001,011").Replace("middle", "002,022").Replace("right", "003,033").Replace("go", "004,044").Replace("back", "005,055");
            }
                
            //获取排列组合键位
            CommandList = ",";
            RecursionCount = 0;
            double t1 = FileTools.toDouble(FileTools.now_long(), 0);

            CommandSequences = keys.Split(',');

            get_234(0, "");

            System.Console.WriteLine("keys:" + keys);
            System.Console.WriteLine("递归次数:" + RecursionCount);
            // Trimming the delimiters turns ",011+002,011+022," into a plain list of entries.
            string ss2 = CommandList.Replace(",,", ",").Trim(',');//整理吸取
            string[] arr_ss2 = ss2.Split(',');
            System.Console.WriteLine("级数最后一共有多少个:" + arr_ss2.Length);

            double t2 = FileTools.toDouble(FileTools.now_long(), 0);

            Array.Sort(arr_ss2);

            int number = 0;//统计

            for (int i = 0; i < arr_ss2.Length; i++)
            {
                string v = arr_ss2[i];
                // Length gives the key count: three characters per code plus a "+" between codes,
                // so 7, 11, 15 and 19 mean two to five keys. Two-key entries always show; longer
                // ones depend on Key3Check, Key4Check and Key5Check.
                if (v.Length == 11 && Key3Check.IsChecked == false)
                {
                    continue;
                }
                if (v.Length == 15 && Key4Check.IsChecked == false)
                {
                    continue;
                }
                if (v.Length == 19 && Key5Check.IsChecked == false)
                {
                    continue;
                }
                // An empty CommandList yields one "" entry, skipped here. Removing the padding
                // turns "011+002" into "11+2" for display and binding.
                if (v != "")
                {
                    //去掉0
                    v = v.Replace("0", "");

                    get_buts2(v);
                    number++;
                }
            }

            double t3 = FileTools.toDouble(FileTools.now_long(), 0);

            tongji_zuhe.Content = string.Format("{0}个", number);
            System.Console.WriteLine("t2-t1:" + (t3 - t1));
            System.Console.WriteLine("t3-t2:" + (t3 - t2));
        }

        /// <summary>
        /// 2-3-4递归排列组合
        /// </summary>
        /// <param name="from_i"></param>
        /// <param name="qz前缀"></param>
        void get_234(int from_i, string qz前缀)
        {
            // Depth-first walk from from_i that extends the prefix with each later code. A code
            // whose button is already in the prefix replaces that button's shorter code instead of
            // adding a second part. Only results with at least one "+" are recorded. The call
            // counter is checked first so the cap stops every branch.
            RecursionCount++;//统计递归次数
            //递归次数太多，终止递归
            if (RecursionCount > 30000)
            {
                return;
            }
            if (CommandSequences.Length < 1) return;
            for (int i = from_i; i < CommandSequences.Length; i++)
            {
                string zi = CommandSequences[i];
                // Codes with two or three nonzero digits are blanked when double or triple clicks
                // are off. A blank code records nothing and passes an empty prefix down.
                if (zi.Replace("0", "").Length == 2)
                {
                    if (click2.IsChecked == false)
                    {
                        zi = "";
                    }
                }
                if (zi.Replace("0", "").Length == 3)
                {
                    if (click3.IsChecked == false)
                    {
                        zi = "";
                    }
                }


                string s = "";
                if (zi.Length > 0)
                {
                    string tou = FileTools.right(zi, 1);
                    // tou is the button digit. Prefix "001" with code "011" becomes "011". Prefix
                    // "011" with code "002" has no "2", so it becomes "011+002".
                    if (qz前缀.Contains(tou))
                    {//如果这个灵技存在，替换掉它
                        s = qz前缀.Replace("00" + tou, zi).Replace("0" + tou + tou, zi);
                        s = s.Trim('+');
                    }
                    else
                    {
                        s = qz前缀 + "+" + zi;
                        s = s.Trim('+');
                    }

                    if (s.Contains("+"))
                    {//两个以上的组合灵技
                        if (!CommandList.Contains("," + s + ","))
                        {
                            CommandList += s + ",";
                        }
                    }                   
                                
                }

                // Recursing from i + 1 tries only later codes, so buttons stay in list order and
                // no ordering of the same set repeats.
                if (from_i < CommandSequences.Length - 1)
                {
                    get_234(i + 1, s);
                }
                
            }
        }
        /// <summary>
        /// 获取剩余数组
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="form_i"></param>
        /// <returns></returns>
        string get_sy剩余(string[] arr, int form_i)
        {
            // Joins arr from form_i to the end with commas; an index past the end is clamped to
            // the last item. ["a","b","c"] with 1 gives "b,c"; fewer than two items give "".
            if (arr.Length < 2) return "";
            string ss = "";
            if (form_i >= arr.Length) form_i = arr.Length - 1;
            for (int i = form_i; i < arr.Length; i++)
            {
                ss += arr[i] + ",";
            }
            return ss.Trim(',');
        }
        /// <summary>
        /// 获取剩余数组
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        string get_sy剩余(string[] arr)
        {
            // Same join starting at index 1, so everything but the first item.
            if (arr.Length < 2) return "";
            string ss = "";            
            for (int i = 1; i < arr.Length; i++)
            {
                ss += arr[i] + ",";
            }
            return ss.Trim(',');
        }

        /// <summary>
        /// 组合灵技配置
        /// </summary>
        /// <param name="s">指令</param>
        void get_buts2(string s)
        { 
            // uid drops the "+", so "11+2" becomes "112", which the binding page gets as key_name.
            // The label shows "①①+②".
            string uid=s.Replace("+","");
            string bq = s.Replace("1", "①").Replace("2", "②").Replace("3", "③").Replace("4", "④").Replace("5", "⑤");
            Label L1 = new Label();
            L1.Width = 280;
            L1.Height = 29;
            L1.Margin = new Thickness(5);
            L1.Uid = uid;
            L1.Content = bq;
            L1.ToolTip = "绑定命令";
            L1.FontSize = 15;
            L1.Foreground = new SolidColorBrush(SystemColors.MenuHighlightColor);
            L1.Cursor = Cursors.Hand;
            L1.MouseLeftButtonDown += new MouseButtonEventHandler(zuHe_bind_com);
            L1.HorizontalContentAlignment=HorizontalAlignment.Left;

            StackPanel sp1 = new StackPanel();
            sp1.Orientation = Orientation.Horizontal;
            sp1.Children.Add(L1);
            sp1.Margin = new Thickness(2);
            //加进来
            ComboPanel.Children.Add(sp1);
        }


        #endregion

        /// <summary>
        /// 生成左键灵键
        /// </summary>
        /// <param name="key"></param>
        /// <param name="s"></param>
        void get_buts(string key,string s)
        {
            //标签显示
            Label L1 = new Label();
            // The button's Uid carries the sequence code and its ToolTip the label; bind_com reads
            // both back.
            L1.Width = 133;
            L1.Height = 29;
            L1.Margin = new Thickness(5);
            L1.Content = s;
            L1.FontSize = 14;
            Button Btn = new Button();
            Btn.Width = 80;
            Btn.Height = 22;
            Btn.FontSize = 14;
            Btn.Margin = new Thickness(5, 8, 5, 5);
            Btn.Content = "绑定命令";
            Btn.Click += new RoutedEventHandler(bind_com);
            Btn.Uid = key;
            Btn.ToolTip = s;

            StackPanel sp1 = new StackPanel();
            sp1.Orientation = Orientation.Horizontal;
            sp1.Children.Add(L1);
            sp1.Children.Add(Btn);
            sp1.Margin = new Thickness(2);
            //加进来
            div_keys.Children.Add(sp1);
        }

        /// <summary>
        /// 单个灵键配置
        /// </summary>
        void left_key_study(object sender, RoutedEventArgs e)
        {
            // Both this and bind_com need a ToolTip on the sender, since its text becomes
            // key_cn_name.
            Button btn = (Button)sender;
            PageData["key_name"] = btn.Uid;
            PageData["key_cn_name"] = btn.ToolTip.ToString();
            save_info();
            NavigationService.Navigate(new Uri("bind_command.xaml", UriKind.Relative), PageData);
        }

        /// <summary>
        /// 单个灵键绑定指令
        /// </summary>
        void bind_com(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            PageData["key_name"] = btn.Uid;
            PageData["key_cn_name"] = btn.ToolTip.ToString();
            // save_info runs before navigating, so a page opened without extra data can restore
            // this context from the file.
            save_info();
 
            NavigationService.Navigate(new Uri("bind_command.xaml", UriKind.Relative), PageData);
           
        }

        /// <summary>
        /// 组合灵技绑定指令
        /// </summary>
        void zuHe_bind_com(object sender, MouseButtonEventArgs e)
        {
           
            // Combination labels carry their code in Uid and their circled-digit text in Content.
            Label L1 = (Label)sender;
            PageData["key_name"] = L1.Uid;
            PageData["key_cn_name"] = L1.Content.ToString();
            save_info();
            NavigationService.Navigate(new Uri("bind_command.xaml", UriKind.Relative), PageData);
        }

        /// <summary>
        /// 当前锁定的配置和按键
        /// </summary>
        void save_info()
        {
            //当前配置编号,当前键位名，当前键位中文名
            string sz = PageData["config_num"] + "," + FileTools.encode(PageData["config_name"]) + "," + FileTools.encode(PageData["key_name"]) + "," + FileTools.encode(PageData["key_cn_name"]);
            // The three names are encoded before the comma join and decoded again by SetExtraData.
            FileTools.file_write(file_dir.doc_dir + "/mouse_data/cur_page.ini", sz);
        }

       /// <summary>
        /// 当前可用键
       /// </summary>
        void get_old() {
            //页面显示
      
            string config_num = "";
            // A missing config_num leaves an empty folder segment in the path.
            try
            {
                config_num = PageData["config_num"];
            }catch{

            }
            string old_yes = FileTools.file_read(file_dir.doc_dir + "/mouse_data/" + config_num + "/my_use_keys.ini");
            // Wrapping in commas makes matching whole-name only, so one name cannot match inside a
            // longer one.
            old_yes = "," + old_yes + ",";
            int i = 0;
            foreach (UIElement control in div_left.Children)
            {
                if (control is CheckBox)
                {
                    CheckBox ck = (CheckBox)control;
                    if (old_yes.Contains("," + ck.Name + ","))
                    {
                        ck.IsChecked = true;
                        i++;
                    }

                }
            }
            tongji_key1.Content = string.Format("{0}个", i);
        }
        

         void sel_key(object sender, RoutedEventArgs e)
        {
            // Also handles the click-count and key-count boxes, so any of them rebuilds both
            // generated lists.
            string ss = get_keys();
            string[] arr = ss.Split(',');
            int i = 0;
            // An empty selection splits into one empty item, so the count is forced to 0.
            if(ss!=""){
                i = arr.Length;
            }
            //统计选定的键数量
            tongji_key1.Content = string.Format("{0}个", i);

            string file_old = file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/my_use_keys.ini";
            talrotro.driver.CommonHelpers.file_write(file_old,ss);

            // After saving, the fusion list, the combinations and the total are rebuilt from the
            // new selection.
            get_rongheKey();
            get_zuheKey();
            tongji_all();
        }
        /// <summary>
        /// 组合当前键位配置
        /// </summary>
        /// <returns></returns>
        string get_keys()
        {
            // Returns the Names of checked boxes in div_left order, for example "left,right"; the
            // button codes in get_zuheKey replace exactly these names.
            string ss = "";
            foreach (UIElement control in div_left.Children)
            {
                if (control is CheckBox)
                {
                    CheckBox ck = (CheckBox)control;
                    if (ck.IsChecked == true)
                    {
                        ss += ck.Name + ",";
                    }
                }
            }
            return ss.Trim(',');
        }

        void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        #region 灵技词库

        /// <summary>
        /// 读词库名
        /// </summary>        
        void read_zhiku()
        {
            // ids is the comma list of library ids already chosen; each library returned by
            // WordLibrary becomes one checkbox.
            string ids = CommonHelpers.file_read(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/my_use_zhiKu.ini");
            DataTable dt = WordLibrary.get_class_dt();
            Dictionary<string, string> dic = WordLibrary.read_ciku_name(file_dir.doc_dir + "/mouse_data", dt);

            foreach (KeyValuePair<string, string> kv in dic)
            {
                create_axml(kv.Key, kv.Value, ids);
            }

        }

        /// <summary>
        /// 生成checkbox
        /// </summary>
        /// <param name="id">小类key</param>
        /// <param name="n">类名称</param>
        /// <param name="old">已有key</param>
        void create_axml(string id, string n, string old)
        {

            // The id is kept in Uid for get_ciku_ids. The "box_" name is registered in div_ciku's
            // name scope, and the comma-wrapped match ticks boxes whose id was saved.
            CheckBox ck = new CheckBox();
            ck.Content = n;
            ck.Margin = new Thickness(6);
            ck.FontWeight = FontWeights.Normal;
            string name = "box_" + id;
            ck.Name = name;
            ck.Uid = id;
            old = "," + old + ",";
            ck.Click += new RoutedEventHandler(sel_this);
            if (old.Contains("," + id + ",")) {
                ck.IsChecked = true;
            }

            div_ciku.RegisterName(name, ck);
            div_ciku.Children.Add(ck);
        }
        /// <summary>
        /// 选定/反选当前项
        /// </summary>
        void sel_this(object sender, RoutedEventArgs e)
        {
            // The whole set of checked ids is rewritten on each click, not only the changed one.
            string ss = get_ciku_ids(div_ciku.Children);
            talrotro.driver.CommonHelpers.file_write(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/my_use_zhiKu.ini", ss);
            //设为当前配置
            mod_config();
        }

        /// <summary>
        /// 设为当前配置
        /// </summary>
        void mod_config()
        {
            // Records this profile number as the one currently selected.
            FileTools.file_write(file_dir.doc_dir + "/mouse_data/my_config_selected.ini", PageData["config_num"]);
        }

        /// <summary>
        /// 拼接已经选定项
        /// </summary>
        /// <returns></returns>
        string get_ciku_ids(UIElementCollection uiControls)
        {
            // The result keeps a trailing comma, like "3,7,", which the comma-wrapped match in
            // create_axml still handles.
            string jg = "";
            foreach (UIElement control in uiControls)
            {
                if (control is CheckBox)
                {
                    CheckBox ck = (CheckBox)control;
                    if (ck.IsChecked == true)
                    {
                        jg += ck.Uid + ",";
                    }
                }
            }
            return jg;
        }
        #endregion

        #region 拖放
        /// <summary>
        /// 读取拖放
        /// </summary>
        void read_old_drag()
        {
            // Raw file text goes into the boxes; check_drag then normalises and saves it.
            x_drag_max.Text = FileTools.file_read(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/x_drag_max.ini");
            y_drag_max.Text = FileTools.file_read(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/y_drag_max.ini");
            double_time.Text = FileTools.file_read(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/double_time.ini");

            check_drag();
        }
        /// <summary>
        /// 允许拖放
        /// </summary>
        void check_drag(object sender=null, RoutedEventArgs e=null)
        {
            //判断
            int _x_drag_max = FileTools.ParseIntOrDefault(x_drag_max.Text, 600);
            // Text that is not a number falls back to 600, 500 and 500 ms; values below 200, 200
            // and 300 are raised to those. "150" becomes 200 and "abc" becomes 600. The cleaned
            // value is written back into its box.
            if (_x_drag_max<200) _x_drag_max=200;
            x_drag_max.Text = _x_drag_max.ToString();
            int _y_drag_max = FileTools.ParseIntOrDefault(y_drag_max.Text, 500);
            if (_y_drag_max<200) _y_drag_max=200;
            y_drag_max.Text = _y_drag_max.ToString();
            long _double_time = FileTools.tolong(double_time.Text,500);
            if (_double_time<300) _double_time=300;
            double_time.Text = _double_time.ToString();

            //重新保存
            string xx=FileTools.file_read(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/x_drag_max.ini");
            string yy=FileTools.file_read(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/y_drag_max.ini");
            string tt=FileTools.file_read(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/double_time.ini");
            //设为当前配置
            if (xx != x_drag_max.Text || yy != y_drag_max.Text || tt!=double_time.Text)
            {
                // Files are rewritten and the profile selected only when a shown value differs
                // from the stored text, so unchanged values leave the files alone.
                FileTools.file_write(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/x_drag_max.ini", _x_drag_max.ToString());
                FileTools.file_write(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/y_drag_max.ini", _y_drag_max.ToString());
                FileTools.file_write(file_dir.doc_dir + "/mouse_data/" + PageData["config_num"] + "/double_time.ini", _double_time.ToString());

                mod_config();
            }
            
        }
        #endregion
    }
}
