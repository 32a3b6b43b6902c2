using System.IO;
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
    }
}
