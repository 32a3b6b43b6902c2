using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Text;
using System.Threading;
using talrotro.config;
using talrotro.driver;
using Xunit;

namespace talrotro.tests
{
    public class ConfigTests : TempDocDir
    {
        [Fact]
        public void binding_written_by_word_program_reads_back_in_config()
        {
            // as bind_to_mouse_key writes it
            string st1 = "abc," + CommonHelpers.encode("问候 语") + "," + CommonHelpers.encode("你好,世界") + "," + CommonHelpers.encode("普通文本");
            CommonHelpers.db_write("mouse_data/config1/1_click", b64(st1));

            string time = "";
            string info = FileTools.db_read("config1/1_click", ref time);
            string[] info2 = info.Split(',');
            Assert.Equal("abc", info2[0]);
            Assert.Equal("问候 语", FileTools.decode(info2[1]));
            Assert.Equal("", FileTools.db_read("config1/2_click"));
        }

        [Fact]
        public void url_text_fetches_release_their_connection()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
            new Thread(() =>
            {
                try
                {
                    while (true)
                        using (TcpClient c = l.AcceptTcpClient())
                        {
                            NetworkStream ns = c.GetStream();
                            var sr = new StreamReader(ns, Encoding.ASCII);
                            while (!string.IsNullOrEmpty(sr.ReadLine())) { }
                            byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
                            ns.Write(ok, 0, ok.Length);
                        }
                }
                catch { }
            }) { IsBackground = true }.Start();
            try
            {
                // more requests than the connections allowed to one host
                for (int i = 0; i < 4; i++)
                {
                    Assert.Equal("ok\r\n", FileTools.FetchUrlText(url));
                    Assert.Equal("ok\r\n", talrotro.words.CommonHelper.HttpGetText(url));
                }
            }
            finally
            {
                l.Stop();
            }
        }

        [Fact]
        public void pages_and_images_sit_where_relative_uris_resolve()
        {
            var names = new List<string>();
            var asm = typeof(FileTools).Assembly;
            using (var reader = new ResourceReader(asm.GetManifestResourceStream("talrotro.config.g.resources")))
                foreach (DictionaryEntry e in reader) names.Add((string)e.Key);
            foreach (string name in new[] { "mainwindow.baml", "index.baml", "key_config.baml", "bind_command.baml",
                "logo_bg.png", "logo_bg2.png", "drag1.png", "drag2.png", "drag3.png" })
                Assert.Contains(name, names);
        }
    }
}
