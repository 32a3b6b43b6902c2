/*
 * Bridges page script in an embedded browser to the main window: ComVisible lets it serve as a
 * WebBrowser ObjectForScripting, and palymusic passes its message straight to the MainWindow given
 * at construction.
 */
using System.Management; using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.CSharp;
using System.Windows.Automation;
using System.Windows.Forms;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace talrotro.words
{
    [ComVisible(true)]
    public class OprateBasic2
    {
        private MainWindow instance;
        public OprateBasic2(MainWindow mf)
        {
            instance = mf;
        }
        public void palymusic(string msg)
        {
            instance.palymusic(msg);
        }

    }
}
