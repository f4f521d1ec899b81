/* Stand-in for wininet.dll's FTP functions the designer's FtpAccess calls: each call is handed on
 * to libcurl. Errors come back as wininet's codes in errno (Mono's SetLastError reads errno). */
#include <curl/curl.h>
#include <errno.h>
#include <fnmatch.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_NO_MORE_FILES 18
#define ERROR_INTERNET_TIMEOUT 12002
#define ERROR_INTERNET_EXTENDED_ERROR 12003
#define ERROR_INTERNET_NAME_NOT_RESOLVED 12007
#define ERROR_INTERNET_INCORRECT_PASSWORD 12014
#define ERROR_INTERNET_CANNOT_CONNECT 12029
#define ERROR_INTERNET_CONNECTION_ABORTED 12030
#define INTERNET_OPTION_CONNECT_TIMEOUT 2
#define INTERNET_FLAG_PASSIVE 0x08000000
#define GENERIC_WRITE 0x40000000

typedef struct {
	char *data;
	size_t size, pos;
} buffer_t;

typedef struct handle {
	int kind;                    /* 0 session, 1 connection, 2 find, 3 file */
	long timeout_ms;
	char url[600];               /* connection: ftp://host:port */
	char user[128], password[128];
	int passive;
	struct handle *conn;         /* find, file: their connection */
	char path[512];              /* file: remote path */
	int write;                   /* file: open for writing */
	buffer_t buf;                /* file: contents; find: names, '\0' separated */
} handle_t;

typedef struct {
	uint32_t attributes;
	uint32_t times[6];
	uint32_t size_high, size_low, reserved0, reserved1;
	char name[260];
	char alternate[14];
} find_data_t;

static char s_response[256];

static size_t to_buffer(char *p, size_t size, size_t n, void *user)
{
	buffer_t *b = user;
	char *d = realloc(b->data, b->size + size * n + 1);
	if (!d)
		return 0;
	memcpy(d + b->size, p, size * n);
	b->data = d;
	b->size += size * n;
	b->data[b->size] = 0;
	return size * n;
}

static size_t from_buffer(char *p, size_t size, size_t n, void *user)
{
	buffer_t *b = user;
	size_t len = b->size - b->pos < size * n ? b->size - b->pos : size * n;
	memcpy(p, b->data + b->pos, len);
	b->pos += len;
	return len;
}

/* A curl handle on a path of the connection's server. */
static CURL *easy(handle_t *c, const char *path)
{
	char url[1200];
	CURL *e = curl_easy_init();
	snprintf(url, sizeof url, "%s%s%s", c->url, path[0] == '/' ? "" : "/", path);
	curl_easy_setopt(e, CURLOPT_URL, url);
	curl_easy_setopt(e, CURLOPT_USERNAME, c->user);
	curl_easy_setopt(e, CURLOPT_PASSWORD, c->password);
	curl_easy_setopt(e, CURLOPT_CONNECTTIMEOUT_MS, c->timeout_ms > 0 ? c->timeout_ms : 30000L);
	if (!c->passive)
		curl_easy_setopt(e, CURLOPT_FTPPORT, "-");
	return e;
}

/* Runs a transfer; gives 0 or the wininet error code, and keeps the server's last reply. */
static int perform(CURL *e)
{
	long code = 0;
	CURLcode r = curl_easy_perform(e);
	curl_easy_getinfo(e, CURLINFO_RESPONSE_CODE, &code);
	curl_easy_cleanup(e);
	snprintf(s_response, sizeof s_response, "%ld %s", code, curl_easy_strerror(r));
	switch (r) {
	case CURLE_OK: return 0;
	case CURLE_COULDNT_RESOLVE_HOST: return ERROR_INTERNET_NAME_NOT_RESOLVED;
	case CURLE_COULDNT_CONNECT: return ERROR_INTERNET_CANNOT_CONNECT;
	case CURLE_OPERATION_TIMEDOUT: return ERROR_INTERNET_TIMEOUT;
	case CURLE_LOGIN_DENIED: return ERROR_INTERNET_INCORRECT_PASSWORD;
	case CURLE_REMOTE_FILE_NOT_FOUND: return ERROR_FILE_NOT_FOUND;
	case CURLE_QUOTE_ERROR: return code == 550 ? ERROR_FILE_NOT_FOUND : ERROR_INTERNET_EXTENDED_ERROR;
	case CURLE_SEND_ERROR: case CURLE_RECV_ERROR: return ERROR_INTERNET_CONNECTION_ABORTED;
	default: return ERROR_INTERNET_EXTENDED_ERROR;
	}
}

