/* Stand-in for the Windows CE device's coredll.dll, a host that is not rebuilt here. Built to
 * libcoredll.so by stubs/stubs.targets, it holds only the two functions that CBaseCommon calls.
 * The device's platform type is the environment variable CE_PLATFORMTYPE: unset, it is a plain
 * Windows CE device. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

#define SM_CYCAPTION 4
#define SPI_GETPLATFORMTYPE 0x101
#define CAPTION_HEIGHT 26	/* the stand-in device's caption bar, in pixels */

int32_t GetSystemMetrics(int32_t nIndex)
{
	return nIndex == SM_CYCAPTION ? CAPTION_HEIGHT : 0;
}

int32_t SystemParametersInfo(uint32_t uiAction, uint32_t uiParam, char *pvParam, uint32_t fWinIni)
{
	const char *type = getenv("CE_PLATFORMTYPE");

	if (uiAction != SPI_GETPLATFORMTYPE)
		return 0;
	snprintf(pvParam, uiParam, "%s", type ? type : "");
	return 1;
}
