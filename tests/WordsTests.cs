using System;
using talrotro.words;
using Xunit;

namespace talrotro.tests
{
    public class WordsTests
    {
        [Fact]
        public void JWT_token_gives_value_back_until_expiry_or_tamper()
        {
            string t = CommonHelper.JWT_create("13800000000", "2099-12-31");
            Assert.Equal("13800000000", CommonHelper.get_v_from_JWT(t));
            // in a query a '+' arrives as a space
            Assert.Equal("13800000000", CommonHelper.get_v_from_JWT(t.Replace("+", " ")));

            Assert.Equal("", CommonHelper.get_v_from_JWT(CommonHelper.JWT_create("13800000000", "2001-01-01")));

            string[] p = t.Split('.');
            string forged = p[0] + "." + CommonHelper.base64_from_string("13900000000") + "." + p[2];
            Assert.Equal("", CommonHelper.get_v_from_JWT(forged));
            Assert.Equal("", CommonHelper.get_v_from_JWT(p[0] + "." + p[1] + "." + p[2].Replace(p[2][0], p[2][0] == 'a' ? 'b' : 'a')));
            Assert.Equal("", CommonHelper.get_v_from_JWT(""));
        }

        [Fact]
        public void str2json2str_reads_keys_of_server_answer()
        {
            string json = "{\"state\":\"ok\",\"msg\":\"已保存\",\"id\":17}";
            Assert.Equal("ok", CommonHelper.str2json2str(json, "state"));
            Assert.Equal("已保存", CommonHelper.str2json2str(json, "msg"));
            Assert.Equal("17", CommonHelper.str2json2str(json, "id"));
            Assert.Equal("", CommonHelper.str2json2str(json, "url"));
            Assert.Equal("", CommonHelper.str2json2str("", "state"));

            // a save to a server that can't be reached answers without a state
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Assert.Equal("", CommonHelper.str2json2str(CommonHelper.Post("http://127.0.0.1:" + port + "/x", "s=1"), "state"));
        }
    }
}
