// Stand-in for the Windows CE device's runtime, a host that is not rebuilt here: it makes Mono
// report PlatformID.WinCE, as the device's runtime does.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace CBaseWndCs.Stubs
{
	public static class WinCEDevice
	{
		public static void Start()
		{
			// Mono's WinForms picks its driver from the OS version when it first starts, so it
			// starts before the version says WinCE.
			Screen screen = Screen.PrimaryScreen;
			typeof(Environment).GetField("os", BindingFlags.NonPublic | BindingFlags.Static)
				.SetValue(null, new OperatingSystem(PlatformID.WinCE, new Version(5, 0)));
		}
	}
}
