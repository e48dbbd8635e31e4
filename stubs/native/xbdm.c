/* Stands in for the xbdm console library: a local folder stands for the console's drives. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

/* Status codes: a zero low word is success; the low word carries the error. */
#define XBDM_OK 0
#define XBDM_ERR(n) (0x82DA0000u | (n))
#define ERR_FAILED XBDM_ERR(1)
#define ERR_NOSUCHFILE XBDM_ERR(2)
#define ERR_ALREADYEXISTS XBDM_ERR(10)

#pragma pack(push, 4)
typedef struct {
	char Name[256];
	uint32_t CreationTime[2];
	uint32_t ChangeTime[2];
	uint32_t SizeHigh, SizeLow, Attributes;
} DM_FILE_ATTRIBUTES;
#pragma pack(pop)

#define ATTR_READONLY 0x1
#define ATTR_DIRECTORY 0x10
#define ATTR_NORMAL 0x80

/* XBDM_CONSOLE_DIR names the folder; without it, <xedk>/console. */
static const char *console_dir(char *buf, size_t size)
{
	const char *dir = getenv("XBDM_CONSOLE_DIR");
	if (dir != NULL && *dir)
		return dir;
	const char *xedk = getenv("xedk");
	snprintf(buf, size, "%s/console", xedk ? xedk : ".");
	return buf;
}

/* "xE:\a\b" becomes "<folder>/xE/a/b"; the drive folder always exists, as on a console. */
static int console_path(const char *name, char *out, size_t size)
{
	char root[4096];
	const char *colon = strchr(name, ':');
	if (colon == NULL || colon == name)
		return 0;
	int n = snprintf(out, size, "%s", console_dir(root, sizeof root));
	mkdir(out, 0777);
	n += snprintf(out + n, size - n, "/%.*s", (int)(colon - name), name);
	mkdir(out, 0777);
	n += snprintf(out + n, size - n, "/%s", colon + 1);
	if ((size_t)n >= size)
		return 0;
	for (char *p = out; *p; p++)
		if (*p == '\\')
			*p = '/';
	return 1;
}

static uint32_t errno_status(void)
{
	if (errno == EEXIST)
		return ERR_ALREADYEXISTS;
	if (errno == ENOENT || errno == ENOTDIR)
		return ERR_NOSUCHFILE;
	return ERR_FAILED;
}

uint32_t DmMkdir(const char *dir)
{
	char path[4096];
	if (!console_path(dir, path, sizeof path))
		return ERR_NOSUCHFILE;
	return mkdir(path, 0777) == 0 ? XBDM_OK : errno_status();
}

uint32_t DmSendFileA(const char *src, const char *dst)
{
	char path[4096], local[4096];
	if (!console_path(dst, path, sizeof path))
		return ERR_NOSUCHFILE;
	FILE *in = fopen(src, "rb");
	if (in == NULL) {
		/* the caller's Windows-style local path */
		snprintf(local, sizeof local, "%s", src);
		for (char *p = local; *p; p++)
			if (*p == '\\')
				*p = '/';
		in = fopen(local, "rb");
	}
	if (in == NULL)
		return ERR_NOSUCHFILE;
	FILE *out = fopen(path, "wb");
	if (out == NULL) {
		uint32_t status = errno_status();
		fclose(in);
		return status;
	}
	char buf[65536];
	size_t got;
	while ((got = fread(buf, 1, sizeof buf, in)) > 0)
		fwrite(buf, 1, got, out);
	fclose(in);
	return fclose(out) == 0 ? XBDM_OK : ERR_FAILED;
}

uint32_t DmGetFileAttributes(const char *name, DM_FILE_ATTRIBUTES *attr)
{
	char path[4096];
	struct stat st;
	if (!console_path(name, path, sizeof path) || stat(path, &st) != 0)
		return ERR_NOSUCHFILE;
	memset(attr, 0, sizeof *attr);
	const char *base = strrchr(path, '/');
	snprintf(attr->Name, sizeof attr->Name, "%s", base ? base + 1 : path);
	/* FILETIME: 100 ns ticks since 1601 */
	uint64_t created = ((uint64_t)st.st_ctime + 11644473600ull) * 10000000ull;
	uint64_t changed = ((uint64_t)st.st_mtime + 11644473600ull) * 10000000ull;
	attr->CreationTime[0] = (uint32_t)created;
	attr->CreationTime[1] = (uint32_t)(created >> 32);
	attr->ChangeTime[0] = (uint32_t)changed;
	attr->ChangeTime[1] = (uint32_t)(changed >> 32);
	attr->SizeHigh = (uint32_t)((uint64_t)st.st_size >> 32);
	attr->SizeLow = (uint32_t)st.st_size;
	attr->Attributes = S_ISDIR(st.st_mode) ? ATTR_DIRECTORY : (st.st_mode & S_IWUSR) ? ATTR_NORMAL : ATTR_READONLY;
	return XBDM_OK;
}

/* Only the read-only flag is kept, as the owner's write permission. */
uint32_t DmSetFileAttributes(const char *name, DM_FILE_ATTRIBUTES *attr)
{
	char path[4096];
	struct stat st;
	if (!console_path(name, path, sizeof path) || stat(path, &st) != 0)
		return ERR_NOSUCHFILE;
	mode_t mode = (attr->Attributes & ATTR_READONLY) ? (st.st_mode & ~S_IWUSR) : (st.st_mode | S_IWUSR);
	return chmod(path, mode & 07777) == 0 ? XBDM_OK : errno_status();
}

/* The console is named after its folder. */
uint32_t DmGetNameOfXbox(char *name, uint32_t *size, uint32_t resolvable)
{
	char root[4096];
	const char *dir = console_dir(root, sizeof root);
	const char *base = strrchr(dir, '/');
	int n = snprintf(name, *size, "%s", base && base[1] ? base + 1 : dir);
	*size = (uint32_t)n;
	return XBDM_OK;
}

uint32_t DmOpenConnection(void **connection)
{
	*connection = malloc(1);
	return XBDM_OK;
}

uint32_t DmCloseConnection(void *connection)
{
	free(connection);
	return XBDM_OK;
}

/* Each command is appended to <folder>/console.log; the answer names the command received. */
uint32_t DmSendCommand(void *connection, const char *command, char *response, uint32_t *size)
{
	char root[4096], path[4096];
	const char *dir = console_dir(root, sizeof root);
	snprintf(path, sizeof path, "%s/console.log", dir);
	mkdir(dir, 0777);
	FILE *log = fopen(path, "a");
	if (log == NULL)
		return ERR_FAILED;
	fprintf(log, "command %s\n", command);
	fclose(log);
	if (response != NULL && *size > 0) {
		int n = snprintf(response, *size, "received %s", command);
		*size = (uint32_t)n < *size ? (uint32_t)n : *size - 1;
	}
	return XBDM_OK;
}
