/*
 * Runs the main window of a phrase-dictionary tool. It shows a read-only system dictionary and the
 * user's own entries, both kept locally as '\r'-separated records of comma-separated, individually
 * encoded fields (code, title, content, kind, id, and for own entries a tag list). Entries can be
 * searched, favorited, tagged, edited through the server, or bound to a mouse key named by a
 * startup argument. The constructor loads login state, startup arguments, the category tree, the
 * tags and the tray icon in that order. window_loaded starts a local TCP listener on a random
 * port. Search results are cached in systemDictText and arr_ciku_my, and mod_my resets the second
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using talrotro.driver;
using talrotro.words.window;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace talrotro.words
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Counts listener start attempts, including recursive retries after a failed Start, so
		/// start_iis can give up after ten.
		/// </summary>
		int iis_start_max = 0;
		public classnotifyicon notifyicon;
		/// <summary>
		/// Window_Closing cancels the close unless this is true, so closing normally just hides the
		/// window to the tray.
		/// </summary>
		public bool exit_yn = false;
		System.Windows.Forms.NotifyIcon notifyIcon;

		/// <summary>
		/// Raw command-line arguments; exe_cs reads only the first one.
		/// </summary>
		public string[] startupArgs;

		public string url_login = "";
		public string url_get_msg = "";
		public string url_show_msg_more = "";
		public string url_msg_read_ed = "";
		public static string server_url = CommonHelper.read_app("server_url");

		/// <summary>
		/// The call order matters: exe_cs runs after check_login_user because tab_ciku_my_click_sub
		/// reads the login button text that check_login_user sets.
		/// </summary>
		public MainWindow(string[] args)
		{
			startupArgs = args;
			InitializeComponent();
			but_bind_sys.Visibility = Visibility.Hidden;
			but_bind_my.Visibility = Visibility.Hidden;
			check_login_user();
			exe_cs();
			show_ciku_tree();
			show_biaoqian();
			set_tray_ico();
		}

		private void window_loaded(object sender, RoutedEventArgs e)
		{
			classtitlebar titlebar = new classtitlebar();

			titlebar.titlebar(titleBarGrid, this);


			classapi.windowstylenone(this);
			titlebar.adjustmentsizea(this);

			// The listener loop blocks forever, so it runs on its own thread rather than the UI
			// thread.
			Thread trd = new Thread(start_iis);
			trd.Start();
		}
		public void set_tray_ico()
		{
			notifyicon = new classnotifyicon(this);
			notifyicon.InitialTray(ref notifyIcon);
			
		}
		private void window_statechanged(object sender, EventArgs e)
		{
			Path path = (Path)button2.Content;
			// The maximize button's icon switches between a single box (normal state) and two
			// overlapping boxes (maximized). button_click tells the buttons apart by these shapes,
			// so the two methods must change together.
			if (WindowState == WindowState.Normal) path.Data = Geometry.Parse("M0,0 9,0 9,7 0,7Z");
			else path.Data = Geometry.Parse("M3,2 3,0 10,0 10,6 8,6 M0,3 7,3 7,9 0,9Z");

		}
		//iis服务器开始 ---------------------------------------------

		void start_iis()
		{
			// A failed Start calls start_iis again with a new port. After ten attempts exit_yn is
			// set and the tray exit is requested.
			iis_start_max++;
			if (iis_start_max > 10)
			{
				exit_yn = true;
				ExitApplication();
			}

			TcpListener tcpl;
			IPAddress addr = Dns.Resolve("localhost").AddressList[0];
			// A port of 0 from getPort means no listener is started.
			wordiisport = getPort();
			if (wordiisport == 0) return;
			tcpl = new TcpListener(addr, wordiisport);
			try
			{
				tcpl.Start();
			}
			catch (Exception ee)
			{
				Console.WriteLine("iis失败：" + ee);
				//端口被占用或其它原因监听失败：换一个端口重试，不能用没启动的 tcpl
				tcpl = null;
				start_iis();
				return;
			}
			// Polls every 100 ms for a waiting connection and gives each one its own
			// ClientSocketThread on a new thread. This loop never calls Accept itself; it only
			// passes the listener on.
			while (true)
			{
				while (!tcpl.Pending())
				{
					Thread.Sleep(100);
				}

				ClientSocketThread css = new ClientSocketThread(this);

				css.Listener = tcpl;

				new Thread(css.HandleThread).Start();
			}
		}

		private int wordiisport = 0;
		private int getPort()
		{
			// Picks the port from get_ran_num with bounds 10000 and 60000. It then writes the port
			// to wordiisport.ini under doc_dir, and Window_Closed blanks that file again.
			int port = CommonHelpers.get_ran_num(10000, 60000);
			CommonHelper.file_write(file_dir.doc_dir + "/wordiisport.ini", port.ToString(), false);
			return port;
		}

		private void button_click(object sender, RoutedEventArgs e)
		{
			Path path = (Path)((Button)sender).Content;
			// The cases are written as the parsed geometry prints itself back: upper-cased, with
			// an L inserted after the first point. For example, "M0,0 9,0 9,7 0,7Z" from
			// window_statechanged reads back as "M0,0L9,0 9,7 0,7Z". A button whose shape matches
			// no case does nothing.
			switch (path.Data.ToString().ToUpper())
			{
				case "M0,0L12,0":
					this.WindowState = WindowState.Minimized;
					break;
				case "M0,0L9,0 9,7 0,7Z":
					this.WindowState = WindowState.Maximized;
					break;
				case "M3,2L3,0 10,0 10,6 8,6 M0,3L7,3 7,9 0,9Z":
					this.WindowState = WindowState.Normal;
					break;
				case "M0,0L12,12 M12,0L0,12":
					this.Close();
					break;
			}
		}
		private void show_menu(object sender, RoutedEventArgs e)
		{
			//创建上下文菜单
			ContextMenu cm = new ContextMenu();
			MenuItem mi_about = new MenuItem();
			MenuItem mi_exit = new MenuItem();
			//载入上下文菜单
			cm.Items.Add(mi_about);
			mi_about.Header = "关于";
			mi_about.Click += new RoutedEventHandler((aa, bb) =>
			{
				show_about();
			});
			cm.Items.Add(mi_exit);
			mi_exit.Header = "退出";
			mi_exit.Click += new RoutedEventHandler((aa, bb) =>
			{
				ExitApplication();
			});
			cm.IsOpen = true;

		}
		//注册 ---------------------------------------------
		public void ShowRegister()
		{
			login reg = new login(this);
			reg.Show();
		}
		//清除临时文件 ---------------------------------------------
		public void clear_ie()
		{
			// Sends the command through RunCmd, which writes it to a hidden cmd.exe.
			RunCmd("RunDll32.exe InetCpl.cpl,ClearMyTracksByProcess 8");
		}
		//关于 ---------------------------------------------
		public void show_about()
		{
			about about = new about();
			about.Show();
		}
		//退出 ---------------------------------------------
		public void ExitApplication()
		{
			notifyicon.ExitApplication();
		}
		private void RunCmd(string cmd)
		{
			// The command is written to cmd.exe's redirected standard input, followed by "exit" so
			// the shell ends. The output streams are redirected but never read.
			var process = new Process();
			process.StartInfo.FileName = "cmd.exe";
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardInput = true;
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.RedirectStandardError = true;
			process.StartInfo.CreateNoWindow = true;
			process.Start();
			process.StandardInput.WriteLine(cmd);
			process.StandardInput.WriteLine("exit");
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Always hides the window. Only when exit_yn is true does the close actually go ahead.
			e.Cancel = !exit_yn;
			Hide();
		}

		public void palymusic(string msg)
		{
			MessageBox.Show(msg, "---------title-------", MessageBoxButton.OKCancel);
		}
		public void show_all_msg(string fileName)
		{
			// Brings the window back maximized and focused; the argument is not used.
			this.Show();
			this.Visibility = Visibility.Visible;
			this.WindowState = WindowState.Maximized;
			this.Focus();
        }
		public void show_cur_msg(string url)
		{
			this.Show();
			this.Visibility = Visibility.Visible;
			this.WindowState = WindowState.Maximized;
			this.Focus();
		}

		public List<DepartmentModel> getDepts()
		{
			string ciku = "";
			// Category rows come back without a header. A header line is prepended so csv2dt names
			// the columns classid, className and pid.
			string ciku_listStr = CommonHelpers.db_read("class_list", ref ciku).Trim();
			DataTable dt = CommonHelper.csv2dt("classid,className,pid\r" + ciku_listStr, true);
			List<DepartmentModel> listnodes = new List<DepartmentModel>();
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				// A missing or non-numeric id or pid becomes 0. A pid of 0 makes the row a root in
				// getTrees.
				int clsid = CommonHelper.ParseIntOrDefault(dt.Rows[i]["classid"]?.ToString() ?? "", 0);
				string clsName = CommonHelper.decode(dt.Rows[i]["className"]?.ToString() ?? "");
				int pid = CommonHelper.ParseIntOrDefault(dt.Rows[i]["pid"]?.ToString() ?? "", 0);
				listnodes.Add(new DepartmentModel()
				{
					id = clsid,
					deptName = clsName,
					ParentId = pid
				});
			}
			return listnodes;
		}
		/// <summary>
		/// 递归菜单
		/// </summary>
		/// <param name="parentid"></param>
		/// <param name="nodes"></param>
		/// <returns></returns>
		public List<DepartmentModel> getTrees(int parentid, List<DepartmentModel> nodes)
		{
			// Builds the tree by recursion. Children of parentid are taken, and each child's
			// subtree is looked up only among the remaining nodes. Example: nodes {1,pid 0},
			// {2,pid 1}, {3,pid 1} give root 1 with children 2 and 3. Nodes whose chain of parents
			// never reaches 0 are left out of the tree.
			List<DepartmentModel> minenodes = nodes.Where(x => x.ParentId == parentid).ToList();
			var othernode = nodes.Where(x => x.ParentId != parentid).ToList();

			foreach (var node in minenodes)
			{
				node.Nodes = getTrees(node.id, othernode);
			}
			return minenodes;
		}
		public void show_ciku_tree()
		{
			ciku_tree.ItemsSource = getTrees(0, getDepts());
			// The detail panel stays hidden until a row is selected in tb_sys_SelectionChanged.
			div_tr.Visibility = Visibility.Hidden;
		}
		private void show_ciku(object sender, MouseButtonEventArgs e)
		{
			TextBlock mi = (TextBlock)sender;
			string cname = mi.Text;
			string classId = mi.Uid;
			show_ciku_sub(classId);
			cur_ciku_class_id.Text = classId;
			cur_ciku_name.Text = cname;
			// cur_ciku_class_id holds the class id that but_up_ciku_click later parses; it reads
			// as 0 until a category is clicked.
			updateEntryButton.Content = "更新【" + cname + "】";
		}
		public string show_ciku_sub(string classid)
		{
			string ciku = "";
			// db_read returns the raw text and fills ciku through the ref parameter. The raw text
			// is what gets shown, and ciku is what is returned.
			string ciku_b64 = CommonHelpers.db_read(classid, ref ciku);
			show_ciku_sub_sub(ciku_b64);
			return ciku;
		}

		private void show_ciku_sub_sub(string s,string keyword="")
		{
			// Fields in a record are at positions 0 code, 1 title, 2 content, 3 kind, 4 id. A line
			// with fewer than five fields throws on indexing and is skipped by the empty catch. An
			// empty keyword matches every row because Contains("") is true.
			s = s + "\r";
			ObservableCollection<dataGrid_data> data_list = new ObservableCollection<dataGrid_data>();
			string[] txts = s.Trim().Split('\r');
			for (int i = 0; i < txts.Length; i++)
			{
				if (txts[i].Contains(","))
				{
					try
					{
						string[] arr1 = txts[i].Trim().Split(',');
						string bm = CommonHelper.decode(arr1[0]);
						string title = CommonHelper.decode(arr1[1]);
						if (bm.Contains(keyword) || title.Contains(keyword))
						{
							data_list.Add(new dataGrid_data()
							{
								Department = arr1[0],
								title = CommonHelper.decode(arr1[1]),
								content = CommonHelper.decode(arr1[2]),
								Kind = CommonHelper.decode(arr1[3]),
								id = CommonHelper.decode(arr1[4])
							});
						}
					}
					catch (Exception)
					{
					}
				}
			}
			sysTable.ItemsSource = data_list;
		}

		private void but_up_ciku_click(object sender, RoutedEventArgs e)
		{
			int cik_id_int = CommonHelper.ParseIntOrDefault(cur_ciku_class_id.Text, 0);
			if (cik_id_int == 0)
			{
				System.Windows.MessageBox.Show("请选择相应类别再更新");
				return;
			}
			string userName = CommonHelpers.db_read("userName");
			string url = server_url + "/user/mouse/down_ciku.aspx?classid=" + cik_id_int + "&" +
						 "userName=" + userName;
			UpdateWindow up = new UpdateWindow(this, url, cik_id_int.ToString(), "ciku");
			up.ShowDialog();
		}

		private void down_class(object sender, RoutedEventArgs e)
		{
			string url = server_url + "/user/mouse/down_ciku.aspx?exe=class";
			UpdateWindow up = new UpdateWindow(this, url, "class_list", "ciku_class");
			up.ShowDialog();
		}
		private void add_Num(object sender, DataGridRowEventArgs e)
		{
			// Row headers are numbered from 1.
			e.Row.Header = e.Row.GetIndex() + 1;
		}
		private void tb_sys_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string bianma = "";
			string title = "";
			string content = "";
			string typ = "";
			string id = "";
			try
			{
				// When the selection is cleared, AddedItems is empty and the cast throws. All
				// fields then stay blank and the detail panel is hidden below.
				dataGrid_data addItems = (dataGrid_data)e.AddedItems[0];
				bianma = addItems.Department;
				title = addItems.title;
				content = addItems.content;
				typ = addItems.Kind;
				id = addItems.id;
			}
			catch (Exception)
			{
			}
			sysEntryCode.Text = bianma;
			ciku_title.Text = title;
			ciku_content.Text = content;
			sysEntryTypeBox.Text = typ;
			entryIdBox.Text = id;
			if (id.Length > 0)
			{
				div_tr.Visibility = Visibility.Visible;
				// The favorites file holds ids each wrapped in commas, for example ",12,,7,".
				// Wrapping the id the same way stops 7 from matching 17.
				string str = CommonHelper.file_read(file_dir.doc_dir + "/favorites_" + get_login_user());
				string favorites = "," + id + ",";
				but_save_or_favorites.Content= str.Contains(favorites) ? "已收藏" : "收藏";
			}
			else
			{
				div_tr.Visibility = Visibility.Hidden;
			}
		}
		/// <summary>
		/// 取得当前登陆的用户名
		/// </summary>
		/// <returns></returns>
        private string get_login_user()
        {
			string userName = CommonHelpers.db_read("userName");
			// The stored user value is passed through get_v_from_JWT to get the displayed name.
			// Other methods send the raw stored value to the server.
			userName = CommonHelper.get_v_from_JWT(userName);
			return userName;
		}
		/// <summary>
		/// 同步登陆用户
		/// </summary>
		/// <returns></returns>
		private string check_login_user()
        {
			string userName = get_login_user().Trim();
			if (userName.Length > 0)
			{
				but_login.Content = userName;
			}
			// Returns an empty string when no name is stored. In that case the login button keeps
			// its default text "登陆", which other handlers treat as logged out.
			return userName;
		}
		/// <summary>
		/// 收藏或按键绑定
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void but_save_or_favorites_Click(object sender, RoutedEventArgs e)
		{
			string userName = but_login.Content?.ToString() ?? "";
			if (userName == "登陆")
			{
				login_tishi_box_show();
				return;
			}
			// The button text only decides whether a user is logged in; the request uses the raw
			// stored value read here.
			userName = CommonHelpers.db_read("userName");
			string favorites= entryIdBox.Text;
			if (favorites == "")
			{
				System.Windows.MessageBox.Show("没有可收藏内容");
				return;
			}
			var post_url = server_url + "/user/mouse/exe.aspx?exe=favorites&userName=" + userName + "&id=" + favorites;
			var msg = CommonHelper.HttpGetText(post_url);
			var state = CommonHelper.str2json2str(msg, "state");
			var msgs = CommonHelper.str2json2str(msg, "msg");
			if (state == "ok")
			{
				but_save_or_favorites.Content="已收藏";
				// On success the id is appended in the comma-wrapped form that
				// tb_sys_SelectionChanged searches for.
				CommonHelper.file_write(file_dir.doc_dir + "/favorites_" + get_login_user(), "," + favorites + ",",true);
				return;
			}
			if (msgs != "")
			{
				System.Windows.MessageBox.Show(msgs);
			}
        }
		private void login_tishi_box_show()
		{
			div_ciku_login_tishi.Visibility = Visibility.Visible;
		}
		private void login_tishi_box_hid()
		{
			div_ciku_login_tishi.Visibility = Visibility.Hidden;
		}
		private void but_login_Click(object sender, RoutedEventArgs e)
		{
			string userName = but_login.Content?.ToString() ?? "";
            if (userName == "登陆")
            {
				login login = new login(this);
				login.ShowDialog();
				return;

			}
		}

		public void show_biaoqian()
		{
			ciku_my_left_listBox.Items.Clear();
			string bq = CommonHelper.base64_to_string(CommonHelpers.db_read("biaoqian"));
			// Two fixed tags are put before the stored ones: "全部" with an empty id, which shows
			// every own entry, and "我的收藏" with id -1. Because of the prepend order, "全部" ends up
			// first.
			bq = "-1,我的收藏\r" + bq; bq = ",全部\r" + bq;
			string[] txts = bq.Trim().Split('\r');
			for (int i = 0; i < txts.Length; i++)
			{
				if (txts[i].Contains(","))
				{
					string[] arr1 = txts[i].Trim().Split(',');
					// Stored tag lines are id,name, both encoded.
					string bm1 = CommonHelper.decode(arr1[1]);
					string id1 = CommonHelper.decode(arr1[0]);
					add_biaoQian_a(id1, bm1);
				}
			}
		}
		public void add_biaoQian_a(string id, string s)
		{
			var menuItem = new ListViewItem();
			menuItem.Content = s;
			menuItem.Uid = id;
			menuItem.PreviewMouseLeftButtonDown += show_my_ciku;
			ciku_my_left_listBox.Items.Add(menuItem);
		}
		private void add_biaoQian(object sender, System.Windows.RoutedEventArgs e)
		{
			add_biaoQian add = new add_biaoQian(this);
			add.ShowDialog();
		}
		private void edit_biaoQian(object sender, System.Windows.RoutedEventArgs e)
		{
			edit_biaoQian edit = new edit_biaoQian(this);
			edit.ShowDialog();
		}


		public string[] ciku_my_arr;
		private void f5_my_ciku(string s= "")
		{
			// With no argument, the own-entry list is reloaded from storage and filtered by the
			// selected tag (all entries if none is selected). With an argument, only the given
			// records are shown; the "{任何类型}" marker matches every record.
			if (s == "")
			{
				ListBoxItem item = (ListBoxItem)ciku_my_left_listBox.SelectedItem;
				s = CommonHelpers.db_read("my");
				ciku_my_arr = s.Trim().Split('\r');
				string id = item == null ? "" : item.Uid;
				if (id != "")
				{
					show_my_ciku_sub(id, ciku_my_arr);
					return;
				}
				show_my_ciku_sub("", ciku_my_arr);
			}
			else
			{
				show_my_ciku_sub("{任何类型}", s.Split('\r'));
			}
		}

		private void show_my_ciku(object sender, MouseButtonEventArgs e)
		{
			ListBoxItem item = (ListBoxItem)sender;
			string cur_biaoqian_id = item.Uid;
			// The own-entry list is read from storage only once here and reused on later clicks
			// until mod_my replaces it.
			if(ciku_my_arr== null)
            {
				string s = CommonHelpers.db_read("my");
				ciku_my_arr = s.Trim().Split('\r');
			}
			show_my_ciku_sub(cur_biaoqian_id, ciku_my_arr);
		}

		private void show_my_ciku_sub(string cur_biaoqian_id,string[] arr )
		{
			ObservableCollection<dataGrid_my_data> data_my_list = new ObservableCollection<dataGrid_my_data>();
			string biaoqian = CommonHelper.base64_to_string(CommonHelpers.db_read("biaoqian"));
			DataTable dt_biaoqian = CommonHelper.csv2dt(biaoqian, false);
			for (int i = 0; i < arr.Length; i++)
			{
				if (arr[i].Contains(","))
				{
					try
					{
						string[] arr1 = arr[i].Trim().Split(',');
						// Field 5 decodes to a comma-separated list of tag ids. Both sides are
						// wrapped in commas so that tag 3 matches "13,3" but not "13". An empty
						// tag id shows every record; a record with fewer than six fields is
						// skipped by the catch.
						string biaoqian_id = CommonHelper.decode(arr1[5]);
						if (cur_biaoqian_id != "")
						{
							if (("," + biaoqian_id + ",").Contains("," + cur_biaoqian_id + ",") || cur_biaoqian_id == "{任何类型}")
							{
								add_tr(data_my_list, dt_biaoqian, arr1);
							}
						}
						else
						{
							add_tr(data_my_list, dt_biaoqian, arr1);
						}
					}
					catch (Exception)
					{
					}
				}
			}
			myEntriesTable.ItemsSource = data_my_list;
		}
		private void add_tr(ObservableCollection<dataGrid_my_data> data_my_list, DataTable biaoqian_dt, string[]  arr1)
		{
			data_my_list.Add(new dataGrid_my_data()
			{
				Department = arr1[0],
				title = CommonHelper.decode(arr1[1]),
				content = CommonHelper.decode(arr1[2]),
				Kind = CommonHelper.decode(arr1[3]),
				id = CommonHelper.decode(arr1[4]),
				biaoqian_id = CommonHelper.decode(arr1[5]),
				biaoqian_cnName= get_biaoqian_cn(CommonHelper.decode(arr1[5]), biaoqian_dt)
			});
		}

		/// <summary>
		/// Turns a comma-separated list of tag ids into the matching tag names, looked up in column
		/// 0 (id) and column 1 (encoded name) of the tag table. Ids with no match are skipped.
		/// Example: "2,9" with only tag 2 known gives that one name, after the leading comma is
		/// trimmed.
		/// </summary>
		private string get_biaoqian_cn(string v, DataTable dt)
		{
			string rst = "";
			string[] arr = v.Split(',');
			for(int i = 0; i < arr.Length; i++)
            {
				var cur_id = arr[i];
				for (int j = 0; j < dt.Rows.Count; j++)
                {
					string b_id = dt.Rows[j][0]?.ToString() ?? "";
					if (b_id == cur_id)
                    {
						rst = rst + "," + CommonHelper.decode(dt.Rows[j][1]?.ToString() ?? "");
						break;
					}
				}
			}
			return rst.Trim(',');
		}

		private void down_ciku_my(object sender, RoutedEventArgs e)
		{
			string userName = CommonHelpers.db_read("userName");
			string url = server_url + "/user/mouse/down_ciku.aspx?exe=down_ciku_my&" +
						 "userName=" + userName;
			// The two "my" arguments name the local store and the download kind for UpdateWindow.
			UpdateWindow up = new UpdateWindow(this, url, "my", "my");
			up.ShowDialog();
		}
		/// <summary>
		/// 各带按钮的combox
		/// </summary>
		public void show_comboBox_biaqian(object sender, RoutedEventArgs e)
		{
			// The first item is always the "add tag" button, followed by one check box per stored
			// tag. Boxes whose id appears in myTagIdBox start checked, using the same
			// comma-wrapped match as show_my_ciku_sub.
			myTagSelector.Items.Clear();
			string biaoqian = CommonHelper.base64_to_string(CommonHelpers.db_read("biaoqian"));
			string[] txts = biaoqian.Trim().Split('\r');
			var btn = new System.Windows.Controls.Button();
			btn.Content ="添加新标签";
			btn.Width = 455;
			btn.Click += add_biaoQian;
			myTagSelector.Items.Add(btn);
			for (int i = 0; i < txts.Length; i++)
			{
				if (txts[i].Contains(","))
				{
					string[] arr1 = txts[i].Trim().Split(',');
					string s = CommonHelper.decode(arr1[1]);
					string biaoqianId = CommonHelper.decode(arr1[0]);
					var check = new CheckBox();
					check.Content = s;
					check.Uid = biaoqianId;
					if (("," + this.myTagIdBox.Text + ",").Contains("," + biaoqianId + ","))
                    {
						check.IsChecked = true;
					}
					check.Width = 455;
					check.Click += sel_biaoqian;
					myTagSelector.Items.Add(check);
				}
			}
		}
		private void sel_biaoqian(object sender, RoutedEventArgs e)
		{
			string check_sel_biaoqian_id = "";
			string check_sel_biaoqian_cn = "";
			for (var i = 0; i < myTagSelector.Items.Count; i++)
			{
				try
				{
					// The add button at index 0 fails this cast and is skipped by the catch, so
					// only check boxes are collected.
					CheckBox item1 = (CheckBox)myTagSelector.Items[i];
					string item1_content_str = item1.Content.ToString();
					string item1_content_id = item1.Uid;
					bool isChecked = item1.IsChecked.Value;
					if (isChecked == true)
					{
						// Names are joined with a full-width comma, and full-width commas are
						// first removed from each name so they cannot be confused with the
						// separator. Ids are joined with an ASCII comma.
						check_sel_biaoqian_cn = check_sel_biaoqian_cn + item1_content_str.Replace("，", "") + "，";
						check_sel_biaoqian_id = check_sel_biaoqian_id + item1_content_id + ",";
					}
				}
				catch
				{

				}
			}
			myTagNameBox.Text = check_sel_biaoqian_cn.Trim('，');
			myTagIdBox.Text = check_sel_biaoqian_id.Trim(',');
		}
		private void but_ciku_add_esc_Click(object sender, RoutedEventArgs e)
		{
			div_add_ciku.Visibility = Visibility.Hidden;
		}
		private void but_ciku_add_save_Click(object sender, RoutedEventArgs e)
		{
			// An empty entry id means a new entry, otherwise an edit of an existing one; this also
			// decides how the list refreshes after saving.
			string exe_o = myEntryIdBox.Text == "" ? "add" : "mod";
			string userName=CommonHelpers.db_read("userName");
			string bm = myEntryCodeBox.Text;
			string title = CommonHelper.encode(my_title.Text.Trim());
			string typ = CommonHelper.encode(myEntryTypeBox.Text);
			string content = CommonHelper.encode(my_content.Text);
			string biaoqian_id= CommonHelper.encode(myTagIdBox.Text);
			// The code must be non-empty and contain only ASCII letters. It is sent and stored
			// without encoding.
			if (!Regex.IsMatch(bm, "^[A-Za-z]+$"))
			{
				System.Windows.MessageBox.Show("编码必须是英文字母");
				return;
			}
			if(title == "")
			{
				System.Windows.MessageBox.Show("标题不能为空");
				return;
			}
			
			if (content == "")
			{
				System.Windows.MessageBox.Show("内容不能为空");
				return;
			}
            string post_url = server_url + "/user/mouse/exe.aspx?exe=ciku_add_save&" +
				"userName=" + userName+ "&id="+this.myEntryIdBox.Text+ "&biaoqian_id="+ biaoqian_id + "&bm=" + bm +
				"&title=" + title + "&typ=" + typ;
			string post_data = "content=" + content;
            string rst_sever = CommonHelper.Post(post_url, post_data);
            string state = CommonHelper.str2json2str(rst_sever, "state");
			string msg = CommonHelper.str2json2str(rst_sever, "msg");
			string id = CommonHelper.str2json2str(rst_sever, "id");
			// If the server returns no id, the one already in the form is used. For a new entry
			// that is empty, and mod_my then writes nothing.
			if(id=="")id= myEntryIdBox.Text;
			// The local record is built in stored field order: code, title, content, kind, id,
			// tags. It is written through mod_my before the server state is checked.
			string el_str = bm + "," + title + "," + content + "," + typ + "," + id + "," + biaoqian_id;
			mod_my(id, el_str);
			if (state == "ok")
			{
				div_add_ciku.Visibility = Visibility.Hidden;
				if (exe_o == "add")
				{
					// After adding, the list shows only the new record; after editing, it is
					// reloaded under the selected tag.
					f5_my_ciku(el_str);
				}
				else
				{
					f5_my_ciku();
				}
			}
			else if (state == "go_to_buy")
            {
				// The "go_to_buy" reply carries a payment url and a message, which are shown in
				// PayWindow.
				string url = CommonHelper.str2json2str(rst_sever, "url");
				PayWindow s= new PayWindow(this, url,msg);
				s.ShowDialog();
			}
			else
			{
				if (msg != "")
				{
					System.Windows.MessageBox.Show(msg);
				}
				else
				{
					System.Windows.MessageBox.Show("同步服务器失败");
				}
			}
		}
		/// <summary>
		/// Rewrites the own-entry store. The record whose field 4 equals id is replaced; if none
		/// matches, the new record is put first. Lines without a comma are dropped. Example:
		/// records with ids 5 and 8, saving id 8, keep the order with 8 replaced.
		/// </summary>
		private void mod_my(string id, string str)
		{
			bool mod_yn = false;
			if (id == "") return;
			string my = CommonHelpers.db_read("my");
			string[] txts = my.Split('\r');
			string my_el = "";
			for (int i = 0; i < txts.Length; i++)
			{
				string el = txts[i].Trim();
				if (el.Contains(","))
				{
					string[] el_arr = txts[i].Split(',');
					string el_id = el_arr[4];
					if (el_id == id)
					{
						my_el = my_el + str + "\r";
						mod_yn = true;
					}
					else
					{
						my_el = my_el + txts[i].Trim() + "\r";
					}
				}
			}
			if (!mod_yn)
			{
				my_el = str + "\r" + my_el;
			}
			// Updates the tag-view cache and clears the search cache, so the next so_my reads
			// storage again.
			ciku_my_arr = my_el.Split('\r');
			arr_ciku_my = null;
			CommonHelpers.db_write("mouse_data/my", CommonHelper.base64_from_string(my_el), false);
		}
		private void but_ciku_add_Click(object sender, RoutedEventArgs e)
		{
			show_add_my_ciku_win();
		}
		public void exe_cs()
        {
			// "add_ciku" opens tab 1 with an empty add form. Any argument containing "sel_ciku"
			// enters key-binding mode through show_sel_ciku.
			if(startupArgs.Length > 0)
            {
				string cs1 = startupArgs[0];
				if (cs1 == "add_ciku")
				{
					this.main_tab.SelectedIndex = 1;
					tab_ciku_my_click_sub(true);
				}
				else if (cs1.Contains("sel_ciku"))
				{
					show_sel_ciku(cs1);
				}
			}
		}
		public void show_sel_ciku(string exe)
        {
			// Two commas are appended so that arr[1] and arr[2] exist even if the argument has
			// fewer fields. arr[1] is kept in the bind buttons' ToolTip and later used as the
			// storage key in bind_to_mouse_key; arr[2] is decoded and used as the buttons' label.
			string[] arr = (exe+",,").Split(',');
			string mkey = CommonHelper.decode(arr[2]);
			this.but_bind_my.ToolTip = arr[1];
			this.but_bind_sys.ToolTip = arr[1];
			this.but_bind_my.Content = mkey;
			this.but_bind_sys.Content = mkey;
			this.but_bind_my.Visibility = Visibility.Visible;
			this.but_bind_sys.Visibility = Visibility.Visible;
			this.main_tab.SelectedIndex = 0;
			tab_ciku_my_click_sub(false);
        }
		private void show_add_my_ciku_win()
        {
			div_add_ciku.Visibility = Visibility.Visible;
			label_add_my.Visibility = Visibility.Visible;
			reset_my_ciku();
			set_save_but_show_yn("");

		}
		private void show_mod_my_ciku_win(string biaoqian_id)
		{
			div_add_ciku.Visibility = Visibility.Visible;
			label_add_my.Visibility = Visibility.Hidden;
			// The fixed favorites tag id "-1" switches the form to a read-only mode without a save
			// button; see set_save_but_show_yn.
			set_save_but_show_yn(biaoqian_id);
		}
		private void reset_my_ciku()
        {
			myEntryIdBox.Text = "";
			myEntryCodeBox.Text = "";
			my_title.Text = "";
			my_content.Text = "";
			myTagIdBox.Text = "";
			myTagNameBox.Text = "";
			myEntryTypeBox.Text = "";
			// Rebuilds the tag selector so its check boxes reflect the now-empty id list.
			show_comboBox_biaqian(null, null);
		}
		private void open_tb_my(object sender, MouseButtonEventArgs e)
		{
			string bm = "";
			string title = "";
			string content = "";
			string id = "";
			string biaoqian_id = "";
			string typ="";
			string biaoqian_cnName = "";
			try
			{
				// Without a selected row the cast source is null, accessing it throws, and the
				// form is filled with blanks without being opened.
				dataGrid_my_data addItems = (dataGrid_my_data)myEntriesTable.SelectedItem;
				bm = addItems.Department;
				title = addItems.title;
				content = addItems.content;
				typ = addItems.Kind;
				id = addItems.id;
				biaoqian_id = addItems.biaoqian_id;
				biaoqian_cnName = addItems.biaoqian_cnName;
				show_mod_my_ciku_win(biaoqian_id);
			}
			catch (Exception)
			{
			}
			this.myEntryCodeBox.Text = bm;
			this.my_title.Text = title;
			this.my_content.Text = content;
			this.myEntryIdBox.Text = id;
			this.myTagIdBox.Text = biaoqian_id;
			this.myTagNameBox.Text = biaoqian_cnName;
			// Maps the stored kind text to its item index in the kind box; any unknown kind
			// selects item 0.
			if (typ == "普通文本") this.myEntryTypeBox.SelectedIndex = 1;
			else if (typ == "文件或文件夹") this.myEntryTypeBox.SelectedIndex = 2;
			else if (typ == "网址") this.myEntryTypeBox.SelectedIndex = 3;
			else if (typ == "宏命令") this.myEntryTypeBox.SelectedIndex = 4;
			else this.myEntryTypeBox.SelectedIndex = 0;
			// Called after myTagIdBox is set so the right tag boxes come out checked.
			show_comboBox_biaqian(null, null);
		}
        private void set_save_but_show_yn(string biaoqian_id)
        {
            // For "-1" the save button is hidden and the tag selector becomes editable. For every
            // other value, including an empty one for a new entry, save is shown and the selector
            // is read-only.
            if (biaoqian_id == "-1")
            {
				but_ciku_add_save.Visibility = Visibility.Hidden;
				myTagSelector.IsReadOnly = false;
			}
            else
            {
				but_ciku_add_save.Visibility = Visibility.Visible;
				myTagSelector.IsReadOnly = true;
			}
		}
		private void tab_ciku_my_click(object sender, MouseButtonEventArgs e)
		{
			Point p = e.GetPosition(tab_ciku_my);
			double y = p.Y;
			// Only clicks in the top 28 units of the tab run the login check; clicks further down
			// in the tab are ignored.
			if (y < 28)
			{
				tab_ciku_my_click_sub();
				return;
			}
		}
		public void tab_ciku_my_click_sub(bool show_add_my_ciku_yn=false)
		{
			var userName = but_login.Content?.ToString() ?? "";
			var userName2 = check_login_user();
			
			// The user counts as logged out if either the button still shows its default text or
			// no stored name is found; in that case the login prompt is shown instead.
			if (userName== "登陆"|| userName2=="")
			{
				login_tishi_box_show();
				return;
			}
			if (show_add_my_ciku_yn)
			{
				show_add_my_ciku_win();
			}
			else
			{
				div_add_ciku.Visibility = Visibility.Hidden;
			}
			login_tishi_box_hid();
		}
		private void bind_to_mouse_key(object sender, RoutedEventArgs e)
		{
			Button but = (Button)sender;
			string bm = myEntryCodeBox.Text;
			string title = my_title.Text;
			string content = my_content.Text;
			string typ = myEntryTypeBox.Text;
			//如果是系统词库
			if (but.Name == "but_bind_sys")
			{
				bm = sysEntryCode.Text;
				title = ciku_title.Text;
				content = ciku_content.Text;
				typ = sysEntryTypeBox.Text;
			}
			// Stored as code, then encoded title, content and kind, all joined by commas and
			// base64-wrapped. It is written under mouse_data/ with the ToolTip key taken from the
			// startup argument.
			string st1 = bm + "," + CommonHelper.encode(title) + "," + CommonHelper.encode(content) + "," + CommonHelper.encode(typ);
			st1 = CommonHelper.base64_from_string(st1);
			CommonHelpers.db_write("mouse_data/" + but.ToolTip.ToString(), st1, false);
			but_bind_my.Visibility = Visibility.Hidden;
			but_bind_sys.Visibility = Visibility.Hidden;
			this.Topmost = false;
			Hide();
		}
		private void Window_Closed(object sender, EventArgs e)
		{
			// Blanks the port file written by getPort.
			CommonHelper.file_write(file_dir.doc_dir + "/wordiisport.ini", "", false);
		}

		private void keyword_KeyUp(object sender, KeyEventArgs e)
        {
			so();
		}

        private void but_so_Click(object sender, RoutedEventArgs e)
        {
			so();
		}
		public string systemDictText;
		private void so()
		{
			string ciku = read_ciku();
			string keyword1 = keyword.Text;
			show_ciku_sub_sub(ciku, keyword1);

		}
		private string read_ciku()
		{
			// The system dictionary text is built once, by joining every .db file under mouse_data
			// whose base name is numeric, each read by that name. After that it stays cached, so
			// changes to the files are not seen until systemDictText is cleared.
			if ((systemDictText??"") == "")
			{
				var dir = new System.IO.DirectoryInfo(file_dir.doc_dir + "/mouse_data");
				var files = dir.GetFiles();
				// Starts with a '\r' so the first file's records begin on a fresh line.
				var fileDir = "\r";
				foreach (var file in files)
				{
					var fileName = file.Name;
					var fileName1 = System.IO.Path.GetFileNameWithoutExtension(fileName);
					if (CommonHelper.right(fileName, 3) == ".db" && CommonHelper.IsNumeric(fileName1) == true)
					{
						string ciku = CommonHelpers.db_read(fileName1);
						fileDir = fileDir + ciku;
					}
				}
				systemDictText = fileDir;
			}
			return systemDictText;
		}

        private void so_my()
		{
			read_ciku_my();
			string keyword1 = keyword_my.Text;
			ObservableCollection<dataGrid_my_data> data_my_list = new ObservableCollection<dataGrid_my_data>();
			string biaoqian = CommonHelper.base64_to_string(CommonHelpers.db_read("biaoqian"));
			DataTable dt_biaoqian = CommonHelper.csv2dt(biaoqian, false);
			// Same filter as the system search: decoded code or title must contain the keyword,
			// and an empty keyword keeps every record. Rows that cannot be parsed are logged and
			// skipped.
			for (int i = 0; i < arr_ciku_my.Length; i++)
			{
				if (arr_ciku_my[i].Contains(","))
				{
					try
					{
						if (arr_ciku_my[i].Trim().Contains(","))
						{
							string[] arr1 = arr_ciku_my[i].Trim().Split(',');
							string bm = CommonHelper.decode(arr1[0]);
							string title = CommonHelper.decode(arr1[1]);
							if (bm.Contains(keyword1) || title.Contains(keyword1))
							{
								add_tr(data_my_list, dt_biaoqian, arr1);
							}
						}
					}
					catch (Exception ee)
					{
						Console.WriteLine(ee);
					}
				}
			}
			myEntriesTable.ItemsSource = data_my_list;
		}
		public string[] arr_ciku_my;
		private void read_ciku_my()
        {
            // Reloads the own-entry store when either cache is null. mod_my nulls arr_ciku_my
            // after each save, so a search made after saving reads the updated store.
            if (systemDictText == null || arr_ciku_my == null)
            {
				string my = CommonHelpers.db_read("my");
				arr_ciku_my = my.Split('\r');
			}
        }

        private void but_so_my_Click(object sender, RoutedEventArgs e)
        {
			so_my();
		}

        private void keyword_my_KeyUp(object sender, KeyEventArgs e)
        {
			so_my();
		}
	}
}