static int fail(int code) { errno = code; return 0; }
static void *fail_null(int code) { errno = code; return NULL; }

int InternetGetConnectedState(uint32_t *flags, uint32_t reserved) { (void)reserved; *flags = 0; return 1; }

int InternetGetLastResponseInfo(uint32_t *error, char *buffer, uint32_t *length)
{
	size_t len = strlen(s_response);
	*error = 0;
	if (buffer && *length > len)
		strcpy(buffer, s_response);
	*length = (uint32_t)len;
	return 1;
}

void *InternetOpen(const char *agent, uint32_t access, const char *proxy, const char *bypass, uint32_t flags)
{
	(void)agent; (void)access; (void)proxy; (void)bypass; (void)flags;
	curl_global_init(CURL_GLOBAL_DEFAULT);
	return calloc(1, sizeof(handle_t));
}

int InternetSetOption(handle_t *h, uint32_t option, void *value, int length)
{
	(void)length;
	if (h && option == INTERNET_OPTION_CONNECT_TIMEOUT)
		h->timeout_ms = *(int *)value;
	return 1;
}

void *InternetSetStatusCallback(handle_t *h, void *callback) { (void)h; (void)callback; return NULL; }

/* Logs on to the server at once, as wininet does for FTP. */
void *InternetConnect(handle_t *session, const char *server, uint16_t port, const char *user, const char *password,
	uint32_t service, uint32_t flags, void *context)
{
	(void)service; (void)context;
	handle_t *c = calloc(1, sizeof(handle_t));
	c->kind = 1;
	c->timeout_ms = session->timeout_ms;
	c->passive = (flags & INTERNET_FLAG_PASSIVE) != 0;
	snprintf(c->url, sizeof c->url, "ftp://%s:%u", server, port ? port : 21);
	snprintf(c->user, sizeof c->user, "%s", user && *user ? user : "anonymous");
	snprintf(c->password, sizeof c->password, "%s", password ? password : "");
	CURL *e = easy(c, "/");
	curl_easy_setopt(e, CURLOPT_NOBODY, 1L);
	int r = perform(e);
	if (r) {
		free(c);
		return fail_null(r);
	}
	return c;
}

int FtpSetCurrentDirectory(handle_t *c, const char *path) { (void)c; (void)path; return fail(ERROR_INTERNET_EXTENDED_ERROR); }

static int next_match(handle_t *f, find_data_t *data)
{
	const char *pattern = strrchr(f->path, '/') ? strrchr(f->path, '/') + 1 : f->path;
	while (f->buf.pos < f->buf.size) {
		char *name = f->buf.data + f->buf.pos;
		f->buf.pos += strlen(name) + 1;
		if (*name && fnmatch(pattern, name, 0) == 0) {
			memset(data, 0, sizeof *data);
			data->attributes = 0x80;
			snprintf(data->name, sizeof data->name, "%s", name);
			return 1;
		}
	}
	return 0;
}

/* Lists the folder of a search path ("/dir/pattern") and gives the names that match. */
void *FtpFindFirstFile(handle_t *c, const char *search, find_data_t *data, uint32_t flags, void *context)
{
	(void)flags; (void)context;
	char dir[512];
	handle_t *f = calloc(1, sizeof(handle_t));
	f->kind = 2;
	snprintf(f->path, sizeof f->path, "%s", search);
	snprintf(dir, sizeof dir, "%s", search);
	char *slash = strrchr(dir, '/');
	if (slash)
		slash[1] = 0;
	else
		strcpy(dir, "/");
	CURL *e = easy(c, dir);
	curl_easy_setopt(e, CURLOPT_DIRLISTONLY, 1L);
	curl_easy_setopt(e, CURLOPT_WRITEFUNCTION, to_buffer);
	curl_easy_setopt(e, CURLOPT_WRITEDATA, &f->buf);
	int r = perform(e);
	for (size_t i = 0; i < f->buf.size; i++)
		if (f->buf.data[i] == '\r' || f->buf.data[i] == '\n')
			f->buf.data[i] = 0;
	if (r || !next_match(f, data)) {
		free(f->buf.data);
		free(f);
		return fail_null(r && r != ERROR_FILE_NOT_FOUND ? r : ERROR_NO_MORE_FILES);
	}
	return f;
}

int InternetFindNextFile(handle_t *f, find_data_t *data)
{
	return next_match(f, data) ? 1 : fail(ERROR_NO_MORE_FILES);
}

