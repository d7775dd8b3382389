/*
 * Runs scripts through a Photoshop COM application object. LaunchPhotoshop must be called first to
 * create the shared _app instance. DoJavaScript and DoJavaScriptFile then pass script text or a
 * file path to that instance and return its string result. Both methods report a missing instance
 * or any COMException as a LogException.
 */
using Interop.Common;
using Photoshop;
using System.Runtime.InteropServices;

namespace Interop.Photoshop.CS5
{
    public class CS5Wrapper : BaseCSWrapper
    {
        /// <summary>
        /// Null until LaunchPhotoshop runs; both script methods check it before each call.
        /// </summary>
        private ApplicationClass _app;

        public CS5Wrapper()
        {
        }

        public override string Title
        {
            get
            {
                return StringTable._ResError__ERR_MSG_1d9a9d14_4c98_4df4_b8c9_596c270c52e3;
            }
        }

        public override int MajorVersion
        {
            get
            {
                return 12;
            }
        }

        public override string CSIndex
        {
            get
            {
                return StringTable._ResError__ERR_MSG_e88b7555_0ea5_41ce_8fde_a8767725ff5a;
            }
        }

        public override void LaunchPhotoshop()
        {
            // Each call replaces any earlier reference with a new instance instead of reusing it.
            _app = new ApplicationClass();
        }

        public override string DoJavaScript(string text)
        {
            string result;

            if (_app != null)
            {
                try
                {
                    // Any COMException from this call is reported as Photoshop being busy,
                    // whatever its cause.
                    result = _app.DoJavaScript(text, null, null);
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

        public override string DoJavaScriptFile(string file)
        {
            string result;

            if (_app != null)
            {
                try
                {
                    // Handled like DoJavaScript, except the argument is a script file path.
                    result = _app.DoJavaScriptFile(file, null, null);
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
