/*
 * Provides static helpers that rescale a Windows Forms layout and its fonts from a QVGA design
 * grid to the primary screen. It also wraps native functions in the CBaseWnd library for message
 * boxes, logging and resolution queries. Scale factors and the base font size are computed once
 * from the primary screen when the class is first used, and the layout methods multiply design
 * coordinates by them. RecalcLayout, RecalcLayout2, AdjustCtrlFont and SetCtrlFontSize first ask
 * GetPlatform, which detects the OS and caches the result, and act only when it reports plain
 * WindowsCE.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace CBaseWndCs
{
	public class CBaseCommon
	{
		// 解像度

		public const int SCREEN_RESOLUSION_QVGA  = 0 ;
		public const int SCREEN_RESOLUSION_VGA   = 1 ;
		public const int SCREEN_RESOLUSION_WVGA  = 2 ;

		// ログ実行区分
		public const string MOLOG_EXEC_START = "START";
		public const string MOLOG_EXEC_END = "END";
		public const string MOLOG_EXEC_ERROR = "ERROR";

		// ログイベント種別
		public const uint MOLOG_EVENT_OS = 0;
		/// <summary>
		/// OS, DRIVER and BOOT reuse 0 to 2, the same numbers as INFO, START and END, so a value
		/// alone does not show which group it came from; ABORT and MESSAGE continue the powers of
		/// two.
		/// </summary>
		public const uint MOLOG_EVENT_DRIVER = 1;
		public const uint MOLOG_EVENT_BOOT = 2;
		public const uint MOLOG_EVENT_INFO = 0;
		public const uint MOLOG_EVENT_START = 1;
		public const uint MOLOG_EVENT_END = 2;
		public const uint MOLOG_EVENT_ABORT = 4;
		public const uint MOLOG_EVENT_MESSAGE = 8;

		// ログ属性
		public const uint MOLOG_ATTR_INFO = 73;
		public const uint MOLOG_ATTR_WARN = 87;
		public const uint MOLOG_ATTR_ERROR = 69;
		public const uint MOLOG_ATTR_SUCCESS = 83;
		public const uint MOLOG_ATTR_FAIL = 70;

		// for getplatformtype
		private static uint SPI_GETPLATFORMTYPE = 0x0101;

		/// 実行機種
		public enum Platform : int
		{
			/// <summary>
			/// GetPlatform returns PocketPC or Smartphone in place of WindowsCE when the CE
			/// platform-type string matches, and Unknown doubles as the not-yet-detected marker for
			/// its cache.
			/// </summary>
			PocketPC		=	0,				// Pocket PC or WindowsMobile for PocketPC
			WindowsCE		=	1,				// WindowsCE others
			Smartphone		=	2,				// WindowsMobile for Smartphone
			Win32NT			=	3,				// Windows NT
			Win32S			=	4,				// Windows 3.1
			Win32Windows	=	5,				// Windows 95 or greater
			Unknown			=	6				// Unkown
		}

		[DllImport("CBaseWnd", EntryPoint = "CBaseGetScreenResolusion", SetLastError = true)]
		private static extern Int32 CBaseGetScreenResolusion();
		[DllImport("CBaseWnd", EntryPoint = "CBaseAdjustCtrlFont", SetLastError = true)]
		private static extern bool CBaseAdjustCtrlFont(IntPtr hCtrlWnd);
		[DllImport("CBaseWnd", EntryPoint = "CBaseMessageBox", SetLastError = true)]
		private static extern Int32 CBaseMessageBox(IntPtr hWnd,string lpText,string lpCaption,UInt32 uType ) ;
		[DllImport("CBaseWnd", EntryPoint = "CBaseSetMoLogBaseInfo", SetLastError = true)]
		private static extern void CBaseSetMoLogBaseInfo(
			string lpszHost,
			string lpszTerminal,
			string pszUserName
			);
        [DllImport("CBaseWnd", EntryPoint = "CBasePrintMoLog", SetLastError = true)]
        private static extern bool CBasePrintMoLog(
			uint dwEventID, 
			uint dwLogAttr, 
			[MarshalAs(UnmanagedType.LPWStr)] string lpszSrc,
			[MarshalAs(UnmanagedType.LPWStr)] string lpszJobName,
			[MarshalAs(UnmanagedType.LPWStr)] string lpszMessage, 
			uint iValue
			);
        [DllImport("CBaseWnd", EntryPoint = "CBaseGetAppVersion", SetLastError = true)]
        private static extern bool CBaseGetAppVersion(
			[MarshalAs(UnmanagedType.LPWStr)] string lpszAppName,
			[MarshalAs(UnmanagedType.LPWStr)] string lpszVersion
			);

		/// <summary>
		/// coredll.dll is the Windows CE system library, so these calls resolve only there;
		/// GetPlatform reaches SystemParametersInfo only in its WinCE branch, and RecalcLayout
		/// reaches GetSystemMetrics only after its WindowsCE check.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "GetSystemMetrics")] 
		public static extern Int32 GetSystemMetrics(Int32 nIndex);
		[DllImport("coredll.dll", EntryPoint = "SystemParametersInfo")] 
		static extern bool SystemParametersInfo(
			uint uiAction, uint uiParam, System.Text.StringBuilder pvParam, uint fWinIni);

		// 画面情報
		private const Int32		DEF_FONTSIZE		= 9;
		/// <summary>
		/// DEF_FONTSIZE is used when a caller passes a size below 1; DEF_BASEUNIT_X and _Y feed
		/// only the truncated term in the magnification methods.
		/// </summary>
		private const Int32		DEF_BASEUNIT_X		= 7;
		private const Int32		DEF_BASEUNIT_Y		= 14;
		private const Int32		DEF_LOGPIXELS_Y		= 96;
		/// <summary>
		/// Portrait masters are used when the screen is narrower than it is tall, and landscape
		/// masters otherwise, including on a square screen.
		/// </summary>
		private const Int32		QVGA_WIDTH			= 240;
		private const Int32		QVGA_HEIGHT			= 320;
		private const Int32		QVGA_LANDSCAPE_WIDTH	= 320;
		private const Int32		QVGA_LANDSCAPE_HEIGHT	= 240;

		// 倍率情報
		private static float	m_fScreenMagX = GetScreenResolusionMagX();
		/// <summary>
		/// Static initializers run once, in declaration order, at type initialization, so these
		/// factors reflect the orientation at that moment and are not refreshed if the screen later
		/// rotates.
		/// </summary>
		private static float	m_fScreenMagY = GetScreenResolusionMagY();
		/// <summary>
		/// Starts as the scaled default (argument 0) until SetBaseFont replaces it.
		/// </summary>
		private static Int32	m_iFontSize   = GetFontPointSize(0);
		private static String	m_szFontType  = "MS UI Gothic";


		/// <summary>
		/// While detection fails or finds an unlisted platform this stays Unknown, so GetPlatform
		/// retries on every call.
		/// </summary>
		private static Platform m_platform = Platform.Unknown;



		// 解像度取得
		public static Int32 GetScreenResolusion() 
		{
			return CBaseGetScreenResolusion();
		}	
		// 基本フォントの設定
		public static void SetBaseFont(int iFontSize,String szFontType){

			// The size is scaled by screen width here, so callers pass a QVGA-based point size;
			// the new font reaches only controls laid out after this call.
			m_iFontSize  = GetFontPointSize(iFontSize);
			m_szFontType = szFontType;
		}

		// 座標の再設定
		public static void RecalcLayout(Control lBaseWnd)
		{
			// The check compares against WindowsCE exactly, so when GetPlatform reports PocketPC
			// or Smartphone this method also returns without changes. Each call multiplies the
			// current bounds again, so running it twice on one window scales twice, and an
			// exception partway through leaves earlier controls already scaled.
			try{
				if (Platform.WindowsCE != CBaseCommon.GetPlatform())
				{
					// スキップ
					return;
				}

				Int32 xPos,yPos,ixWidth,ixHeight;

				xPos = (Int32)(lBaseWnd.Location.X * m_fScreenMagX);
				yPos = (Int32)(lBaseWnd.Location.Y * m_fScreenMagY);
				ixWidth = (Int32)(lBaseWnd.Size.Width * m_fScreenMagX);
				ixHeight = (Int32)(lBaseWnd.Size.Height * m_fScreenMagY);

				if (m_fScreenMagY > 1.0){
					// Only the extra caption height is added: with MagY 2.0 and a 26-pixel
					// caption, the height grows by 26*(2-1) = 26.
					ixHeight += (Int32)(GetSystemMetrics(4) * (m_fScreenMagY - 1));	// SM_CYCAPTION
				}

				lBaseWnd.Location = new Point(xPos,yPos);
				lBaseWnd.Size     = new Size(ixWidth,ixHeight);
				lBaseWnd.Font     = new Font(m_szFontType,m_iFontSize,System.Drawing.FontStyle.Regular);

				// Only direct children are visited, so controls inside a panel keep their design
				// bounds; RecalcLayout2 walks the whole tree instead.
				foreach (Control c in lBaseWnd.Controls)
				{ 
					if(c.Controls != null){

						xPos  = (Int32)(c.Location.X * m_fScreenMagX);
						yPos  = (Int32)(c.Location.Y * m_fScreenMagY);
						ixWidth   = (Int32)(c.Size.Width * m_fScreenMagX);
						ixHeight  = (Int32)(c.Size.Height * m_fScreenMagY);

						c.Location = new Point(xPos,yPos);
						c.Size     = new Size(ixWidth,ixHeight);
						c.Font     = new Font(m_szFontType,m_iFontSize,System.Drawing.FontStyle.Regular);
					}
				}
			
			}catch(Exception){
				// Do Nothing
			}
		}
		// PictureBox場合の画像生成
		public static bool DrawBitmp(PictureBox lWnd,Image lBitmap,Int32 iXpos,Int32 iYpos,Int32 iWidth,Int32 iHeight){

			// The box is placed from the given design rectangle, not its current bounds, so
			// repeated calls do not compound; design 10,20 at 100x50 with both factors 2.0 gives
			// 20,40 at 200x100. Unlike the layout methods, this runs on every platform.
			bool rc = false;

			try{
				lWnd.Image = lBitmap;
				lWnd.Location = new Point((Int32)(iXpos*m_fScreenMagX),(Int32)(iYpos*m_fScreenMagY));
				lWnd.SizeMode = PictureBoxSizeMode.StretchImage;
				lWnd.Size = new Size((Int32)(iWidth*m_fScreenMagX),(Int32)(iHeight*m_fScreenMagY));
				rc = true;
			}catch(Exception){
			}

			return rc;
		}
		// フォントセット
		public static bool AdjustCtrlFont(IntPtr hCtrlWnd)
		{
			// On other platforms it reports success without calling the native routine.
			if (Platform.WindowsCE != CBaseCommon.GetPlatform())
			{
				// スキップ
				return true;
			}
			return CBaseAdjustCtrlFont(hCtrlWnd);
		}
		// フォントセット
		public static void SetCtrlFontSize(Control lCtrlWnd,int iFontSize)
		{
			try{
				// A null control and a non-WindowsCE platform are both silent no-ops; the size
				// goes through GetFontPointSize, so 0 or less means the scaled default.
				if (CBaseCommon.Platform.WindowsCE != CBaseCommon.GetPlatform())
				{
					// スキップ
					return;
				}
				if (lCtrlWnd == null){
					return;
				}

				lCtrlWnd.Font = new Font(m_szFontType,GetFontPointSize(iFontSize),System.Drawing.FontStyle.Regular);
			}catch(Exception){
				// Do Nothing
			}
		}
		// Messageboxの表示 
		public static DialogResult MessageBox(IntPtr hWnd, String lpText, String lpCaption,  MessageBoxButtons button, MessageBoxIcon icon) {

			// Translates the WinForms enums into a Win32 MB_ style word and maps the Win32 ID
			// result back; YesNo with Question gives 0x04|0x20 = 0x24. Error, Warning and
			// Information share values with Hand, Exclamation and Asterisk, so they match those
			// cases, while None adds no icon bits.
			DialogResult ret = DialogResult.None ;
			uint uType = 0;

			switch	(button)
			{
				case MessageBoxButtons.OK:
					//MB_OK = &H0&    ' 「OK」ボタンだけ表示
					break;
				case MessageBoxButtons.OKCancel:
					uType |= 0x00000001;		//&H1&    ' 「OK」と「キャンセル」ボタンを表示
					break;
				case MessageBoxButtons.AbortRetryIgnore:
					uType |= 0x00000002;		//&H2&    ' 「中止」「再試行」「無視」のボタンを表示
					break;
				case MessageBoxButtons.RetryCancel:
					uType |= 0x00000005;		//&H5&    ' 「再試行」と「キャンセル」ボタンを表示
					break;
				case MessageBoxButtons.YesNo:
					uType |= 0x00000004;		//&H4&    ' 「はい」と「いいえ」ボタンを表示
					break;
				case MessageBoxButtons.YesNoCancel:
					uType |= 0x00000003;		//&H3&    ' 「はい」「いいえ」「キャンセル」ボタンを表示
					break;
			}
			switch (icon)
			{
				case MessageBoxIcon.Asterisk:
					uType |= 0x00000040;		//&H40&	' アイコンに「i」を表示
					break;
				case MessageBoxIcon.Exclamation:
					uType |= 0x00000030;		//&H30&	' アイコンに「！」を表示
					break;
				case MessageBoxIcon.Hand:
					uType |= 0x00000010;		//&H10&	' アイコンに「×」を表示
					break;
				case MessageBoxIcon.Question:
					uType |= 0x00000020;		//&H20&	' アイコンに「？」を表示
					break;
			}

			// Results 1 to 7 are the Win32 IDOK to IDNO codes; any other value, including 0 from a
			// failed call, becomes DialogResult.None.
			switch(CBaseMessageBox(hWnd,lpText,lpCaption,uType))
			{
				case 0x00000001 :
					ret = DialogResult.OK;
					break;
				case 0x00000002 :
					ret = DialogResult.Cancel;
					break;
				case 0x00000003 :
					ret = DialogResult.Abort;
					break;
				case 0x00000004 :
					ret = DialogResult.Retry;
					break;
				case 0x00000005 :
					ret = DialogResult.Ignore;
					break;
				case 0x00000006 :
					ret = DialogResult.Yes;
					break;
				case 0x00000007 :
					ret = DialogResult.No;
					break;
				default :
					ret = DialogResult.None;
					break;
			}
			return ret;
		}

		public static void SetMoLogBaseInfo(string lpszHost,
			string lpszTerminal,
			string pszUserName
			)
		{
			CBaseSetMoLogBaseInfo(lpszHost,lpszTerminal,pszUserName);
		}
		public static bool PrintMoLog(uint dwEventID,			// イベント種別
										uint dwLogAttr,			// ログ属性
										string lpszSrc,				// 呼出し元
										string lpszJobName,			// ジョブ名
										string lpszMessage,			// メッセージ
										uint iValue				// 付加情報
										)
		{
			// The three strings are passed as UTF-16 per the LPWStr attributes on the import, and
			// the bool comes straight from the native call.
			return CBasePrintMoLog(dwEventID,dwLogAttr,lpszSrc,lpszJobName,lpszMessage,iValue);
		}
		public static bool GetAppVersion(ref string lpszVersion){
			bool rc = false;

			String p_version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
			int iPos = p_version.LastIndexOf(".");
			if (iPos > 0)
			{
				lpszVersion = p_version.Substring(0,iPos);
				rc = true;
			}

			return rc;
		}

		//--------------------------------------------
		// 実行機種判定
		//--------------------------------------------
		public static Platform GetPlatform()
		{
			// Once detection has produced anything other than Unknown, the cached value is
			// returned without querying again.
			if (m_platform != Platform.Unknown)
			{
				return m_platform;
			}
			try
			{
				switch( System.Environment.OSVersion.Platform )
				{
					case PlatformID.Win32NT:
						m_platform = Platform.Win32NT;
						break;
					case PlatformID.Win32S:
						m_platform = Platform.Win32S;
						break;
					case PlatformID.Win32Windows:
						m_platform = Platform.Win32Windows;
						break;
					case PlatformID.WinCE:
						m_platform = Platform.WindowsCE;
						// If the call fails or returns any other text, the result stays WindowsCE;
						// the string match is exact and case-sensitive.
						StringBuilder sb = new StringBuilder(200);
						SystemParametersInfo(SPI_GETPLATFORMTYPE, 200, sb, 0);
						switch(sb.ToString())
						{
							case "PocketPC":
								m_platform = Platform.PocketPC;
								break;
							case "SmartPhone":
								m_platform = Platform.Smartphone;
								break;
						}
						break;
				}
			}
			catch(Exception)
			{
				// Any failure leaves Unknown, so the next call tries again.
				m_platform = Platform.Unknown;
			}
			return m_platform;
		}

		//--------------------------------------------
		//画面解像度の取得
		//--------------------------------------------
		private static float GetScreenResolusionMagX()
		{
			// 現在の解像度
			Int32 	iScreenCx = Screen.PrimaryScreen.Bounds.Width;
			Int32	iScreenCy = Screen.PrimaryScreen.Bounds.Height;
			Int32	iMasterCx;

			// Returns screen width over master width: 480x640 portrait gives 480/240 = 2.0, and
			// 800x480 landscape gives 800/320 = 2.5.
			if (iScreenCx < iScreenCy)
			{
				// 縦長
				iMasterCx = QVGA_WIDTH;
			}else{
				// 横長
				iMasterCx = QVGA_LANDSCAPE_WIDTH;
			}
			// The (Int32) cast truncates MulDiv(1, 7, 4) to 1, so the base-unit term never changes
			// the result, which is just width / master width.
			Int32 	iCxInch   = 4;

			return MulDiv((Int32)MulDiv(1, DEF_BASEUNIT_X, iCxInch), iScreenCx, iMasterCx);
		}

		private static float GetScreenResolusionMagY()
		{
			// 現在の解像度
			Int32 	iScreenCx = Screen.PrimaryScreen.Bounds.Width;
			Int32	iScreenCy = Screen.PrimaryScreen.Bounds.Height;
			Int32	iMasterCy;

			// Same pattern on height: 480x640 gives 640/320 = 2.0, and 800x480 gives 480/240 =
			// 2.0.
			if (iScreenCx < iScreenCy)
			{
				// 縦長
				iMasterCy = QVGA_HEIGHT;
			}else{
				// 横長
				iMasterCy = QVGA_LANDSCAPE_HEIGHT;
			}
			Int32 	iCyInch   = 8;
			// MulDiv(1, 14, 8) is also cast to 1.
			return MulDiv((Int32)MulDiv(1, DEF_BASEUNIT_Y, iCyInch),iScreenCy,iMasterCy);
		}

		/// <summary>
		/// Only width decides the scale, so on an 800x480 landscape screen the default 9 becomes
		/// 9*800/320 = 22.5, truncated to 22.
		/// </summary>
		private static Int32 GetFontPointSize(Int32 liFontSize)
		{
			// フォントのカット
			// QVGAベース

			// 現在の解像度
			Int32	iScreenCx = Screen.PrimaryScreen.Bounds.Width;
			Int32	iScreenCy = Screen.PrimaryScreen.Bounds.Height;
			Int32	iMasterCx;

			if (iScreenCx < iScreenCy)
			{
				// 縦長
				iMasterCx = QVGA_WIDTH;
			}else{
				// 横長
				iMasterCx = QVGA_LANDSCAPE_WIDTH;
			}

			// フォントサイズ指定がない場合、デフォルトを使用
			Int32	iFontSize;
			if (liFontSize >= 1)
			{
				iFontSize = liFontSize;
			}else{
				iFontSize = DEF_FONTSIZE;
			}

			// The point size is scaled by width, as the layout is, so at 480 wide in portrait the
			// result is 9*480/240 = 18 points (24 pixels at 96 DPI).
			return (Int32)MulDiv(iFontSize, iScreenCx, iMasterCx);
		}


		//--------------------------------------------
		//32bit計算
		//--------------------------------------------
		private static float MulDiv(Int32 nNumber,Int32 nNumerator,Int32 nDenominator)
		{
			// Worked in float, so the fraction of a factor such as 800/320 = 2.5 is kept.
			return (float)nNumber * nNumerator / nDenominator;
		}
		private static UInt16 LOWORD(Int32 liValue)
		{
			return (UInt16)liValue;
		}
		/// <summary>
		/// For 0x00120034 this gives 0x0012, while LOWORD's cast keeps only the low 16 bits,
		/// 0x0034.
		/// </summary>
		private static UInt16 HIWORD(Int32 liValue)
		{
			return (UInt16)((liValue >> 16) & 0xffff);
		}

		/// <summary>
		/// Records bounds in pre-order: the control first, then each child's subtree in Controls
		/// order.
		/// </summary>
		private static void GatherFormRects(Control ctrl, ref ArrayList rectList)
		{
			Rectangle rect = new Rectangle(ctrl.Left, ctrl.Top, ctrl.Width, ctrl.Height);
			rectList.Add(rect);

			foreach (Control c in ctrl.Controls)
			{
				GatherFormRects(c, ref rectList);
			}
		}

		/// <summary>
		/// ApplyFormRects must walk in the same order so the idx-th rectangle belongs to the idx-th
		/// control; idx is shared by ref so it keeps counting across sibling subtrees.
		/// </summary>
		private static void ApplyFormRects(Control ctrl, ref ArrayList rectList, ref Int32 idx)
		{
			Rectangle rect = (Rectangle)rectList[idx++];

			// Calls the native font routine directly, with no platform check of its own, because
			// RecalcLayout2 has already checked; reading Handle creates the window handle if it
			// does not exist yet.
			CBaseAdjustCtrlFont(ctrl.Handle);

			// Scales from the recorded rectangle, so Left 10 with MagX 2.5 becomes 25.
			ctrl.Left   = (Int32)(m_fScreenMagX * rect.Left);
			ctrl.Top    = (Int32)(m_fScreenMagY * rect.Top);
			ctrl.Width  = (Int32)(m_fScreenMagX * rect.Width);
			ctrl.Height = (Int32)(m_fScreenMagY * rect.Height);

			foreach (Control c in ctrl.Controls)
			{ 
				ApplyFormRects(c, ref rectList, ref idx);
			}
		}

		// ctrlのclientサイズを丸めて、画面サイズを一杯にする
		public static bool RecalcLayout2(Control ctrl)
		{
			// Unlike RecalcLayout, this covers the whole control tree and uses the native font
			// adjuster instead of the base font. It returns true when skipped on other platforms,
			// and false if any step threw, with earlier controls already changed.
			bool ret = true;
			if (Platform.WindowsCE != CBaseCommon.GetPlatform())
			{
				return ret;
			}
			try
			{
				Int32 idx = 0;
				ArrayList rectList = new ArrayList();

				// Layout logic stays paused while bounds change one by one, and the finally block
				// always resumes it.
				ctrl.SuspendLayout();
				// All bounds are captured before any change, so each control scales from its own
				// design values.
				GatherFormRects(ctrl, ref rectList);
				ApplyFormRects(ctrl, ref rectList, ref idx);
			}
			catch
			{
				ret = false;
			}
			finally
			{
				ctrl.ResumeLayout();
			}
			return ret;
		}
	}
}
