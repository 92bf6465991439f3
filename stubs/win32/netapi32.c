/*
 * Stand-in for the Windows netapi32.dll functions that the project declares (built into
 * libnetapi32.so, which Mono loads for "netapi32.dll"): NetServerEnum, NetServerGetInfo,
 * NetShareEnum, NetShareGetInfo, NetShareAdd, NetShareDel, NetDfsEnum, NetDfsGetInfo,
 * DsGetDcNameW, NetUserEnum, NetLocalGroupEnum and NetApiBufferFree.
 *
 * It answers from the network table (stubs/network.tbl; its format is described at its top and
 * in the README), read from $DFSSHARP_NETWORK_TABLE, else network.tbl beside this library, else
 * ../stubs/network.tbl from it; the table is read again when the file changes. NetShareAdd and
 * NetShareDel rewrite the table's share lines. Each share with a local folder is made reachable
 * under the path that Mono maps \\machine\share to (MONO_IOMAP=all): a symbolic link
 * /<machine>/<share> to the folder, made when the table is read (where / is writable). A
 * machine's drive shares are its X$ shares: a share in or below the folder of one reports its path
 * as Windows does (C:\data), and NetShareAdd takes such a path back to that folder.
 *
 * Structures have Windows' 64-bit layouts, strings are UTF-16, and every buffer handed out is one
 * block (structures first, their strings after them) that NetApiBufferFree frees.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <errno.h>
#include <limits.h>
#include <stddef.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef uint32_t DWORD;
typedef uint16_t WCHAR;
typedef WCHAR *LPWSTR;
typedef const WCHAR *LPCWSTR;
typedef uint8_t BYTE;
typedef int32_t NET_API_STATUS;

typedef struct { uint32_t Data1; uint16_t Data2; uint16_t Data3; uint8_t Data4[8]; } GUID;

#define NERR_Success 0
#define ERROR_BAD_NETPATH 53
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INVALID_LEVEL 124
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_NO_SUCH_DOMAIN 1355
#define ERROR_NO_BROWSER_SERVERS_FOUND 6118
#define NERR_UnknownDevDir 2116
#define NERR_DuplicateShare 2118
#define NERR_NetNameNotFound 2310
#define NERR_DfsNoSuchVolume 2662

#define MAX_PREFERRED_LENGTH ((DWORD)-1)
#define SV_TYPE_DOMAIN_ENUM 0x80000000u
#define STYPE_DISKTREE 0
#define STYPE_PRINTQ 1
#define STYPE_DEVICE 2
#define STYPE_IPC 3
#define STYPE_SPECIAL 0x80000000u
#define SHI_USES_UNLIMITED ((DWORD)-1)
#define DFS_VOLUME_STATE_OK 1
#define DFS_VOLUME_FLAVOR_STANDALONE 0x100
#define DFS_STORAGE_STATE_ONLINE 2
#define DS_INET_ADDRESS 1
#define DS_PDC_FLAG 0x1
#define DS_GC_FLAG 0x4
#define DS_LDAP_FLAG 0x8
#define DS_DS_FLAG 0x10
#define DS_KDC_FLAG 0x20
#define DS_WRITABLE_FLAG 0x100
#define DS_DNS_CONTROLLER_FLAG 0x20000000
#define DS_DNS_DOMAIN_FLAG 0x40000000
#define DS_DNS_FOREST_FLAG 0x80000000u
#define DS_RETURN_FLAT_NAME 0x80000000u

/* Windows' structures (64-bit) */
typedef struct { DWORD sv100_platform_id; LPWSTR sv100_name; } SERVER_INFO_100;
typedef struct { DWORD sv101_platform_id; LPWSTR sv101_name; DWORD sv101_version_major; DWORD sv101_version_minor;
	DWORD sv101_type; LPWSTR sv101_comment; } SERVER_INFO_101;
typedef struct { DWORD sv102_platform_id; LPWSTR sv102_name; DWORD sv102_version_major; DWORD sv102_version_minor;
	DWORD sv102_type; LPWSTR sv102_comment; DWORD sv102_users; int32_t sv102_disc; int32_t sv102_hidden;
	DWORD sv102_announce; DWORD sv102_anndelta; DWORD sv102_licenses; LPWSTR sv102_userpath; } SERVER_INFO_102;
typedef struct { LPWSTR shi0_netname; } SHARE_INFO_0;
typedef struct { LPWSTR usri0_name; } USER_INFO_0;
typedef struct { LPWSTR shi1_netname; DWORD shi1_type; LPWSTR shi1_remark; } SHARE_INFO_1;
typedef struct { LPWSTR shi2_netname; DWORD shi2_type; LPWSTR shi2_remark; DWORD shi2_permissions; DWORD shi2_max_uses;
	DWORD shi2_current_uses; LPWSTR shi2_path; LPWSTR shi2_passwd; } SHARE_INFO_2;
typedef struct { LPWSTR shi501_netname; DWORD shi501_type; LPWSTR shi501_remark; DWORD shi501_flags; } SHARE_INFO_501;
typedef struct { LPWSTR shi502_netname; DWORD shi502_type; LPWSTR shi502_remark; DWORD shi502_permissions;
	DWORD shi502_max_uses; DWORD shi502_current_uses; LPWSTR shi502_path; LPWSTR shi502_passwd; DWORD shi502_reserved;
	void *shi502_security_descriptor; } SHARE_INFO_502;
typedef struct { DWORD State; LPWSTR ServerName; LPWSTR ShareName; } DFS_STORAGE_INFO;
typedef struct { LPWSTR EntryPath; } DFS_INFO_1;
typedef struct { LPWSTR EntryPath; LPWSTR Comment; DWORD State; DWORD NumberOfStorages; } DFS_INFO_2;
typedef struct { LPWSTR EntryPath; LPWSTR Comment; DWORD State; DWORD NumberOfStorages; DFS_STORAGE_INFO *Storage; } DFS_INFO_3;
typedef struct { LPWSTR EntryPath; LPWSTR Comment; DWORD State; DWORD Timeout; GUID Guid; DWORD NumberOfStorages;
	DFS_STORAGE_INFO *Storage; } DFS_INFO_4;
typedef struct { LPWSTR Comment; } DFS_INFO_100;
typedef struct { LPWSTR FtDfsName; } DFS_INFO_200;
typedef struct { DWORD Flags; LPWSTR DfsName; } DFS_INFO_300;
typedef struct { LPWSTR DomainControllerName; LPWSTR DomainControllerAddress; DWORD DomainControllerAddressType;
	GUID DomainGuid; LPWSTR DomainName; LPWSTR DnsForestName; DWORD Flags; LPWSTR DcSiteName; LPWSTR ClientSiteName; }
	DOMAIN_CONTROLLER_INFOW;

/* ---------------------------------------------------------------------------------------------
 * UTF-16 strings
 */

/* Decodes one UTF-8 sequence; returns the code point and advances *pp. */
static uint32_t utf8_next(const unsigned char **pp)
{
	const unsigned char *p = *pp;
	uint32_t c = *p++;
	int n = 0;
	if (c >= 0xF0) { c &= 0x07; n = 3; }
	else if (c >= 0xE0) { c &= 0x0F; n = 2; }
	else if (c >= 0xC0) { c &= 0x1F; n = 1; }
	while (n-- > 0 && (*p & 0xC0) == 0x80)
		c = (c << 6) | (*p++ & 0x3F);
	*pp = p;
	return c;
}

