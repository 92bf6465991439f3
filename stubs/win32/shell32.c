/*
 * Stand-in for the Windows shell32.dll functions that the client's dialogs declare (built into
 * libshell32.so, which Mono loads for "shell32.dll"). Only what the managed code calls.
 *
 * SHGetFileInfo: there is no shell here to hand out file-type icons, so it finds none: the
 * icon handle stays NULL and the call returns 0, and the browse dialog falls back as its code
 * does when an icon can't be had.
 */
#include <stddef.h>
#include <stdint.h>

typedef struct
{
	void *hIcon;
	int iIcon;
	unsigned int dwAttributes;
	/* the display and type names follow; they are left as they are */
} SHFILEINFO_HEAD;

uintptr_t SHGetFileInfo(const void *pszPath, unsigned int dwFileAttributes, SHFILEINFO_HEAD *psfi, unsigned int cbFileInfo, unsigned int uFlags)
{
	(void)pszPath;
	(void)dwFileAttributes;
	(void)uFlags;
	if (psfi != NULL && cbFileInfo >= sizeof(SHFILEINFO_HEAD))
	{
		psfi->hIcon = NULL;
		psfi->iIcon = 0;
		psfi->dwAttributes = 0;
	}
	return 0;
}
