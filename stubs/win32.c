/*
 * Stand-in for Windows (kernel32.dll and user32.dll) under Mono on Linux; not part of OPH.
 * GetVersionEx reports a Windows XP Professional Service Pack 2 PC. ReleaseCapture and
 * SendMessage do nothing: there is no window manager drag here.
 * Built as libuser32.so, found by Mono for user32.dll on LD_LIBRARY_PATH, and loaded with
 * LD_PRELOAD, as Mono looks up kernel32.dll functions in its own process.
 */
#include <string.h>

/* OSVERSIONINFOEXA; a caller that passes the smaller OSVERSIONINFOA gets its fields only. */
typedef struct {
	int dwOSVersionInfoSize;
	int dwMajorVersion;
	int dwMinorVersion;
	int dwBuildNumber;
	int dwPlatformId;
	char szCSDVersion[128];
	short wServicePackMajor;
	short wServicePackMinor;
	short wSuiteMask;
	unsigned char wProductType;
	unsigned char wReserved;
} OSVERSIONINFOEXA;

#define OSVERSIONINFOA_SIZE 148
#define VER_PLATFORM_WIN32_NT 2
#define VER_NT_WORKSTATION 1

int GetVersionEx(OSVERSIONINFOEXA *info)
{
	if (info->dwOSVersionInfoSize != OSVERSIONINFOA_SIZE && info->dwOSVersionInfoSize != (int)sizeof(OSVERSIONINFOEXA))
		return 0;
	info->dwMajorVersion = 5;
	info->dwMinorVersion = 1;
	info->dwBuildNumber = 2600;
	info->dwPlatformId = VER_PLATFORM_WIN32_NT;
	strcpy(info->szCSDVersion, "Service Pack 2");
	if (info->dwOSVersionInfoSize == (int)sizeof(OSVERSIONINFOEXA)) {
		info->wServicePackMajor = 2;
		info->wServicePackMinor = 0;
		info->wSuiteMask = 0;
		info->wProductType = VER_NT_WORKSTATION;
	}
	return 1;
}

int ReleaseCapture(void)
{
	return 1;
}

long SendMessage(void *hWnd, unsigned int msg, long wParam, long lParam)
{
	return 0;
}