int FtpGetFile(handle_t *c, const char *remote, const char *local, int fail_if_exists, uint32_t attributes, uint32_t flags, void *context)
{
	(void)attributes; (void)flags; (void)context;
	buffer_t b = { 0 };
	FILE *out;
	if (fail_if_exists && (out = fopen(local, "rb")) != NULL) {
		fclose(out);
		return fail(80); /* ERROR_FILE_EXISTS */
	}
	CURL *e = easy(c, remote);
	curl_easy_setopt(e, CURLOPT_WRITEFUNCTION, to_buffer);
	curl_easy_setopt(e, CURLOPT_WRITEDATA, &b);
	int r = perform(e);
	if (!r && (out = fopen(local, "wb")) != NULL) {
		if (b.size)
			fwrite(b.data, 1, b.size, out);
		fclose(out);
	} else if (!r)
		r = ERROR_FILE_NOT_FOUND;
	free(b.data);
	return r ? fail(r) : 1;
}

static int upload(handle_t *c, const char *remote, buffer_t *b)
{
	b->pos = 0;
	CURL *e = easy(c, remote);
	curl_easy_setopt(e, CURLOPT_UPLOAD, 1L);
	curl_easy_setopt(e, CURLOPT_READFUNCTION, from_buffer);
	curl_easy_setopt(e, CURLOPT_READDATA, b);
	curl_easy_setopt(e, CURLOPT_INFILESIZE_LARGE, (curl_off_t)b->size);
	return perform(e);
}

int FtpPutFile(handle_t *c, const char *local, const char *remote, uint32_t flags, void *context)
{
	(void)flags; (void)context;
	buffer_t b = { 0 };
	char chunk[65536];
	size_t n;
	FILE *in = fopen(local, "rb");
	if (!in)
		return fail(ERROR_FILE_NOT_FOUND);
	while ((n = fread(chunk, 1, sizeof chunk, in)) > 0)
		to_buffer(chunk, 1, n, &b);
	fclose(in);
	int r = upload(c, remote, &b);
	free(b.data);
	return r ? fail(r) : 1;
}

/* A file opened for reading is fetched whole; one opened for writing is sent when it is closed. */
void *FtpOpenFile(handle_t *c, const char *remote, uint32_t access, uint32_t flags, void *context)
{
	(void)flags; (void)context;
	handle_t *f = calloc(1, sizeof(handle_t));
	f->kind = 3;
	f->conn = c;
	f->write = (access & GENERIC_WRITE) != 0;
	snprintf(f->path, sizeof f->path, "%s", remote);
	if (!f->write) {
		CURL *e = easy(c, remote);
		curl_easy_setopt(e, CURLOPT_WRITEFUNCTION, to_buffer);
		curl_easy_setopt(e, CURLOPT_WRITEDATA, &f->buf);
		int r = perform(e);
		if (r) {
			free(f->buf.data);
			free(f);
			return fail_null(r);
		}
	}
	return f;
}

int InternetReadFile(handle_t *f, void *buffer, uint32_t count, uint32_t *read)
{
	*read = (uint32_t)from_buffer(buffer, 1, count, &f->buf);
	return 1;
}

int InternetWriteFile(handle_t *f, const void *buffer, uint32_t count, uint32_t *written)
{
	to_buffer((char *)buffer, 1, count, &f->buf);
	*written = count;
	return 1;
}

int FtpDeleteFile(handle_t *c, const char *path)
{
	char command[600];
	struct curl_slist *quote;
	snprintf(command, sizeof command, "DELE %s", path);
	quote = curl_slist_append(NULL, command);
	CURL *e = easy(c, "/");
	curl_easy_setopt(e, CURLOPT_NOBODY, 1L);
	curl_easy_setopt(e, CURLOPT_QUOTE, quote);
	int r = perform(e);
	curl_slist_free_all(quote);
	return r ? fail(r) : 1;
}

int InternetCloseHandle(handle_t *h)
{
	int r = 0;
	if (!h)
		return fail(6); /* ERROR_INVALID_HANDLE */
	if (h->kind == 3 && h->write)
		r = upload(h->conn, h->path, &h->buf);
	free(h->buf.data);
	free(h);
	return r ? fail(r) : 1;
}

void *InternetOpenUrl(handle_t *s, const char *url, const char *headers, int length, uint32_t flags, void *context)
{
	(void)s; (void)url; (void)headers; (void)length; (void)flags; (void)context;
	return fail_null(ERROR_INTERNET_EXTENDED_ERROR);
}
