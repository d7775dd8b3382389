using System.Runtime.InteropServices;
using Interop.Common;
using Photoshop;

namespace Interop.Photoshop.CS4
{
    /// <summary>
    /// Exposes a Photoshop COM application object through BaseCSWrapper, so LaunchPhotoshop must
    /// run before either script method or they throw.
    /// </summary>
    public class CS4Wrapper : BaseCSWrapper
    {
        /// <summary>
        /// Stays null until LaunchPhotoshop runs, and both script methods test it before use.
        /// </summary>
        private ApplicationClass app;

        public CS4Wrapper()
        {
        }

        public override string Title
        {
            get { return "Adobe Photoshop CS4 (64-bit)"; }
        }

        public override int MajorVersion
        {
            get { return 11; }
        }

        public override string CSIndex
        {
            get { return "CS4"; }
        }

        public override void LaunchPhotoshop()
        {
            // Each call creates a new COM application object and replaces the reference held
            // before.
            app = new ApplicationClass();
        }

        public override string DoJavaScript(string text)
        {
            string result;

            if (app != null)
            {
                try
                {
                    // Every COMException from the script call is reported as the busy message, and
                    // the original exception is not kept.
                    result = app.DoJavaScript(text, null, null);
                }
                catch (COMException)
                {
                    throw new LogException(LogException.MsgPhotoshopIsBusy);
                }
            }
            else
            {
                // Reached when LaunchPhotoshop has not been called yet.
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
                    // Mirrors DoJavaScript, but passes the file path instead of script text.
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
