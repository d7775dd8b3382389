// Stand-in for the image editor's COM automation class (a host program, not rebuilt here).
// It runs no script: it writes what it is handed to standard output and returns an empty result.
using System;

namespace Photoshop
{
    public class ApplicationClass
    {
        public string DoJavaScript(string javaScriptCode, object arguments, object executionMode)
        {
            Console.WriteLine(javaScriptCode);
            return string.Empty;
        }

        public string DoJavaScriptFile(string javaScriptFile, object arguments, object executionMode)
        {
            Console.WriteLine(javaScriptFile);
            return string.Empty;
        }
    }
}
