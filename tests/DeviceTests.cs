/*
 * Checks, against a screen the suite treats as VGA, that CBaseCommon reports Windows CE and scales
 * QVGA layouts by two. The layout tests contrast the two recalculations: RecalcLayout moves only
 * the form and its direct children, while RecalcLayout2 walks nested controls too.
 */
using System.Drawing;
using System.Windows.Forms;
using CBaseWndCs;
using CBaseWndCs.Stubs;
using Xunit;

public class DeviceTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so Mono is made to report WinCE before every one.
    /// </summary>
    public DeviceTests()
    {
        WinCEDevice.Start();
    }

    [Fact]
    public void GetPlatformAnswersWindowsCE()
    {
        Assert.Equal(CBaseCommon.Platform.WindowsCE, CBaseCommon.GetPlatform());
    }

    [Fact]
    public void RecalcLayoutScalesTheFormAndItsDirectChildren()
    {
        using (var form = new Form { Size = new Size(240, 320) })
        {
            var child = new Panel { Bounds = new Rectangle(5, 5, 50, 20) };
            var nested = new Button { Bounds = new Rectangle(1, 2, 10, 8) };
            child.Controls.Add(nested);
            form.Controls.Add(child);

            CBaseCommon.SetBaseFont(0, "MS UI Gothic");
            CBaseCommon.RecalcLayout(form);

            // Every coordinate of (5,5,50,20) doubles, and the child's font is expected at 18
            // after SetBaseFont(0, ...).
            Assert.Equal(new Rectangle(10, 10, 100, 40), child.Bounds);
            Assert.Equal(18, child.Font.Size);
            // The button inside the panel keeps its QVGA bounds, since RecalcLayout stops at
            // direct children.
            Assert.Equal(new Rectangle(1, 2, 10, 8), nested.Bounds);
            // The width doubles to 480, but the expected height adds GetSystemMetrics(4) on top of
            // 640, unlike the exact 640 that RecalcLayout2 gives below.
            Assert.Equal(new Size(480, 640 + CBaseCommon.GetSystemMetrics(4)), form.Size);
        }
    }

    [Fact]
    public void RecalcLayout2ScalesTheWholeTree()
    {
        using (var form = new Form { Bounds = new Rectangle(0, 0, 240, 320) })
        {
            var panel = new Panel { Bounds = new Rectangle(5, 10, 100, 60) };
            var button = new Button { Bounds = new Rectangle(3, 4, 50, 20) };
            panel.Controls.Add(button);
            form.Controls.Add(panel);

            Assert.True(CBaseCommon.RecalcLayout2(form));

            Assert.Equal(new Size(480, 640), form.Size);
            Assert.Equal(new Rectangle(10, 20, 200, 120), panel.Bounds);
            // Nested bounds double relative to the panel, so (3,4,50,20) becomes (6,8,100,40).
            Assert.Equal(new Rectangle(6, 8, 100, 40), button.Bounds);
        }
    }

    [Fact]
    public void SetCtrlFontSizeConvertsTheSizeAndAdjustCtrlFontTakesTheHandle()
    {
        using (var label = new Label())
        {
            // Size 0 is expected to yield 18 and size 12 to yield 24; the null control further
            // down must not throw.
            CBaseCommon.SetCtrlFontSize(label, 0);
            Assert.Equal(18, label.Font.Size);
            CBaseCommon.SetCtrlFontSize(label, 12);
            Assert.Equal(24, label.Font.Size);
            CBaseCommon.SetCtrlFontSize(null, 12);
            Assert.True(CBaseCommon.AdjustCtrlFont(label.Handle));
        }
    }
}
