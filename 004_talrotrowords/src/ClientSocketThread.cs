/*
 * 本地端口的一次连接：读 open_main 发来的 GET /?exe=VALUE，把 VALUE 当作启动参数交给主窗口
 * （exe_cs），显示主窗口，回答 HTTP 200，内容含 _ok。
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace talrotro.words
{
    public class ClientSocketThread
    {
        private MainWindow mainWindow;
        public TcpListener Listener;

        public ClientSocketThread(MainWindow mw)
        {
            mainWindow = mw;
        }

        public void HandleThread()
        {
            try
            {
                using (TcpClient client = Listener.AcceptTcpClient())
                using (NetworkStream ns = client.GetStream())
                {
                    StreamReader sr = new StreamReader(ns, Encoding.UTF8);
                    string line = sr.ReadLine() ?? "";
                    while (!string.IsNullOrEmpty(sr.ReadLine())) { }

                    //GET /?exe=VALUE HTTP/1.1，VALUE 和启动参数一样不解码
                    string[] parts = line.Split(' ');
                    string path = parts.Length > 1 ? parts[1] : "";
                    int i = path.IndexOf("exe=");
                    string exe = i < 0 ? "" : path.Substring(i + 4).Split('&')[0];

                    mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        mainWindow.startupArgs = new string[] { exe };
                        mainWindow.exe_cs();
                        mainWindow.show_all_msg("");
                    }));

                    byte[] body = Encoding.UTF8.GetBytes("_ok");
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    ns.Write(head, 0, head.Length);
                    ns.Write(body, 0, body.Length);
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine("ClientSocketThread：" + ee.Message);
            }
        }
    }
}
