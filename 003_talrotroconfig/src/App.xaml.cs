using System.Windows;

namespace talrotro.config
{
    public partial class App : Application
    {
    }
}
