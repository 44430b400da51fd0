/*
 * Stand-in for shell32.dll (Windows), for Mono on Linux. Only SHGetFolderPath, which
 * Evberen.Utility.Win32Api.APIsShell declares (CharSet.Auto: UTF-8 under Mono), for the desktop
 * and start menu folders, per user and all users. They lie below the folder named by the
 * environment variable EVBEREN_SHELL_FOLDERS:
 *   Desktop, Start Menu, All Users/Desktop, All Users/Start Menu
 * As on Windows, pszPath must hold MAX_PATH (260) characters.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define S_OK 0
#define S_FALSE 1
#define E_FAIL ((int32_t)0x80004005)
#define E_INVALIDARG ((int32_t)0x80070057)
#define MAX_PATH 260

static const char *folder_name(int csidl)
{
	switch (csidl & 0xff)
	{
	case 0x00: /* CSIDL_DESKTOP */
	case 0x10: /* CSIDL_DESKTOPDIRECTORY */
		return "Desktop";
	case 0x0b: /* CSIDL_STARTMENU */
		return "Start Menu";
	case 0x19: /* CSIDL_COMMON_DESKTOPDIRECTORY */
		return "All Users/Desktop";
	case 0x16: /* CSIDL_COMMON_STARTMENU */
		return "All Users/Start Menu";
	}
	return NULL;
}

/* S_OK, or S_FALSE when the folder does not exist (yet its path is given) */
int32_t SHGetFolderPath(void *hwndOwner, int nFolder, void *hToken, int dwFlags, char *pszPath)
{
	const char *root = getenv("EVBEREN_SHELL_FOLDERS");
	const char *name = folder_name(nFolder);
	char path[MAX_PATH];
	struct stat st;
	if (!pszPath || !name)
		return E_INVALIDARG;
	*pszPath = 0;
	if (!root || !*root || snprintf(path, sizeof path, "%s/%s", root, name) >= MAX_PATH)
		return E_FAIL;
	strcpy(pszPath, path);
	return stat(path, &st) == 0 && S_ISDIR(st.st_mode) ? S_OK : S_FALSE;
}
