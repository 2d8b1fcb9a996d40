/* Stand-in for the native CBaseWnd library of the Windows CE device, which cannot be had here.
 * Built to libCBaseWnd.so by stubs/stubs.targets, it holds only the five functions that
 * CBaseCommon calls. Under Mono the unmarked strings arrive as UTF-8 and the LPWStr ones as
 * UTF-16; a bool is a 4-byte int. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <X11/Xlib.h>

/* 0 QVGA (240x320), 1 VGA (480x640), 2 WVGA (480x800), by the screen's shorter and longer
 * side, either orientation; -1 when there is no display. */
int32_t CBaseGetScreenResolusion(void)
{
	Display *display = XOpenDisplay(NULL);
	if (display == NULL)
		return -1;
	int width = DisplayWidth(display, DefaultScreen(display));
	int height = DisplayHeight(display, DefaultScreen(display));
	XCloseDisplay(display);
	int shorter = width < height ? width : height;
	int longer = width < height ? height : width;
	if (shorter >= 480 && longer >= 800)
		return 2;
	return shorter >= 480 && longer >= 640 ? 1 : 0;
}

/* The device's font adjustment has nothing to act on here. */
int32_t CBaseAdjustCtrlFont(void *hCtrlWnd)
{
	return hCtrlWnd != NULL;
}

/* A console message box: shows caption, text, icon and buttons, and reads the button's name
 * from standard input. Returns its ID (IDOK 1 .. IDNO 7), or 0 for anything not offered. */
int32_t CBaseMessageBox(void *hWnd, const char *lpText, const char *lpCaption, uint32_t uType)
{
	static const char *names[] = { "", "OK", "Cancel", "Abort", "Retry", "Ignore", "Yes", "No" };
	static const char *icons[] = { "", "Hand", "Question", "Exclamation", "Asterisk" };
	static const int offers[6][4] = { { 1 }, { 1, 2 }, { 3, 4, 5 }, { 6, 7, 2 }, { 6, 7 }, { 4, 2 } };
	uint32_t buttons = uType & 0x0F, icon = (uType & 0xF0) >> 4;
	char line[64];
	int i;

	printf("[%s] %s\n%s\n", icon < 5 ? icons[icon] : "", lpCaption ? lpCaption : "", lpText ? lpText : "");
	if (buttons > 5)
		return 0;
	for (i = 0; i < 4 && offers[buttons][i]; i++)
		printf("%s%s", i ? " / " : "", names[offers[buttons][i]]);
	printf("? ");
	fflush(stdout);
	if (fgets(line, sizeof line, stdin) == NULL)
		return 0;
	line[strcspn(line, "\r\n")] = '\0';
	for (i = 0; i < 4 && offers[buttons][i]; i++)
		if (strcasecmp(line, names[offers[buttons][i]]) == 0)
			return offers[buttons][i];
	return 0;
}

static char host[256], terminal[256], user[256];

void CBaseSetMoLogBaseInfo(const char *lpszHost, const char *lpszTerminal, const char *pszUserName)
{
	snprintf(host, sizeof host, "%s", lpszHost ? lpszHost : "");
	snprintf(terminal, sizeof terminal, "%s", lpszTerminal ? lpszTerminal : "");
	snprintf(user, sizeof user, "%s", pszUserName ? pszUserName : "");
}

/* Writes a UTF-16 string as UTF-8, then a tab. */
static void put_field(FILE *file, const uint16_t *text)
{
	size_t units = 0;
	while (text && text[units])
		units++;
	size_t in_left = 2 * units, out_left = 3 * units;
	char *in = (char *)text, *out = malloc(out_left + 1), *end = out;
	iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
	iconv(cd, &in, &in_left, &end, &out_left);
	iconv_close(cd);
	fwrite(out, 1, end - out, file);
	fputc('\t', file);
	free(out);
}

/* Appends one entry to MoLog.txt in the working directory. */
int32_t CBasePrintMoLog(uint32_t dwEventID, uint32_t dwLogAttr, const uint16_t *lpszSrc,
	const uint16_t *lpszJobName, const uint16_t *lpszMessage, uint32_t iValue)
{
	FILE *file = fopen("MoLog.txt", "a");
	char stamp[32];
	time_t now = time(NULL);

	if (file == NULL)
		return 0;
	strftime(stamp, sizeof stamp, "%Y/%m/%d %H:%M:%S", localtime(&now));
	fprintf(file, "%s\t%s\t%s\t%s\t%u\t%c\t", stamp, host, terminal, user, dwEventID, (char)dwLogAttr);
	put_field(file, lpszSrc);
	put_field(file, lpszJobName);
	put_field(file, lpszMessage);
	fprintf(file, "%u\n", iValue);
	fclose(file);
	return 1;
}
