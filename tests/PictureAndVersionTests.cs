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
            Assert.Equal(new Rectangle(20, 40, 60, 80), box.Bounds);
            Assert.Equal(PictureBoxSizeMode.StretchImage, box.SizeMode);
            Assert.Same(image, box.Image);
        }
    }

    [Fact]
    public void DrawBitmpWithoutAPictureBoxFails()
    {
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
