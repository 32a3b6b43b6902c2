/*
 * Builds the list of phrase-library files with readable category labels and reads library
 * contents. get_class_dt turns the stored category list into a classid/className/pid table, and
 * read_ciku_name scans a folder for numeric .db files, labelling each through get_class_name.
 * read_ciku_content concatenates the libraries named in a config's ini file. All storage reads go
 * through CommonHelpers.db_read.
 */
using System;
using System.IO;
using System.Data;

using System.Windows.Forms;

using System.Collections.Generic;


namespace talrotro.driver
{
  public class WordLibrary
  {
    public static Dictionary<string, string> read_ciku_name(string dir, DataTable dt)
    {
      DirectoryInfo f = new DirectoryInfo(dir);
      FileInfo[] files = f.GetFiles();

      Dictionary<string, string> j = new Dictionary<string, string>();
      // The fixed "my" entry always comes first, ahead of any scanned file.
      j.Add("my", "我的个人词库");

      foreach (FileInfo fi in files)
      {
        string name = fi.Name;

        // The name without its last extension is kept, so "12.db" gives key "12" and a copy such
        // as "12.old.db" fails IsNumeric; the check below also needs the name to end in ".db".
        string file_name = Path.GetFileNameWithoutExtension(name);

        if (CommonHelpers.right(name, 3) == ".db" && CommonHelpers.IsNumeric(file_name))
        {
          string class_name = get_class_name(file_name, dt);

          j.Add(file_name, class_name);

        }

      }

      return j;

    }

    public static DataTable get_class_dt()
    {

      string modifyTime = "";
      string class_content = CommonHelpers.db_read("class_list", ref modifyTime);
      class_content = class_content.Trim();
      // The header is prepended because the stored list has no title line; csv2dt takes it as the
      // column names get_class_name reads.
      return CommonHelpers.csv2dt("classid,className,pid\r" + class_content);

    }

    //获取类别和父类别信息
    public static string get_class_name(string classid, DataTable dt)
    {
      string a = "";
      string class_str = "未分类";
      for (int i = 0; i < dt.Rows.Count; i++)
      {

        string classid2 = dt.Rows[i]["classid"] == null ? "" : dt.Rows[i]["classid"].ToString();

        if (classid2 == classid)
        {
          string className = dt.Rows[i]["className"] == null ? "" : dt.Rows[i]["className"].ToString();

          className = CommonHelpers.decode(className);

          class_str = className;

          string pid = dt.Rows[i]["pid"] == null ? "" : dt.Rows[i]["pid"].ToString();

          a = get_par_className(pid, dt);

          break;
        }

      }


      // Example: class 5 named b with pid 2, and class 2 named a, gives "a／b". With no parent
      // match only b is returned, and an unknown classid gives the fallback label. Only one parent
      // level is followed.
      return (a == "") ? class_str : a + "／" + class_str;
    }

    private static string get_par_className(string pid, DataTable dt)
    {
      string s = "";
      for (int i = 0; i < dt.Rows.Count; i++)
      {

        string classid = dt.Rows[i]["classid"] == null ? "" : dt.Rows[i]["classid"].ToString();

        if (classid == pid)
        {
          string className = dt.Rows[i]["className"] == null ? "" : dt.Rows[i]["className"].ToString();

          className = CommonHelpers.decode(className);

          s = className;

          break;
        }

      }

      return s;
    }

    public static string read_ciku_content(string config_name)
    {

      string read_str = CommonHelpers.file_read(file_dir.get_doc_dir() + @"/mouse_data/" + config_name + "/my_use_zhiKu.ini");
      string[] read_array = read_str.Split(',');
      string sj = "";
      for (int i = 0; i < read_array.Length; i++)
      {
        string class_file_code = read_array[i];
        // Each code's text is preceded by CRLF, so a non-empty result starts with a line break; a
        // missing ini still yields one empty code.
        sj = sj + "\r\n" + CommonHelpers.db_read(class_file_code);
      }

      return sj;
    }
  }
}