/* The number of UTF-16 units of a UTF-8 string, without the terminator. */
static size_t u16_length(const char *s)
{
	const unsigned char *p = (const unsigned char *)s;
	size_t n = 0;
	while (*p)
		n += utf8_next(&p) >= 0x10000 ? 2 : 1;
	return n;
}

static void utf8_to_u16(const char *s, WCHAR *out)
{
	const unsigned char *p = (const unsigned char *)s;
	while (*p)
	{
		uint32_t c = utf8_next(&p);
		if (c >= 0x10000)
		{
			c -= 0x10000;
			*out++ = (WCHAR)(0xD800 + (c >> 10));
			*out++ = (WCHAR)(0xDC00 + (c & 0x3FF));
		}
		else
			*out++ = (WCHAR)c;
	}
	*out = 0;
}

/* A UTF-8 copy of a UTF-16 string (NULL for NULL); the caller frees it. */
static char *u16_to_utf8(LPCWSTR w)
{
	if (w == NULL)
		return NULL;
	size_t n = 0;
	while (w[n])
		n++;
	char *s = malloc(n * 3 + 1), *o = s;
	for (size_t i = 0; i < n; i++)
	{
		uint32_t c = w[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
		if (c < 0x80) *o++ = (char)c;
		else if (c < 0x800) { *o++ = (char)(0xC0 | (c >> 6)); *o++ = (char)(0x80 | (c & 0x3F)); }
		else if (c < 0x10000) { *o++ = (char)(0xE0 | (c >> 12)); *o++ = (char)(0x80 | ((c >> 6) & 0x3F)); *o++ = (char)(0x80 | (c & 0x3F)); }
		else { *o++ = (char)(0xF0 | (c >> 18)); *o++ = (char)(0x80 | ((c >> 12) & 0x3F)); *o++ = (char)(0x80 | ((c >> 6) & 0x3F)); *o++ = (char)(0x80 | (c & 0x3F)); }
	}
	*o = 0;
	return s;
}

/* ---------------------------------------------------------------------------------------------
 * Buffers: one block, structures first and their strings after them. A packer without a base
 * only measures (its structures go to a scratch block).
 */
typedef struct
{
	BYTE *base;
	size_t pos;
} Packer;

static BYTE s_scratch[65536];

static void *pk_alloc(Packer *p, size_t size)
{
	p->pos = (p->pos + 7) & ~(size_t)7;
	void *r;
	if (p->base)
		r = p->base + p->pos;
	else
	{
		memset(s_scratch, 0, size < sizeof(s_scratch) ? size : sizeof(s_scratch));
		r = s_scratch;
	}
	p->pos += size;
	return r;
}

static LPWSTR pk_str(Packer *p, const char *s)
{
	if (s == NULL)
		return NULL;
	size_t n = (u16_length(s) + 1) * sizeof(WCHAR);
	LPWSTR r = NULL;
	if (p->base)
	{
		r = (LPWSTR)(p->base + p->pos);
		utf8_to_u16(s, r);
	}
	p->pos += n;
	return r;
}

/* Fills the structure at slot for entry i, placing its strings with the packer. */
typedef void (*FillFn)(Packer *p, void *slot, int i);

/*
 * Packs the entries items[from..count) into one buffer, as many as prefmaxlen allows (at least
 * one): ERROR_MORE_DATA when some are left, *next then being the index to resume at.
 */
static NET_API_STATUS pack_list(const int *items, int count, int from, size_t size, FillFn fill, DWORD prefmaxlen,
	BYTE **out, DWORD *read, DWORD *next)
{
	*out = NULL;
	*read = 0;
	*next = 0;
	if (from >= count)
		return NERR_Success;
	size_t total = 0;
	int n = 0;
	for (int i = from; i < count; i++)
	{
		Packer m = { NULL, 0 };
		pk_alloc(&m, size);
		fill(&m, s_scratch, items[i]);
		if (n > 0 && prefmaxlen != MAX_PREFERRED_LENGTH && total + m.pos > prefmaxlen)
			break;
		total += m.pos + 8;
		n++;
	}
	Packer p = { calloc(1, total + 8), 0 };
	if (p.base == NULL)
		return ERROR_NOT_ENOUGH_MEMORY;
	BYTE *array = pk_alloc(&p, size * n);
	for (int i = 0; i < n; i++)
		fill(&p, array + size * i, items[from + i]);
	*out = p.base;
	*read = (DWORD)n;
	if (from + n < count)
	{
		*next = (DWORD)(from + n);
		return ERROR_MORE_DATA;
	}
	return NERR_Success;
}

/*
 * Packs the entries 0..n-1 of a table list that belong to machine m, for an Enum function with a
 * resume handle.
 */
static NET_API_STATUS pack_machine_list(int n, int (*belongs)(int i, int m), int m, size_t size, FillFn fill,
	DWORD prefmaxlen, BYTE **bufptr, DWORD *entriesread, DWORD *totalentries, DWORD *resume_handle)
{
	int *items = calloc((size_t)n + 1, sizeof(int));
	int count = 0;
	for (int i = 0; i < n; i++)
		if (belongs(i, m))
			items[count++] = i;
	int from = resume_handle ? (int)*resume_handle : 0;
	DWORD next;
	NET_API_STATUS r = pack_list(items, count, from, size, fill, prefmaxlen, bufptr, entriesread, &next);
	*totalentries = (DWORD)count;
	if (resume_handle)
		*resume_handle = next;
	free(items);
	return r;
}

/* Packs one entry. */
static NET_API_STATUS pack_one(size_t size, FillFn fill, int item, BYTE **out)
{
	DWORD read, next;
	int items[1] = { item };
	return pack_list(items, 1, 0, size, fill, MAX_PREFERRED_LENGTH, out, &read, &next);
}

/* ---------------------------------------------------------------------------------------------
 * The network table
 */
typedef struct { char *flat, *dns, *dc, *ldap; } Domain;
typedef struct { char *name, *address, *aliases, *domain, *comment; DWORD platform, major, minor, type; } Machine;
typedef struct { int machine; char *name, *folder, *remark; DWORD type; } Share;
typedef struct { char *path, *comment; int root; int ntargets; char **targets; } DfsEntry;
typedef struct { int machine, group; char *name; } Account;

#define MAX_FIELDS 32

static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static char s_path[PATH_MAX];
static char s_dir[PATH_MAX];
static struct stat s_stat;
static char s_host[256];
static Domain *s_domains;
static int s_ndomains;
static Machine *s_machines;
static int s_nmachines;
static Share *s_shares;
static int s_nshares;
static DfsEntry *s_dfs;
static int s_ndfs;
static Account *s_accounts;
static int s_naccounts;

/* Splits a line into blank-separated fields; a field in double quotes may hold blanks. */
static int split_fields(char *line, char **fields)
{
	int n = 0;
	char *p = line;
	while (n < MAX_FIELDS)
	{
		while (*p == ' ' || *p == '\t' || *p == '\r' || *p == '\n')
			p++;
		if (*p == 0 || (n == 0 && *p == '#'))
			break;
		if (*p == '"')
		{
			fields[n++] = ++p;
			while (*p && *p != '"')
				p++;
		}
		else
		{
			fields[n++] = p;
			while (*p && *p != ' ' && *p != '\t' && *p != '\r' && *p != '\n')
				p++;
		}
		if (*p)
			*p++ = 0;
	}
	return n;
}

static char *dup_field(const char *s)
{
	return (s == NULL || strcmp(s, "-") == 0) ? NULL : strdup(s);
}

static char *local_folder(const char *s)
{
	if (s == NULL || strcmp(s, "-") == 0)
		return NULL;
	if (s[0] == '/')
		return strdup(s);
	char *r = malloc(strlen(s_dir) + strlen(s) + 2);
	sprintf(r, "%s/%s", s_dir, s);
	return r;
}

static DWORD share_type(const char *s)
{
	DWORD t = STYPE_DISKTREE;
	if (strncmp(s, "print", 5) == 0) t = STYPE_PRINTQ;
	else if (strncmp(s, "device", 6) == 0) t = STYPE_DEVICE;
	else if (strncmp(s, "ipc", 3) == 0) t = STYPE_IPC;
	if (strstr(s, ",special"))
		t |= STYPE_SPECIAL;
	return t;
}

static const char *share_type_name(DWORD t)
{
	static const char *names[] = { "disk", "print", "device", "ipc", "disk,special", "print,special", "device,special", "ipc,special" };
	return names[(t & 3) + ((t & STYPE_SPECIAL) ? 4 : 0)];
}

static void free_table(void)
{
	for (int i = 0; i < s_ndomains; i++)
	{
		free(s_domains[i].flat); free(s_domains[i].dns); free(s_domains[i].dc); free(s_domains[i].ldap);
	}
	for (int i = 0; i < s_nmachines; i++)
	{
		free(s_machines[i].name); free(s_machines[i].address); free(s_machines[i].aliases);
		free(s_machines[i].domain); free(s_machines[i].comment);
	}
	for (int i = 0; i < s_nshares; i++)
	{
		free(s_shares[i].name); free(s_shares[i].folder); free(s_shares[i].remark);
	}
	for (int i = 0; i < s_ndfs; i++)
	{
		free(s_dfs[i].path); free(s_dfs[i].comment);
		for (int j = 0; j < s_dfs[i].ntargets; j++)
			free(s_dfs[i].targets[j]);
		free(s_dfs[i].targets);
	}
	for (int i = 0; i < s_naccounts; i++)
		free(s_accounts[i].name);
	free(s_domains); free(s_machines); free(s_shares); free(s_dfs); free(s_accounts);
	s_domains = NULL; s_machines = NULL; s_shares = NULL; s_dfs = NULL; s_accounts = NULL;
	s_ndomains = s_nmachines = s_nshares = s_ndfs = s_naccounts = 0;
}

static int streq(const char *a, const char *b)
{
	return a != NULL && b != NULL && strcasecmp(a, b) == 0;
}

/* The table's name of a machine: "." is this machine under its host name. */
static const char *machine_name(const char *s)
{
	return strcmp(s, ".") == 0 ? s_host : s;
}

/* Whether a name is one of a comma-separated list. */
static int in_list(const char *list, const char *name, size_t len)
{
	const char *p = list;
	while (p && *p)
	{
		const char *e = strchr(p, ',');
		size_t n = e ? (size_t)(e - p) : strlen(p);
		if (n == len && strncasecmp(p, name, len) == 0)
			return 1;
		p = e ? e + 1 : NULL;
	}
	return 0;
}

/*
 * The machine of the table that a server name names: no name is this machine; a name may start
 * with \\, be the machine's name, an alias, its address or a DNS name whose first label is one of
 * these (this machine is also localhost and 127.0.0.1). -1 when none.
 */
static int find_machine(const char *name)
{
	if (name == NULL || *name == 0)
		name = s_host;
	while (*name == '\\' || *name == '/')
		name++;
	size_t len = strlen(name);
	while (len > 0 && name[len - 1] == '.')
		len--;
	int numeric = strspn(name, "0123456789.:") >= len;
	size_t label = numeric ? len : strcspn(name, ".");
	if (label > len)
		label = len;
	for (int i = 0; i < s_nmachines; i++)
	{
		Machine *m = &s_machines[i];
		const char *mn = m->name;
		int self = strcasecmp(mn, s_host) == 0;
		if (numeric)
		{
			if ((m->address && strlen(m->address) == len && strncmp(m->address, name, len) == 0)
				|| (self && (strncmp(name, "127.0.0.1", len) == 0 || strncmp(name, "::1", len) == 0) && len >= 3))
				return i;
			continue;
		}
		if ((strlen(mn) == len && strncasecmp(mn, name, len) == 0)
			|| (strlen(mn) == label && strncasecmp(mn, name, label) == 0)
			|| in_list(m->aliases, name, len) || in_list(m->aliases, name, label)
			|| (self && (in_list("localhost", name, label))))
			return i;
	}
	return -1;
}

/* Makes each share's folder reachable as /<machine>/<share>, the path Mono maps \\machine\share to. */
static void link_share(const char *machine, const Share *sh, int remove)
{
	char dir[PATH_MAX], link[PATH_MAX + 300], target[PATH_MAX];
	snprintf(dir, sizeof(dir), "/%s", machine);
	if (strchr(machine, '/') || strcmp(machine, ".") == 0 || strchr(sh->name, '/') || sh->folder == NULL)
		return;
	snprintf(link, sizeof(link), "%s/%s", dir, sh->name);
	struct stat st;
	if (lstat(link, &st) == 0)
	{
		if (!S_ISLNK(st.st_mode))
			return;
		ssize_t n = readlink(link, target, sizeof(target) - 1);
		target[n < 0 ? 0 : n] = 0;
		if (!remove && strcmp(target, sh->folder) == 0)
			return;
		unlink(link);
	}
	if (remove)
		return;
	mkdir(dir, 0755);
	if (symlink(sh->folder, link) != 0 && errno != EEXIST)
		return;
}

static void link_shares(const Share *sh, int remove)
{
	const Machine *m = &s_machines[sh->machine];
	char names[8][300];
	int n = 0;
	snprintf(names[n++], 300, "%s", m->name);
	if (m->domain)
		for (int d = 0; d < s_ndomains; d++)
			if (streq(s_domains[d].flat, m->domain) || streq(s_domains[d].dns, m->domain))
				snprintf(names[n++], 300, "%s.%s", m->name, s_domains[d].dns);
	if (m->aliases)
	{
		const char *p = m->aliases;
		while (p && *p && n < 6)
		{
			const char *e = strchr(p, ',');
			snprintf(names[n++], 300, "%.*s", (int)(e ? e - p : (ptrdiff_t)strlen(p)), p);
			p = e ? e + 1 : NULL;
		}
	}
	for (int i = 0; i < n; i++)
		link_share(names[i], sh, remove);
}

/* The table's file: $DFSSHARP_NETWORK_TABLE, else network.tbl beside this library, else ../stubs/network.tbl. */
static void table_path(char *path)
{
	const char *env = getenv("DFSSHARP_NETWORK_TABLE");
	if (env && *env)
	{
		snprintf(path, PATH_MAX, "%s", env);
		return;
	}
	Dl_info info;
	char lib[PATH_MAX] = ".";
	if (dladdr((void *)table_path, &info) && info.dli_fname && strchr(info.dli_fname, '/'))
	{
		snprintf(lib, sizeof(lib), "%s", info.dli_fname);
		*strrchr(lib, '/') = 0;
	}
	snprintf(path, PATH_MAX, "%s/network.tbl", lib);
	if (access(path, R_OK) != 0)
		snprintf(path, PATH_MAX, "%s/../stubs/network.tbl", lib);
}

/* Reads the table when it has not been read or its file has changed; call with s_lock held. */
static void load_table(int force)
{
	char path[PATH_MAX];
	struct stat st;
	table_path(path);
	if (stat(path, &st) != 0)
		memset(&st, 0, sizeof(st));
	if (!force && s_host[0] && strcmp(path, s_path) == 0 && st.st_mtim.tv_sec == s_stat.st_mtim.tv_sec
		&& st.st_mtim.tv_nsec == s_stat.st_mtim.tv_nsec && st.st_size == s_stat.st_size && st.st_ino == s_stat.st_ino)
		return;
	free_table();
	if (gethostname(s_host, sizeof(s_host)) != 0 || s_host[0] == 0)
		strcpy(s_host, "localhost");
	snprintf(s_path, sizeof(s_path), "%s", path);
	s_stat = st;
	char *real = realpath(path, NULL);
	snprintf(s_dir, sizeof(s_dir), "%s", real ? real : path);
	free(real);
	if (strrchr(s_dir, '/'))
		*strrchr(s_dir, '/') = 0;
	else
		strcpy(s_dir, ".");
	FILE *f = fopen(path, "r");
	if (f == NULL)
		return;
	char line[4096];
	char *v[MAX_FIELDS];
	while (fgets(line, sizeof(line), f))
	{
		int n = split_fields(line, v);
		if (n == 0)
			continue;
		if (strcmp(v[0], "domain") == 0 && n >= 5)
		{
			s_domains = realloc(s_domains, sizeof(Domain) * (s_ndomains + 1));
			Domain *d = &s_domains[s_ndomains++];
			d->flat = strdup(v[1]); d->dns = strdup(v[2]); d->dc = strdup(machine_name(v[3])); d->ldap = strdup(v[4]);
		}
		else if (strcmp(v[0], "machine") == 0 && n >= 8)
		{
			s_machines = realloc(s_machines, sizeof(Machine) * (s_nmachines + 1));
			Machine *m = &s_machines[s_nmachines++];
			m->name = strdup(machine_name(v[1]));
			m->address = strcmp(v[1], ".") == 0 ? strdup("127.0.0.1") : dup_field(v[2]);
			m->aliases = dup_field(v[3]);
			m->domain = dup_field(v[4]);
			m->platform = (DWORD)strtoul(v[5], NULL, 10);
			char *dot;
			m->major = (DWORD)strtoul(v[6], &dot, 10);
			m->minor = *dot == '.' ? (DWORD)strtoul(dot + 1, NULL, 10) : 0;
			m->type = (DWORD)strtoul(v[7], NULL, 0);
			m->comment = n > 8 ? dup_field(v[8]) : NULL;
		}
		else if (strcmp(v[0], "share") == 0 && n >= 5)
		{
			int mi = find_machine(machine_name(v[1]));
			if (mi < 0)
				continue;
			s_shares = realloc(s_shares, sizeof(Share) * (s_nshares + 1));
			Share *sh = &s_shares[s_nshares++];
			sh->machine = mi;
			sh->name = strdup(v[2]);
			sh->type = share_type(v[3]);
			sh->folder = local_folder(v[4]);
			sh->remark = n > 5 ? dup_field(v[5]) : NULL;
		}
		else if (strcmp(v[0], "account") == 0 && n >= 4)
		{
			int mi = find_machine(machine_name(v[1]));
			if (mi < 0)
				continue;
			s_accounts = realloc(s_accounts, sizeof(Account) * (s_naccounts + 1));
			Account *a = &s_accounts[s_naccounts++];
			a->machine = mi;
			a->group = strcmp(v[2], "group") == 0;
			a->name = strdup(v[3]);
		}
		else if ((strcmp(v[0], "dfsroot") == 0 || strcmp(v[0], "dfslink") == 0) && n >= 2)
		{
			s_dfs = realloc(s_dfs, sizeof(DfsEntry) * (s_ndfs + 1));
			DfsEntry *e = &s_dfs[s_ndfs++];
			e->root = strcmp(v[0], "dfsroot") == 0;
			e->path = strdup(v[1]);
			e->comment = n > 2 ? dup_field(v[2]) : NULL;
			e->ntargets = n > 3 ? n - 3 : 0;
			e->targets = calloc(e->ntargets + 1, sizeof(char *));
			for (int i = 0; i < e->ntargets; i++)
				e->targets[i] = strdup(v[3 + i]);
		}
	}
	fclose(f);
	for (int i = 0; i < s_nshares; i++)
		link_shares(&s_shares[i], 0);
}

static int find_share(int machine, const char *name)
{
	for (int i = 0; i < s_nshares; i++)
		if (s_shares[i].machine == machine && streq(s_shares[i].name, name))
			return i;
	return -1;
}

/* Writes a table field: "-" for none, in double quotes when it holds blanks. */
static void put_field(FILE *f, const char *s)
{
	if (s == NULL || *s == 0)
		fputs(" -", f);
	else if (strpbrk(s, " \t"))
	{
		fputs(" \"", f);
		for (; *s; s++)
			fputc(*s == '"' ? '\'' : *s, f);
		fputc('"', f);
	}
	else
		fprintf(f, " %s", s);
}

/*
 * Rewrites the table: the share line of machine/name is dropped, and a new one (when add is
 * given) appended. Returns 0 on success.
 */
static int rewrite_shares(int machine, const char *name, const Share *add)
{
	FILE *in = fopen(s_path, "r");
	if (in == NULL)
		return -1;
	char tmp[PATH_MAX + 32];
	snprintf(tmp, sizeof(tmp), "%s.%d.tmp", s_path, (int)getpid());
	FILE *out = fopen(tmp, "w");
	if (out == NULL)
	{
		fclose(in);
		return -1;
	}
	char line[4096], copy[4096];
	char *v[MAX_FIELDS];
	while (fgets(line, sizeof(line), in))
	{
		strcpy(copy, line);
		int n = split_fields(copy, v);
		if (n >= 3 && strcmp(v[0], "share") == 0 && find_machine(machine_name(v[1])) == machine && streq(v[2], name))
			continue;
		fputs(line, out);
		if (line[strlen(line) - 1] != '\n')
			fputc('\n', out);
	}
	fclose(in);
	if (add)
	{
		const Machine *m = &s_machines[machine];
		fputs("share", out);
		put_field(out, strcasecmp(m->name, s_host) == 0 ? "." : m->name);
		put_field(out, add->name);
		put_field(out, share_type_name(add->type));
		put_field(out, add->folder);
		put_field(out, add->remark);
		fputc('\n', out);
	}
	if (fclose(out) != 0 || rename(tmp, s_path) != 0)
	{
		unlink(tmp);
		return -1;
	}
	return 0;
}

/* A GUID made from a name, the same for the same name in any case. */
static void name_guid(const char *s, GUID *g)
{
	uint64_t h1 = 1469598103934665603ULL, h2 = 1099511628211ULL * 31;
	for (; *s; s++)
	{
		unsigned char c = (unsigned char)tolower((unsigned char)*s);
		h1 = (h1 ^ c) * 1099511628211ULL;
		h2 = (h2 ^ c) * 1469598103934665603ULL + 0x9E3779B97F4A7C15ULL;
	}
	memcpy(g, &h1, 8);
	memcpy((BYTE *)g + 8, &h2, 8);
	g->Data3 = (uint16_t)((g->Data3 & 0x0FFF) | 0x4000);
	g->Data4[0] = (uint8_t)((g->Data4[0] & 0x3F) | 0x80);
}

/* ---------------------------------------------------------------------------------------------
 * Servers
 */
static int s_level;

static void fill_server(Packer *p, void *slot, int i)
{
	const Machine *m = &s_machines[i];
	SERVER_INFO_102 *s = slot;
	s->sv102_platform_id = m->platform;
	s->sv102_name = pk_str(p, m->name);
	if (s_level == 100)
		return;
	s->sv102_version_major = m->major;
	s->sv102_version_minor = m->minor;
	s->sv102_type = m->type;
	s->sv102_comment = pk_str(p, m->comment ? m->comment : "");
	if (s_level == 101)
		return;
	s->sv102_users = 0;
	s->sv102_disc = 15;
	s->sv102_hidden = 0;
	s->sv102_announce = 240;
	s->sv102_anndelta = 3000;
	s->sv102_licenses = 0;
	s->sv102_userpath = pk_str(p, "c:\\");
}

static void fill_domain(Packer *p, void *slot, int i)
{
	const Domain *d = &s_domains[i];
	SERVER_INFO_101 *s = slot;
	s->sv101_platform_id = 500;
	s->sv101_name = pk_str(p, d->flat);
	if (s_level == 100)
		return;
	s->sv101_version_major = 10;
	s->sv101_version_minor = 0;
	s->sv101_type = SV_TYPE_DOMAIN_ENUM | 0x1000;
	s->sv101_comment = pk_str(p, d->dc);
}

static int find_domain(const char *name)
{
	if (name == NULL || *name == 0)
		return s_ndomains > 0 ? 0 : -1;
	size_t len = strlen(name);
	while (len > 0 && name[len - 1] == '.')
		len--;
	for (int i = 0; i < s_ndomains; i++)
		if ((strlen(s_domains[i].flat) == len && strncasecmp(s_domains[i].flat, name, len) == 0)
			|| (strlen(s_domains[i].dns) == len && strncasecmp(s_domains[i].dns, name, len) == 0))
			return i;
	return -1;
}

NET_API_STATUS NetServerEnum(LPCWSTR servername, DWORD level, BYTE **bufptr, DWORD prefmaxlen, DWORD *entriesread,
	DWORD *totalentries, DWORD servertype, LPCWSTR domain, DWORD *resume_handle)
{
	*bufptr = NULL;
	*entriesread = 0;
	*totalentries = 0;
	if (level != 100 && level != 101)
		return ERROR_INVALID_LEVEL;
	char *dom = u16_to_utf8(domain);
	NET_API_STATUS r;
	pthread_mutex_lock(&s_lock);
	load_table(0);
	s_level = (int)level;
	int d = find_domain(dom);
	if (d < 0)
		r = ERROR_NO_BROWSER_SERVERS_FOUND;
	else
	{
		int *items = calloc((size_t)(s_nmachines + s_ndomains + 1), sizeof(int));
		int count = 0;
		FillFn fill;
		if ((servertype & SV_TYPE_DOMAIN_ENUM) && servertype != 0xFFFFFFFFu)
		{
			for (int i = 0; i < s_ndomains; i++)
				items[count++] = i;
			fill = fill_domain;
		}
		else
		{
			for (int i = 0; i < s_nmachines; i++)
				if ((s_machines[i].type & servertype) != 0
					&& (streq(s_machines[i].domain, s_domains[d].flat) || streq(s_machines[i].domain, s_domains[d].dns)))
					items[count++] = i;
			fill = fill_server;
		}
		int from = resume_handle ? (int)*resume_handle : 0;
		DWORD next;
		r = pack_list(items, count, from, level == 100 ? sizeof(SERVER_INFO_100) : sizeof(SERVER_INFO_101), fill,
			prefmaxlen, bufptr, entriesread, &next);
		*totalentries = (DWORD)(count > from ? count - from : 0);
		if (resume_handle)
			*resume_handle = next;
		free(items);
	}
	pthread_mutex_unlock(&s_lock);
	free(dom);
	(void)servername;
	return r;
}

NET_API_STATUS NetServerGetInfo(LPCWSTR servername, DWORD level, BYTE **bufptr)
{
	*bufptr = NULL;
	if (level != 100 && level != 101 && level != 102)
		return ERROR_INVALID_LEVEL;
	char *name = u16_to_utf8(servername);
	NET_API_STATUS r;
	pthread_mutex_lock(&s_lock);
	load_table(0);
	s_level = (int)level;
	int m = find_machine(name);
	if (m < 0)
		r = ERROR_BAD_NETPATH;
	else
		r = pack_one(level == 100 ? sizeof(SERVER_INFO_100) : level == 101 ? sizeof(SERVER_INFO_101) : sizeof(SERVER_INFO_102),
			fill_server, m, bufptr);
	pthread_mutex_unlock(&s_lock);
	free(name);
	return r;
}

/* ---------------------------------------------------------------------------------------------
 * Shares
 */
static size_t share_size(DWORD level)
{
	switch (level)
	{
	case 0: return sizeof(SHARE_INFO_0);
	case 1: return sizeof(SHARE_INFO_1);
	case 2: return sizeof(SHARE_INFO_2);
	case 501: return sizeof(SHARE_INFO_501);
	case 502: return sizeof(SHARE_INFO_502);
	default: return 0;
	}
}

/* A drive share: a disk share named by one letter and $ (C$), the administrative share of drive C:. */
static int drive_share(const Share *sh)
{
	return isalpha((unsigned char)sh->name[0]) && strcmp(sh->name + 1, "$") == 0 && (sh->type & 3) == STYPE_DISKTREE && sh->folder;
}

/*
 * The path that Windows gives for a share: a drive share's is X:\, and a share whose folder is the
 * folder of one of its machine's drive shares, or lies below it, has X:\rest with backslashes (the
 * first such drive share of the table); any other keeps its folder.
 */
static char *share_path(const Share *sh)
{
	for (int i = 0; i < s_nshares; i++)
	{
		const Share *d = &s_shares[i];
		size_t n = d->folder ? strlen(d->folder) : 0;
		if (d->machine != sh->machine || !drive_share(d) || (drive_share(sh) && d != sh)
			|| strncmp(sh->folder, d->folder, n) != 0 || (sh->folder[n] != 0 && sh->folder[n] != '/'))
			continue;
		char *r = malloc(strlen(sh->folder + n) + 4);
		sprintf(r, "%c:\\%s", toupper((unsigned char)d->name[0]), sh->folder[n] ? sh->folder + n + 1 : "");
		for (char *c = r; *c; c++)
			if (*c == '/')
				*c = '\\';
		return r;
	}
	return strdup(sh->folder);
}

/* The folder of a Windows path (X: or X:\rest) on the machine: below the folder of its drive share X$; NULL when it has none. */
static char *drive_folder(int machine, const char *path)
{
	char name[3] = { path[0], '$', 0 };
	int d = find_share(machine, name);
	if (d < 0 || !drive_share(&s_shares[d]))
		return NULL;
	const char *folder = s_shares[d].folder, *rest = path + 2;
	while (*rest == '\\' || *rest == '/')
		rest++;
	char *r = malloc(strlen(folder) + strlen(rest) + 2);
	sprintf(r, *rest ? "%s/%s" : "%s", folder, rest);
	for (char *c = r; *c; c++)
		if (*c == '\\')
			*c = '/';
	return r;
}

static int share_of(int i, int m)
{
	return s_shares[i].machine == m;
}

static void fill_share(Packer *p, void *slot, int i)
{
	const Share *sh = &s_shares[i];
	if (s_level == 0)
	{
		((SHARE_INFO_0 *)slot)->shi0_netname = pk_str(p, sh->name);
		return;
	}
	if (s_level == 501)
	{
		SHARE_INFO_501 *s = slot;
		s->shi501_netname = pk_str(p, sh->name);
		s->shi501_type = sh->type;
		s->shi501_remark = pk_str(p, sh->remark ? sh->remark : "");
		s->shi501_flags = 0;
		return;
	}
	/* levels 1, 2 and 502 share their first fields */
	SHARE_INFO_502 *s = slot;
	s->shi502_netname = pk_str(p, sh->name);
	s->shi502_type = sh->type;
	s->shi502_remark = pk_str(p, sh->remark ? sh->remark : "");
	if (s_level == 1)
		return;
	s->shi502_permissions = 0;
	s->shi502_max_uses = SHI_USES_UNLIMITED;
	s->shi502_current_uses = 0;
	char *path = sh->folder ? share_path(sh) : NULL;
	s->shi502_path = pk_str(p, path ? path : "");
	free(path);
	s->shi502_passwd = NULL;
	if (s_level == 2)
		return;
	s->shi502_reserved = 0;
	s->shi502_security_descriptor = NULL;
}

NET_API_STATUS NetShareEnum(LPCWSTR servername, DWORD level, BYTE **bufptr, DWORD prefmaxlen, DWORD *entriesread,
	DWORD *totalentries, DWORD *resume_handle)
{
	*bufptr = NULL;
	*entriesread = 0;
	*totalentries = 0;
	if (share_size(level) == 0)
		return ERROR_INVALID_LEVEL;
	char *name = u16_to_utf8(servername);
	NET_API_STATUS r;
	pthread_mutex_lock(&s_lock);
	load_table(0);
	s_level = (int)level;
	int m = find_machine(name);
	if (m < 0)
		r = ERROR_BAD_NETPATH;
	else
		r = pack_machine_list(s_nshares, share_of, m, share_size(level), fill_share, prefmaxlen, bufptr, entriesread,
			totalentries, resume_handle);
	pthread_mutex_unlock(&s_lock);
	free(name);
	return r;
}

NET_API_STATUS NetShareGetInfo(LPCWSTR servername, LPCWSTR netname, DWORD level, BYTE **bufptr)
{
	*bufptr = NULL;
	if (share_size(level) == 0)
		return ERROR_INVALID_LEVEL;
	if (netname == NULL)
		return ERROR_INVALID_PARAMETER;
	char *name = u16_to_utf8(servername), *share = u16_to_utf8(netname);
	NET_API_STATUS r;
	pthread_mutex_lock(&s_lock);
	load_table(0);
	s_level = (int)level;
	int m = find_machine(name);
	int s = m < 0 ? -1 : find_share(m, share);
	if (m < 0)
		r = ERROR_BAD_NETPATH;
	else if (s < 0)
		r = NERR_NetNameNotFound;
	else
		r = pack_one(share_size(level), fill_share, s, bufptr);
	pthread_mutex_unlock(&s_lock);
	free(name);
	free(share);
	return r;
}

/* Adds a share (levels 2 and 502) to the table. */
NET_API_STATUS NetShareAdd(LPCWSTR servername, DWORD level, BYTE *buf, DWORD *parm_err)
{
	if (level != 2 && level != 502)
		return ERROR_INVALID_LEVEL;
	const SHARE_INFO_2 *info = (const SHARE_INFO_2 *)buf;
	if (info == NULL || info->shi2_netname == NULL || info->shi2_netname[0] == 0)
	{
		if (parm_err)
			*parm_err = 1; /* SHARE_NETNAME_PARMNUM */
		return ERROR_INVALID_PARAMETER;
	}
	char *name = u16_to_utf8(servername);
	Share add;
	add.name = u16_to_utf8(info->shi2_netname);
	add.type = info->shi2_type;
	add.remark = u16_to_utf8(info->shi2_remark);
	char *path = u16_to_utf8(info->shi2_path);
	NET_API_STATUS r;
	pthread_mutex_lock(&s_lock);
	load_table(0);
	int m = find_machine(name);
	/* a Windows path (C:\data) lies below the folder of the machine's drive share (C$) */
	if (path == NULL || *path == 0)
		add.folder = NULL;
	else if (isalpha((unsigned char)path[0]) && path[1] == ':' && (path[2] == 0 || path[2] == '\\' || path[2] == '/'))
		add.folder = m < 0 ? NULL : drive_folder(m, path);
	else
		add.folder = local_folder(path);
	struct stat st;
	if (m < 0)
		r = ERROR_BAD_NETPATH;
	else if (find_share(m, add.name) >= 0)
		r = NERR_DuplicateShare;
	else if ((add.type & 3) == STYPE_DISKTREE && (add.folder == NULL || stat(add.folder, &st) != 0 || !S_ISDIR(st.st_mode)))
	{
		r = NERR_UnknownDevDir;
		if (parm_err)
			*parm_err = 7; /* SHARE_PATH_PARMNUM */
	}
	else if (rewrite_shares(m, add.name, &add) != 0)
		r = ERROR_NOT_ENOUGH_MEMORY;
	else
	{
		load_table(1);
		r = NERR_Success;
	}
	pthread_mutex_unlock(&s_lock);
	free(name); free(add.name); free(add.remark); free(add.folder); free(path);
	return r;
}

NET_API_STATUS NetShareDel(LPCWSTR servername, LPCWSTR netname, DWORD reserved)
{
	if (netname == NULL || reserved != 0)
		return ERROR_INVALID_PARAMETER;
	char *name = u16_to_utf8(servername), *share = u16_to_utf8(netname);
	NET_API_STATUS r;
	pthread_mutex_lock(&s_lock);
	load_table(0);
	int m = find_machine(name);
	int s = m < 0 ? -1 : find_share(m, share);
	if (m < 0)
		r = ERROR_BAD_NETPATH;
	else if (s < 0)
		r = NERR_NetNameNotFound;
	else
	{
		link_shares(&s_shares[s], 1);
		r = rewrite_shares(m, share, NULL) == 0 ? NERR_Success : ERROR_NOT_ENOUGH_MEMORY;
		load_table(1);
	}
	pthread_mutex_unlock(&s_lock);
	free(name);
	free(share);
	return r;
}

/* ---------------------------------------------------------------------------------------------
 * DFS
 */

/* Whether a DFS path (\\server\root[\...]) names the entry path e; the server part may be any name of the machine. */
static int dfs_path_is(const char *path, const char *e, size_t *rest)
{
	while (*path == '\\') path++;
	while (*e == '\\') e++;
	size_t ps = strcspn(path, "\\"), es = strcspn(e, "\\");
	char server[300];
	snprintf(server, sizeof(server), "%.*s", (int)ps, path);
	char eserver[300];
	snprintf(eserver, sizeof(eserver), "%.*s", (int)es, e);
	int m = find_machine(server);
	if (!(ps == es && strncasecmp(path, e, ps) == 0) && !(m >= 0 && m == find_machine(eserver))
		&& !(find_domain(server) >= 0 && find_domain(server) == find_domain(eserver)))
		return 0;
	path += ps;
	e += es;
	size_t pl = strlen(path), el = strlen(e);
	while (pl > 0 && path[pl - 1] == '\\')
		pl--;
	if (rest)
	{
		/* the entry lies at or below path */
		if (el < pl || strncasecmp(path, e, pl) != 0 || (el > pl && e[pl] != '\\'))
			return 0;
		*rest = el - pl;
		return 1;
	}
	return pl == el && strncasecmp(path, e, pl) == 0;
}

static void fill_dfs(Packer *p, void *slot, int i)
{
	const DfsEntry *e = &s_dfs[i];
	if (s_level == 200)
	{
		const char *root = e->path;
		while (*root == '\\') root++;
		root += strcspn(root, "\\");
		((DFS_INFO_200 *)slot)->FtDfsName = pk_str(p, *root ? root + 1 : root);
		return;
	}
	if (s_level == 300)
	{
		DFS_INFO_300 *s = slot;
		s->Flags = DFS_VOLUME_FLAVOR_STANDALONE;
		s->DfsName = pk_str(p, e->path);
		return;
	}
	if (s_level == 100)
	{
		((DFS_INFO_100 *)slot)->Comment = pk_str(p, e->comment ? e->comment : "");
		return;
	}
	/* levels 1 to 4 */
	DFS_INFO_4 *s = slot;
	DFS_INFO_3 *s3 = slot;
	s->EntryPath = pk_str(p, e->path);
	if (s_level == 1)
		return;
	s->Comment = pk_str(p, e->comment ? e->comment : "");
	s->State = DFS_VOLUME_STATE_OK | (e->root ? DFS_VOLUME_FLAVOR_STANDALONE : 0);
	/* a root's storage is its own share */
	int n = e->root ? 1 : e->ntargets;
	char rootTarget[PATH_MAX];
	snprintf(rootTarget, sizeof(rootTarget), "%s", e->path);
	char **targets = e->root ? (char *[]) { rootTarget } : e->targets;
	if (s_level == 4)
	{
		s->Timeout = 300;
		name_guid(e->path, &s->Guid);
		s->NumberOfStorages = (DWORD)n;
	}
	else
		s3->NumberOfStorages = (DWORD)n;
	if (s_level == 2)
		return;
	/* the structure is filled before the packer moves on, since its slot may be the scratch block */
	DFS_INFO_4 saved = *s;
	DFS_INFO_3 saved3 = *s3;
	DFS_STORAGE_INFO *storage = pk_alloc(p, sizeof(DFS_STORAGE_INFO) * (size_t)n);
	DFS_STORAGE_INFO local[64];
	DFS_STORAGE_INFO *dst = p->base ? storage : local;
	for (int t = 0; t < n && (p->base || t < 64); t++)
	{
		const char *target = targets[t];
		while (*target == '\\') target++;
		size_t sl = strcspn(target, "\\");
		char server[300];
		snprintf(server, sizeof(server), "%.*s", (int)sl, target);
		dst[t].State = DFS_STORAGE_STATE_ONLINE;
		dst[t].ServerName = pk_str(p, server);
		dst[t].ShareName = pk_str(p, target[sl] ? target + sl + 1 : "");
	}
	if (p->base)
	{
		if (s_level == 4) { saved.Storage = storage; *s = saved; }
		else { saved3.Storage = storage; *s3 = saved3; }
	}
}

NET_API_STATUS NetDfsEnum(LPCWSTR DfsName, DWORD Level, DWORD PrefMaxLen, BYTE **Buffer, DWORD *EntriesRead, DWORD *ResumeHandle)
{
	*Buffer = NULL;
	*EntriesRead = 0;
	size_t size;
	switch (Level)
	{
	case 1: size = sizeof(DFS_INFO_1); break;
	case 2: size = sizeof(DFS_INFO_2); break;
	case 3: size = sizeof(DFS_INFO_3); break;
	case 4: size = sizeof(DFS_INFO_4); break;
	case 200: size = sizeof(DFS_INFO_200); break;
	case 300: size = sizeof(DFS_INFO_300); break;
	default: return ERROR_INVALID_LEVEL;
	}
	if (DfsName == NULL)
		return ERROR_INVALID_PARAMETER;
	char *name = u16_to_utf8(DfsName);
	NET_API_STATUS r;
	pthread_mutex_lock(&s_lock);
	load_table(0);
	s_level = (int)Level;
	int *items = calloc((size_t)s_ndfs + 1, sizeof(int));
	int count = 0, found = 0;
	/* the root named, for the levels that list a root and its links */
	int root = -1;
	for (int j = 0; j < s_ndfs; j++)
		if (s_dfs[j].root && dfs_path_is(name, s_dfs[j].path, NULL))
			root = j;
	for (int i = 0; i < s_ndfs; i++)
	{
		const DfsEntry *e = &s_dfs[i];
		const char *server = e->path;
		while (*server == '\\') server++;
		char sv[300];
		snprintf(sv, sizeof(sv), "%.*s", (int)strcspn(server, "\\"), server);
		size_t rest;
		if (Level == 200)
			found |= e->root && find_domain(name) >= 0 && find_domain(sv) == find_domain(name);
		else if (Level == 300)
			found |= e->root && find_machine(name) >= 0 && find_machine(sv) == find_machine(name);
		else
			found |= root >= 0 && (i == root || (!e->root && dfs_path_is(s_dfs[root].path, e->path, &rest) && rest > 0));
		if (found)
			items[count++] = i;
		found = 0;
	}
	if (count == 0)
		r = (Level == 200 || Level == 300) ? ERROR_NO_MORE_ITEMS : NERR_DfsNoSuchVolume;
	else
	{
		int from = ResumeHandle ? (int)*ResumeHandle : 0;
		if (from >= count)
			r = ERROR_NO_MORE_ITEMS;
		else
		{
			DWORD next;
			r = pack_list(items, count, from, size, fill_dfs, PrefMaxLen, Buffer, EntriesRead, &next);
			if (ResumeHandle)
				*ResumeHandle = r == ERROR_MORE_DATA ? next : (DWORD)count;
		}
	}
	free(items);
	pthread_mutex_unlock(&s_lock);
	free(name);
	return r;
}

NET_API_STATUS NetDfsGetInfo(LPCWSTR DfsEntryPath, LPCWSTR ServerName, LPCWSTR ShareName, DWORD Level, BYTE **Buffer)
{
	*Buffer = NULL;
	size_t size;
	switch (Level)
	{
	case 1: size = sizeof(DFS_INFO_1); break;
	case 2: size = sizeof(DFS_INFO_2); break;
	case 3: size = sizeof(DFS_INFO_3); break;
	case 4: size = sizeof(DFS_INFO_4); break;
	case 100: size = sizeof(DFS_INFO_100); break;
	default: return ERROR_INVALID_LEVEL;
	}
	if (DfsEntryPath == NULL)
		return ERROR_INVALID_PARAMETER;
	char *path = u16_to_utf8(DfsEntryPath);
	NET_API_STATUS r = NERR_DfsNoSuchVolume;
	pthread_mutex_lock(&s_lock);
	load_table(0);
	s_level = (int)Level;
	for (int i = 0; i < s_ndfs; i++)
		if (dfs_path_is(path, s_dfs[i].path, NULL))
		{
			r = pack_one(size, fill_dfs, i, Buffer);
			break;
		}
	pthread_mutex_unlock(&s_lock);
	free(path);
	(void)ServerName;
	(void)ShareName;
	return r;
}

/* ---------------------------------------------------------------------------------------------
 * Local accounts (level 0: their names)
 */
static int s_group;

static int account_of(int i, int m)
{
	return s_accounts[i].machine == m && s_accounts[i].group == s_group;
}

static void fill_account(Packer *p, void *slot, int i)
{
	((USER_INFO_0 *)slot)->usri0_name = pk_str(p, s_accounts[i].name);
}

/* The machine's local users, or its local groups. */
static NET_API_STATUS enum_accounts(LPCWSTR servername, DWORD level, int group, BYTE **bufptr, DWORD prefmaxlen,
	DWORD *entriesread, DWORD *totalentries, DWORD *resume_handle)
{
	*bufptr = NULL;
	*entriesread = 0;
	*totalentries = 0;
	if (level != 0)
		return ERROR_INVALID_LEVEL;
	char *name = u16_to_utf8(servername);
	NET_API_STATUS r;
	pthread_mutex_lock(&s_lock);
	load_table(0);
	int m = find_machine(name);
	if (m < 0)
		r = ERROR_BAD_NETPATH;
	else
	{
		s_group = group;
		r = pack_machine_list(s_naccounts, account_of, m, sizeof(USER_INFO_0), fill_account, prefmaxlen, bufptr,
			entriesread, totalentries, resume_handle);
	}
	pthread_mutex_unlock(&s_lock);
	free(name);
	return r;
}

NET_API_STATUS NetUserEnum(LPCWSTR servername, DWORD level, DWORD filter, BYTE **bufptr, DWORD prefmaxlen,
	DWORD *entriesread, DWORD *totalentries, DWORD *resume_handle)
{
	(void)filter;
	return enum_accounts(servername, level, 0, bufptr, prefmaxlen, entriesread, totalentries, resume_handle);
}

NET_API_STATUS NetLocalGroupEnum(LPCWSTR servername, DWORD level, BYTE **bufptr, DWORD prefmaxlen,
	DWORD *entriesread, DWORD *totalentries, uintptr_t *resumehandle)
{
	DWORD resume = resumehandle ? (DWORD)*resumehandle : 0;
	NET_API_STATUS r = enum_accounts(servername, level, 1, bufptr, prefmaxlen, entriesread, totalentries, &resume);
	if (resumehandle)
		*resumehandle = resume;
	return r;
}

/* ---------------------------------------------------------------------------------------------
 * Domain controllers
 */
static DWORD s_dcflags;

static void fill_dc(Packer *p, void *slot, int i)
{
	const Domain *d = &s_domains[i];
	DOMAIN_CONTROLLER_INFOW *s = slot;
	int flat = (s_dcflags & DS_RETURN_FLAT_NAME) != 0;
	char name[600], address[300];
	if (flat)
	{
		size_t j, n = strcspn(d->dc, ".");
		for (j = 0; j < n && j < 290; j++)
			name[j] = (char)toupper((unsigned char)d->dc[j]);
		name[j] = 0;
		memmove(name + 2, name, j + 1);
	}
	else
		snprintf(name + 2, sizeof(name) - 2, strchr(d->dc, '.') ? "%s" : "%s.%s", d->dc, d->dns);
	name[0] = name[1] = '\\';
	snprintf(address, sizeof(address), "\\\\%s", d->ldap);
	s->DomainControllerName = pk_str(p, name);
	s->DomainControllerAddress = pk_str(p, address);
	s->DomainControllerAddressType = DS_INET_ADDRESS;
	name_guid(d->dns, &s->DomainGuid);
	s->DomainName = pk_str(p, flat ? d->flat : d->dns);
	s->DnsForestName = pk_str(p, d->dns);
	s->Flags = DS_PDC_FLAG | DS_GC_FLAG | DS_LDAP_FLAG | DS_DS_FLAG | DS_KDC_FLAG | DS_WRITABLE_FLAG
		| (flat ? 0 : DS_DNS_CONTROLLER_FLAG | DS_DNS_DOMAIN_FLAG | DS_DNS_FOREST_FLAG);
	s->DcSiteName = pk_str(p, "Default-First-Site-Name");
	s->ClientSiteName = pk_str(p, "Default-First-Site-Name");
}

NET_API_STATUS DsGetDcNameW(LPCWSTR ComputerName, LPCWSTR DomainName, GUID *DomainGuid, LPCWSTR SiteName, DWORD Flags,
	DOMAIN_CONTROLLER_INFOW **DomainControllerInfo)
{
	*DomainControllerInfo = NULL;
	char *name = u16_to_utf8(DomainName);
	NET_API_STATUS r;
	pthread_mutex_lock(&s_lock);
	load_table(0);
	s_dcflags = Flags;
	int d = find_domain(name);
	if (d < 0)
		r = ERROR_NO_SUCH_DOMAIN;
	else
		r = pack_one(sizeof(DOMAIN_CONTROLLER_INFOW), fill_dc, d, (BYTE **)DomainControllerInfo);
	pthread_mutex_unlock(&s_lock);
	free(name);
	(void)ComputerName;
	(void)DomainGuid;
	(void)SiteName;
	return r;
}

NET_API_STATUS NetApiBufferFree(void *Buffer)
{
	free(Buffer);
	return NERR_Success;
}
