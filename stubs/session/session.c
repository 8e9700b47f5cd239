/* Stand-in for the Windows session functions that ObveVan's commit step imports (wtsapi32.dll: WTSEnumerateSessions,
   WTSFreeMemory, WTSQueryUserToken; kernel32.dll: WTSGetActiveConsoleSessionId, CloseHandle; userenv.dll:
   CreateEnvironmentBlock, DestroyEnvironmentBlock; advapi32.dll: CreateProcessAsUser). It is built as
   libwtsapi32.so, libkernel32.so, libuserenv.so and libadvapi32.so, which Mono loads for those names.
   A session is a logged-in user: its id is the user's uid, its token is uid + 1 (so that root's is not 0).
   The console session is the user named by $WTS_CONSOLE_USER, else the first user logged in (utmp).
   A process starts as the token's user (fork, setuid, exec); a .exe runs through mono. */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <grp.h>
#include <pwd.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include <utmpx.h>

typedef struct { int SessionId; const char *pWinStationName; int State; } WTS_SESSION_INFO;
typedef struct { intptr_t hProcess, hThread; int dwProcessId, dwThreadId; } PROCESS_INFORMATION;

extern char **environ;

static int uid_of(const char *user, size_t size)
{
	char name[64];
	struct passwd *pw;
	snprintf(name, sizeof name, "%.*s", (int)size, user);
	pw = getpwnam(name);
	return pw ? (int)pw->pw_uid : -1;
}

int WTSGetActiveConsoleSessionId(void)
{
	const char *user = getenv("WTS_CONSOLE_USER");
	struct utmpx *u;
	int id = -1;
	if (user && *user)
		return uid_of(user, strlen(user));
	setutxent();
	while (id < 0 && (u = getutxent()) != NULL)
		if (u->ut_type == USER_PROCESS)
			id = uid_of(u->ut_user, sizeof u->ut_user);
	endutxent();
	return id; /* -1 is 0xFFFFFFFF: no console session */
}

/* The console session first, then one active session for each other logged-in user. */
int WTSEnumerateSessions(void *server, int reserved, int version, WTS_SESSION_INFO **sessions, int *count)
{
	WTS_SESSION_INFO *s = calloc(64, sizeof *s);
	struct utmpx *u;
	int n = 0, i, id = WTSGetActiveConsoleSessionId();
	if (id >= 0)
		s[n++] = (WTS_SESSION_INFO){ id, "Console", 0 };
	setutxent();
	while (n < 64 && (u = getutxent()) != NULL)
	{
		if (u->ut_type != USER_PROCESS || (id = uid_of(u->ut_user, sizeof u->ut_user)) < 0)
			continue;
		for (i = 0; i < n && s[i].SessionId != id; i++)
			;
		if (i == n)
			s[n++] = (WTS_SESSION_INFO){ id, "Terminal", 0 };
	}
	endutxent();
	*sessions = s;
	*count = n;
	return 1;
}

void WTSFreeMemory(void *memory)
{
	free(memory);
}

/* Only SYSTEM (root) may take a session's token, as on Windows. */
int WTSQueryUserToken(int session, intptr_t *token)
{
	if (geteuid() != 0 || session < 0 || getpwuid(session) == NULL)
	{
		errno = geteuid() != 0 ? EPERM : ENOENT;
		return 0;
	}
	*token = (intptr_t)session + 1;
	return 1;
}

/* Tokens and process handles hold nothing here. */
int CloseHandle(intptr_t handle)
{
	return 1;
}

