/*
 * 图解窗口：按 get_drag 的图解说明显示一张图，如 "drag1.png-左拖动：…-50～600-90-270"，
 * 用 '-' 分开后，第0项是图片，第1项是说明，第2项是长度范围，第3项是旋转角度。
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace talrotro.config
{
    public class PictureViewer : Window
    {
        public PictureViewer(string spec)
        {
            string[] fa = (spec + "----").Split('-');

            Image img = new Image();
            img.Width = 300;
            img.Height = 300;
            img.Margin = new Thickness(10);
            img.RenderTransformOrigin = new Point(0.5, 0.5);
            img.RenderTransform = new RotateTransform(FileTools.ParseIntOrDefault(fa[3], 0));
            img.Source = new BitmapImage(new Uri(fa[0], UriKind.RelativeOrAbsolute));

            StackPanel sp = new StackPanel();
            sp.Children.Add(new TextBlock { Text = fa[1], Margin = new Thickness(10), TextWrapping = TextWrapping.Wrap });
            sp.Children.Add(new TextBlock { Text = fa[2], Margin = new Thickness(10, 0, 10, 0) });
            sp.Children.Add(img);

            Title = "查看图解";
            SizeToContent = SizeToContent.WidthAndHeight;
            Content = sp;
        }
    }
}
