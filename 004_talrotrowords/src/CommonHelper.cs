using Microsoft.Win32;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Policy;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talrotro.words
{
    class CommonHelper
    {
        private static readonly System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create();

        public static string HttpGetText(string url)
        {
            //访问指定网址，并获得该页面的文本内容；
            string line;
            string html = "";
            try
            {
                var req = WebRequest.Create(url);
                using (var resp = req.GetResponse())
                {
                    var stream = resp.GetResponseStream();
                    var sr = new StreamReader(stream, Encoding.UTF8);

                    var sb = new StringBuilder();
                    while ((line = sr.ReadLine()) != null)
                    {
                        sb.Append(line + "\r\n");
                    }
                    html = sb.ToString();
                }
            }
            catch { }
            return html;
        }
        public static string read_app(string key)
        {
            try
            {
                Configuration oConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                return oConfig.AppSettings.Settings[key].Value;
            }
            catch
            {
                return "";
            }
        }
        public static string get_v_from_JWT(string s)
        {
            string d到期时间 = "";
            string v = "";
            JWT_check(s,out d到期时间,out v);
            return v;
        }
        public static bool JWT_check(string s,out string t到期时间,out string result)
        {
            //本算法使用点连接字符串，空格还原为+
            s = s.Replace(" ", "+");
            string[] sar = (s + "...").Split('.');
            t到期时间= base64_to_string(sar[0]);
            string v = base64_to_string(sar[1]);
            string d = sar[2] ?? "";
            string dt现在 = GetCurrentTimestamp();
            double n = dateDiff("second",dt现在, t到期时间, -1);
            if (n < 0)
            {
                result = "";
                return false;
            }
            string s2 = sar[0]  + sar[1] ;
            string d2 = MD5.SHA1(s2);
            if (d == d2)
            {
                result = v;
                return true;
            }
            else
            {
                result = "";
                return false;
            }
        }
        public static string JWT_create(string s, string t到期时间)
        {
            if ((s ?? "") == "")
            {
                return "";
            }
            string s2 = base64_from_string(t到期时间);

            string a2 = base64_from_string(s);
            string s3 = s2  + a2;
            string v3 = MD5.SHA1(s3);
            string ret = s2 + "." + a2  + "." + v3;
            return ret;
        }
        public static string JWT_create2(string s, double t有效秒数=1209600)
        {
            if ((s ?? "") == "")
            {
                return "";
            }
            DateTime t = DateTime.Now;
            t = t.AddSeconds(t有效秒数);
            string a = base64_from_string(t.ToString("yyyy-MM-dd HH:mm:ss"));
            string b = base64_from_string(s);
            string c = a  + b;
            string d = MD5.SHA1(c);
            string ret = a + "." + b + "." + d;
            return ret;
        }
        public static double dateDiff(string type,string date_from_str, string date_to_str,  double default_value)
        {
            DateTime date_from;
            if (!DateTime.TryParse(date_from_str, out date_from)) return default_value;
            DateTime date_to;
            if (!DateTime.TryParse(date_to_str, out date_to)) return default_value;
            TimeSpan ts = date_to - date_from;
            switch (type.ToLower())
            {
                case "milliseconds":
                    return ts.TotalMilliseconds;
                case "days":
                    return ts.TotalDays;
                case "hours":
                    return ts.TotalHours;
                case "minutes":
                    return ts.TotalMinutes;                
                default:
                case "seconds":
                    return ts.TotalSeconds;
            }
        }
        public static string GetCurrentTimestamp()
        {
            string s = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ");
            return s;
        }
        public static string base64_to_string(string value)
        {
            if (value == null || value =="")
            {
                return "";
            }
            value = value.Trim();
            try
            {
                byte[] bytes = Convert.FromBase64String(value);
                return Encoding.UTF8.GetString(bytes);
            }
            catch
            {
                return value;
            }
        }
        public static string base64_from_string(string value)
        {
            if (value == null || value =="")
            {
                return "";
            }            
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            return Convert.ToBase64String(bytes);
        }
        public static void CreateDirectory(string dir)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
        public static string get_mac()
        {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            string MacAddress = "";
            foreach (ManagementObject mo in moc)
            {

                if (Convert.ToBoolean(mo["ipEnabled"]) == true)
                {
                    MacAddress = mo["MacAddress"].ToString();
                }
            }
            return MacAddress;
        }
        //返回当地时区时间的秒数(时间戳)
        public static long getTimeStamp()
        {
            DateTime nowTime = DateTime.Now;
            //C#中没有直接提供得到Unix时间戳的方法，要在C#中得到Unix时间戳，需要通过现在的系统时区时间与UTC时间对比得到。 
            double timeStamp = 0;
            DateTime unixStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            timeStamp = (nowTime - unixStart).TotalSeconds;
            return Convert.ToInt64(timeStamp);
        }
        public static string getV()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        public static string getKey32()
        {
            int b = get_ran_num(10000000, 99999999);
            int c = get_ran_num(10000000, 99999999);
            int d = get_ran_num(10000000, 99999999);
            int e = get_ran_num(10000000, 99999999);
            return b.ToString() + c.ToString() + d.ToString() + e.ToString();
        }
        public static int get_ran_num(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            byte[] buf = new byte[4];
            rng.GetBytes(buf);
            long range = (long)max - min;
            long RandKey = min + (BitConverter.ToUInt32(buf, 0) % range);
            return (int)RandKey;
        }

        public static void file_write(string f, string s, bool zhuJia = false)
        {
            if (f.IndexOf('/') > -1)
            {
                //自动创建目录
                string dir = f.Substring(0, f.LastIndexOf('/'));
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            StreamWriter sw = new StreamWriter(f, zhuJia);
            sw.Write(s);
            sw.Dispose();
        }
        public static string file_read(string f)
        {
            string ret = "";
            try
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(f);
                ret = sr.ReadToEnd();
                sr.Close();
            }
            catch { }
            return ret;
        }
        public static string get_dir_createTime(string dir_name)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(dir_name);
            return dirInfo.CreationTime.ToString("yyyyMMddHHmmss");
        }
        public static string[] split(string s,string tag)
        {
            //处理特殊符号
            tag = Regex.Escape(tag);
            string[] tagSplit = new string[] { };
            string[] ar = Regex.Split(s, tag, RegexOptions.IgnoreCase);
            if (ar.Length > 1)
            {
                tagSplit = ar;//忽略大小写去分割字符，如果分割出来的数组数量大于1，说明字符串里出现过tag
            }
            return tagSplit;
        }
        public static string GetSplitSecondPart(string s, string tag)
        {
            string[] ar = split(s, tag);
            if (ar.Length == 0)
            {
                return "";
            }
            else
            {
                return ar[1];
            }
        }
        public static bool IsInteger(string value)
        {
            if (value.Length < 1) return false;
            return Regex.IsMatch(value, @"^[+-]?\d*$");
        }
        public static bool StartProcess(string filename,string[] args)
        {
            try
            {
                string text = "";
                foreach (string i in args)
                {
                    text = text + i + " ";
                }
                text = text.Trim();
                Process proc = new Process();
                ProcessStartInfo si = new ProcessStartInfo(filename, text);
                proc.StartInfo = si;
                proc.StartInfo.UseShellExecute = false;
                proc.Start();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
        public static bool CheckPort(string tempPort)//判断端口是否被占用
        {

            Process myProcess = new Process();  //创建netstat进程
            myProcess.StartInfo = new ProcessStartInfo("netstat", "-an");
            myProcess.StartInfo.CreateNoWindow = true;
            myProcess.StartInfo.UseShellExecute = false;
            myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            myProcess.StartInfo.RedirectStandardOutput = true;
            myProcess.Start();
            string result = myProcess.StandardOutput.ReadToEnd().ToLower();////获取输出信息，命令 netstat -an 是查看所有的端口占用
            //获取本机所有IP信息系，包括 127.0.0.1 0.0.0.0 
            IPAddress[] addrs = Dns.GetHostByName(Dns.GetHostName()).AddressList;//获取本机IP,添加到链表中
            List<string> listIP = new List<string>();
            listIP.Add("127.0.0.1");
            listIP.Add("0.0.0.0");
            for (int i = 0; i < addrs.Length; i++)
            {
                listIP.Add(addrs[i].ToString());
            }

            bool IsUsable = false;
            //遍历所有的IP
            for (int i = 0; i < listIP.Count; i++)
            {
                if (result.IndexOf("tcp    " + listIP[i] + ":" + tempPort) >= 0 || result.IndexOf("udp    " + listIP[i] + ":" + tempPort) >= 0)
                {
                    IsUsable = true;
                    break;
                }
            }
            myProcess.Close();
            return IsUsable;
        }

        public static string ComputeCustomHash(string str)
        {
            int i = 30;//定义位数
            int j = 0;
            double n = 0;
            //1-字符串标准化(长度标准化为30位)
            string str2 = "";
            str2 = str;
            j = i - str.Length;
            if (j >= 1)
            {
                for (int c = 1; c <= j; c++)
                {
                    str2 += (char)21;
                }
            }
            n = 0x1;
            int left = 0;
            byte[] a = new byte[]{ };
            string pow_str = "";
            byte ascii = 0;
            int left2 = 0;
            for (int i2 = 1; i2 <= i; i2++)
            {
                pow_str =str2.Substring(i2-1, 1);
                //取字母的ascii码
                a = Encoding.ASCII.GetBytes(pow_str);
                ascii =a[0];
                left2 = Convert.ToInt32(ascii)* i2;
                left = i + left2;
                n = n * left;
            }
        
            str2 = n.ToString();
            string left3 = "";
            int left4 = 0;
            int left5 = 3;
            for (int i3 = 1; i3 <= str2.Length; i3++)
            {
                left4 = str2.Length - i3;
                if (left4 == 1)
                {
                    left5 = 2;
                }
                if (left4 == 0)
                {
                    left5 = 1;
                }
                left3 += CfsCodeReg(str2.Substring(i3 - 1, left5));
                
            }
          
            //从Hex第20位开始，每隔一位取一位，合起来就是结果
            string return2 = "";
            for (int i2 = 20; i2 <= left3.Length - 18; i2 += 2)
            {
                return2 += left3.Substring(i2 - 1, 1);
            }
            return return2;
        }

        public static string CfsCodeReg(string Word)
        {
            string gg = "";
            byte i = 0;

            string str = "";
            
            byte[] asc = new byte[] { };
            for (int i2 = 1; i2 <= Word.Length; i2++)
            {
                gg =Word.Substring(i2-1, 1);
                
                asc = Encoding.ASCII.GetBytes(gg);//获得字母对应的ASCII10进制码

                i =asc[0];
                str  += Convert.ToInt32(i) ;
            }
            str = GetJinZiShu(str, 16);
            return str;
        }

        public static string GetJinZiShu(string Str16, int shu)
        {
            if (shu == 16)
            {
                try
                {
                    int.Parse(Str16);
                    int ssaaffss = Convert.ToInt32(Str16);
                    return ssaaffss.ToString("X");
                }
                catch { }
            }
            if (IsHexString(Str16)&& shu == 10)
            {
                int ssaaffss = Convert.ToInt32(Str16, 16);
                return ssaaffss.ToString();
            }
            return "";
        }

        public static bool IsHexString(string str)
        {

            bool yn = false;
            char[] ran = str.ToUpper().ToCharArray();
            for (int i = 0; i < ran.Length; i++)
            {
                if (Regex.IsMatch(ran[i].ToString(), "[0-9]") || Regex.IsMatch(ran[i].ToString(), "[A-F]"))
                {
                    yn = true;
                }
                else
                {
                    yn = false;
                    break;
                }
            }
            return yn;
        }

        public static DataTable csv2dt(string s, bool first_is_title_yn=true)
        {
            bool clsyn = false;
            string SP1 = "甼";//回车
            string SP2 = "楦";
            string SP3 = "㕣";
            string SP4 = "噗";
            StringBuilder str2 = new StringBuilder();
            for (int a = 0; a < s.Length; a++)
            {
                string b = s.Substring(a, 1);//当前字符
                string n = a < s.Length - 1 ? s.Substring(a + 1, 1) : "";//下一个字符
                if (clsyn)
                {
                    if (b == "\"")
                    {
                        if (n != "\"")
                        {
                            clsyn = false;//关闭双引号
                            str2.Append(b);//最后1次
                        }
                        else
                        {
                            str2.Append(SP4);//替换两次为一次
                            a++;//跳过1次
                        }
                    }
                    else if (b == "\r")
                    {
                        str2.Append(SP1);
                    }
                    else if (b == "\n")
                    {
                        str2.Append(SP2);
                    }
                    else if (b == ",")
                    {
                        str2.Append(SP3);
                    }
                    else
                    {
                        str2.Append(b);
                    }
                }
                else
                {
                    if (b == "\"")
                    {
                        clsyn = true;//打开
                    }
                    str2.Append(b);
                }
            }
            string result = str2.ToString();
            result = result.Replace("\r", "\n");//把回车替换为换行
            result = result.Replace("\n\n", "\n");
            result = result.Trim();
            string[] lines = result.Split('\n');
            DataTable table = new DataTable();
            for (int a = 0; a < lines.Length; a++)
            {
                string line = lines[a];
                if (line.Trim() != "")
                {
                    string[] ss2 = line.Split(',');
                    dt_add_row(table, "", "", "", "", "", "", "", "", "", "");
                    for (int b = 0; b < ss2.Length; b++)
                    {
                        string rt = ss2[b];
                        if (first_is_title_yn)
                        {
                            if (a == 0)
                            {
                                string cname = rt;
                                table.Columns.Add(cname, typeof(string));//添加列
                    
                            }
                            else
                            {
                                string val = rt.Replace(SP2, "\n").Replace(SP1, "\r").Replace(SP4, "\"").Replace(SP3, ",");
                                val = val.Trim(new char[] { '"' });
                                table.Rows[table.Rows.Count - 2][b] = val;

                            }
                        }
                        else
                        {
                            if (a == 0)
                            {
                                string cname = "c" + b.ToString();
                                table.Columns.Add(cname, typeof(string));//添加列
                            }

                            string val = rt.Replace(SP2, "\n").Replace(SP1, "\r").Replace(SP4, "\"").Replace(SP3, ",");
                            val = val.Trim(new char[] { '"' });
                            table.Rows[table.Rows.Count - 1][b] = val;//首行作为数据来处理
                        }
                    }
                }
            }
            return table;
        }
        public static string  ConvertTableToCsv(DataTable dt,bool encode_yn=false, bool titile_yn = true)
        {
            string result = "";

            if (titile_yn)
            {
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    if (i > 0) result += ",";
                    result += dt.Columns[i].ColumnName;
                }
            }
            result += "\r\n";
            //end处理列名
            //开始处理数据
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0, len = dt.Columns.Count; j < len; j++)
                {
                    if (j > 0 && j < len) result += ",";
                  
                    if (dt.Rows[i][j] != null)
                    {
                        string cv = dt.Rows[i][j].ToString().Trim();
                        if (encode_yn)
                        {
                            cv = encode(cv);
                        }
                        else
                        {
                            cv = cv.Replace("\"", "\"\"");
                            cv = "\"" + cv + "\"";
                        }
                        result += cv;
                    }
                }
                result += "\r\n";
                    
            }
            return result;
        }       

        public static void dt_add_row(DataTable dt, string n="", string v="", string n2="", string v2="", string n3="", string v3="", string n4="", string v4="", string n5="", string v5="")
        {
            try
            {

                DataRow row = dt.NewRow();
                if (n != "")
                {
                    row[n] = v;
                }
                if (n2 != "")
                {
                    row[n2] = v2;
                }
                if (n3 != "")
                {
                    row[n3] = v3;
                }
                if (n4 != "")
                {
                    row[n4] = v4;
                }
                if (n5 != "")
                {
                    row[n5] = v5;
                }
                dt.Rows.Add(row);
            }
            catch
            { 
            }
        }
        public static string right(string mainStr, int lngLen)
        {   if ((mainStr ?? "") == "") return ""; 
            if (mainStr.Length - lngLen >= 0 && mainStr.Length >= 0 && mainStr.Length - lngLen <= mainStr.Length)
            {
                return mainStr.Substring(mainStr.Length - lngLen, lngLen);
            }
            else
            {
                return "";
            }
        }

        public static string decode(string s)
        {
            return HttpUtility.UrlDecode(s, Encoding.UTF8);
        }
        public static string encode(string s)
        {
            return HttpUtility.UrlEncode(s, Encoding.UTF8).Replace("+","%20");
        }
        public static int ParseIntOrDefault(string s, int default_value)
        {
            int ret;
            if (s == string.Empty || s == null)
            {
                ret = default_value;
            }
            else
            {
                try
                {
                    ret = int.Parse(s);
                }
                catch
                {
                    ret = default_value;
                }
            }
            return ret;
        }
        public static bool IsNumeric(string value)
        {
            if (value.Length < 1) return false;
            return Regex.IsMatch(value, @"^[+-]?\d*[.]?\d*$");
        }
        public static bool isPass_fuZa(string value)
        {
      
            return Regex.IsMatch(value, @"^(?=.{8,})(((?=.*[A-Z])(?=.*[a-z]))|((?=.*[A-Z])(?=.*[0-9]))|((?=.*[a-z])(?=.*[0-9]))).*$");
        }

        public static bool isDate(string value)
        {
            if (value == null ||value=="")
            {
                return false;
            }
            DateTime dt;
            if (DateTime.TryParse(value, out dt))
            {
                return true;
            }
            return false;
        }

        public static string str2json2str(string str, string n)
        {
            str = str.Trim();
            str = str.Trim(new char[] { ',' });
            str = str.Trim(new char[] { '[' }).Trim(new char[] { ']' });
            if (str == "") return "";
            if (n == "") return "";
            if (!str.Contains(n)) return "";

            var jobject = (JObject)JsonConvert.DeserializeObject(str);
            string val="";
            try {
                 val = jobject[n]?.ToString()??"";//可能获取不到 会出错
            }
            catch {
            }
           
            return val;
        }

        public static string get_v_from_json(string json, string n)
        {
            if (json == "") return "";
            DataTable dt = json2dt(json);
            if (dt == null) return "";
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                string cname = dt.Columns[i].ColumnName;
                if (n == cname)
                {
                    return dt.Rows[0][i]?.ToString()??"";
                }
            }
            return "";
        }
        public static DataTable json2dt(string json)
        {
            DataTable dt = new DataTable();
            if (json == "") {
                return dt;
            }

            try
            {
                JavaScriptSerializer jss = new JavaScriptSerializer();

                jss.MaxJsonLength = Int32.MaxValue; //取得最大数值
                ArrayList arrayList = jss.Deserialize<ArrayList>(json);

                if (arrayList.Count > 0)
                {
                    foreach (Dictionary<string, Object> dictionary in arrayList)
                    {
                        if (dictionary.Keys.Count == 0)
                        {
                            return null;
                        }
                        if (dt.Columns.Count == 0)
                        {
                            foreach (string key in dictionary.Keys)
                            {
                                dt.Columns.Add(key, dictionary[key].GetType());
                            }
                        }
                        DataRow dataRow = dt.NewRow();
                        foreach (string key in dictionary.Keys)
                        {
                            if (!dt.Columns.Contains(key))
                            {
                                dt.Columns.Add(key, typeof(String));
                            }
                            dataRow[key] = dictionary[key];
                        }
                        dt.Rows.Add(dataRow);
                    }

                }
            }
            catch {
            }
            return dt;
        }

        public static string Post(string url, string postdata)
        {
            if (GetLeftPart(url.ToLower(),4,"") != "http")
            {
                return "出错了，post网址要以http开头";
            }

            string json = "";
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.Referer = null;
            req.AllowAutoRedirect = true;
            req.Accept = "*/*";

            try
            {
                byte[] data = Encoding.UTF8.GetBytes(postdata);
                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                }
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();

                using (StreamReader reader = new StreamReader(res.GetResponseStream()))
                {
                    json = reader.ReadToEnd();
                }
            }
            catch (System.Exception)
            {
                return "提交到服务器出错";
            }

            return json;
        }


        public static string GetLeftPart(string mainStr, int lngLen, string 附加="")
        {   if ((mainStr ?? "") == "") return ""; 
            if (lngLen > mainStr.Length) lngLen = mainStr.Length;
            if (lngLen > 0)
            {
                string ret = mainStr.Substring(0, lngLen);
                if (lngLen < mainStr.Length)
                {
                    ret += 附加;
                }
                return ret;
            }
            else
            {
                return "";
            }
        }
           
    }
}
