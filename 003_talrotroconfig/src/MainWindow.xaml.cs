/*
 * Hosts page navigation; after each load completes, it hands the navigation's extra data to the
 * loaded page through IBasePage.SetExtraData, giving the page its profile context.
 */
using System.Windows;
using System.Windows.Navigation;

namespace talrotro.config
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : NavigationWindow
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }

        void NavigationWindow_LoadCompleted(object sender, NavigationEventArgs e)
        { 
            IBasePage p = e.Content as IBasePage;
            p.SetExtraData(e.ExtraData);
        }
    }
}
