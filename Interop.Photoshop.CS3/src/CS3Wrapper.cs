/*
 * Drives a Photoshop application COM object for the shared wrapper base. LaunchPhotoshop creates
 * the application instance; after that, DoJavaScript and DoJavaScriptFile pass a script string or
 * a file path to it and return its string result. Any COMException from either call is rethrown as
 * a LogException with the busy message.
 */
using System.Runtime.InteropServices;
using Interop.Common;

namespace Interop.Photoshop.CS3
{
	public class CS3Wrapper : BaseCSWrapper
	{
		private global::Photoshop.ApplicationClass app;

		public override string Title
		{
			get
			{
				return StringTable.GetString(1261599244);
			}
		}

		public override int MajorVersion
		{
			get
			{
				// The version is fixed at 10, not read from the running application.
				return 10;
			}
		}

		public override string CSIndex
		{
			get
			{
				return StringTable.GetString(1261599248);
			}
		}

		public CS3Wrapper()
		{
		}

		public override string DoJavaScript(string text)
		{
			string result;
			// Without LaunchPhotoshop, app stays null and every script call fails with the
			// not-initialized message.
			if (this.app != null)
			{
				try
				{
					// Nulls are passed for the script's optional arguments and execution mode.
					result = this.app.DoJavaScript(text, null, null);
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
			if (this.app != null)
			{
				try
				{
					result = this.app.DoJavaScriptFile(file, null, null);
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

		public override void LaunchPhotoshop()
		{
			// Each call creates a new application object and replaces the earlier reference.
			this.app = new global::Photoshop.ApplicationClass();
		}
	}
}
