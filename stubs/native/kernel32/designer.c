/* Stand-in for the kernel32.dll calls of the designer plug-in (023): module lookup, locale code
   pages, profile settings, system messages and library loading, done the plain Linux way. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>

/* No Windows modules are loaded in this process. */
void *GetModuleHandle(const char *name) { (void)name; return NULL; }
void *GetModuleHandleW(const char *name) { (void)name; return NULL; }
int GetModuleFileName(void *module, char *buf, int size) { (void)module; if (size > 0) buf[0] = 0; return 0; }

#define LOCALE_SYSTEM_DEFAULT 0x800
#define LOCALE_IDEFAULTANSICODEPAGE 0x1004

/* Primary language of the system locale ($LC_ALL, $LC_CTYPE or $LANG, e.g. "de_DE.UTF-8"). */
static int system_language(void)
{
	static const struct { const char *code; int lang; } map[] = {
		{"ja", 0x11}, {"zh", 0x04}, {"ko", 0x12}, {"ru", 0x19}, {"bg", 0x02}, {"uk", 0x22}, {"pl", 0x15},
		{"cs", 0x05}, {"hu", 0x0e}, {"sk", 0x1b}, {"sl", 0x24}, {"hr", 0x1a}, {"ro", 0x18}, {"el", 0x08},
		{"tr", 0x1f}, {"he", 0x0d}, {"ar", 0x01}, {"lt", 0x27}, {"lv", 0x26}, {"et", 0x25}, {"vi", 0x2a},
		{"th", 0x1e}, {"de", 0x07}, {"en", 0x09}, {"fr", 0x0c}, {"it", 0x10}, {"nl", 0x13}, {"es", 0x0a}};
	const char *env = getenv("LC_ALL");
	if (!env || !*env) env = getenv("LC_CTYPE");
	if (!env || !*env) env = getenv("LANG");
	if (env)
		for (size_t i = 0; i < sizeof map / sizeof map[0]; i++)
			if (strncmp(env, map[i].code, 2) == 0)
				return map[i].lang;
	return 0x09;
}

/* The ANSI code page Windows gives a language. */
static int ansi_code_page(int lang)
{
	switch (lang) {
	case 0x11: return 932;
	case 0x04: return 936;
	case 0x12: return 949;
	case 0x19: case 0x02: case 0x22: return 1251;
	case 0x15: case 0x05: case 0x0e: case 0x1b: case 0x24: case 0x1a: case 0x18: return 1250;
	case 0x08: return 1253;
	case 0x1f: return 1254;
	case 0x0d: return 1255;
	case 0x01: return 1256;
	case 0x27: case 0x26: case 0x25: return 1257;
	case 0x2a: return 1258;
	case 0x1e: return 874;
	default: return 1252;
	}
}

int GetLocaleInfo(uint32_t lcid, uint32_t lctype, char *data, int size)
{
	char buf[16];
	if (lctype != LOCALE_IDEFAULTANSICODEPAGE)
		return 0;
	int lang = lcid == LOCALE_SYSTEM_DEFAULT ? system_language() : (int)(lcid & 0x3ff);
	int n = snprintf(buf, sizeof buf, "%d", ansi_code_page(lang));
	if (size > n) {
		memcpy(data, buf, n + 1);
		return n + 1;
	}
	return 0;
}

/* There is no win.ini: every setting has its default. */
int GetProfileInt(const char *app, const char *key, int def) { (void)app; (void)key; return def; }

uint32_t FormatMessage(uint32_t flags, void *source, uint32_t id, uint32_t lang, char *buf, uint32_t size, void *args)
{
	(void)flags; (void)source; (void)lang; (void)args;
	if (size == 0 || buf == NULL) return 0;
	return (uint32_t)snprintf(buf, size, "Error %u", id);
}

void *LocalFree(void *mem) { (void)mem; return NULL; }
void *LoadLibraryEx(const char *name, void *file, uint32_t flags) { (void)name; (void)file; (void)flags; return NULL; }
void FreeLibrary(void *module) { (void)module; }
