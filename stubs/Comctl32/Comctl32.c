/*
 * Stand-in for Comctl32.dll (the Windows common controls), for Mono on Linux. Only
 * DllGetVersion, which Evberen.Utility.Win32Api.APIsComctl32 declares. The common controls here
 * are Mono's Windows Forms, which draw without visual styles (Application.RenderWithVisualStyles
 * is false): version 5.82, that of the common controls without visual styles.
 */
#include <stdint.h>

#define S_OK 0
#define E_INVALIDARG ((int32_t)0x80070057)
#define MAJOR 5
#define MINOR 82
#define BUILD 0

typedef struct
{
	uint32_t cbSize;
	uint32_t dwMajorVersion;
	uint32_t dwMinorVersion;
	uint32_t dwBuildNumber;
	uint32_t dwPlatformID;
} DLLVERSIONINFO;

typedef struct
{
	DLLVERSIONINFO info1;
	uint32_t dwFlags;
	uint64_t ullVersion;
} DLLVERSIONINFO2;

/* Fills a DLLVERSIONINFO or, by its cbSize, a DLLVERSIONINFO2. */
int32_t DllGetVersion(DLLVERSIONINFO *pdvi)
{
	if (!pdvi || (pdvi->cbSize != sizeof(DLLVERSIONINFO) && pdvi->cbSize != sizeof(DLLVERSIONINFO2)))
		return E_INVALIDARG;
	pdvi->dwMajorVersion = MAJOR;
	pdvi->dwMinorVersion = MINOR;
	pdvi->dwBuildNumber = BUILD;
	pdvi->dwPlatformID = 2; /* DLLVER_PLATFORM_NT */
	if (pdvi->cbSize == sizeof(DLLVERSIONINFO2))
	{
		DLLVERSIONINFO2 *info2 = (DLLVERSIONINFO2 *)pdvi;
		info2->dwFlags = 0;
		info2->ullVersion = (uint64_t)MAJOR << 48 | (uint64_t)MINOR << 32 | (uint64_t)BUILD << 16;
	}
	return S_OK;
}
