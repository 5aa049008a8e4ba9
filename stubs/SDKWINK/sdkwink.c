/*
 * Stand-in for the native licensing library (SDKWINK.dll / SDKWIN32.dll) that FENRALIX's LFile calls; the
 * library itself can't be had. It holds only the pp_* functions LFile calls, and it ALWAYS REFUSES: it opens
 * no licence file and hands out no handle, so validity, expiry, trial, clock, copy-protection, trigger-code,
 * semaphore and encryption calls all answer as for a missing licence (expired, clock not valid, error codes
 * below). It makes no key and nothing passes it. Calls that grant nothing and only compute (next payment
 * date, session code, computer number, system info, drive redirection, opening a URL) do that work for real.
 * FENRALIX.dll.config maps SDKWINK.dll and SDKWIN32.dll here.
 *
 * Error codes it answers with: 2 the licence file can't be opened, 6 the file is no licence this library
 * accepts, 7 no such licence handle (none is ever handed out).
 */
#define _GNU_SOURCE
#include <spawn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/vfs.h>
#include <time.h>
#include <unistd.h>

#define PP_ERR_OPEN 2
#define PP_ERR_BADFILE 6
#define PP_ERR_HANDLE 7

extern char **environ;

static int set(int *out, int value)
{
	if (out)
		*out = value;
	return value;
}

/* The answer for a licence file that is asked to be opened: it can't be read, or it isn't accepted. */
static int open_refused(const char *file)
{
	FILE *f = (file && *file) ? fopen(file, "rb") : NULL;
	if (!f)
		return PP_ERR_OPEN;
	fclose(f);
	return PP_ERR_BADFILE;
}

/* Opening a licence file */
int pp_lfopen(const char *file, int flags, int type, const char *pw, int *handle)
{
	set(handle, 0);
	return open_refused(file);
}

int pp_eztrial1(const char *file, const char *pw, int *status, int *handle)
{
	set(handle, 0);
	set(status, open_refused(file));
	return 0;
}

int pp_eztrial2(int hwnd, const char *file, const char *pw, int flags, int *error, int *handle)
{
	set(handle, 0);
	return set(error, open_refused(file));
}

int pp_lfclose(int h) { return PP_ERR_HANDLE; }
int pp_lfdelete(const char *file, int flags, int type, const char *pw) { return open_refused(file); }
int pp_lfcopy(int h, const char *dest, int type) { return PP_ERR_HANDLE; }
int pp_lflock(int h) { return PP_ERR_HANDLE; }
int pp_lfunlock(int h) { return PP_ERR_HANDLE; }

/* Status, expiry and clock */
int pp_expired(int h) { return 1; }
int pp_valdate(int h) { return PP_ERR_HANDLE; }
int pp_upddate(int h, int flags) { return PP_ERR_HANDLE; }

int pp_daysleft(int h, int *days)
{
	set(days, 0);
	return PP_ERR_HANDLE;
}

int pp_eztrial1test(int h, int *error)
{
	set(error, PP_ERR_HANDLE);
	return 0;
}

/* Licence fields */
int pp_getvarchar(int h, int field, char *buf)
{
	if (buf)
		*buf = 0;
	return PP_ERR_HANDLE;
}

int pp_getvarnum(int h, int field, int *value)
{
	set(value, 0);
	return PP_ERR_HANDLE;
}

int pp_getvardate(int h, int field, int *a, int *b, int *c)
{
	set(a, 0);
	set(b, 0);
	set(c, 0);
	return PP_ERR_HANDLE;
}

int pp_setvarchar(int h, int field, const char *value) { return PP_ERR_HANDLE; }
int pp_setvarnum(int h, int field, int value) { return PP_ERR_HANDLE; }
int pp_setvardate(int h, int field, int a, int b, int c) { return PP_ERR_HANDLE; }

/* Copy protection */
int pp_copycheckth(int h, int action, int compno, int tolerance) { return PP_ERR_HANDLE; }
int pp_copyadd(int h, int flags, int id) { return PP_ERR_HANDLE; }
int pp_copydelete(int h, int id) { return PP_ERR_HANDLE; }
int pp_transfer(int h, const char *file, const char *pw, int compno) { return h ? PP_ERR_HANDLE : open_refused(file); }

int pp_copyget(int h, int slot, int *id)
{
	set(id, 0);
	return PP_ERR_HANDLE;
}

