/*
 * Shows a progress dialog that downloads one data set on a worker thread and reports the outcome.
 * The constructor stores the update kind and id, then down_db starts a thread running down_db_sub.
 * That method fetches base64 text, decodes it and branches on markers in the decoded text: success
 * writes the data locally, while a login or purchase reply shows the server's message, and a
 * purchase reply also shows a page in the hidden browser. Both result paths reach the UI thread
 * through up_ok and show_ie, and closing the window asks the main window to redraw the affected
 * list.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using talrotro.words;
using System.Threading;
using System.Timers;
using talrotro.driver;

namespace talrotro.words.window
{
    /// <summary>
    /// UpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateWindow : Window
    {
        MainWindow mainWindow;
        /// <summary>
        /// Read only when the window closes: the value ciku_class redraws the whole tree instead of
        /// a single list.
        /// </summary>
        private string up_type = "";
        /// <summary>
        /// The id passed to the constructor. It is also the file name under mouse_data and the list
        /// the main window redraws on close, except for the id my.
        /// </summary>
        private string from_id = "";

        public UpdateWindow(MainWindow mw, string url, string n, string type)
        {
            mainWindow = mw;
            InitializeComponent();
            // Set before any navigation, so pages later loaded in the hidden browser can call
            // palymusic through the scripting object.
            MyIE.ObjectForScripting = new OprateBasic2(mw);
            MyIE.Visibility = Visibility.Collapsed;
            set_win_location(mw);
            up_type = type;
            from_id = n;
            // Called last, after the fields are set; the download runs on its own thread, so the
            // constructor returns and the window can show at once.
            down_db(url, n);
        }

        /// <summary>
        /// 为给定依赖属性对象重新设置动态资源
        /// </summary>
        /// <param name="obj">依赖对象</param>
        /// <param name="prop">依赖种类</param>
        /// <param name="resourceKey">资源键值</param>
        public static void SetDynamicResourceKey(DependencyObject obj, DependencyProperty prop, object resourceKey)
        {
            DynamicResourceExtension ex = new DynamicResourceExtension(resourceKey);
            // With a null service provider the extension yields a resource reference rather than a
            // resolved value, so the property keeps following the resource key.
            var val = ex.ProvideValue(null);
            obj.SetValue(prop, val);
        }

        private void set_win_location(MainWindow mw)
        {
            //窗体相对于主窗体的位置，作为子窗体
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            // Centers this window over the main window: with mw.Top 100, mw.Height 600 and
            // this.Height 400, Top becomes 100 + 100 = 200; Left is worked out the same way.
            this.Top = mw.Top + (mw.Height - this.Height) / 2;
            this.Left = mw.Left + (mw.Width - this.Width) / 2;
        }
        private void down_db(string url,string n)
        {
            // Both values travel in one object array because a thread start takes a single object;
            // down_db_sub unpacks them in this same order.
            object[] p = new object[] { url, n };
            Thread th = new Thread(down_db_sub);
            // A new Thread is a foreground thread by default, so the process stays alive until the
            // download ends.
            th.Start(p);
        }
        private void down_db_sub(object obj)
        {

            object[] p = (object[])obj;
            string url = p[0].ToString();
            string n = p[1].ToString();
 

            // Surrounding whitespace is trimmed before decoding, and this trimmed base64 text, not
            // the decoded text, is what gets stored on success.
            string b64 = CommonHelper.HttpGetText(url).Trim();
            string msg = "";


            string text = CommonHelper.base64_to_string(b64);
            // The 丨 character marks valid data. The checks run in this order, so a reply that
            // contains it counts as success even if it also contains show_login or go_to_buy.
            if (text.Contains("丨"))
            {
                msg = "恭喜您，更新完成";
                // Stores the still-encoded reply under mouse_data plus the id; for example, the id
                // my gives mouse_data/my.
                driver.CommonHelpers.db_write("mouse_data/" + n, b64, false);
                mainWindow.systemDictText = null;
                // Reads the selected-config file and writes it back, so after a successful update
                // the file holds config1 whenever it read as empty, and otherwise keeps its value.
                string config_selected = CommonHelper.file_read(driver.file_dir.doc_dir + "/mouse_data/my_config_selected.ini");
                if (config_selected==""){config_selected = "config1";}
                CommonHelper.file_write(driver.file_dir.doc_dir + "/mouse_data/my_config_selected.ini", config_selected, false);
                if (n == "my")
                {

                    // For the id my, the main window's array is replaced at once with the decoded
                    // text split on carriage returns, and arr_ciku_my is set to null.
                    mainWindow.ciku_my_arr = CommonHelper.base64_to_string(b64).Trim().Split('\r');
                    mainWindow.arr_ciku_my = null;
                }

            }
            else if (text.Contains("show_login"))
            {

                // The reply is one JSON object; wrapping it in brackets gives json2dt a
                // one-element array, and row 0 is read from the result.
                DataTable dt1 = driver.CommonHelpers.json2dt("[" + text + "]");
                try
                {
                    msg = dt1.Rows[0]["msg"].ToString();
                }catch
                {
                    // Used when the table has no row or no msg column.
                    msg = "需要登陆才可更新";
                }


            }
            else if (text.Contains("go_to_buy"))
            {

                DataTable dt1 = driver.CommonHelpers.json2dt("[" + text + "]");
                try
                {

                    // msg is read before url, so a reply without url, or with a url that is not a
                    // valid absolute URI, falls into the catch and swaps the server text for the
                    // fixed purchase message.
                    msg=dt1.Rows[0]["msg"].ToString();
                    string url2=dt1.Rows[0]["url"].ToString();
                    show_ie(url2);
                }catch
                {
                   msg = "需要购买";
                }
            }
            else
            {
                // Any reply without one of the three markers ends here.
                msg = "失败，请以后再试";
            }
            

            // Each branch ends here, so once the download returns, the close button appears with
            // the outcome text.
            up_ok(msg);
        }



        public void up_ok(string re)
        {
            // down_db_sub calls this from the worker thread, so the change is marshalled with a
            // synchronous Invoke; on the UI thread it is applied directly.
            if (this.Dispatcher.Thread != Thread.CurrentThread)
            {
                //跨线程访问线程
                this.close.but_close.Dispatcher.Invoke(
                    new Action(
                    delegate
                    {
                        
                        close.but_close.Visibility = Visibility.Visible;
                        // Full-width commas become line breaks; for example, 恭喜您，更新完成 shows as two
                        // lines.
                        close.uping.Text = re.Replace("，", "\r");
                    }
                    ));
            }
            else
            {
                
                close.but_close.Visibility = Visibility.Visible;
                close.uping.Text = re.Replace("，", "\r");
            }

        }
        public void show_ie(string url2)
        {
            // Same thread check as up_ok: the browser is navigated and shown on the UI thread, and
            // the worker waits until that is done.
            if (this.Dispatcher.Thread != Thread.CurrentThread)
            {
                //跨线程访问线程
                this.close.but_close.Dispatcher.Invoke(
                    new Action(
                    delegate
                    {
                        
                        close.MyIE.Source = new Uri(url2);
                        close.MyIE.Visibility = Visibility.Visible;
                        
                    }
                    ));
            }
            else
            {

                close.MyIE.Source = new Uri(url2);
                close.MyIE.Visibility = Visibility.Visible;
            }
        }


        private void but_close_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises the Closed event handled by close_Closed, which redraws the main
            // window.
            this.Close();
        }

        private void close_Closed(object sender, EventArgs e)
        {
            //更新词库
            if (up_type == "ciku_class")
            {
                mainWindow.show_ciku_tree();
            }
            else
            {
                if (from_id != "my")
                {
                    mainWindow.show_ciku_sub(from_id);
                }
            }
        }

        private static void SetWebBrowserFeatures(int ieVersion)
        {
            // Returns at design time, so registry values are written only while the program really
            // runs.
            if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Runtime)
                return;

            // The feature values are kept per executable: the value name is the process's file
            // name, such as app.exe.
            var appName = System.IO.Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);

            var featureControlRegKey = @"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Main\FeatureControl\";
            // Written under HKEY_CURRENT_USER as a DWORD, whose value is the emulation mode from
            // GetEmulationMode for the given version.
            Microsoft.Win32.Registry.SetValue(featureControlRegKey + "FEATURE_BROWSER_EMULATION",
                appName,
                GetEmulationMode(ieVersion),
                Microsoft.Win32.RegistryValueKind.DWord);

            // A second feature flag for the same executable, set to 1.
            Microsoft.Win32.Registry.SetValue(featureControlRegKey +
                "FEATURE_ENABLE_CLIPCHILDREN_OPTIMIZATION",
                appName,
                1,
                Microsoft.Win32.RegistryValueKind.DWord);

        }

        /// <summary>
        /// 获取你所安装IE的版本号
        /// </summary>
        /// <returns></returns>
        private static int GetBrowserVersion()
        {
            int browserVersion = 0;

            // Opened with query-only rights; svcVersion is read first and Version is the fallback,
            // and an exception is thrown if neither value exists.
            using (var ieKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                @"SOFTWARE\Microsoft\Internet Explorer",
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree,
                System.Security.AccessControl.RegistryRights.QueryValues))
            {
                var version = ieKey.GetValue("svcVersion");
                if (null == version)
                {
                    version = ieKey.GetValue("Version");
                    if (null == version)
                        throw new ApplicationException("Microsoft Internet Explorer is required!");
                }
                // Only the major part is kept, so 11.0.9600 gives 11; a major part that is not a
                // number leaves 0, which the check below rejects.
                int.TryParse(version.ToString().Split('.')[0], out browserVersion);
            }

            // Any result below 7, including 0 from a failed parse, throws an unsupported-version
            // exception.
            if (browserVersion < 7)
            {
                throw new ApplicationException("不支持的浏览器版本!");
            }
            return browserVersion;
        }

        /// <summary>
        /// webbrowser控件的版本模拟你所安装IE的版本
        /// </summary>
        /// <param name="browserVersion"></param>
        /// <returns></returns>
        private static UInt32 GetEmulationMode(int browserVersion)
        {
            // settings for WebBrowser Control Emulation modes
            // http://msdn.microsoft.com/en-us/library/ee330730(VS.85).aspx#browser_emulation
            // applies per app appName.exe

            UInt32 mode = 11000; // Internet Explorer 11. Webpages containing standards-based !DOCTYPE directives are displayed in IE11 Standards mode. 

            // Versions 7 to 11 map to their thousands value; any other number, such as 6 or 12,
            // keeps the 11000 default.
            switch (browserVersion)
            {
                case 7:
                    mode = 7000; // Webpages containing standards-based !DOCTYPE directives are displayed in IE7 Standards mode. Default value for applications hosting the WebBrowser Control.
                    break;
                case 8:
                    mode = 8000; // Webpages containing standards-based !DOCTYPE directives are displayed in IE8 mode. Default value for Internet Explorer 8
                    break;
                case 9:
                    mode = 9000; // Internet Explorer 9. Webpages containing standards-based !DOCTYPE directives are displayed in IE9 mode. Default value for Internet Explorer 9.
                    break;
                case 10:
                    mode = 10000; // Internet Explorer 10. Webpages containing standards-based !DOCTYPE directives are displayed in IE10 Standards mode. Default value for Internet Explorer 10.
                    break;
                case 11:
                    mode = 11000; // Internet Explorer 11
                    break;
            }

            return mode;

        }
    }
}
