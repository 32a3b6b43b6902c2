using System;
using System.IO;
using talrotro.driver;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace talrotro.tests
{
    //每个测试把 file_dir.doc_dir 指到一个新的临时文件夹
    public abstract class TempDocDir : IDisposable
    {
        protected readonly string doc = Path.Combine(Path.GetTempPath(), "talrotro_" + Guid.NewGuid().ToString("N"));

        protected TempDocDir()
        {
            file_dir.doc_dir = doc;
            file_dir.get_doc_dir();
        }

        //与词库程序写 .db 时相同的 base64
        protected static string b64(string s)
        {
            return talrotro.words.CommonHelper.base64_from_string(s);
        }

        public void Dispose()
        {
            try { Directory.Delete(doc, true); } catch { }
        }
    }
}
