/*
 * Shared static helpers: a quote-aware CSV reader and a CSV writer around DataTable, a
 * JSON-array-to-table converter, and the .db storage format, where db_write swaps certain base64
 * characters for substitutes and db_read reverses the swap before base64 and UTF-8 decoding. File,
 * folder and process helpers mostly catch their own exceptions and report failure through a return
 * value, an empty string or a console line. open_main hands a program name to the main
 * application, first over a local HTTP port and then by launching its executable. The rest covers
 * number and text parsing, URL encoding, the clipboard, pinyin initials from the system code page,
 * and screen size and DPI scale through Win32 calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.Script.Serialization;
using System.Web;
using System.Data;
using System.Collections;
using System.Text;


using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.Net;


namespace talrotro.driver
{
  public class CommonHelpers
  {

    #region 获取dpi比例和屏幕宽高
    /// <summary>
    /// Index values passed to GetDeviceCaps for the physical desktop height and width in pixels;
    /// GetDPIScale and GetResolving read them through a screen device context.
    /// </summary>
    private const int DESKTOPVERTRES = 117;
    private const int DESKTOPHORZRES = 118;
    [DllImport("User32.dll")]
    private static extern IntPtr GetDC(IntPtr hWnd);

    [DllImport("User32.dll")]
    private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

    [DllImport("gdi32.dll")]
    public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

    private const int SM_CXSCREEN = 0; // 屏幕宽度
    private const int SM_CYSCREEN = 1; // 屏幕高度

    [DllImport("User32.dll")]
    public static extern int GetSystemMetrics(int hWnd);

    #endregion



    //将CSV格式的数据转换为DataTable格式的数据
    public static DataTable csv2dt(string s, bool first_is_title_yn = true)
    {
      // Works in two passes: the character scan swaps CR, LF, comma and doubled quote inside
      // quoted fields for marker characters, so the later split on newline and comma cannot break
      // a quoted value; each cell then gets the markers restored and its outer quotes trimmed.
      // Example: lines a,b and 1,"x,y" give columns a and b and one row holding 1 and x,y.
      bool isbegin = false;
      // Any real occurrence of these marker characters in the input is also turned into CR, LF,
      // quote or comma when cells are restored.
      string commastr = @"甼";
      string commastr2 = @"楦";
      string commastr3 = @"㕣";
      string commastr4 = @"噗";

      string out_str = "";

      for (int i = 0; i < s.Length; i++)
      {

        //取出字符
        string substr = s.Substring(i, 1);

        //取得下一个字符
        string substr2 = (i < s.Length - 1) ? s.Substring(i + 1, 1) : "";

        //逗号数据
        if (isbegin)
        {
          // Inside quotes, a quote followed by another quote is an escaped quote: it becomes a
          // marker and the second quote is skipped. A lone quote ends the field and is copied so
          // the cell trim can remove it later.
          if (substr == "\"")
          {
            //用""连续可以表示一个字符
            if (substr2 != "\"")
            {
              isbegin = false;
              out_str += substr;
            }
            else
            {
              out_str += commastr4;
              i++;
            }

          }
          else if (substr == "\r")
          {
            out_str += commastr;
          }
          else if (substr == "\n")
          {
            out_str += commastr2;
          }
          else if (substr == ",")
          {
            out_str += commastr3;
          }
          else
          {
            out_str += substr;
          }


        }

        //非逗号数据
        else
        {
          //判断是否为逗号数据记录开始
          if (substr == "\"")
          {
            // The opening quote is copied through and stays in the cell until the trim below.
            isbegin = true;
          }

          out_str += substr;
        }

      }

      // Both line-ending styles become LF and one doubled LF is collapsed, so CRLF ends a row
      // once; any blank line left over is skipped by the Trim check below.
      out_str = out_str.Replace("\r", "\n");
      out_str = out_str.Replace("\n\n", "\n");
      out_str = out_str.Trim();

      //取得行分解
      string[] row = out_str.Split('\n');

      //转换行数据
      DataTable dt = new DataTable();

      for (int i = 0; i < row.Length; i++)
      {
        string row_str = row[i];

        if (row_str.Trim() != "")
        {

          // Splitting on plain commas works here because commas inside quotes are now markers.
          string[] column_array = row_str.Split(',');

          //增加一行
          dt_add_row(dt);

          for (int j = 0; j < column_array.Length; j++)
          {
            string column = column_array[j];
            if (first_is_title_yn)
            {
              // The header line also called dt_add_row, so each data line is written into the
              // row before the one it just added; blank lines add no row.
              if (i == 0)
              {

                // Header cells become column names as they stand, without restoring markers or
                // trimming quotes.
                string title = column;
                dt.Columns.Add(title, typeof(System.String));
              }
              else
              {
                string t = column.Replace(commastr2, "\n").Replace(commastr, "\r").Replace(commastr4, "\"").Replace(commastr3, ",");
                t = t.Trim(new Char[] { '"' });
                dt.Rows[dt.Rows.Count - 2][j] = t;
              }
            }
            else
            {
              if (i == 0)
              {

                // Without a header, columns are named c0, c1 and so on from the first line, and
                // every line including the first is data; a later line with more cells than the
                // first throws when writing past the last column.
                string title = "c" + j.ToString();
                dt.Columns.Add(title, typeof(System.String));
              }

              string t = column.Replace(commastr2, "\n").Replace(commastr, "\r").Replace(commastr4, "\"").Replace(commastr3, ",");
              t = t.Trim(new Char[] { '"' });
              dt.Rows[dt.Rows.Count - 1][j] = t;

            }






          }
        }
      }

      return dt;

    }

    /// <summary>
    /// Adds one row, filling up to nine optional name/value pairs; a pair with an empty name is
    /// skipped. Any exception, such as an unknown column name, is swallowed and the row is then not
    /// added.
    /// </summary>
    public static void dt_add_row(DataTable dt, string n = "", string v = "", string n2 = "", string v2 = "", string n3 = "", string v3 = "", string n4 = "", string v4 = "", string n5 = "", string v5 = "", string n6 = "", string v6 = "", string n7 = "", string v7 = "", string n8 = "", string v8 = "", string n9 = "", string v9 = "")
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
        if (n6 != "")
        {
          row[n6] = v6;
        }
        if (n7 != "")
        {
          row[n7] = v7;
        }
        if (n8 != "")
        {
          row[n8] = v8;
        }
        if (n9 != "")
        {
          row[n9] = v9;
        }




        dt.Rows.Add(row);
      }
      catch
      {

      }


    }

    /// <summary>
    /// Writes a header line of column names when titile_yn is set, then one CRLF-ended line per
    /// row. Cells are trimmed and either URL-encoded with encode or wrapped in quotes with inner
    /// quotes doubled, so say "hi" becomes "say ""hi""", which csv2dt reads back.
    /// </summary>
    public static string dt2csv(DataTable dt, bool encode_yn = false, bool titile_yn = true)
    {
      string s = "";
      if (titile_yn)
      {
        for (int i = 0; i < dt.Columns.Count; i++)
        {
          if (i > 0)
            s += ",";
          s += dt.Columns[i].ColumnName;
        }
      }

      // This line break is written even without a title line, so the output then starts with an
      // empty line, which csv2dt skips.
      s += "\r\n";
      for (int i = 0; i < dt.Rows.Count; i++)
      {
        for (int k = dt.Columns.Count, j = 0; j < k; j++)
        {
          if (j > 0 && j < k)
            s += ",";

          // An empty DataTable cell holds DBNull rather than null, so it goes through the branch
          // below and is written as an empty quoted field.
          if (dt.Rows[i][j] != null)
          {
            string kk = dt.Rows[i][j].ToString().Trim();
            if (encode_yn)
            {
              kk = encode(kk);
            }
            else
            {
              kk = kk.Replace("\"", "\"\"");
              kk = "\"" + kk + "\"";
            }

            s += kk;
          }
        }
        s += "\r\n";
      }



      return s;

    }

    /// <summary>
    /// A bare name is mapped to the mouse_data folder with a .db suffix, while a name already
    /// containing .db is used as a path. The substitute characters written by db_write are mapped
    /// back to base64 characters, then the text is decoded.
    /// </summary>
    public static string db_read(string f,ref string modifyTime)
    {
      //读取字串
      if (!f.Contains(".db"))
      {
        f = file_dir.get_doc_dir() + @"/mouse_data/" + f + ".db";
      }

      // A missing or unreadable file gives an empty string, which base64_to_string returns as an
      // empty result.
      string file_content = file_read(f);
      file_content = file_content.Replace("巌", "=");
      file_content = file_content.Replace("峿", "A");
      file_content = file_content.Replace("漮", "B");
      file_content = file_content.Replace("衱", "C");
      file_content = file_content.Replace(" ", "E");
      file_content = file_content.Replace("\r", "F");
      file_content = file_content.Replace("\n", "G");

      string content = CommonHelpers.base64_to_string(file_content);

      // The return value is the text before the first 丨 and modifyTime the part after it; text
      // with no separator is returned whole with an empty modifyTime.
      content = content + "丨";

      string[] tm = content.Split('丨');
      modifyTime = tm[1];

      return tm[0];
    }

    /// <summary>
    /// Overload for callers that do not need modifyTime.
    /// </summary>
    public static string db_read(string f)
    {
      string s = "";
      return db_read(f, ref s);
    }

    //把内容写入数据源
    public static void db_write(string f, string s, bool zhuJia = false)
    {
      //写入为一行，append追加

      //base64会包含=号，所以要进行处理
      s = s.Replace("=", "巌");
      // db_read undoes these same replacements before decoding, so the two lists must stay in
      // step.
      s = s.Replace("A", "峿");
      s = s.Replace("B", "漮");
      s = s.Replace("C", "衱");
      s = s.Replace("E", " ");
      s = s.Replace("F", "\r");
      s = s.Replace("G", "\n");
      //写入
      f = file_dir.get_doc_dir() + "/" + f + ".db";
      file_write(f, s, zhuJia);


    }

    ///文件自动创建(自动创建目录功能)
    public static void file_write(string f, string s, bool zhuJia = false)
    {

      // Only '/' separators trigger folder creation here; a path using only backslashes skips it.
      // zhuJia true appends instead of overwriting, and exceptions reach the caller.
      StreamWriter sw;
      if (f.IndexOf('/') > -1)
      {
        string dir_name = f.Substring(0, f.LastIndexOf('/'));
        if (!Directory.Exists(dir_name))
        {
          Directory.CreateDirectory(dir_name);

        }
      }

      sw = new StreamWriter(f, zhuJia);
      sw.Write(s);
      sw.Dispose();
    }

    ///文件自动创建(自动创建目录功能)
    public static bool file_write_ansi(string f, string s)
    {
      try
      {
        // Creates or truncates the file and writes it in the system ANSI code page; the parent
        // folder comes from the last backslash. Any error returns false.
        StreamWriter sw;
        if (f.IndexOf('\\') > -1)
        {
          string dir_name = f.Substring(0, f.LastIndexOf('\\'));
          if (!Directory.Exists(dir_name))
          {
            Directory.CreateDirectory(dir_name);

          }
        }
        FileStream fs1 = new FileStream(f, FileMode.Create);
        sw = new StreamWriter(fs1, Encoding.Default);

        sw.Write(s);
        sw.Dispose();
        return true;
      }
      catch
      {
        return false;
      }
    }

    public static bool file_del(string path)
    {
      // Returns false when nothing exists at path; a failing delete throws to the caller.
      if (File.Exists(path))
      {
        File.Delete(path);
        return true;
      }
      else
        return false;
    }


    /// <summary>
    /// Input that is not valid base64 is returned as it stands after trimming, so a caller cannot
    /// tell decoded from undecoded text.
    /// </summary>
    public static string base64_to_string(string value)
    {
      //判断是否为空
      if (value == null || value == "")
      {
        return "";
      }

      //过滤空格
      value = value.Trim();
      //base64解码
      try
      {
        byte[] outputb = Convert.FromBase64String(value);
        return Encoding.UTF8.GetString(outputb);

      }
      catch
      {
        return value;
      }





    }

    public static bool StartExe(string filename, string[] args = null)
    {
      try
      {
        // Arguments are joined with single spaces and no quoting, so an argument containing a
        // space reaches the program as several. With UseShellExecute false, filename must name an
        // executable. Returns without waiting for the process, and returns false after logging
        // when the start fails.
        string s1 = "";
        if (args != null)
        {
          foreach (string s in args)
          {
            s1 += s + " ";
          }
        }
        s1 = s1.Trim();

        Process p2 = new Process();
        ProcessStartInfo psi = new ProcessStartInfo(filename, s1);
        p2.StartInfo = psi;
        p2.StartInfo.UseShellExecute = false;
        p2.Start(); //启动进程


        return true;
      }
      catch (Exception ee)
      {
        Console.WriteLine("启动时出错！原因：" + ee.Message);
      }
      return false;
    }

    /// <summary>
    /// A two-argument call binds to this overload rather than the one with an optional zhuJia,
    /// because C# prefers the candidate that needs no default. It creates the folder from the last
    /// backslash, overwrites, and returns false on any error.
    /// </summary>
    public static bool file_write(string f, string s)
    {
      try
      {
        StreamWriter sw;
        if (f.IndexOf('\\') > -1)
        {
          string dir_name = f.Substring(0, f.LastIndexOf('\\'));
          if (!Directory.Exists(dir_name))
          {
            Directory.CreateDirectory(dir_name);

          }
        }
        sw = new StreamWriter(f, false);
        sw.Write(s);
        sw.Dispose();
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Returns the whole text, or an empty string for a missing file or any read error;
    /// StreamReader detects a byte-order mark and otherwise reads UTF-8.
    /// </summary>
    public static string file_read(string f)
    {
      string s = "";
      try
      {
        StreamReader sr = new StreamReader(f);
        s = sr.ReadToEnd();
        sr.Close();
      }
      catch
      { }
      return s;

    }

    public static bool StartProcess(string filename, string[] args)
    {
      try
      {
        // Same as StartExe but args is required: a null array throws inside the try and gives
        // false, and errors are not logged.
        string s1 = "";
        foreach (string s in args)
        {
          s1 += s + " ";
        }

        s1 = s1.Trim();

        Process p2 = new Process();
        ProcessStartInfo psi = new ProcessStartInfo(filename, s1);
        p2.StartInfo = psi;
        p2.StartInfo.UseShellExecute = false;
        p2.Start(); //启动进程


        return true;
      }
      catch (Exception)
      {

      }
      return false;


    }

    public static bool RunBatchFile(string f)
    {
      Process process = null;
      //start process
      try
      {
        //创建外部Process对象
        process = new Process();
        //设置外部Process对象的文件名和启动参数属性
        process.StartInfo.FileName = f;
        // The batch file always receives the single argument 10, and the caller blocks until it
        // exits.
        process.StartInfo.Arguments = "10";
        process.StartInfo.CreateNoWindow = false;
        //启动进程
        process.Start();
        //等待外部程序退出后才能往下执行
        process.WaitForExit();
        return true;
      }
      catch (Exception e)
      {
        Console.WriteLine("Exception Occurred :{0},{1}", e.Message, e.StackTrace);
        return false;
      }
    }


    public static string get_dir_createTime(string dir_name)
    {
      //获取文件夹的创建时间
      DirectoryInfo di = new DirectoryInfo(dir_name);
      // A fourteen-digit local time stamp running from year down to second.
      return di.CreationTime.ToString("yyyyMMddHHmmss");
    }

    public static string now_long()
    {
      // Thirteen digits from month to millisecond, with no year.
      return DateTime.Now.ToString("MMddHHmmssfff");
    }

    /// <summary>
    /// Milliseconds from t, a now_long stamp, to now, read as times of the current year, e.g.
    /// 0101005959999 to 0101010000000 gives 1. t must be such a stamp or ParseExact throws.
    /// </summary>
    public static Int64 time_相差(string t)
    {
      string t1 = now_long();
      DateTime a = DateTime.ParseExact(t1, "MMddHHmmssfff", null);
      DateTime b = DateTime.ParseExact(t, "MMddHHmmssfff", null);
      return (Int64)(a - b).TotalMilliseconds;

    }



    //json 必须要有序，转换为 dt
    public static DataTable json2dt(string json)
    {
      // Expects a top-level JSON array of objects. Column types come from the first object's
      // values, and a key first seen later is added as a string column. On an exception the error
      // is logged and the rows built so far are returned.
      DataTable dt = new DataTable();
      if (json == "")
      {
        return dt;
      }

      try
      {

        JavaScriptSerializer serializer = new JavaScriptSerializer();
        serializer.MaxJsonLength = Int32.MaxValue;
        //JSON字符串必须整成list格式
        ArrayList list = serializer.Deserialize<ArrayList>(json);
        if (list.Count > 0)
        {
          foreach (Dictionary<string, object> drow in list)
          {
            // An empty object anywhere returns null instead of a table, so callers can receive
            // null, an empty table or a filled one.
            if (drow.Keys.Count == 0)
            {
              return null; //数据为空                     
            }
            if (dt.Columns.Count == 0)
            {

              // A null value in the first object makes GetType throw, which ends parsing through
              // the catch; an array element that is not an object fails the foreach cast the same
              // way.
              foreach (string column in drow.Keys)
                dt.Columns.Add(column, drow[column].GetType());
            }
            DataRow dr = dt.NewRow();
            foreach (string key in drow.Keys)
            {
              //有可能列名重复，重复就转成字符串

              if (!dt.Columns.Contains(key))
                dt.Columns.Add(key, typeof(string));


              dr[key] = drow[key];

            }
            dt.Rows.Add(dr);
          }
        }
      }
      catch (Exception ex)
      {
        Console.WriteLine("json2dt:" + ex);

      }
      return dt;
    }

    /// <summary>
    /// Null, empty or unparsable text gives default_value; TryParse uses the current culture's
    /// number format.
    /// </summary>
    public static double toDouble(string s, double default_value = 0)
    {
      double d;
      if (s == string.Empty || s == null)
      {
        d = default_value;
      }
      else
      {
        if (double.TryParse(s, out d) == false)
        {
          d = default_value;
        }
      }

      return d;
    }

    public static int toInt(string s, int default_value = 0)
    {
      return toInt32(s, default_value);
    }

    public static int toInt32(string s, int default_value = 0)
    {
      int d;
      if (s == string.Empty || s == null)
      {
        d = default_value;
      }
      else
      {
        if (Int32.TryParse(s, out d) == false)
        {
          d = default_value;
        }
      }

      return d;
    }

    /// <summary>
    /// Parse runs inside a catch, so bad format and overflow both give default_value.
    /// </summary>
    public static long tolong(string s, long default_value)
    {


      long i;
      if (s == string.Empty || s == null)
      {
        i = default_value;
      }
      else
      {
        try
        {
          i = long.Parse(s);
        }
        catch
        {
          i = default_value;
        }
      }
      return i;

    }


    /// <summary>
    /// URL-decodes as UTF-8; category names from the class list pass through
    /// here.
    /// </summary>
    public static string decode(string s)
    {
      return HttpUtility.UrlDecode(s, Encoding.UTF8);
    }

    /// <summary>
    /// UrlEncode writes spaces as +, so the replace turns "a b" into "a%20b". A literal plus has
    /// already become %2b, so only spaces are affected.
    /// </summary>
    public static string encode(string s)
    {

      return HttpUtility.UrlEncode(s, Encoding.UTF8).Replace("+", "%20");
    }

    /// <summary>
    /// Issues a GET and reads the body as UTF-8 line by line, ending every line with CRLF; any
    /// failure, including an HTTP error status, returns an empty string.
    /// </summary>
    public static string ajax(string url)
    {

      string temp;
      string s = "";
      try
      {
        WebRequest wr = WebRequest.Create(url);
        using (WebResponse rs = wr.GetResponse())
        {
          Stream myStream = rs.GetResponseStream();
          StreamReader sr = new StreamReader(myStream, Encoding.UTF8);
          StringBuilder str = new StringBuilder();
          while ((temp = sr.ReadLine()) != null)
          {
            str.Append(temp + "\r\n");
          }
          s = str.ToString();
        }
      }
      catch (Exception)
      {

      }


      return s;
    }

    private static Random rnd = new Random();
    /// <summary>
    /// max is exclusive: get_ran_num(1, 3) returns 1 or 2.
    /// </summary>
    public static int get_ran_num(int min, int max)
    {
      return rnd.Next(min, max);
    }



    /// <summary>
    /// True when every character takes two bytes in the system ANSI code page; two ASCII letters
    /// give 2 bytes against 4 and return false. An empty string returns true.
    /// </summary>
    public static bool quanJiao(string s)
    {
      if (2 * s.Length == Encoding.Default.GetByteCount(s))
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Returns the first lngLen characters, appending 附加 only when something was cut off:
    /// left("abcdef", 3, "..") gives "abc..". Null or empty input, or lngLen of zero or less, gives
    /// an empty string.
    /// </summary>
    public static string left(string mainStr, int lngLen, string 附加 = "")
    {
      if ((mainStr ?? "") == "")
        return "";

      if (lngLen > mainStr.Length)
        lngLen = mainStr.Length;

      if (lngLen > 0)
      {
        string str = mainStr.Substring(0, lngLen);
        if (lngLen < mainStr.Length)
        {
          str += 附加;
        }
        return str;
      }
      else
      {
        return "";
      }
    }

    //返回右侧指定长度的字符串
    public static string right(string mainStr, int lngLen)
    {
      // Returns the last lngLen characters: right("12.db", 3) gives ".db". A length longer than
      // the string, or a negative one, fails a bound check and returns an empty string.
      if ((mainStr ?? "") == "")
        return "";

      if ((mainStr.Length - lngLen >= 0) && (mainStr.Length >= 0) && (mainStr.Length - lngLen <= mainStr.Length))
      {
        return mainStr.Substring((mainStr.Length - lngLen), lngLen);
      }
      else
      {
        return "";
      }
    }

    public static bool IsNumeric(string value)
    {
      // Every part of the pattern is optional, so besides 12 and -1.5 it accepts "+", "." and
      // "-."; only an empty string is rejected up front, and null throws.
      if (value.Length < 1)
        return false;

      return Regex.IsMatch(value, @"^[+-]?\d*[.]?\d*$");

    }

    public static bool IsInt(string value)
    {
      // Also accepts a bare sign such as "-".
      if (value.Length < 1)
        return false;

      return Regex.IsMatch(value, @"^[+-]?\d*$");
    }

    public static bool isPass_fuZa(string value)
    {

      // Needs at least eight characters and at least two of the classes uppercase, lowercase and
      // digit: abcdefg1 passes, abcdefgh fails.
      return Regex.IsMatch(value, @"^(?=.{8,})(((?=.*[A-Z])(?=.*[a-z]))|((?=.*[A-Z])(?=.*[0-9]))|((?=.*[a-z])(?=.*[0-9]))).*$");

    }

    public static bool isDate(string value)
    {

      // Null or empty returns false; otherwise DateTime.TryParse decides using the current
      // culture.
      if ((value ?? "") == "")
        return false;

      DateTime d;
      if (DateTime.TryParse(value, out d))
      {
        return true;
      }
      else
      {
        return false;
      }



    }

    public static void open_main(string exe)
    {

      // The name is boxed in an array for ParameterizedThreadStart and unpacked by open_main_sub
      // on the new thread, so the caller does not wait for the HTTP request or the process start.
      object[] ps = new object[1] { exe };

      Thread t = new Thread(new ParameterizedThreadStart(open_main_sub));
      t.Start(ps);



    }

    private static void open_main_sub(object obj)
    {
      object[] ps = obj as object[];

      string exe = ps[0].ToString();

      bool b = false;

      //尝试先找iis服务 
      string port = CommonHelpers.file_read(file_dir.get_doc_dir() + @"/wordiisport.ini");

      // An empty port means the ini is missing or blank, and the HTTP attempt is skipped.
      if (port != "")
      {

        string url = "http://127.0.0.1:" + port + "?exe=" + exe;

        string s = CommonHelpers.ajax(url);

        // Any reply containing _ok counts as handled; the empty reply from a failed request falls
        // through to starting the executable.
        if (s.Contains("_ok"))
        {
          b = true;
        }
      }



      if (!b)
      {
        //找到主程序名称
        string pro_name = file_read(file_dir.get_doc_dir() + @"/main_pro_name.ini");
        if (pro_name == "")
        {
          // Default executable name used when main_pro_name.ini is missing or empty; the requested
          // program name is passed as its only argument.
          pro_name = "mouse_words.exe";
        }

        string[] ss = new string[1] { exe };

        CommonHelpers.StartExe(pro_name, ss);
      }




    }

    public static string get_clipboard_text()
    {
      //创建一个空字符串
      string cbText = "";
      try
      {
        // Clipboard access can fail while another program holds the clipboard; the catch pumps
        // pending messages once and retries, and a second failure propagates to the caller.
        IDataObject iData = Clipboard.GetDataObject();//剪贴板上获取数据
        if (iData.GetDataPresent(DataFormats.Text, true))//判断数据格式
        {
          cbText = Clipboard.GetText();//剪贴板文本获取为字符串
        }


      }
      catch (Exception)
      {
        Application.DoEvents();
        IDataObject iData = Clipboard.GetDataObject();//剪贴板上获取数据
        if (iData.GetDataPresent(DataFormats.Text, true))//判断数据格式
        {
          cbText = Clipboard.GetText();//剪贴板文本获取为字符串
        }

      }

      Console.WriteLine("s:" + cbText);

      return cbText;
    }

    public static void set_clipboard_text(string s)
    {
      try
      {
        // Same single retry after DoEvents as get_clipboard_text.
        Clipboard.SetDataObject(s);
      }
      catch (Exception)
      {
        Application.DoEvents();
        Clipboard.SetDataObject(s);
      }
    }

    #region 取得汉字拼音
    private static string GetCharSpellCode(string CnChar)
    {
      long iCnChar;







      // Encodes the character in the system ANSI code page: one byte means a single-byte
      // character, returned upper-cased; otherwise the first two bytes form high*256+low, which is
      // matched against the ranges below.
      byte[] ZW = Encoding.Default.GetBytes(CnChar);



      //如果是字母,直接返回字母

      if (ZW.Length == 1)
      {

        return CnChar.ToUpper();

      }

      else
      {

        // get the array of byte from the single char

        int i1 = ZW[0];
        int i2 = ZW[1];

        // Example: bytes 176 and 161 give 176*256+161 = 45217, which falls in the first range and
        // returns A.
        iCnChar = i1 * 256 + i2;

      }





      // iCnChar match the constant



      #region 取得拼音

      if ((iCnChar >= 45217) && (iCnChar <= 45252))
      {

        return "A";

      }

      else if ((iCnChar >= 45253) && (iCnChar <= 45760))
      {

        return "B";

      }

      else if ((iCnChar >= 45761) && (iCnChar <= 46317))
      {

        return "C";

      }

      else if ((iCnChar >= 46318) && (iCnChar <= 46825))
      {

        return "D";

      }

      else if ((iCnChar >= 46826) && (iCnChar <= 47009))
      {

        return "E";

      }

      else if ((iCnChar >= 47010) && (iCnChar <= 47296))
      {

        return "F";

      }

      else if ((iCnChar >= 47297) && (iCnChar <= 47613))
      {

        return "G";

      }

      else if ((iCnChar >= 47614) && (iCnChar <= 48118))
      {

        return "H";

      }

      else if ((iCnChar >= 48119) && (iCnChar <= 49061))
      {

        return "J";

      }

      else if ((iCnChar >= 49062) && (iCnChar <= 49323))
      {

        return "K";

      }

      else if ((iCnChar >= 49324) && (iCnChar <= 49895))
      {

        return "L";

      }

      else if ((iCnChar >= 49896) && (iCnChar <= 50370))
      {

        return "M";

      }

      else if ((iCnChar >= 50371) && (iCnChar <= 50613))
      {

        return "N";

      }

      else if ((iCnChar >= 50614) && (iCnChar <= 50621))
      {

        return "O";

      }

      else if ((iCnChar >= 50622) && (iCnChar <= 50905))
      {

        return "P";

      }

      else if ((iCnChar >= 50906) && (iCnChar <= 51386))
      {

        return "Q";

      }

      else if ((iCnChar >= 51387) && (iCnChar <= 51445))
      {

        return "R";

      }

      else if ((iCnChar >= 51446) && (iCnChar <= 52217))
      {

        return "S";

      }

      else if ((iCnChar >= 52218) && (iCnChar <= 52697))
      {

        return "T";

      }

      else if ((iCnChar >= 52698) && (iCnChar <= 52979))
      {

        return "W";

      }

      else if ((iCnChar >= 52980) && (iCnChar <= 53688))
      {

        return "X";

      }

      else if ((iCnChar >= 53689) && (iCnChar <= 54480))
      {

        return "Y";

      }

      else if ((iCnChar >= 54481) && (iCnChar <= 55289))
      {

        // Values outside every range fall through to ?; no range yields I, U or V.
        return "Z";

      }

      else return "?";

      #endregion

    }

    public static string get_py_code(string CnStr)
    {

      string strTemp = "";

      // Produces one character per UTF-16 char of the input, a letter or ?; null input throws.
      int iLen = CnStr.Length;



      for (int i = 0; i <= iLen - 1; i++)
      {

        strTemp += GetCharSpellCode(CnStr.Substring(i, 1));

      }

      return strTemp;

    }
    #endregion


    public static void GetDPIScale(ref float dpiscalex, ref float dpiscaley)
    {
      // Divides the physical desktop resolution from the screen device context by the size
      // GetSystemMetrics reports for this process; under display scaling the latter can be
      // smaller, e.g. 2560 / 1280 gives 2.0. The device context from GetDC(IntPtr.Zero) is
      // released right after reading.
      int ScreenX = GetSystemMetrics(SM_CXSCREEN);
      int ScreenY = GetSystemMetrics(SM_CYSCREEN);
      // 获取屏幕分辨率
      IntPtr hdc = GetDC(IntPtr.Zero);
      int PhysicalScreenWidth = GetDeviceCaps(hdc, DESKTOPHORZRES);
      int PhysicalScreenHeight = GetDeviceCaps(hdc, DESKTOPVERTRES);
      ReleaseDC(IntPtr.Zero, hdc);
      dpiscalex = PhysicalScreenWidth * 1.0f / ScreenX;
      dpiscaley = PhysicalScreenHeight * 1.0f / ScreenY;
    }

    public static void get_screen_wh(ref double x, ref double y)
    {
      float dpiscalex = 1;
      float dpiscaley = 1;

      CommonHelpers.GetDPIScale(ref dpiscalex, ref dpiscaley);
      // The WPF sizes of the primary screen's full-screen area are multiplied by the ratios from
      // GetDPIScale.
      x = System.Windows.SystemParameters.FullPrimaryScreenWidth;
      y = System.Windows.SystemParameters.FullPrimaryScreenHeight;

      x = x * dpiscalex;
      y = y * dpiscaley;


    }

    public void GetResolving(ref Double width, ref Double height)
    {
      // Unlike the other screen helpers this is an instance method; it returns the physical
      // desktop size from the device context without any scaling.
      IntPtr hDC = GetDC(IntPtr.Zero);
      width = GetDeviceCaps(hDC, DESKTOPHORZRES);
      height = GetDeviceCaps(hDC, DESKTOPVERTRES);
      ReleaseDC(IntPtr.Zero, hDC);
    }


    #region 删除文件夹
    public static void del_dir(string dir)
    {
      // Deletes the files in this folder, recurses into subfolders, then removes the folder. Each
      // call has its own catch, so an error in a subfolder is logged there and the parent carries
      // on, while an error at this level stops the rest of this folder.
      try
      {
        //去除文件夹和子文件的只读属性
        //去除文件夹的只读属性
        System.IO.DirectoryInfo fileInfo = new DirectoryInfo(dir);
        fileInfo.Attributes = FileAttributes.Normal & FileAttributes.Directory;

        //去除文件的只读属性
        System.IO.File.SetAttributes(dir, System.IO.FileAttributes.Normal);

        //判断文件夹是否还存在
        if (Directory.Exists(dir))
        {
          foreach (string f in Directory.GetFileSystemEntries(dir))
          {
            if (File.Exists(f))
            {
              //如果有子文件删除文件
              File.Delete(f);
              Console.WriteLine(f);
            }
            else
            {
              //循环递归删除子文件夹
              del_dir(f);
            }
          }

          //删除空文件夹
          Directory.Delete(dir);
        }
      }
      catch (Exception ex) // 异常处理
      {
        Console.WriteLine(ex.Message);// 异常信息
      }
    }

    /// <summary>
    /// 删除文件
    /// </summary>
    /// <param name="f">文件路径</param>
    public static void del_file(string f)
    {
      string sPath = f;
      // A path without a drive colon is treated as relative and mapped through the web server when
      // a request context exists; outside one it is used as given.
      if (!f.Contains(":"))
      {
        //拼接绝对路径
        sPath = HttpContext.Current != null ? HttpContext.Current.Server.MapPath(f) : f;
      }

      //删除文件
      try
      {
        FileInfo fi = new FileInfo(sPath);
        if (fi.Exists)
        {
          // Attributes are reset first so a read-only file can be deleted.
          fi.Attributes = FileAttributes.Normal;
          fi.Delete();
        }
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.Message);
      }
    }

    /// <summary>
    /// 复制文件夹（覆盖模式）
    /// </summary>
    /// <param name="sourceFolder">原文件路径</param>
    /// <param name="destFolder">目标文件路径</param>
    /// <returns></returns>
    public static bool CopyFolder(string sourceFolder, string destFolder, bool over = false)
    {
      // Copies the files at this level, then recurses into each subfolder with the same over flag.
      // With over false an existing destination file is left untouched; with true it is
      // overwritten. Errors are logged and make the call where they occur return false.
      try
      {
        //如果目标路径不存在,则创建目标路径
        if (!Directory.Exists(destFolder))
        {
          Directory.CreateDirectory(destFolder);
        }
        string[] files = Directory.GetFiles(sourceFolder);
        foreach (string file in files)
        {
          string name = Path.GetFileName(file);
          string dest = Path.Combine(destFolder, name);

          if (over)
          {
            File.Copy(file, dest, true);//复制文件
          }
          else
          {
            if (!File.Exists(dest))
            {
              File.Copy(file, dest);//复制文件 
            }
          }

        }

        string[] folders = Directory.GetDirectories(sourceFolder);
        foreach (string folder in folders)
        {
          string name = Path.GetFileName(folder);
          string dest = Path.Combine(destFolder, name);
          CopyFolder(folder, dest, over);//构建目标路径,递归复制文件
        }
        return true;

      }
      catch (Exception e)
      {
        Console.WriteLine(e.Message);
        return false;
      }

    }
    #endregion
  }
}
