/*
 * Stand-in for the two KERNEL32.dll calls FENRALIX's LFile reaches under Mono: GetLocaleInfoA (the user's
 * short date and time formats, taken from the C library's locale settings, LC_TIME) and GetDateFormatA
 * (a date laid out by a Windows date picture such as "MM/dd/yyyy"). FENRALIX.dll.config maps KERNEL32.dll here.
 */
#define _GNU_SOURCE
#include <langinfo.h>
#include <locale.h>
#include <stdio.h>
#include <string.h>
#include <time.h>

#define LOCALE_SSHORTDATE 0x1F
#define LOCALE_STIMEFORMAT 0x1003

typedef struct {
	unsigned short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

static locale_t user_locale(void)
{
	static locale_t loc;
	if (!loc)
		loc = newlocale(LC_TIME_MASK, "", (locale_t)0);
	if (!loc)
		loc = newlocale(LC_TIME_MASK, "C", (locale_t)0);
	return loc;
}

/* Copies text to buf (cch chars with the NUL); returns the chars written with the NUL, 0 if too small. */
static int put(const char *text, char *buf, int cch)
{
	int n = (int)strlen(text) + 1;
	if (cch == 0)
		return n;
	if (!buf || n > cch)
		return 0;
	memcpy(buf, text, n);
	return n;
}

/* Turns a strftime format into a Windows picture (%m -> MM, %d -> dd, %Y -> yyyy ...). */
static void picture(const char *f, char *out, size_t size)
{
	size_t n = 0;
	out[0] = 0;
	for (; *f && n + 12 < size; f++) {
		const char *p = NULL;
		if (*f != '%') {
			out[n++] = *f;
			out[n] = 0;
			continue;
		}
		switch (*++f) {
		case 'd': p = "dd"; break;
		case 'e': p = "d"; break;
		case 'm': p = "MM"; break;
		case 'y': p = "yy"; break;
		case 'Y': p = "yyyy"; break;
		case 'D': p = "MM/dd/yy"; break;
		case 'F': p = "yyyy-MM-dd"; break;
		case 'H': p = "HH"; break;
		case 'I': p = "hh"; break;
		case 'M': p = "mm"; break;
		case 'S': p = "ss"; break;
		case 'p': p = "tt"; break;
		case 'T': p = "HH:mm:ss"; break;
		case 'R': p = "HH:mm"; break;
		case 'r': p = "hh:mm:ss tt"; break;
		case '%': p = "%"; break;
		case 0: f--; continue;
		default: continue;
		}
		strcpy(out + n, p);
		n += strlen(p);
	}
}

int GetLocaleInfoA(unsigned int locale, unsigned int type, char *buf, int cch)
{
	char out[128];
	if (type == LOCALE_SSHORTDATE)
		picture(nl_langinfo_l(D_FMT, user_locale()), out, sizeof out);
	else if (type == LOCALE_STIMEFORMAT)
		picture(nl_langinfo_l(T_FMT, user_locale()), out, sizeof out);
	else
		return 0;
	return put(out, buf, cch);
}

int GetDateFormatA(unsigned int locale, unsigned int flags, const SYSTEMTIME *date, const char *format,
	char *buf, int cch)
{
	static const int mdays[] = { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
	char out[256], fmt[128];
	size_t n = 0;
	struct tm tm;

	if (!date || date->wMonth < 1 || date->wMonth > 12 || date->wDay < 1 || date->wYear < 1
		|| date->wDay > mdays[date->wMonth - 1]
		|| (date->wMonth == 2 && date->wDay == 29
			&& !(date->wYear % 4 == 0 && (date->wYear % 100 != 0 || date->wYear % 400 == 0))))
		return 0;
	if (!format || !*format) {
		picture(nl_langinfo_l(D_FMT, user_locale()), fmt, sizeof fmt);
		format = fmt;
	}
	memset(&tm, 0, sizeof tm);
	tm.tm_year = date->wYear - 1900;
	tm.tm_mon = date->wMonth - 1;
	tm.tm_mday = date->wDay;
	tm.tm_hour = 12;
	timegm(&tm);	/* fills in the day of the week */

	while (*format && n + 64 < sizeof out) {
		char c = *format;
		int run = 1;
		if (c == '\'') {
			for (format++; *format && *format != '\''; format++)
				out[n++] = *format;
			if (*format)
				format++;
			continue;
		}
		while (format[run] == c)
			run++;
		format += run;
		if (c == 'd' && run <= 2)
			n += sprintf(out + n, run == 1 ? "%d" : "%02d", date->wDay);
		else if (c == 'd')
			n += sprintf(out + n, "%s", nl_langinfo_l((run == 3 ? ABDAY_1 : DAY_1) + tm.tm_wday, user_locale()));
		else if (c == 'M' && run <= 2)
			n += sprintf(out + n, run == 1 ? "%d" : "%02d", date->wMonth);
		else if (c == 'M')
			n += sprintf(out + n, "%s", nl_langinfo_l((run == 3 ? ABMON_1 : MON_1) + tm.tm_mon, user_locale()));
		else if (c == 'y' && run <= 2)
			n += sprintf(out + n, run == 1 ? "%d" : "%02d", date->wYear % 100);
		else if (c == 'y')
			n += sprintf(out + n, "%d", date->wYear);
		else
			while (run--)
				out[n++] = c;
	}
	out[n] = 0;
	return put(out, buf, cch);
}
