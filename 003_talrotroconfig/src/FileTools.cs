/*
 * Static helpers used by the configuration pages: reading and writing text files under
 * file_dir.doc_dir, decoding the .db data files, URL and Base64 conversion, launching processes,
 * timestamps and lenient string-to-number parsing. db_read builds on file_read and
 * base64_to_string. Both file_write overloads create a missing parent folder before writing. The
 * readers, the parsers and the process launchers report failure through an empty string, false or
 * a caller-supplied default rather than an exception.
 */
using talrotro.driver;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Web;
using System.Text;

//包含了常用的函数
namespace talrotro.config
{
    class FileTools
    {
        /// <summary>
        /// Reads mouse_data/&lt;f&gt;.db under doc_dir, maps the substituted characters back,
        /// Base64-decodes the text as UTF-8 and splits it at '丨'. The part before the separator is
        /// returned and the part after goes to modifyTime. A missing file gives "" for both.
        /// </summary>
        public static string db_read(string f, ref string modifyTime)//return content
        {
            string s = file_read(file_dir.doc_dir + "/mouse_data/" + f + ".db");
            // These replacements must run before decoding. If the result is still not valid
            // Base64, base64_to_string hands the text back unchanged, and that text goes on to the
            // split.
            s = s.Replace("巌", "=").Replace("峿", "A").Replace("漮", "B").Replace("衱", "C").Replace(" ", "E").Replace("\r", "F").Replace("\n", "G");
            string temp = base64_to_string(s);
            // Appending a separator makes Split yield at least two elements, so arr[1] always
            // exists. Example: "abc丨123" becomes "abc丨123丨", giving content "abc" and modifyTime
            // "123", while "abc" alone gives modifyTime "". Any pieces after the second are
            // dropped.
            temp = temp + "丨";
            string[] arr = temp.Split('丨');
            modifyTime = arr[1];
            return arr[0];
        }
        /// <summary>
        /// Same as the other overload, but the modification time is discarded.
        /// </summary>
        public static string db_read(string f)
        {
            string t = "";
            return db_read(f, ref t);
        }
        /// <summary>
        /// Writes s to f, appending when zhuJia is true and overwriting otherwise, after creating
        /// the folder before the last '/' if it is missing. Exceptions propagate to the caller. A
        /// call with only two arguments binds to the bool-returning overload instead, because C#
        /// prefers the candidate that needs no default arguments.
        /// </summary>
        public static void file_write(string f, string s, bool zhuJia = false)
        {

            if (f.IndexOf('/') > -1)
            {
                string dir = f.Substring(0, f.LastIndexOf('/'));
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }

            StreamWriter sw;

            sw = new StreamWriter(f, zhuJia);
            sw.Write(s);
            sw.Dispose();//需要再加结束的标志，否则文件为空  
        }

