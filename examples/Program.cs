// A short Windows CE program using CBaseWndCs: a form laid out in QVGA units, scaled to the screen.
using System;
using System.Drawing;
using System.Windows.Forms;
using CBaseWndCs;
using CBaseWndCs.Stubs;

/// <summary>
/// Starts the device stub first so Mono reports Windows CE, then records a start entry in the log
/// and builds a form whose controls are placed in 240x320 QVGA coordinates. Only after every
/// control is added do SetBaseFont and RecalcLayout2 scale the whole tree to the screen at once.
/// The picture box gets no bounds there; DrawBitmp later sizes it from its own QVGA rectangle
/// (10,130,120,100) and shows a drawn 60x40 bitmap. The Close button asks through
/// CBaseCommon.MessageBox and closes only on Yes, and FormClosed writes the matching end entry
/// before Application.Run returns.
/// </summary>
static class Program
{
	[STAThread]
	static void Main()
	{
		WinCEDevice.Start();
		CBaseCommon.SetMoLogBaseInfo(Environment.MachineName, "T01", Environment.UserName);
		CBaseCommon.PrintMoLog(CBaseCommon.MOLOG_EVENT_START, CBaseCommon.MOLOG_ATTR_INFO, "Example", "Main", "started", 0);

		string version = "";
		CBaseCommon.GetAppVersion(ref version);
		Form form = new Form { Bounds = new Rectangle(0, 0, 240, 320), Text = "CBaseWndCs " + version };
		Label label = new Label { Bounds = new Rectangle(10, 5, 220, 30), Text = "Screen class: " + CBaseCommon.GetScreenResolusion() };
		TextBox text = new TextBox { Bounds = new Rectangle(10, 40, 220, 20), Text = "QVGA", Multiline = true };
		Panel panel = new Panel { Bounds = new Rectangle(10, 70, 220, 50), BorderStyle = BorderStyle.FixedSingle };
		panel.Controls.Add(new CheckBox { Bounds = new Rectangle(10, 10, 150, 24), Text = "Option" });
		PictureBox picture = new PictureBox();
		Button button = new Button { Bounds = new Rectangle(80, 240, 80, 30), Text = "Close" };
		form.Controls.AddRange(new Control[] { label, text, panel, picture, button });

		CBaseCommon.SetBaseFont(0, "MS UI Gothic");
		CBaseCommon.RecalcLayout2(form);
		Bitmap bitmap = new Bitmap(60, 40);
		using (Graphics g = Graphics.FromImage(bitmap))
		{
			g.Clear(Color.SkyBlue);
			g.FillEllipse(Brushes.Orange, 15, 5, 30, 30);
		}
		CBaseCommon.DrawBitmp(picture, bitmap, 10, 130, 120, 100);
		CBaseCommon.SetCtrlFontSize(label, 9);

		button.Click += delegate
		{
			if (CBaseCommon.MessageBox(form.Handle, "Close the form?", form.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				form.Close();
		};
		form.FormClosed += delegate
		{
			CBaseCommon.PrintMoLog(CBaseCommon.MOLOG_EVENT_END, CBaseCommon.MOLOG_ATTR_INFO, "Example", "Main", "ended", 0);
		};
		Application.Run(form);
	}
}
