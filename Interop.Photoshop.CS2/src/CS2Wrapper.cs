/*
 * Drives a Photoshop instance over COM. LaunchPhotoshop creates the application object; after
 * that, the two script methods pass it JavaScript source or a script file path and return its
 * string result. Both script methods need LaunchPhotoshop to have run first, and both turn a
 * COMException from the call into a LogException.
 */
using Interop.Common;
using Photoshop;
using System.Runtime.InteropServices;

namespace Interop.Photoshop.CS2
{
    public class CS2Wrapper : BaseCSWrapper
    {
        /// <summary>
        /// Stays null until LaunchPhotoshop runs, and each script method checks it before calling.
        /// </summary>
        private ApplicationClass app = null;

        public CS2Wrapper() { }

        public override string Title { get { return "CS2"; } }
        public override int MajorVersion { get { return 9; } }
        public override string CSIndex { get { return "CS2"; } }

        public override void LaunchPhotoshop()
        {
            // Calling again replaces the held instance.
            app = new ApplicationClass();
        }

        public override string DoJavaScript(string text)
        {
            string result;

            if (app != null)
            {
                try
                {
                    result = app.DoJavaScript(text, null, null);
                }
                catch (COMException)
                {
                    // Any COMException, not only one from a busy application, is reported with the
                    // busy message.
                    throw new LogException(LogException.MsgPhotoshopIsBusy);
                }
            }
            else
            {
                throw new LogException(LogException.MsgPhotoshopIsNotInitialized);
            }

            return result;
        }

        public override string DoJavaScriptFile(string file)
        {
            string result;

            if (app != null)
            {
                try
                {
                    result = app.DoJavaScriptFile(file, null, null);
                }
                catch (COMException)
                {
                    throw new LogException(LogException.MsgPhotoshopIsBusy);
                }
            }
            else
            {
                throw new LogException(LogException.MsgPhotoshopIsNotInitialized);
            }

            return result;
        }
    }
}