        /// <summary>
        /// Returns true only when a file existed at path and was deleted. A missing file gives
        /// false, and a failed delete throws.
        /// </summary>
        public static bool file_del(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null or empty input returns "". Otherwise the trimmed text is decoded as Base64 and the
        /// bytes are read as UTF-8. If decoding fails, the error is logged to the console and the
        /// trimmed input itself is returned, so callers cannot tell undecodable text from decoded
        /// text.
        /// </summary>
        public static string base64_to_string(string value)
        {
            if (value == null || value == "")
            {
                return "";
            }

            value = value.Trim();
            try
            {
                byte[] bytes = Convert.FromBase64String(value);
                return System.Text.Encoding.UTF8.GetString(bytes);
            }
            catch (Exception e)
            {
                Console.WriteLine("base64_to_string：" + e);
                return value;
            }


        }

        //UTF8编码　 
        public static string decode(string s)
        {
            return HttpUtility.UrlDecode(s, System.Text.Encoding.UTF8);
        }
        //UTF-8编码　  
        public static string encode(string s)
        {
            // UrlEncode writes spaces as '+', and this line turns them into '%20'. A literal '+'
            // in s is already escaped as %2b, so it is left alone. Example: "a b+c" becomes
            // "a+b%2bc" and then "a%20b%2bc".
            return HttpUtility.UrlEncode(s, Encoding.UTF8).Replace("+", "%20");
        }

        /// <summary>
        /// Downloads url and decodes the body as UTF-8, rebuilding it line by line with "\r\n"
        /// after every line. Line endings therefore become CRLF, and a trailing CRLF is added. Any
        /// failure, including one part way through reading, returns "".
        /// </summary>
        public static string FetchUrlText(string url)
        {
            string s;
            string temp = "";
            try
            {
                WebRequest request = WebRequest.Create(url);
                using (WebResponse response = request.GetResponse())
                {
                    Stream objStream = response.GetResponseStream();
                    StreamReader objReader = new StreamReader(objStream, System.Text.Encoding.UTF8);

                    StringBuilder sb = new StringBuilder();
                    while ((s = objReader.ReadLine()) != null)
                    {
                        sb.Append(s + "\r\n");
                    }
                    temp = sb.ToString();
                }
            }
            catch
            {

            }
            return temp;
        }


        /// <summary>
        /// Starts filename without the shell and returns true as soon as the process has started,
        /// without waiting for it. Arguments are joined with single spaces and no quoting, so ["a",
        /// "b c"] becomes "a b c" and the spaced argument is not kept together. A null args means
        /// no arguments, and start errors are logged to the console and give false.
        /// </summary>
        public static bool RunExecutable(string filename, string[] args = null)
        {
            try
            {
                string _args = "";

                if (args != null)
                {
                    foreach (string a in args)
                    {
                        _args += a + " ";
                    }
                }

                _args = _args.Trim();
                Process p = new Process();
                ProcessStartInfo my = new ProcessStartInfo(filename, _args);
                p.StartInfo = my;
                p.StartInfo.UseShellExecute = false;
                p.Start();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("启动时出错！原因：" + e.Message);
                return false;
            }
        }//end func
        /// <summary>
        /// One generator shared by every call, so rapid successive calls do not reseed and repeat
        /// values.
        /// </summary>
        private static Random r = new Random();
        /// <summary>
        /// Returns a value from min up to but not including max. Random.Next throws when min is
        /// greater than max.
        /// </summary>
        public static int get_ran_num(int min, int max)//最大值和最小值
        {
            return r.Next(min, max);
        }
        /// <summary>
        /// Overwrites f with s, first creating the folder before the last backslash if needed. Only
        /// backslashes are checked, so a path whose separators are all '/' gets no folder created.
        /// Any exception, such as a missing folder or denied access, gives false.
        /// </summary>
        public static bool file_write(string f, string s)//返回是否成功
        {
            try
            {
                StreamWriter sw;

                if (f.IndexOf('\\') > -1)
                {
                    string dir = f.Substring(0, f.LastIndexOf('\\'));
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }


                sw = new StreamWriter(f, false);
                sw.Write(s);
                sw.Dispose();//需要再加结束的标志，否则文件为空  

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the whole file as text, or "" when the file is missing or cannot be read. An
        /// empty file also gives "", so callers cannot tell these cases apart.
        /// </summary>
        public static string file_read(string f)
        {
            string temp = "";
            if (File.Exists(f))
            {
                try
                {
                    StreamReader sr = new StreamReader(f);
                    temp = sr.ReadToEnd();
                    sr.Close();
                }
                catch
                {
                }
            }
            return temp;
        }

        /// <summary>
        /// Returns the folder's creation time in local time as 14 digits, from year down to
        /// seconds, so the strings sort in time order.
        /// </summary>
        public static string get_dir_createTime(string dir_name)
        {
            DirectoryInfo di = new DirectoryInfo(dir_name);
            return di.CreationTime.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// Works like RunExecutable but reports start errors in a message box. args must not be
        /// null, since iterating a null array throws and that error is shown in the same box.
        /// </summary>
        public static bool StartProcess(string filename, string[] args)
        {
            try
            {
                string _args = "";
                foreach (string a in args)
                {
                    _args += a + " ";
                }

                _args = _args.Trim();
                Process p = new Process();
                ProcessStartInfo my = new ProcessStartInfo(filename, _args);
                p.StartInfo = my;
                p.StartInfo.UseShellExecute = false;
                p.Start();
                return true;
            }
            catch (Exception e)
            {

                MessageBox.Show("启动时出错！原因：" + e.Message);
                return false;
            }
        }//end func
       
        /// <summary>
        /// Runs f with the single argument "10" in a visible window and blocks the calling thread
        /// until the process exits. true means the process ran to completion, whatever its exit
        /// code; false means it could not be started or waited on.
        /// </summary>
        public static bool RunBatchFile(string f)
        {
            Process p = null;
            try
            {
                p = new Process();
                p.StartInfo.FileName = f;
                p.StartInfo.Arguments = "10";
                p.StartInfo.CreateNoWindow = false;
                p.Start();
                p.WaitForExit();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception Occurred :{0},{1}", ex.Message, ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Current local time as 13 digits, from month and day down to milliseconds, with no year.
        /// </summary>
        public static string now_long()
        {
            return System.DateTime.Now.ToString("MMddHHmmssfff");

        }

        /// <summary>
        /// Milliseconds from t, which must be a now_long stamp, to now. A t in any other format
        /// makes ParseExact throw FormatException. Example: a stamp of "0101000000500" compared at
        /// "0101000001750" gives 1250.
        /// </summary>
        public static Int64 time_相差(string t)
        {
            string tnow = now_long();
            DateTime n = DateTime.ParseExact(tnow, "MMddHHmmssfff", null);
            DateTime p = DateTime.ParseExact(t, "MMddHHmmssfff", null);

            return (Int64)(n - p).TotalMilliseconds;
        }

        /// <summary>
        /// Null or empty text, and text that double.TryParse rejects, give default_value. Parsing
        /// follows the current culture, so the decimal separator depends on the system settings.
        /// </summary>
        public static double toDouble(string s, double default_value = 0)
        {
            double temp;

            if (s == string.Empty || s == null)
            {
                temp = default_value;
            }
            else
            {
                if (!double.TryParse(s, out temp))
                {
                    temp = default_value;
                }
            }

            return temp;
        }
        /// <summary>
        /// Returns default_value for null, empty, non-numeric or out-of-range text. Example: "12"
        /// gives 12, while "3000000000" overflows int and gives the default.
        /// </summary>
        public static int ParseIntOrDefault(string s, int default_value = 0)
        {
            int temp;
            if (s == string.Empty || s == null)
            {
                temp = default_value;
            }
            else
            {
                if (!int.TryParse(s, out temp))
                {
                    temp = default_value;
                }
            }
            return temp;
        }

        /// <summary>
        /// Behaves exactly as ParseIntOrDefault.
        /// </summary>
        public static int ParseInt32OrDefault(string s, int default_value = 0)
        {
            int temp;
            if (s == string.Empty || s == null)
            {
                temp = default_value;
            }
            else
            {
                if (!int.TryParse(s, out temp))
                {
                    temp = default_value;
                }
            }
            return temp;
        }

        /// <summary>
        /// Same rule for long, but default_value is required. The exceptions long.Parse throws for
        /// bad format or overflow are caught and replaced by the default.
        /// </summary>
        public static long tolong(string s, long default_value)
        {
            long temp;
            if (s == string.Empty || s == null)
            {
                temp = default_value;
            }
            else
            {
                try
                {
                    temp = long.Parse(s);
                }
                catch
                {
                    temp = default_value;

                }
            }
            return temp;


        }
        /// <summary>
        /// Splits s at each case-insensitive occurrence of tag, which is escaped so regex symbols
        /// in it match literally. When tag does not occur, an empty array is returned rather than a
        /// one-element one. Example: split("xAy", "a") gives ["x", "y"], and split("ab", ",") gives
        /// [].
        /// </summary>
        public static string[] split(string s, string tag)
        {
            tag = System.Text.RegularExpressions.Regex.Escape(tag);
            string[] contants = new string[0];
            string[] ss = System.Text.RegularExpressions.Regex.Split(s, tag, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (ss.Length > 1)
                contants = ss;
            return contants;

        }

        /// <summary>
        /// True when the string takes exactly two bytes per character in the system default
        /// encoding. An empty string gives true, since both counts are zero.
        /// </summary>
        public static Boolean quanJiao(string s)//判断是不是全角的字符
        {
            if (2 * s.Length == System.Text.Encoding.Default.GetByteCount(s))//检测2者是否相等 
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Returns the first lngLen characters of mainStr, with lngLen clamped to the length and 附加
        /// appended only when something was cut off. Example: ("abcdef", 3, "...") gives "abc..."
        /// and ("abc", 5, "...") gives "abc". Null, empty, or a lngLen of zero or less give "".
        /// </summary>
        public static string LeftPart(string mainStr, int lngLen, string 附加 = "")
        {
            if ((mainStr ?? "") == "") return "";

            if (lngLen > mainStr.Length) lngLen = mainStr.Length;

            if (lngLen > 0)
            {
                string temp = mainStr.Substring(0, lngLen);

                if (lngLen < mainStr.Length)
                {
                    temp += 附加;
                }

                return temp;
            }
            else
            {
                return "";
            }
        }//end func

        /// <summary>
        /// Returns the last lngLen characters of mainStr. Unlike LeftPart nothing is clamped: the
        /// condition reduces to 0 &lt;= lngLen &lt;= length. So right("abcdef", 2) gives "ef", but
        /// right("abc", 5) and negative lengths give "".
        /// </summary>
        public static string right(string mainStr, int lngLen)
        {
            if ((mainStr ?? "") == "") return "";


            if (mainStr.Length - lngLen >= 0 && mainStr.Length >= 0 && mainStr.Length - lngLen <= mainStr.Length)
            {
                return mainStr.Substring(mainStr.Length - lngLen, lngLen);
            }
            else
            {
                return "";
            }
        }//end func





    }//end class
}
