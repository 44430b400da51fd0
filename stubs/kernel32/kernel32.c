/*
 * Stand-in for the raw disk functions of kernel32.dll (Windows), for Mono on Linux.
 * It serves one removable disk: the image file named by the environment variable
 * EVBEREN_FLASHDISK, mounted as drive EVBEREN_FLASHDISK_LETTER (default F) on PhysicalDrive1.
 * Only the functions that Evberen.Utility.Win32Api.Win32Functions declares.
 */
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define INVALID_HANDLE ((void *)(intptr_t)-1)

static char drive_letter(void)
{
	const char *letter = getenv("EVBEREN_FLASHDISK_LETTER");
	return letter && *letter ? (*letter & ~0x20) : 'F';
}

/* "\\.\PhysicalDrive1" or "\\.\F:" open the image; nothing else exists */
void *CreateFile(const char *name, uint32_t access, uint32_t share, void *security,
	uint32_t disposition, uint32_t flags, void *template)
{
	const char *image = getenv("EVBEREN_FLASHDISK");
	char volume[] = "\\\\.\\F:";
	volume[4] = drive_letter();
	if (!image || (strcmp(name, "\\\\.\\PhysicalDrive1") && strcasecmp(name, volume)))
		return INVALID_HANDLE;
	int fd = open(image, O_RDWR);
	return fd < 0 ? INVALID_HANDLE : (void *)(intptr_t)fd;
}

int CloseHandle(void *handle)
{
	return close((int)(intptr_t)handle) == 0;
}

int32_t SetFilePointer(void *handle, int32_t distance, int32_t *distanceHigh, uint32_t method)
{
	/* FILE_BEGIN, FILE_CURRENT and FILE_END are SEEK_SET, SEEK_CUR and SEEK_END */
	off_t offset = lseek((int)(intptr_t)handle, distance, method);
	return offset < 0 ? -1 : (int32_t)offset;
}

int ReadFile(void *handle, void *buffer, int32_t count, uint32_t *done, void *overlapped)
{
	ssize_t n = read((int)(intptr_t)handle, buffer, count);
	*done = n < 0 ? 0 : n;
	return n >= 0;
}

int WriteFile(void *handle, const void *buffer, int32_t count, uint32_t *done, void *overlapped)
{
	ssize_t n = write((int)(intptr_t)handle, buffer, count);
	*done = n < 0 ? 0 : n;
	return n == count;
}

int DeviceIoControl(void *handle, uint32_t code, void *in, int32_t inSize, void *out, int32_t outSize,
	uint32_t *returned, void *overlapped)
{
	struct stat st;
	uint32_t *words = out;
	*returned = 0;
	switch (code)
	{
	case 0x00070000: /* IOCTL_DISK_GET_DRIVE_GEOMETRY: 16 heads, 63 sectors of 512 bytes */
		if (outSize < 24 || fstat((int)(intptr_t)handle, &st))
			return 0;
		*(int64_t *)out = st.st_size / (16 * 63 * 512);
		words[2] = 11; /* RemovableMedia */
		words[3] = 16;
		words[4] = 63;
		words[5] = 512;
		*returned = 24;
		return 1;
	case 0x002D1080: /* IOCTL_STORAGE_GET_DEVICE_NUMBER: disk 1, partition 1 */
		if (outSize < 12)
			return 0;
		words[0] = 7; /* FILE_DEVICE_DISK */
		words[1] = 1;
		words[2] = 1;
		*returned = 12;
		return 1;
	case 0x00090018: /* FSCTL_LOCK_VOLUME */
	case 0x0009001C: /* FSCTL_UNLOCK_VOLUME */
	case 0x00090020: /* FSCTL_DISMOUNT_VOLUME */
		return 1;
	}
	return 0;
}

uint32_t GetLogicalDrives(void)
{
	return getenv("EVBEREN_FLASHDISK") ? 1u << (drive_letter() - 'A') : 0;
}

uint32_t GetDriveType(const char *root)
{
	/* DRIVE_REMOVABLE for the image's letter, DRIVE_NO_ROOT_DIR otherwise */
	return GetLogicalDrives() && root && (*root & ~0x20) == drive_letter() ? 2 : 1;
}

/* Lists all device names (lpDeviceName NULL): "PhysicalDrive1\0F:\0\0" */
int32_t QueryDosDevice(const char *name, char *buffer, int32_t size)
{
	char names[] = "PhysicalDrive1\0F:\0";
	if (name || !GetLogicalDrives() || size < (int32_t)sizeof(names))
		return 0;
	names[15] = drive_letter();
	memcpy(buffer, names, sizeof(names));
	return sizeof(names);
}
