/*
 * Static helpers for a Windows Forms program: converting and slicing strings and numbers, decoding
 * Base64 and URL text, fetching a URL, launching processes and batch scripts, making compact
 * timestamps, switching the input language and using the clipboard. Each method stands alone; the
 * only shared state is the static Random behind get_ran_num, and RunBatchScript writes through
 * file_dir and CommonHelpers. Many methods catch their own errors and return a default ("", false,
 * 0 or a caller-given value) rather than throwing, so callers must check results instead of
 * catching exceptions.
 */
using talrotro.driver;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;

namespace talrotro.input
{
    class Helpers
    {

        public static string base64_to_string(string value) {
            if (value == null || value == "")
            {
                return "";
            }
            // Null or empty gives "" before Trim runs, but whitespace-only text is trimmed to "",
            // which decodes to an empty string. Input that is not valid Base64 comes back trimmed
            // rather than raising an error, so a caller cannot tell plain text from a failed
            // decode.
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

        public static bool IsNumeric(string value)
        {
            // value must be non-null, since .Length is read first.
            if (value.Length < 1) return false;
            // Optional sign, then the lookahead demands a digit either first or right after a dot:
            // "-1.5", ".5" and "5." match, while ".", "+", "1e3" and "1,000" do not.
            return Regex.IsMatch(value, @"^[+-]?(?=[.]?\d)\d*[.]?\d*$");
        }

        public static string decode(string s)
        {
            return HttpUtility.UrlDecode(s, Encoding.UTF8);
        }

        public static string ajax(string url)
        {
            string line;
            string content = "";
            try
            {
                // A failure anywhere here, including part way through the read, leaves content as
                // "", because content is only assigned after the whole body is read; so "" means
                // either an error or an empty body.
                WebRequest req = WebRequest.Create(url);
                using (WebResponse wr = req.GetResponse())
                {
                    Stream s = wr.GetResponseStream();
                    StreamReader sr = new StreamReader(s, Encoding.UTF8);
                    StringBuilder sb = new StringBuilder();
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Every line gets "\r\n" appended, so LF-only bodies come back with CRLF
                        // endings and a trailing CRLF even if the body had none.
                        sb.Append(line + "\r\n");
                    }
                    content = sb.ToString();
                }
            }
            catch
            {

            }
            return content;
        }

