// Stand-in for the Windows CE device's runtime, a host that is not rebuilt here: it makes Mono
// report PlatformID.WinCE, as the device's runtime does.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CBaseWndCs.Stubs
{
	public static class WinCEDevice
	{
		public static void Start()
		{
			// Mono's WinForms, System.Drawing and the text box's renderer pick their drivers from
			// the OS version when they first start, so they start before the version says WinCE.
			Screen screen = Screen.PrimaryScreen;
			new System.Drawing.Bitmap(1, 1).Dispose();
			RuntimeHelpers.RunClassConstructor(typeof(Form).Assembly.GetType("System.Windows.Forms.TextBoxTextRenderer").TypeHandle);
			typeof(Environment).GetField("os", BindingFlags.NonPublic | BindingFlags.Static)
				.SetValue(null, new OperatingSystem(PlatformID.WinCE, new Version(5, 0)));
		}
	}
}
