using System.Collections;
using System.Collections.Generic;
using System.Resources;
using talrotro.config;
using talrotro.driver;
using Xunit;

namespace talrotro.tests
{
    public class ConfigTests : TempDocDir
    {
        [Fact]
        public void binding_written_by_word_program_reads_back_in_config()
        {
            // as bind_to_mouse_key writes it
            string st1 = "abc," + CommonHelpers.encode("问候 语") + "," + CommonHelpers.encode("你好,世界") + "," + CommonHelpers.encode("普通文本");
            CommonHelpers.db_write("mouse_data/config1/1_click", b64(st1));

            string time = "";
            string info = FileTools.db_read("config1/1_click", ref time);
            string[] info2 = info.Split(',');
            Assert.Equal("abc", info2[0]);
            Assert.Equal("问候 语", FileTools.decode(info2[1]));
            Assert.Equal("", FileTools.db_read("config1/2_click"));
        }

        [Fact]
        public void pages_and_images_sit_where_relative_uris_resolve()
        {
            var names = new List<string>();
            var asm = typeof(FileTools).Assembly;
            using (var reader = new ResourceReader(asm.GetManifestResourceStream("talrotro.config.g.resources")))
                foreach (DictionaryEntry e in reader) names.Add((string)e.Key);
            foreach (string name in new[] { "mainwindow.baml", "index.baml", "key_config.baml", "bind_command.baml",
                "logo_bg.png", "logo_bg2.png", "drag1.png", "drag2.png", "drag3.png" })
                Assert.Contains(name, names);
        }
    }
}
