/*
 * Backs the about window: the constructor loads its markup, and both click handlers pass an
 * address to the shell, which opens it in the default browser because .NET Framework's
 * UseShellExecute defaults to true.
 */
using System.Diagnostics;
using System.Windows;

namespace talrotro.words {
  /// <summary>
  /// about.xaml 的交互逻辑
  /// </summary>
  public partial class about : Window {
    public about() {
      this.InitializeComponent();
    }

    private void Hyperlink_Click(object sender, RoutedEventArgs args) {
      var link = sender as System.Windows.Documents.Hyperlink;
      // AbsoluteUri passes the link's full, escaped target address.
      Process.Start(new ProcessStartInfo(link.NavigateUri.AbsoluteUri));
    }

    private void Button_Click(object sender, RoutedEventArgs e) {
      var process = new Process();
      process.StartInfo.FileName = "https://mouse.example";
      process.Start();
    }
  }
}