/* This process's (the system's) variables, with the user's own HOME, USER, LOGNAME and SHELL. */
int CreateEnvironmentBlock(char ***environment, intptr_t token, int inherit)
{
	struct passwd *pw = getpwuid(token - 1);
	char **env;
	int n = 0, i;
	if (pw == NULL)
		return 0;
	for (i = 0; environ[i]; i++)
		;
	env = calloc(i + 5, sizeof *env);
	for (i = 0; environ[i]; i++)
		if (strncmp(environ[i], "HOME=", 5) && strncmp(environ[i], "USER=", 5) &&
		    strncmp(environ[i], "LOGNAME=", 8) && strncmp(environ[i], "SHELL=", 6))
			env[n++] = strdup(environ[i]);
	asprintf(&env[n++], "HOME=%s", pw->pw_dir);
	asprintf(&env[n++], "USER=%s", pw->pw_name);
	asprintf(&env[n++], "LOGNAME=%s", pw->pw_name);
	asprintf(&env[n++], "SHELL=%s", pw->pw_shell);
	*environment = env;
	return 1;
}

int DestroyEnvironmentBlock(char **environment)
{
	int i;
	for (i = 0; environment[i]; i++)
		free(environment[i]);
	free(environment);
	return 1;
}

/* UTF-16 (the marshalled Unicode strings) to UTF-8, characters of the basic plane only. */
static char *utf8(const uint16_t *s)
{
	char *out, *o;
	size_t n = 0;
	if (s == NULL)
		return NULL;
	while (s[n])
		n++;
	o = out = malloc(3 * n + 1);
	for (; *s; s++)
		if (*s < 0x80)
			*o++ = (char)*s;
		else if (*s < 0x800)
			*o++ = 0xC0 | *s >> 6, *o++ = 0x80 | (*s & 0x3F);
		else
			*o++ = 0xE0 | *s >> 12, *o++ = 0x80 | (*s >> 6 & 0x3F), *o++ = 0x80 | (*s & 0x3F);
	*o = 0;
	return out;
}

int CreateProcessAsUser(intptr_t token, const uint16_t *application, uint16_t *commandLine, void *processAttributes,
	void *threadAttributes, int inheritHandles, unsigned flags, char **environment, const uint16_t *directory,
	void *startupInfo, PROCESS_INFORMATION *info)
{
	char *app = utf8(application), *line = utf8(commandLine), *dir = utf8(directory), *argv[64], *p, *w, *start;
	struct passwd *pw = getpwuid(token - 1);
	size_t len;
	int argc = 0, quoted, first = 1;
	pid_t pid;
	if (pw == NULL || app == NULL || access(app, R_OK) != 0)
	{
		errno = pw == NULL ? EINVAL : ENOENT;
		return 0;
	}
	len = strlen(app);
	if (len > 4 && strcasecmp(app + len - 4, ".exe") == 0)
		argv[argc++] = "mono";
	argv[argc++] = app;
	/* The command line is split as Windows programs split theirs; its first word names the program. */
	for (p = line; p && *p && argc < 63;)
	{
		while (*p == ' ' || *p == '\t')
			p++;
		if (!*p)
			break;
		for (start = w = p, quoted = 0; *p && (quoted || (*p != ' ' && *p != '\t')); p++)
			if (*p == '"')
				quoted = !quoted;
			else if (*p == '\\' && p[1] == '"')
				*w++ = *++p;
			else
				*w++ = *p;
		if (*p)
			p++;
		*w = 0;
		if (!first)
			argv[argc++] = start;
		first = 0;
	}
	argv[argc] = NULL;
	pid = fork();
	if (pid < 0)
		return 0;
	if (pid == 0)
	{
		int fd = open("/dev/null", O_RDWR);
		setsid();
		dup2(fd, 0), dup2(fd, 1), dup2(fd, 2);
		for (fd = 3; fd < 1024; fd++)
			close(fd);
		if (initgroups(pw->pw_name, pw->pw_gid) || setgid(pw->pw_gid) || setuid(pw->pw_uid))
			_exit(126);
		if (dir)
			chdir(dir);
		execvpe(argv[0], argv, environment ? environment : environ);
		_exit(127);
	}
	info->hProcess = info->hThread = pid;
	info->dwProcessId = info->dwThreadId = pid;
	return 1;
}
