/*
 * 文档目录：各程序的数据都放在 doc_dir 下。首次使用时建好 mouse_data 和五个配置文件夹
 * config1 … config5，配置页面的写入函数不会自己建目录。
 */
using System;
using System.IO;

namespace talrotro.driver
{
  public class file_dir
  {
    //用户的“我的文档”，测试可改指别处
    public static string doc_dir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

    private static string made_dir = null;

    static file_dir()
    {
      get_doc_dir();
    }

    public static string get_doc_dir()
    {
      if (made_dir != doc_dir)
      {
        for (int i = 1; i <= 5; i++)
        {
          Directory.CreateDirectory(doc_dir + "/mouse_data/config" + i);
        }
        made_dir = doc_dir;
      }
      return doc_dir;
    }
  }
}