        /// <summary>
        /// 启动一个程序
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool RunExecutable(string filename, string[] args = null)
        {
            try
            {
                string arguments = "";
                if (args != null)
                {
                    foreach (string arg in args)
                    {
                        // Arguments are joined with single spaces and no quoting, so an argument
                        // containing a space reaches the program as two arguments.
                        arguments += arg + " ";
                    }
                }
                arguments = arguments.Trim();
                Process process = new Process();
                ProcessStartInfo startinfo = new ProcessStartInfo(filename, arguments);
                process.StartInfo = startinfo;
                process.StartInfo.UseShellExecute = false;
                process.Start();
                return true;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("启动时出错！原因：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 打开文件夹
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string OpenFolder(string path)
        {
            if (Directory.Exists(path))
            {
                try
                {
                    // Callers read "" as success or as an already logged launch failure, and a
                    // non-empty return as the message that the directory does not exist.
                    Process.Start("explorer.exe", path);
                    return "";
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine("打开文件夹失败！原因：" + ex.Message);
                    return "";
                }
            }
            return "文件夹不存在";
        }

        private static Random rnd = new Random();
        /// <summary>
        /// 获得随机数
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static int get_ran_num(int min, int max)
        {
            // max is exclusive: get_ran_num(1, 6) returns 1 to 5, and min == max returns min. The
            // shared instance keeps quick successive calls from repeating the same seeded
            // sequence.
            return rnd.Next(min, max);
        }
        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static string file_read(string f)
        {
            string str = "";
            FileInfo fi = new FileInfo(f);
            // A missing file or any read error yields "", the same as an empty file.
            if (fi.Exists)
            {
                try
                {
                    StreamReader sr = new StreamReader(f);
                    str = sr.ReadToEnd();
                    sr.Close();
                }
                catch
                {

                }
            }
            return str;
        }
        /// <summary>
        /// 启动一个程序
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool StartProcess(string filename, string[] args)
        {
            try
            {
                string arguments = "";
                // args has no null check here; a null array throws inside the try and ends in the
                // message-box branch, returning false.
                foreach (string arg in args)
                {
                    arguments += arg + " ";
                }
                arguments = arguments.Trim();
                Process process = new Process();
                ProcessStartInfo startinfo = new ProcessStartInfo(filename, arguments);
                process.StartInfo = startinfo;
                process.StartInfo.UseShellExecute = false;
                process.Start();
                return true;
            }
            catch (System.Exception ex)
            {
                // Unlike RunExecutable, errors are shown in a dialog, so this blocks until the
                // user closes it.
                System.Windows.Forms.MessageBox.Show("启动时出错！原因：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 执行批处理
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool RunBatchScript(string s)
        {
            //文件头
            string head = "\r\n@echo off\r\n";
            //文件尾
            string szwb = "\r\nexit\r\n";

            // "@echo off" keeps commands from echoing and the trailing "exit" closes the console
            // once the script ends.
            s = head + s + szwb;

            string app1_path = file_dir.doc_dir + @"/mouse_data";
            // Every call writes to the same fixed path, so a later call overwrites the script of
            // an earlier one.
            string batchFilePath = app1_path + @"/bat.bat";
            CommonHelpers.file_write_ansi(batchFilePath, s);

            Process proc = null;
            try
            {
                proc = new Process();
                proc.StartInfo.FileName = batchFilePath;
                // The script receives "10" as its %1 argument.
                proc.StartInfo.Arguments = "10";    //this is argument
                proc.StartInfo.CreateNoWindow = false;
                proc.Start();
                // Blocks the calling thread until the batch process ends; true means it started
                // and exited, whatever its exit code.
                proc.WaitForExit();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception Occurred :{0},{1}", ex.Message, ex.StackTrace);
                return false;
            }
        }

        public static string now_long_str()
        {
            // Month, day, hour, minute, second and millisecond with no year: 3 March 14:05:09.007
            // gives "0303140509007", always 13 digits.
            return DateTime.Now.ToString("MMddHHmmssfff");
        }

        public static long now_long()
        {
            // Parsing drops the leading zero of months 01 to 09, so the example above becomes
            // 303140509007; values compare in time order only within one year.
            return long.Parse(DateTime.Now.ToString("MMddHHmmssfff"));
        }

        public static long time_相差(string t)
        {
            string s = now_long_str();
            // t must be the 13-digit string from now_long_str; a now_long value that lost its
            // leading zero has 12 digits and makes ParseExact throw. The result is the
            // milliseconds from t to now, positive when t is earlier.
            DateTime n1 = DateTime.ParseExact(s, "MMddHHmmssfff", null);
            DateTime n2 = DateTime.ParseExact(t, "MMddHHmmssfff", null);
            return (long)(n1 - n2).TotalMilliseconds;
        }

        public static double toDouble(string s, double default_value = 0)
        {
            if (s == string.Empty || s == null)
            {
                return default_value;
            }
            else
            {
                double result;
                // Parses with the current culture, so the decimal separator follows the system
                // settings; "abc" with default 1.5 returns 1.5.
                bool succeeded = double.TryParse(s, out result);
                if (!succeeded)
                {
                    return default_value;
                }
                else
                {
                    return result;
                }
            }
        }

        public static int toInt(string s, int default_value = 0)
        {
            if (s == string.Empty || s == null)
            {
                return default_value;
            }
            else
            {
                int result;
                // "12.5", "12a" and values beyond Int32 range all fail TryParse and return
                // default_value.
                bool succeeded = int.TryParse(s, out result);
                if (!succeeded)
                {
                    return default_value;
                }
                else
                {
                    return result;
                }
            }
        }

        public static int toInt32(string s, int default_value = 0)
        {
            if (s == string.Empty || s == null)
            {
                return default_value;
            }
            else
            {
                int result;
                // Same behavior as toInt, since int and Int32 are the same type.
                bool succeeded = Int32.TryParse(s, out result);
                if (!succeeded)
                {
                    return default_value;
                }
                else
                {
                    return result;
                }
            }
        }

        public static long tolong(string s, long default_value = 0)
        {
            if (s == string.Empty || s == null)
            {
                return default_value;
            }
            else
            {
                long result;
                // Accepts the full 64-bit range; anything unparsable gives default_value.
                bool succeeded = long.TryParse(s, out result);
                if (!succeeded)
                {
                    return default_value;
                }
                else
                {
                    return result;
                }
            }
        }

        #region 输入法控制
        public static string GetCultureType()
        {
            InputLanguage currLang = InputLanguage.CurrentInputLanguage;
            System.Globalization.CultureInfo currLangCulture = currLang.Culture;
            // Culture name of the active keyboard layout, such as "en-US".
            return currLangCulture.Name;
        }
        public static void setLanguageMode(String cultureType)
        {
            InputLanguageCollection listInputLanguage = InputLanguage.InstalledInputLanguages;
            // Switches only when an installed input language has exactly that culture name;
            // otherwise the current language is left unchanged.
            if (listInputLanguage.Cast<InputLanguage>().Any(i => i.Culture.Name == cultureType))
            {
                InputLanguage.CurrentInputLanguage = InputLanguage.FromCulture(System.Globalization.CultureInfo.GetCultureInfo(cultureType));
            }
        }
        #endregion


        public static bool quanJiao(string s)
        {
            //判断字符串是否有Unicode字符，如果长度加倍，表明含有Unicode字符
            if ((2 * s.Length) == System.Text.Encoding.Default.GetByteCount(s))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static string left(string mainStr, int lngLen, string 附加 = "")
        {
            if ((mainStr ?? "") == "")
                return "";
            // Lengths past the end are clamped, so left("abc", 5, "...") returns "abc" with no
            // suffix.
            if (lngLen > mainStr.Length)
                lngLen = mainStr.Length;

            if (lngLen > 0)
            {
                string strReturn = mainStr.Substring(0, lngLen);

                // The suffix marks truncation only: left("abcdef", 3, "...") gives "abc...".
                if (lngLen < mainStr.Length)
                {
                    strReturn = strReturn + 附加;
                }


                return strReturn;
            }
            else
            {
                return "";
            }
        }

        public static string right(string mainStr, int lngLen)
        {
            if ((mainStr ?? "") == "")
                return "";
            // Holds only when 0 <= lngLen <= Length: right("abcdef", 2) gives "ef", but
            // right("abc", 5) gives "" rather than the whole string as left would.
            if ((mainStr.Length - lngLen) >= 0 && mainStr.Length >= 0 && (mainStr.Length - lngLen) <= mainStr.Length)
            {
                return mainStr.Substring((mainStr.Length - lngLen), lngLen);
            }
            else
            {
                return "";
            }
        }

        public static string get_clipboard_text()
        {
            // "err_err" comes back when the clipboard holds no text, so callers must test for this
            // marker instead of "".
            string txt = "err_err";
            try
            {
                //判断剪贴板里对象的类型
                //当然剪贴板里对象肯定是IDataObject类型的。
                IDataObject iData = Clipboard.GetDataObject();
                //判断剪贴板里数据是否可以转换为文本格式Text
                if (iData.GetDataPresent(DataFormats.Text, true))
                {
                    //取得剪贴板里的文本内容
                    //此内容是纯文本的，粗体等格式是没有的
                    txt = Clipboard.GetText();
                }
            }
            catch (Exception)
            {
                // After pumping pending window messages the read is retried once; an exception
                // from this retry is not caught and reaches the caller.
                System.Windows.Forms.Application.DoEvents();
                IDataObject iData = Clipboard.GetDataObject();
                if (iData.GetDataPresent(DataFormats.Text, true))
                {
                    txt = Clipboard.GetText();
                }
            }

            Console.WriteLine("get_clipboard_text:" + txt);
            return txt;
        }

        public static bool set_clipboard_text(string s)
        {
            try
            {
                // Empty text is skipped because Clipboard.SetText rejects an empty string; the
                // clipboard keeps its old content in that case.
                if (s != "") Clipboard.SetText(s);
                return true;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("set_clipboard_text:" + ex.Message);
                System.Windows.Forms.Application.DoEvents();
                if (s != "") Clipboard.SetText(s);
                // Returns true on the retry path as well; a second failure throws from the line
                // above instead of returning false.
                return true;
            }
        }

        public static void set_clipboard_clear()
        {
            try
            {
                Clipboard.Clear();
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("set_clipboard_clear:" + ex.Message);
                System.Windows.Forms.Application.DoEvents();
                // Single retry after processing messages; a second failure propagates.
                Clipboard.Clear();
            }
        }

    }
}
