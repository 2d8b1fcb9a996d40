/*
 * Checks how DrawBitmp places a picture box from QVGA coordinates and how GetAppVersion formats
 * the assembly version. On the default screen both axes double. A second test reads a 480x800
 * screen in its own application domain to show that the vertical factor keeps its fraction.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CBaseWndCs;
using Xunit;

public class PictureAndVersionTests
{
    [Fact]
    public void DrawBitmpPlacesTheImageScaledAndStretched()
    {
        using (var box = new PictureBox())
        using (var image = new Bitmap(8, 8))
        {
            Assert.True(CBaseCommon.DrawBitmp(box, image, 10, 20, 30, 40));
            // On the VGA test screen (10,20,30,40) doubles to (20,40,60,80), and the image is
            // stretched to fill it.
            Assert.Equal(new Rectangle(20, 40, 60, 80), box.Bounds);
            Assert.Equal(PictureBoxSizeMode.StretchImage, box.SizeMode);
            Assert.Same(image, box.Image);
        }
    }

    // The factors are fixed when CBaseCommon is first used, so a WVGA screen (480x800, its own
    // Xvfb) is read in a new application domain, which also starts Xvfb before any test makes
    // Mono report WinCE.
    [Fact]
    public void DrawBitmpKeepsTheFractionOfTheWvgaFactor()
    {
        string display = Environment.GetEnvironmentVariable("DISPLAY");
        AppDomain domain = AppDomain.CreateDomain("WVGA", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            // DoCallBack runs the static method inside the new domain, and SetData/GetData carry
            // the resulting bounds back.
            domain.DoCallBack(DrawBitmpOnAWvgaScreen);
            // At 480x800 the factors are 2 across and 2.5 down (800/320), so (10,20,30,40) gives
            // (20,50,60,100); a factor cut to 2 would give 40 and 80.
            Assert.Equal(new Rectangle(20, 50, 60, 100), (Rectangle)domain.GetData("bounds"));
        }
        finally
        {
            // DISPLAY is restored because the callback pointed this process-wide variable at its
            // own Xvfb.
            Environment.SetEnvironmentVariable("DISPLAY", display);
            AppDomain.Unload(domain);
        }
    }

    static void DrawBitmpOnAWvgaScreen()
    {
        // -displayfd 1 makes Xvfb write the display number it picked to standard output, which the
        // next line reads.
        var wvga = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 480x800x24") { UseShellExecute = false, RedirectStandardOutput = true });
        try
        {
            Environment.SetEnvironmentVariable("DISPLAY", ":" + wvga.StandardOutput.ReadLine());
            using (var box = new PictureBox())
            {
                CBaseCommon.DrawBitmp(box, new Bitmap(8, 8), 10, 20, 30, 40);
                AppDomain.CurrentDomain.SetData("bounds", box.Bounds);
            }
        }
        finally
        {
            // The server is killed even if drawing throws, so no Xvfb outlives the test.
            wvga.Kill();
        }
    }

    [Fact]
    public void DrawBitmpWithoutAPictureBoxFails()
    {
        // A null picture box is expected to return false rather than throw.
        Assert.False(CBaseCommon.DrawBitmp(null, new Bitmap(8, 8), 10, 20, 30, 40));
    }

    [Fact]
    public void GetAppVersionDropsTheLastPart()
    {
        string version = null;
        Assert.True(CBaseCommon.GetAppVersion(ref version));
        Assert.Equal(typeof(CBaseCommon).Assembly.GetName().Version.ToString(3), version);
    }
}
