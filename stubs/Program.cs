/*
 * 词库服务器的替身（stand-in for the dictionary server）：只为在本机试用 mouse_words.exe。
 * 用法：dict_server.exe 端口，只监听 127.0.0.1；数据在内存里，启动时从 dict_data.txt 读种子。
 * 回答的内容按 mouse_words 的调用方读取的格式：登录（验证码打印在控制台，不发短信）、
 * 类别和类别词库、用户自己的词条、标签和收藏。替身什么也不卖：标 paid 的类别总是回答未购买。
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace talrotro.stubs
{
    class Program
    {
        class cls { public string id, name, pid; public bool paid; }
        class entry { public string id, classid, code, title, type, content, tags = "", user = ""; }

        static readonly object locker = new object();
        static readonly List<cls> classes = new List<cls>();
        static readonly List<entry> entries = new List<entry>();
        static readonly Dictionary<string, string> codes = new Dictionary<string, string>();//手机号 -> 验证码
        static readonly Dictionary<string, List<string[]>> tags = new Dictionary<string, List<string[]>>();//手机号 -> {id,名称}
        static readonly Dictionary<string, HashSet<string>> favorites = new Dictionary<string, HashSet<string>>();
        static int next_id = 1;
        static int port;
        static readonly Random rnd = new Random();

        static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("用法：dict_server.exe 端口");
                return 1;
            }
            seed(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dict_data.txt"));
            TcpListener l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            Console.WriteLine("词库服务器替身：http://127.0.0.1:" + port);
            while (true)
            {
                TcpClient c = l.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(o => handle(c));
            }
        }

        static void seed(string f)
        {
            foreach (string line in File.ReadAllLines(f, Encoding.UTF8))
            {
                if (line.StartsWith("class,"))
                {
                    string[] a = line.Split(',');
                    classes.Add(new cls { id = a[1], name = a[2], pid = a[3], paid = a.Length > 4 && a[4] == "paid" });
                }
                else if (line.StartsWith("entry,"))
                {
                    string[] a = line.Split(new[] { ',' }, 6);
                    entries.Add(new entry { id = (next_id++).ToString(), classid = a[1], code = a[2], title = a[3], type = a[4], content = a[5] });
                }
            }
        }

        static void handle(TcpClient c)
        {
            using (c)
            using (NetworkStream ns = c.GetStream())
            {
                string type = "application/json";
                string body;
                try
                {
                    string target, post;
                    read_request(ns, out target, out post);
                    int q = target.IndexOf('?');
                    string path = (q < 0 ? target : target.Substring(0, q)).ToLower();
                    NameValueCollection qs = HttpUtility.ParseQueryString(q < 0 ? "" : target.Substring(q + 1));
                    lock (locker)
                    {
                        body = answer(path, qs, post, ref type);
                    }
                }
                catch (Exception e)
                {
                    body = json("state", "err", "msg", e.Message);
                }
                byte[] b = Encoding.UTF8.GetBytes(body);
                byte[] h = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: " + type + "; charset=utf-8\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n");
                ns.Write(h, 0, h.Length);
                ns.Write(b, 0, b.Length);
            }
        }

        //读请求行、请求头和 Content-Length 长的请求体
        static void read_request(NetworkStream ns, out string target, out string post)
        {
            MemoryStream ms = new MemoryStream();
            byte[] buf = new byte[4096];
            int end = -1, len = 0;
            while (true)
            {
                if (end < 0)
                {
                    byte[] all = ms.ToArray();
                    for (int i = 3; i < all.Length && end < 0; i++)
                        if (all[i - 3] == '\r' && all[i - 2] == '\n' && all[i - 1] == '\r' && all[i] == '\n') end = i + 1;
                    if (end >= 0)
                    {
                        string head = Encoding.ASCII.GetString(all, 0, end);
                        foreach (string hl in head.Split('\n'))
                            if (hl.ToLower().StartsWith("content-length:")) len = int.Parse(hl.Substring(15).Trim());
                    }
                }
                if (end >= 0 && ms.Length >= end + len) break;
                int n = ns.Read(buf, 0, buf.Length);
                if (n <= 0) break;
                ms.Write(buf, 0, n);
            }
            byte[] data = ms.ToArray();
            if (end < 0) end = data.Length;
            string first = Encoding.ASCII.GetString(data, 0, end).Split('\r')[0];
            string[] parts = first.Split(' ');
            target = parts.Length > 1 ? parts[1] : "/";
            post = Encoding.UTF8.GetString(data, end, Math.Min(len, data.Length - end));
        }

        static string answer(string path, NameValueCollection qs, string post, ref string type)
        {
            string exe = qs["exe"] ?? "";
            if (path.EndsWith("/login.aspx")) return login(exe, token_value(qs["sjm"]));
            if (path.EndsWith("/buy.aspx"))
            {
                type = "text/html";
                return "<html><head><meta charset=\"utf-8\"></head><body><p>这是词库服务器的替身，不出售任何内容，这个类别无法购买。</p></body></html>";
            }
            if (path.EndsWith("/down_ciku.aspx") && exe == "class")
            {
                return pack(string.Concat(classes.Select(k => k.id + "," + enc(k.name) + "," + k.pid + "\r\n")));
            }

            string user = token_value(qs["userName"]);
            if (user == "") return json("state", "show_login", "msg", "请先登陆，再更新");

            if (path.EndsWith("/down_ciku.aspx"))
            {
                if (exe == "down_ciku_my")
                {
                    //自己的词条，再加上收藏的词条（标签 -1：我的收藏）
                    HashSet<string> fav;
                    favorites.TryGetValue(user, out fav);
                    return pack(lines(entries.Where(x => x.user == user), true) + lines(entries.Where(x => fav != null && fav.Contains(x.id)), true, "-1"));
                }
                cls k = classes.FirstOrDefault(x => x.id == (qs["classid"] ?? ""));
                if (k == null) return json("state", "err", "msg", "没有这个类别");
                if (k.paid)
                    return json("state", "go_to_buy", "msg", "【" + k.name + "】需要购买，才可下载", "url", "http://127.0.0.1:" + port + "/user/mouse/buy.aspx?classid=" + k.id);
                return pack(lines(entries.Where(x => x.user == "" && x.classid == k.id), false));
            }
            if (path.EndsWith("/exe.aspx")) return exe_aspx(exe, user, qs, post);
            return json("state", "err", "msg", "未知请求");
        }

        static string login(string exe, string v)
        {
            //get_yzm：时间,mac,手机号；login_in：时间,mac,手机号,验证码
            string[] a = v.Split(',');
            if (a.Length < 3 || a[2].Length != 11) return json("state", "err", "msg", "手机号不对");
            string mobile = a[2];
            if (exe == "get_yzm")
            {
                string code = rnd.Next(100000, 1000000).ToString();
                codes[mobile] = code;
                Console.WriteLine("验证码（替身不发短信）" + mobile + "：" + code);
                return json("state", "ok", "msg", "验证码已发送");
            }
            if (exe == "login_in")
            {
                string code;
                if (a.Length > 3 && codes.TryGetValue(mobile, out code) && code == a[3])
                {
                    codes.Remove(mobile);
                    return json("state", "ok", "msg", "登陆成功");
                }
                return json("state", "err", "msg", "验证码不对");
            }
            return json("state", "err", "msg", "未知请求");
        }

        static string exe_aspx(string exe, string user, NameValueCollection qs, string post)
        {
            if (!tags.ContainsKey(user)) tags[user] = new List<string[]>();
            List<string[]> my_tags = tags[user];
            switch (exe)
            {
                case "favorites":
                    if (!favorites.ContainsKey(user)) favorites[user] = new HashSet<string>();
                    favorites[user].Add(qs["id"] ?? "");
                    return json("state", "ok", "msg", "已收藏");
                case "ciku_add_save":
                    string id = qs["id"] ?? "";
                    entry e = entries.FirstOrDefault(x => x.user == user && x.id == id);
                    if (id == "")
                    {
                        e = new entry { id = (next_id++).ToString(), user = user };
                        entries.Add(e);
                    }
                    else if (e == null) return json("state", "err", "msg", "没有这个词条");
                    e.code = qs["bm"] ?? "";
                    e.title = qs["title"] ?? "";
                    e.type = qs["typ"] ?? "";
                    e.tags = qs["biaoqian_id"] ?? "";
                    e.content = HttpUtility.ParseQueryString(post)["content"] ?? "";
                    return json("state", "ok", "msg", "已保存", "id", e.id);
                case "add_biaoqian":
                    string n = (qs["n"] ?? "").Trim();
                    if (n == "") return json("state", "err", "msg", "标签名不能为空");
                    string tid = (next_id++).ToString();
                    my_tags.Add(new[] { tid, n });
                    return json("state", "ok", "msg", "", "id", tid, "biaoqian", tag_lines(my_tags));
                case "edit_biaoqian":
                    return json("state", "ok", "msg", "", "biaoqian", tag_lines(my_tags));
                case "edit_biaoqian_save":
                    //s=每行 id,编码后的名称；名称为空的删除
                    string s = post.StartsWith("s=") ? post.Substring(2) : post;
                    foreach (string line in s.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] a = line.Split(new[] { ',' }, 2);
                        string[] t = my_tags.FirstOrDefault(x => x[0] == a[0]);
                        if (t == null) continue;
                        string name = a.Length > 1 ? HttpUtility.UrlDecode(a[1]).Trim() : "";
                        if (name == "") my_tags.Remove(t);
                        else t[1] = name;
                    }
                    return json("state", "ok", "msg", "标签已保存");
            }
            return json("state", "err", "msg", "未知请求");
        }

        //词条行：编码,标题,内容,类型,id[,标签id]，每项 URL 编码，每行以 \r\n 结尾
        static string lines(IEnumerable<entry> list, bool with_tags, string tags = null)
        {
            return string.Concat(list.Select(x => enc(x.code) + "," + enc(x.title) + "," + enc(x.content) + "," + enc(x.type) + "," + x.id + (with_tags ? "," + enc(tags ?? x.tags) : "") + "\r\n"));
        }

        static string tag_lines(List<string[]> list)
        {
            return string.Join("\r\n", list.Select(t => t[0] + "," + enc(t[1])));
        }

        //下载的内容：base64(内容 + "丨" + 时间)
        static string pack(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s + "丨" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
        }

        static string enc(string s)
        {
            return HttpUtility.UrlEncode(s ?? "", Encoding.UTF8).Replace("+", "%20");
        }

        static string json(params string[] kv)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            for (int i = 0; i + 1 < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return new JavaScriptSerializer().Serialize(d);
        }

        //令牌：base64(到期时间).base64(值).SHA1(前两段)；查询串里的空格是 '+'。无效时返回 ""
        static string token_value(string t)
        {
            string[] p = ((t ?? "").Replace(" ", "+") + "..").Split('.');
            DateTime exp;
            if (!DateTime.TryParse(from_b64(p[0]), out exp) || exp < DateTime.Now) return "";
            using (var sha = System.Security.Cryptography.SHA1.Create())
            {
                string sign = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(p[0] + p[1]))).Replace("-", "").ToLower();
                return sign == p[2] ? from_b64(p[1]) : "";
            }
        }

        static string from_b64(string s)
        {
            try { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }
            catch { return ""; }
        }
    }
}
