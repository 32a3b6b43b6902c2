using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using talrotro.driver;
using Xunit;

namespace talrotro.tests
{
    public class DriverTests : TempDocDir
    {
        [Fact]
        public void db_store_round_trip_with_time_part()
        {
            // base64 of this text holds =, A, B, C, E, F and G, the characters db_write swaps
            string text = "词库dAAa\r\n行";
            string enc = b64(text + "丨2026-12-18 10:00:00");
            Assert.True(new[] { "=", "A", "B", "C", "E", "F", "G" }.All(enc.Contains));

            CommonHelpers.db_write("mouse_data/12", enc);
            string stored = File.ReadAllText(doc + "/mouse_data/12.db");
            Assert.DoesNotContain("A", stored);
            Assert.DoesNotContain("=", stored);

            string time = "";
            Assert.Equal(text, CommonHelpers.db_read("12", ref time));
            Assert.Equal("2026-12-18 10:00:00", time);
            Assert.Equal(text, CommonHelpers.db_read("12"));
        }

        [Fact]
        public void db_read_without_time_part_or_file()
        {
            string time = "x";
            CommonHelpers.db_write("mouse_data/5", b64("a,b"));
            Assert.Equal("a,b", CommonHelpers.db_read("5", ref time));
            Assert.Equal("", time);
            Assert.Equal("", CommonHelpers.db_read("missing"));
        }

        [Fact]
        public void read_ciku_name_lists_my_then_numeric_db_files_with_labels()
        {
            CommonHelpers.db_write("mouse_data/class_list", b64("5," + CommonHelpers.encode("子类") + ",2\r\n2,parent,0\r\n12,top,0\r\n"));
            foreach (string f in new[] { "5.db", "12.db", "99.db", "abc.db", "7.txt", "3.db.bak" })
                File.WriteAllText(doc + "/mouse_data/" + f, "");

            Dictionary<string, string> j = WordLibrary.read_ciku_name(doc + "/mouse_data", WordLibrary.get_class_dt());

            Assert.Equal("my", j.Keys.First());
            Assert.Equal("我的个人词库", j["my"]);
            Assert.Equal(new[] { "12", "5", "99", "my" }, j.Keys.OrderBy(k => k).ToArray());
            Assert.Equal("parent／子类", j["5"]);
            Assert.Equal("top", j["12"]);
            Assert.Equal("未分类", j["99"]);
        }

        [Fact]
        public void read_ciku_content_joins_the_profiles_libraries()
        {
            CommonHelpers.db_write("mouse_data/12", b64("a,t1,c1,x,1丨2026"));
            CommonHelpers.db_write("mouse_data/5", b64("b,t2,c2,x,2"));
            CommonHelpers.db_write("mouse_data/7", b64("not chosen"));
            File.WriteAllText(doc + "/mouse_data/config2/my_use_zhiKu.ini", "12,5,");

            Assert.Equal("\r\na,t1,c1,x,1\r\nb,t2,c2,x,2\r\n", WordLibrary.read_ciku_content("config2"));
            Assert.Equal("\r\n", WordLibrary.read_ciku_content("config3"));
        }

        [Fact]
        public void open_main_sends_exe_to_port_in_wordiisport()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            try
            {
                File.WriteAllText(doc + "/wordiisport.ini", ((IPEndPoint)l.LocalEndpoint).Port.ToString());
                CommonHelpers.open_main("add_ciku");
                var accept = l.AcceptTcpClientAsync();
                Assert.True(accept.Wait(10000));
                using (TcpClient c = accept.Result)
                {
                    NetworkStream ns = c.GetStream();
                    string line = new StreamReader(ns, Encoding.ASCII).ReadLine();
                    Assert.StartsWith("GET /?exe=add_ciku ", line);
                    byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 3\r\nConnection: close\r\n\r\n_ok");
                    ns.Write(ok, 0, ok.Length);
                }
            }
            finally
            {
                l.Stop();
            }
        }

        [Fact]
        public void csv2dt_keeps_quoted_field_in_one_cell()
        {
            var dt = CommonHelpers.csv2dt("a,b\r\n1,\"x,\"\"y\"\"\r\nz\"\r\n2,w\r\n");
            Assert.Equal("x,\"y\"\r\nz", dt.Rows[0]["b"]);
            Assert.Equal("w", dt.Rows[1]["b"]);

            var dt2 = CommonHelpers.csv2dt("p,q\r\nr,s", false);
            Assert.Equal(new[] { "c0", "c1" }, dt2.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("r", dt2.Rows[1]["c0"]);

            // a blank CRLF line between data lines, in both programs' copies
            foreach (Func<string, bool, System.Data.DataTable> csv2dt in new Func<string, bool, System.Data.DataTable>[] { CommonHelpers.csv2dt, talrotro.words.CommonHelper.csv2dt })
            {
                var dt3 = csv2dt("a,b\r\n1,x\r\n\r\n2,y\r\n\r\n3,z\r\n", true);
                Assert.Equal(new object[] { "x", "y", "z" }, dt3.Rows.Cast<System.Data.DataRow>().Take(3).Select(r => r["b"]));
                Assert.Equal("s", csv2dt("p,q\r\n\r\nr,s", false).Rows[1]["c1"]);
            }
        }
    }
}
