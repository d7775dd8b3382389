using System.Runtime.InteropServices;
using Interop.Common;

namespace Interop.Photoshop.CS3
{
	public class CS3Wrapper : BaseCSWrapper
	{
		private global::Photoshop.ApplicationClass k;

		public override string Title
		{
			get
			{
				return StringTable.i(1261599244);
			}
		}

		public override int MajorVersion
		{
			get
			{
				// Fixed major version for this wrapper.
				return 10;
			}
		}

		public override string CSIndex
		{
			get
			{
				return StringTable.i(1261599248);
			}
		}

		public CS3Wrapper()
		{
		}

		public override string DoJavaScript(string text)
		{
			string l;
			// Without LaunchPhotoshop, k stays null and every script call fails with the
			// not-initialized message.
			if (this.k != null)
			{
				try
				{
					l = this.k.DoJavaScript(text, null, null);
				}
				catch (COMException)
				{
					// Any COM failure, not only a busy editor, is reported as busy, and the
					// original error is discarded.
					throw new LogException(LogException.MsgPhotoshopIsBusy);
				}
			}
			else
			{
				throw new LogException(LogException.MsgPhotoshopIsNotInitialized);
			}
			return l;
		}

		public override string DoJavaScriptFile(string file)
		{
			string l;
			if (this.k != null)
			{
				try
				{
					l = this.k.DoJavaScriptFile(file, null, null);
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
			return l;
		}

		public override void LaunchPhotoshop()
		{
			// Each call replaces the previous application reference; scripts then run against the
			// new instance.
			this.k = new global::Photoshop.ApplicationClass();
		}
	}
}
