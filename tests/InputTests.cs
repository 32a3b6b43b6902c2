using System;
using System.IO;
using talrotro.driver;
using talrotro.input;
using Xunit;

namespace talrotro.tests
{
    public class InputTests : TempDocDir
    {
        [Fact]
        public void RunBatchScript_writes_framed_script_to_bat_file()
        {
            Helpers.RunBatchScript("echo hi");
            Assert.Equal("\r\n@echo off\r\necho hi\r\nexit\r\n", File.ReadAllText(doc + "/mouse_data/bat.bat"));
        }

        [Fact]
        public void time_相差_counts_milliseconds_across_a_minute_in_every_part()
        {
            // 61 s back always lies in another minute
            string t = DateTime.Now.AddSeconds(-61).ToString("MMddHHmmssfff");
            Assert.InRange(Helpers.time_相差(t), 61000, 65000);
            Assert.InRange(CommonHelpers.time_相差(t), 61000, 65000);
            Assert.InRange(talrotro.config.FileTools.time_相差(t), 61000, 65000);
        }
    }
}