/* This machine's computer number: a hash of its machine id, the algorithms asked for, the drive and the file. */
int pp_compno(int algorithms, const char *drive, const char *file)
{
	unsigned int hash = 2166136261u;
	char id[64] = "";
	const char *parts[3];
	int i;
	FILE *f = fopen("/etc/machine-id", "r");

	if (algorithms == 0)
		return 0;
	if (f) {
		if (!fgets(id, sizeof id, f))
			id[0] = 0;
		fclose(f);
	}
	parts[0] = id;
	parts[1] = drive ? drive : "";
	parts[2] = file ? file : "";
	for (i = 0; i < 3; i++)
		for (const char *p = parts[i]; *p; p++)
			hash = (hash ^ (unsigned char)*p) * 16777619u;
	hash = (hash ^ (unsigned int)algorithms) * 16777619u;
	return (int)(hash & 0x7FFFFFFF);
}

/* Semaphores (network seats) */
int pp_semclose(int sem) { return PP_ERR_HANDLE; }
int pp_semtest(int sem) { return PP_ERR_HANDLE; }

int pp_semopen(int h, int type, const char *path, const char *prefix, int *sem)
{
	set(sem, 0);
	return PP_ERR_HANDLE;
}

int pp_semcount(int h, int type, const char *path, const char *prefix, int *count)
{
	set(count, 0);
	return PP_ERR_HANDLE;
}

int pp_semused(int h, int type, const char *path, const char *prefix, int *count)
{
	set(count, 0);
	return PP_ERR_HANDLE;
}

/* Trigger codes and number encryption */
int pp_cenum(void)
{
	static int seeded;
	if (!seeded) {
		srand((unsigned int)time(NULL) ^ (unsigned int)getpid());
		seeded = 1;
	}
	return 1 + rand() % 16383;
}

int pp_eztrig1(int hwnd, const char *file, const char *pw, int *error)
{
	return set(error, open_refused(file));
}

int pp_eztrig1dlg(int hwnd, int h, int flags, const char *labels, int session, int compno, int seed,
	int regkey2seed, int *event, int *data)
{
	set(event, 0);
	set(data, 0);
	return PP_ERR_HANDLE;
}

int pp_nencrypt(int number, int seed) { return 0; }
int pp_ndecrypt(int number, int seed) { return 0; }
int pp_password(const char *text) { return 0; }
int pp_libtest(int number) { return 0; }

/* The next payment date on day-of-month dop after the given date (LFile passes month, year, day). */
void pp_npdate(int *month, int *year, int *day, int dop)
{
	static const int mdays[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
	int m, y, last;

	if (!month || !year || !day || *month < 1 || *month > 12 || *year < 1 || *day < 1 || dop < 1 || dop > 31)
		return;
	m = *month;
	y = *year;
	for (;;) {
		last = mdays[m - 1] + (m == 2 && y % 4 == 0 && (y % 100 != 0 || y % 400 == 0));
		if ((m != *month || y != *year) || (dop < last ? dop : last) > *day)
			break;
		if (++m > 12) {
			m = 1;
			y++;
		}
	}
	*day = dop < last ? dop : last;
	*month = m;
	*year = y;
}

/* Utilities */
int pp_redir(const char *drive)
{
	struct statfs fs;
	if (!drive || statfs(drive, &fs) != 0)
		return 0;
	switch ((unsigned int)fs.f_type) {
	case 0x6969:		/* NFS */
	case 0x517B:		/* SMB */
	case 0xFF534D42:	/* CIFS */
	case 0xFE534D42:	/* SMB2 */
		return 1;
	}
	return 0;
}

int pp_sysinfo(int flags)
{
	char vendor[128] = "";
	int found = sizeof(void *) == 8 ? 8 : 0;
	FILE *f = fopen("/sys/class/dmi/id/sys_vendor", "r");

	if (f) {
		if (!fgets(vendor, sizeof vendor, f))
			vendor[0] = 0;
		fclose(f);
	}
	if (strstr(vendor, "VMware"))
		found |= 2;
	if (strstr(vendor, "innotek") || strstr(vendor, "VirtualBox"))
		found |= 128;
	if (strstr(vendor, "Microsoft"))
		found |= 32;
	if (strstr(vendor, "Parallels"))
		found |= 1024;
	if (strstr(vendor, "Xen"))
		found |= 2048;
	return found & flags;
}

int pp_gotourl(int hwnd, int h, int flags, const char *url)
{
	pid_t pid;
	char *argv[] = { "xdg-open", (char *)url, NULL };
	if (!url || !*url || posix_spawnp(&pid, "xdg-open", NULL, NULL, argv, environ) != 0)
		return PP_ERR_OPEN;
	return 1;
}
