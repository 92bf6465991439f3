/*
 * Stand-in for the Windows kernel32.dll functions that the project declares (built into
 * libkernel32.so, which Mono loads for "kernel32.dll"). Only what the managed code calls.
 *
 * SetConsoleCtrlHandler: SIGINT arrives as CTRL_C_EVENT and SIGTERM as CTRL_CLOSE_EVENT. The
 * signal handler only writes the event to a pipe; a thread of its own reads it and calls the
 * registered handlers, newest first, as Windows does. When none of them returns TRUE, the
 * process ends, as Windows' default handler ends it.
 */
#include <pthread.h>
#include <signal.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef int BOOL;
typedef unsigned int DWORD;
typedef BOOL (*PHANDLER_ROUTINE)(DWORD dwCtrlType);

#define CTRL_C_EVENT 0
#define CTRL_CLOSE_EVENT 2
#define MAX_HANDLERS 16

static PHANDLER_ROUTINE s_handlers[MAX_HANDLERS];
static int s_handlerCount = 0;
static int s_pipe[2] = { -1, -1 };
static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;

static void on_signal(int sig)
{
	unsigned char ev = (sig == SIGINT) ? CTRL_C_EVENT : CTRL_CLOSE_EVENT;
	if (write(s_pipe[1], &ev, 1) < 0)
	{
		_exit(128 + sig);
	}
}

static void *dispatch_thread(void *unused)
{
	unsigned char ev;
	(void)unused;
	while (read(s_pipe[0], &ev, 1) == 1)
	{
		BOOL handled = 0;
		int i;
		pthread_mutex_lock(&s_lock);
		for (i = s_handlerCount - 1; i >= 0 && !handled; i--)
		{
			handled = s_handlers[i](ev);
		}
		pthread_mutex_unlock(&s_lock);
		if (!handled)
		{
			exit(ev == CTRL_C_EVENT ? 128 + SIGINT : 128 + SIGTERM);
		}
	}
	return NULL;
}

BOOL SetConsoleCtrlHandler(PHANDLER_ROUTINE handler, BOOL add)
{
	int i;
	BOOL ok = 0;
	pthread_mutex_lock(&s_lock);
	if (s_pipe[0] < 0)
	{
		pthread_t thread;
		struct sigaction sa;
		if (pipe(s_pipe) == 0 && pthread_create(&thread, NULL, dispatch_thread, NULL) == 0)
		{
			pthread_detach(thread);
			memset(&sa, 0, sizeof(sa));
			sa.sa_handler = on_signal;
			sigemptyset(&sa.sa_mask);
			sigaction(SIGINT, &sa, NULL);
			sigaction(SIGTERM, &sa, NULL);
		}
	}
	if (handler == NULL)
	{
		ok = 1;
	}
	else if (add)
	{
		if (s_handlerCount < MAX_HANDLERS)
		{
			s_handlers[s_handlerCount++] = handler;
			ok = 1;
		}
	}
	else
	{
		for (i = 0; i < s_handlerCount; i++)
		{
			if (s_handlers[i] == handler)
			{
				memmove(&s_handlers[i], &s_handlers[i + 1], (size_t)(s_handlerCount - i - 1) * sizeof(s_handlers[0]));
				s_handlerCount--;
				ok = 1;
				break;
			}
		}
	}
	pthread_mutex_unlock(&s_lock);
	return ok;
}
