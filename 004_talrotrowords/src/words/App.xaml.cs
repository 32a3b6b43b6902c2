using System.Windows;

namespace words
{
    public partial class App : Application
    {
        //带启动参数创建主窗口：add_ciku，或 open_main 传来的 sel_ciku 命令
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            talrotro.words.MainWindow mw = new talrotro.words.MainWindow(e.Args);
            mw.Show();
        }
    }
}
