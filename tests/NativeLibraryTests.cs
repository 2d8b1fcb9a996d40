/*
 * Exercises the CBaseCommon calls that reach native code on the test host: the screen class, the
 * message box and the log file. The message box test feeds its answers through standard input, and
 * the log test reads back MoLog.txt from the working directory.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CBaseWndCs;
using Xunit;

public class NativeLibraryTests
{
    /// <summary>
    /// Replaces file descriptor 0 so MessageBox reads the prepared answers as standard input.
    /// </summary>
    [DllImport("libc")]
    static extern int dup2(int oldfd, int newfd);

    [Fact]
    public void GetScreenResolusionAnswersVgaOnTheUprightVgaScreen()
    {
        Assert.Equal(CBaseCommon.SCREEN_RESOLUSION_VGA, CBaseCommon.GetScreenResolusion());
    }

    [Fact]
    public void MessageBoxMapsTheAnsweredButtonBack()
    {
        string answers = Path.GetTempFileName();
        File.WriteAllText(answers, "Yes\nRetry\nOK\n");
        using (var file = File.OpenRead(answers))
            dup2((int)file.SafeFileHandle.DangerousGetHandle(), 0);
        File.Delete(answers);

        Assert.Equal(DialogResult.Yes, CBaseCommon.MessageBox(System.IntPtr.Zero, "Close?", "Test", MessageBoxButtons.YesNo, MessageBoxIcon.Question));
        Assert.Equal(DialogResult.Retry, CBaseCommon.MessageBox(System.IntPtr.Zero, "Again?", "Test", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand));
        // The third answer, OK, is not a button of YesNo, so the call is expected to return None.
        Assert.Equal(DialogResult.None, CBaseCommon.MessageBox(System.IntPtr.Zero, "Close?", "Test", MessageBoxButtons.YesNo, MessageBoxIcon.Question));
    }

    [Fact]
    public void PrintMoLogWritesOneEntryACall()
    {
        // Removing the old log first lets the count of two lines prove one entry per call.
        File.Delete("MoLog.txt");
        CBaseCommon.SetMoLogBaseInfo("host1", "term1", "user1");

        Assert.True(CBaseCommon.PrintMoLog(CBaseCommon.MOLOG_EVENT_START, CBaseCommon.MOLOG_ATTR_INFO, "Main", "Job1", "開始しました", 7));
        Assert.True(CBaseCommon.PrintMoLog(CBaseCommon.MOLOG_EVENT_END, CBaseCommon.MOLOG_ATTR_ERROR, "Main", "Job1", "end", 9));

        string[] lines = File.ReadAllLines("MoLog.txt");
        Assert.Equal(2, lines.Length);
        Assert.EndsWith("\thost1\tterm1\tuser1\t1\tI\tMain\tJob1\t開始しました\t7", lines[0]);
        Assert.EndsWith("\thost1\tterm1\tuser1\t2\tE\tMain\tJob1\tend\t9", lines[1]);
    }
}
