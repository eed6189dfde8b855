/*
 * Stand-in for the Windows API (kernel32, advapi32, user32) under Mono on Linux.
 *
 * Only the functions the programs call through DllImport, with the signatures they marshal
 * (handles as 32-bit int, BOOL as int, strings as char*). Mono maps the DLL names to this library
 * with the <dllmap> entries of each program's .config.
 *
 * - Named mutexes, events and file mappings are files in POSIX shared memory (/dev/shm), shared
 *   between processes. Every handle to a named object holds a shared flock on its own open of the
 *   file; the last one to close it removes the name, so, as on Windows, a name lives as long as a
 *   handle to it is open (also after a crash: a name nobody holds is dropped on the next open).
 *   A new object is built under a temporary name and then linked to its name, so it is never seen
 *   half made.
 * - Mutexes are robust, recursive, process-shared pthread mutexes (abandoned gives WAIT_ABANDONED);
 *   events are flags woken through one shared futex word.
 * - GetLastError keeps its own per-thread code; errno is set to the same code so that
 *   Marshal.GetLastWin32Error (SetLastError=true) gives it too.
 * - The kernel trace driver does not exist here: opening its device fails as on Windows without it.
 * - user32 works on the X display: the cursor position, and posted messages, which Mono's Windows
 *   Forms driver takes from X and hands to the window's WndProc.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <linux/futex.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND      2
#define ERROR_ACCESS_DENIED       5
#define ERROR_INVALID_HANDLE      6
#define ERROR_NOT_ENOUGH_MEMORY   8
#define ERROR_INVALID_PARAMETER   87
#define ERROR_MOD_NOT_FOUND       126
#define ERROR_PROC_NOT_FOUND      127
#define ERROR_ALREADY_EXISTS      183
#define ERROR_NOT_OWNER           288
#define ERROR_INVALID_ADDRESS     487
#define ERROR_MAPPED_ALIGNMENT    1132
#define ERROR_UNKNOWN_REVISION    1305

#define WAIT_OBJECT_0   0x00000000u
#define WAIT_ABANDONED  0x00000080u
#define WAIT_TIMEOUT    0x00000102u
#define WAIT_FAILED     0xFFFFFFFFu
#define INFINITE        0xFFFFFFFFu
#define STILL_ACTIVE    259

#define SHM_DIR "/dev/shm/"

static __thread unsigned int lastError;

static void SetError(unsigned int code)
{
  lastError = code;
  errno = (int)code;
}

static unsigned int ErrorFromErrno(int e)
{
  switch (e)
  {
    case ENOENT: return ERROR_FILE_NOT_FOUND;
    case EACCES: case EPERM: return ERROR_ACCESS_DENIED;
    case ENOMEM: case ENOSPC: return ERROR_NOT_ENOUGH_MEMORY;
    default: return ERROR_INVALID_PARAMETER;
  }
}

unsigned int GetLastError(void)
{
  return lastError;
}

/* ---------------------------------------------------------------- handles */

enum Kind { KIND_MUTEX = 1, KIND_EVENT, KIND_MAPPING, KIND_PROCESS };

typedef struct
{
  int signaled;
  int manualReset;
} EventData;

typedef struct
{
  enum Kind kind;
  int fd;                 /* open of the shared memory file, holding the shared flock */
  char path[PATH_MAX];    /* its name in SHM_DIR */
  void *data;             /* mapped pthread_mutex_t or EventData */
  size_t dataSize;
  int pid;                /* process handle */
  unsigned long long startTime;
} Object;

static pthread_mutex_t tableLock = PTHREAD_MUTEX_INITIALIZER;
static Object **table;
static int tableSize;

/* Handles are 4, 8, 12, ... as on Windows, never 0 or -1. */
static int NewHandle(Object *obj)
{
  int i, handle = 0;
  pthread_mutex_lock(&tableLock);
  for (i = 0; i < tableSize && table[i] != NULL; i++)
    ;
  if (i == tableSize)
  {
    Object **bigger = realloc(table, (tableSize + 64) * sizeof(Object *));
    if (bigger != NULL)
    {
      memset(bigger + tableSize, 0, 64 * sizeof(Object *));
      table = bigger;
      tableSize += 64;
    }
  }
  if (i < tableSize)
  {
    table[i] = obj;
    handle = (i + 1) * 4;
  }
  pthread_mutex_unlock(&tableLock);
  if (handle == 0)
    SetError(ERROR_NOT_ENOUGH_MEMORY);
  return handle;
}

static Object *GetObject(intptr_t handle, enum Kind kind)
{
  Object *obj = NULL;
  pthread_mutex_lock(&tableLock);
  if (handle > 0 && handle % 4 == 0 && handle / 4 <= tableSize)
    obj = table[handle / 4 - 1];
  pthread_mutex_unlock(&tableLock);
  if (obj == NULL || (kind != 0 && obj->kind != kind))
  {
    SetError(ERROR_INVALID_HANDLE);
    return NULL;
  }
  return obj;
}

/* --------------------------------------------------- named shared objects */

static void MakePath(char *path, const char *kind, const char *name)
{
  char *p;
  /* "Local\" is the session's own namespace, the same as no prefix. */
  if (strncmp(name, "Local\\", 6) == 0)
    name += 6;
  snprintf(path, PATH_MAX, SHM_DIR "winapi.%s.%s", kind, name);
  for (p = path + strlen(SHM_DIR); *p != '\0'; p++)
    if (*p == '/')
      *p = '\\';
}

static int SameFile(int fd, const char *path)
{
  struct stat a, b;
  return fstat(fd, &a) == 0 && stat(path, &b) == 0 && a.st_dev == b.st_dev && a.st_ino == b.st_ino;
}

/* Drops this holder; the last holder removes the name. */
static void ReleaseName(int fd, const char *path)
{
  if (flock(fd, LOCK_EX | LOCK_NB) == 0 && SameFile(fd, path))
    unlink(path);
  close(fd);
}

/* Opens an existing named object and holds it: the fd, or -1 with errno (ENOENT if there is none). */
static int OpenName(const char *path)
{
  for (;;)
  {
    int fd = open(path, O_RDWR | O_CLOEXEC);
    if (fd < 0)
      return -1;
    if (flock(fd, LOCK_EX | LOCK_NB) == 0)
    {
      /* Nobody holds it: left over from a process that ended without closing. */
      if (SameFile(fd, path))
        unlink(path);
      close(fd);
      continue;
    }
    if (flock(fd, LOCK_SH) == 0 && SameFile(fd, path))
      return fd;
    /* Its last holder removed it meanwhile. */
    close(fd);
  }
}

/*
 * Drops the names that no process holds any more, left by processes that were killed (on Windows
 * their objects go with them). Names being built ("winapi.new.") are left alone.
 */
static void DropEndedNames(void)
{
  DIR *dir = opendir(SHM_DIR);
  struct dirent *entry;
  char path[PATH_MAX];
  if (dir == NULL)
    return;
  while ((entry = readdir(dir)) != NULL)
  {
    int fd;
    if (strncmp(entry->d_name, "winapi.", 7) != 0 || strncmp(entry->d_name, "winapi.new.", 11) == 0
        || strcmp(entry->d_name, "winapi.eventgeneration") == 0)
      continue;
    snprintf(path, sizeof(path), SHM_DIR "%s", entry->d_name);
    fd = open(path, O_RDWR | O_CLOEXEC);
    if (fd >= 0)
      ReleaseName(fd, path);
  }
  closedir(dir);
}

static pthread_once_t dropEndedNamesOnce = PTHREAD_ONCE_INIT;

/*
 * Opens the named object or creates it with size bytes, filled by init(data, arg) before the name
 * appears. Returns the fd holding it and sets *created; -1 on failure with the error set.
 */
static int CreateName(const char *path, size_t size, void (*init)(void *, void *), void *arg, int *isNew)
{
  pthread_once(&dropEndedNamesOnce, DropEndedNames);
  for (;;)
  {
    char tmp[] = SHM_DIR "winapi.new.XXXXXX";
    void *data;
    int created, fd = OpenName(path);
    if (fd >= 0)
    {
      *isNew = 0;
      return fd;
    }
    if (errno != ENOENT)
      break;
    fd = mkostemp(tmp, O_CLOEXEC);
    if (fd < 0)
      break;
    if (flock(fd, LOCK_SH) != 0 || ftruncate(fd, (off_t)size) != 0)
    {
      unlink(tmp);
      close(fd);
      break;
    }
    if (init != NULL)
    {
      data = mmap(NULL, size, PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
      if (data == MAP_FAILED)
      {
        unlink(tmp);
        close(fd);
        break;
      }
      init(data, arg);
      munmap(data, size);
    }
    if (link(tmp, path) == 0)
    {
      unlink(tmp);
      *isNew = 1;
      return fd;
    }
    created = errno;
    unlink(tmp);
    close(fd);
    errno = created;
    if (errno != EEXIST)
      break;
    /* Another process created it first: open theirs. */
  }
  SetError(ErrorFromErrno(errno));
  return -1;
}

/*
 * Shared part of CreateMutex and CreateEvent: the object's data mapped from its name (the code
 * names every object it creates). Sets the last error to ERROR_ALREADY_EXISTS or 0 as Windows does.
 */
static int CreateSyncObject(enum Kind kind, const char *kindName, const char *name, size_t size,
                            void (*init)(void *, void *), void *arg, int *created)
{
  Object *obj;
  int handle;
  if (name == NULL || name[0] == '\0')
  {
    SetError(ERROR_INVALID_PARAMETER);
    return 0;
  }
  obj = calloc(1, sizeof(Object));
  if (obj == NULL)
  {
    SetError(ERROR_NOT_ENOUGH_MEMORY);
    return 0;
  }
  obj->kind = kind;
  obj->dataSize = size;
  MakePath(obj->path, kindName, name);
  obj->fd = CreateName(obj->path, size, init, arg, created);
  if (obj->fd < 0)
  {
    free(obj);
    return 0;
  }
  obj->data = mmap(NULL, size, PROT_READ | PROT_WRITE, MAP_SHARED, obj->fd, 0);
  if (obj->data == MAP_FAILED)
    SetError(ErrorFromErrno(errno));
  handle = obj->data == MAP_FAILED ? 0 : NewHandle(obj);
  if (handle == 0)
  {
    if (obj->data != MAP_FAILED)
      munmap(obj->data, size);
    ReleaseName(obj->fd, obj->path);
    free(obj);
    return 0;
  }
  SetError(*created ? 0 : ERROR_ALREADY_EXISTS);
  return handle;
}

/* ---------------------------------------------------------------- mutexes */

static void InitMutex(void *data, void *arg)
{
  pthread_mutexattr_t attr;
  pthread_mutexattr_init(&attr);
  pthread_mutexattr_setpshared(&attr, PTHREAD_PROCESS_SHARED);
  pthread_mutexattr_setrobust(&attr, PTHREAD_MUTEX_ROBUST);
  pthread_mutexattr_settype(&attr, PTHREAD_MUTEX_RECURSIVE);
  pthread_mutex_init((pthread_mutex_t *)data, &attr);
  pthread_mutexattr_destroy(&attr);
  (void)arg;
}

/* Callers take the handle as int or IntPtr. */
intptr_t CreateMutex(void *lpMutexAttributes, int bInitialOwner, const char *lpName)
{
  int created = 0;
  int handle = CreateSyncObject(KIND_MUTEX, "mutex", lpName, sizeof(pthread_mutex_t), InitMutex, NULL, &created);
  (void)lpMutexAttributes;
  /* Only the creator of the mutex gets the initial ownership. */
  if (handle != 0 && created && bInitialOwner)
    pthread_mutex_lock((pthread_mutex_t *)GetObject(handle, KIND_MUTEX)->data);
  return handle;
}

int ReleaseMutex(int hMutex)
{
  Object *obj = GetObject(hMutex, KIND_MUTEX);
  if (obj == NULL)
    return 0;
  if (pthread_mutex_unlock((pthread_mutex_t *)obj->data) != 0)
  {
    SetError(ERROR_NOT_OWNER);
    return 0;
  }
  return 1;
}

static unsigned int WaitMutex(Object *obj, unsigned int dwMilliseconds)
{
  pthread_mutex_t *mutex = obj->data;
  int r;
  if (dwMilliseconds == INFINITE)
    r = pthread_mutex_lock(mutex);
  else
  {
    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += dwMilliseconds / 1000;
    until.tv_nsec += (long)(dwMilliseconds % 1000) * 1000000L;
    if (until.tv_nsec >= 1000000000L)
    {
      until.tv_sec++;
      until.tv_nsec -= 1000000000L;
    }
    r = pthread_mutex_timedlock(mutex, &until);
  }
  if (r == 0)
    return WAIT_OBJECT_0;
  if (r == ETIMEDOUT)
    return WAIT_TIMEOUT;
  if (r == EOWNERDEAD)
  {
    /* The owner ended without releasing it: the caller now owns it. */
    pthread_mutex_consistent(mutex);
    return WAIT_ABANDONED;
  }
  SetError(ErrorFromErrno(r));
  return WAIT_FAILED;
}

/* ----------------------------------------------------------------- events */

/* One futex word shared by all processes; every SetEvent bumps it and wakes the waiters. */
static volatile int *eventGeneration;
static pthread_once_t eventGenerationOnce = PTHREAD_ONCE_INIT;

static void OpenEventGeneration(void)
{
  int fd = open(SHM_DIR "winapi.eventgeneration", O_RDWR | O_CREAT | O_CLOEXEC, 0666);
  if (fd < 0)
    return;
  if (ftruncate(fd, sizeof(int)) == 0)
  {
    void *p = mmap(NULL, sizeof(int), PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
    if (p != MAP_FAILED)
      eventGeneration = p;
  }
  close(fd);
}

static void InitEvent(void *data, void *arg)
{
  EventData *event = data;
  const int *flags = arg;
  event->manualReset = flags[0];
  event->signaled = flags[1];
}

int CreateEvent(void *lpEventAttributes, int bManualReset, int bInitialState, const char *lpName)
{
  int flags[2] = { bManualReset != 0, bInitialState != 0 };
  int created = 0;
  (void)lpEventAttributes;
  pthread_once(&eventGenerationOnce, OpenEventGeneration);
  if (eventGeneration == NULL)
  {
    SetError(ERROR_NOT_ENOUGH_MEMORY);
    return 0;
  }
  return CreateSyncObject(KIND_EVENT, "event", lpName, sizeof(EventData), InitEvent, flags, &created);
}

int SetEvent(int hEvent)
{
  Object *obj = GetObject(hEvent, KIND_EVENT);
  if (obj == NULL)
    return 0;
  __atomic_store_n(&((EventData *)obj->data)->signaled, 1, __ATOMIC_SEQ_CST);
  __atomic_add_fetch(eventGeneration, 1, __ATOMIC_SEQ_CST);
  syscall(SYS_futex, eventGeneration, FUTEX_WAKE, INT_MAX, NULL, NULL, 0);
  return 1;
}

/* Takes a signaled event: an auto-reset event is reset by the one waiter that gets it. */
static int TakeEvent(EventData *event)
{
  int one = 1;
  if (event->manualReset)
    return __atomic_load_n(&event->signaled, __ATOMIC_SEQ_CST);
  return __atomic_compare_exchange_n(&event->signaled, &one, 0, 0, __ATOMIC_SEQ_CST, __ATOMIC_SEQ_CST);
}

static long long NowMs(void)
{
  struct timespec now;
  clock_gettime(CLOCK_MONOTONIC, &now);
  return (long long)now.tv_sec * 1000 + now.tv_nsec / 1000000;
}

/* Waits until one of the events is signaled: its index, or WAIT_TIMEOUT. */
static unsigned int WaitEvents(Object **events, unsigned int count, unsigned int dwMilliseconds)
{
  long long deadline = NowMs() + dwMilliseconds;
  for (;;)
  {
    int generation = __atomic_load_n(eventGeneration, __ATOMIC_SEQ_CST);
    unsigned int i;
    long long left;
    struct timespec wait;
    for (i = 0; i < count; i++)
      if (TakeEvent(events[i]->data))
        return WAIT_OBJECT_0 + i;
    left = deadline - NowMs();
    if (dwMilliseconds != INFINITE && left <= 0)
      return WAIT_TIMEOUT;
    wait.tv_sec = left / 1000;
    wait.tv_nsec = (left % 1000) * 1000000L;
    syscall(SYS_futex, eventGeneration, FUTEX_WAIT, generation,
            dwMilliseconds == INFINITE ? NULL : &wait, NULL, 0);
  }
}

unsigned int WaitForSingleObject(int hHandle, unsigned int dwMilliseconds)
{
  Object *obj = GetObject(hHandle, 0);
  if (obj == NULL)
    return WAIT_FAILED;
  if (obj->kind == KIND_MUTEX)
    return WaitMutex(obj, dwMilliseconds);
  if (obj->kind == KIND_EVENT)
    return WaitEvents(&obj, 1, dwMilliseconds);
  SetError(ERROR_INVALID_HANDLE);
  return WAIT_FAILED;
}

/* The code waits for any one of a set of events; waiting for all of them is not supported. */
unsigned int WaitForMultipleObjects(unsigned int nCount, const intptr_t *lpHandles, int bWaitAll, unsigned int dwMilliseconds)
{
  Object *events[64];
  unsigned int i;
  if (nCount == 0 || nCount > 64 || bWaitAll)
  {
    SetError(ERROR_INVALID_PARAMETER);
    return WAIT_FAILED;
  }
  for (i = 0; i < nCount; i++)
    if ((events[i] = GetObject(lpHandles[i], KIND_EVENT)) == NULL)
      return WAIT_FAILED;
  return WaitEvents(events, nCount, dwMilliseconds);
}

/* ---------------------------------------------------------- file mappings */

static int MappingHandle(int fd, const char *path, int created)
{
  Object *obj = calloc(1, sizeof(Object));
  int handle = 0;
  if (obj != NULL)
  {
    obj->kind = KIND_MAPPING;
    obj->fd = fd;
    strcpy(obj->path, path);
    handle = NewHandle(obj);
  }
  else
    SetError(ERROR_NOT_ENOUGH_MEMORY);
  if (handle == 0)
  {
    ReleaseName(fd, path);
    free(obj);
    return 0;
  }
  SetError(created ? 0 : ERROR_ALREADY_EXISTS);
  return handle;
}

/* Backed by shared memory only (hFile -1, the paging file on Windows): the code maps no files. */
int CreateFileMappingA(int hFile, void *lpAttributes, int flProtect, int dwMaximumSizeHigh,
                       int dwMaximumSizeLow, const char *lpName)
{
  size_t size = ((size_t)(unsigned int)dwMaximumSizeHigh << 32) | (unsigned int)dwMaximumSizeLow;
  char path[PATH_MAX];
  int fd, created;
  (void)lpAttributes;
  (void)flProtect;
  if (hFile != -1)
  {
    SetError(ERROR_INVALID_HANDLE);
    return 0;
  }
  /* The code names every mapping it creates. */
  if (size == 0 || lpName == NULL || lpName[0] == '\0')
  {
    SetError(ERROR_INVALID_PARAMETER);
    return 0;
  }
  MakePath(path, "mapping", lpName);
  fd = CreateName(path, size, NULL, NULL, &created);
  if (fd < 0)
    return 0;
  return MappingHandle(fd, path, created);
}

int OpenFileMappingA(int dwDesiredAccess, int bInheritHandle, const char *lpName)
{
  char path[PATH_MAX];
  int fd;
  (void)dwDesiredAccess;
  (void)bInheritHandle;
  if (lpName == NULL || lpName[0] == '\0')
  {
    SetError(ERROR_INVALID_PARAMETER);
    return 0;
  }
  MakePath(path, "mapping", lpName);
  fd = OpenName(path);
  if (fd < 0)
  {
    SetError(ErrorFromErrno(errno));
    return 0;
  }
  return MappingHandle(fd, path, 1);
}

typedef struct View
{
  void *address;
  size_t size;
  struct View *next;
} View;

static View *views;

void *MapViewOfFile(int hFileMappingObject, int dwDesiredAccess, int dwFileOffsetHigh,
                    int dwFileOffsetLow, int dwNumberOfBytesToMap)
{
  Object *obj = GetObject(hFileMappingObject, KIND_MAPPING);
  off_t offset = (off_t)(((uint64_t)(unsigned int)dwFileOffsetHigh << 32) | (unsigned int)dwFileOffsetLow);
  size_t size = (unsigned int)dwNumberOfBytesToMap;
  int prot = PROT_READ, flags = MAP_SHARED;
  struct stat st;
  View *view;
  if (obj == NULL)
    return NULL;
  if (offset % 65536 != 0)
  {
    SetError(ERROR_MAPPED_ALIGNMENT);
    return NULL;
  }
  if (fstat(obj->fd, &st) != 0)
  {
    SetError(ErrorFromErrno(errno));
    return NULL;
  }
  if (size == 0)
    size = offset < st.st_size ? (size_t)(st.st_size - offset) : 0;
  /* A view may not reach past the end of the mapping. */
  if (size == 0 || offset + (off_t)size > st.st_size)
  {
    SetError(ERROR_ACCESS_DENIED);
    return NULL;
  }
  if (dwDesiredAccess & 0x2)          /* FILE_MAP_WRITE */
    prot |= PROT_WRITE;
  else if (dwDesiredAccess & 0x1)     /* FILE_MAP_COPY */
  {
    prot |= PROT_WRITE;
    flags = MAP_PRIVATE;
  }
  view = malloc(sizeof(View));
  if (view == NULL)
  {
    SetError(ERROR_NOT_ENOUGH_MEMORY);
    return NULL;
  }
  view->address = mmap(NULL, size, prot, flags, obj->fd, offset);
  if (view->address == MAP_FAILED)
  {
    SetError(ErrorFromErrno(errno));
    free(view);
    return NULL;
  }
  view->size = size;
  pthread_mutex_lock(&tableLock);
  view->next = views;
  views = view;
  pthread_mutex_unlock(&tableLock);
  return view->address;
}

int UnmapViewOfFile(void *lpBaseAddress)
{
  View **link, *view = NULL;
  pthread_mutex_lock(&tableLock);
  for (link = &views; *link != NULL; link = &(*link)->next)
    if ((*link)->address == lpBaseAddress)
    {
      view = *link;
      *link = view->next;
      break;
    }
  pthread_mutex_unlock(&tableLock);
  if (view == NULL)
  {
    SetError(ERROR_INVALID_ADDRESS);
    return 0;
  }
  munmap(view->address, view->size);
  free(view);
  return 1;
}

/* ---------------------------------------------------------------- processes */

/* Start time of a live process from /proc, so a reused pid is not taken for it; 0 if it is gone. */
static unsigned long long ProcessStartTime(int pid)
{
  char path[64], line[1024], state = 0, *p;
  unsigned long long startTime = 0;
  FILE *f;
  size_t n;
  snprintf(path, sizeof(path), "/proc/%d/stat", pid);
  f = fopen(path, "r");
  if (f == NULL)
    return 0;
  n = fread(line, 1, sizeof(line) - 1, f);
  fclose(f);
  line[n] = '\0';
  p = strrchr(line, ')');
  if (p == NULL || sscanf(p + 1, " %c %*s %*s %*s %*s %*s %*s %*s %*s %*s %*s %*s %*s %*s %*s %*s %*s %*s %*s %llu",
                          &state, &startTime) != 2)
    return 0;
  return (state == 'Z' || state == 'X') ? 0 : startTime + 1;
}

int OpenProcess(unsigned int dwDesiredAccess, int bInheritHandle, unsigned int dwProcessId)
{
  unsigned long long startTime = ProcessStartTime((int)dwProcessId);
  Object *obj;
  int handle;
  (void)dwDesiredAccess;
  (void)bInheritHandle;
  if (startTime == 0)
  {
    SetError(ERROR_INVALID_PARAMETER);
    return 0;
  }
  obj = calloc(1, sizeof(Object));
  if (obj == NULL)
  {
    SetError(ERROR_NOT_ENOUGH_MEMORY);
    return 0;
  }
  obj->kind = KIND_PROCESS;
  obj->pid = (int)dwProcessId;
  obj->startTime = startTime;
  handle = NewHandle(obj);
  if (handle == 0)
    free(obj);
  return handle;
}

/* Linux keeps no exit code for a process that is not our child: an ended one answers 0. */
int GetExitCodeProcess(int hProcess, unsigned int *lpExitCode)
{
  Object *obj = GetObject(hProcess, KIND_PROCESS);
  if (obj == NULL)
    return 0;
  *lpExitCode = ProcessStartTime(obj->pid) == obj->startTime ? STILL_ACTIVE : 0;
  return 1;
}

int CloseHandle(int hObject)
{
  Object *obj = GetObject(hObject, 0);
  if (obj == NULL)
    return 0;
  pthread_mutex_lock(&tableLock);
  table[hObject / 4 - 1] = NULL;
  pthread_mutex_unlock(&tableLock);
  if (obj->data != NULL)
    munmap(obj->data, obj->dataSize);
  if (obj->kind != KIND_PROCESS)
    ReleaseName(obj->fd, obj->path);
  free(obj);
  return 1;
}

/* At exit the handles still open are closed, so that the names they alone held go away. */
__attribute__((destructor)) static void CloseNamesAtExit(void)
{
  int i;
  pthread_mutex_lock(&tableLock);
  for (i = 0; i < tableSize; i++)
    if (table[i] != NULL && table[i]->kind != KIND_PROCESS)
    {
      ReleaseName(table[i]->fd, table[i]->path);
      table[i] = NULL;
    }
  pthread_mutex_unlock(&tableLock);
}

/* ------------------------------------------------ the kernel trace driver */

/* The only file the code opens is the kernel trace driver's device, which does not exist here. */
int CreateFile(const char *lpFileName, unsigned int dwDesiredAccess, unsigned int dwShareMode,
               void *lpSecurityAttributes, unsigned int dwCreationDisposition,
               unsigned int dwFlagsAndAttributes, void *hTemplateFile)
{
  (void)lpFileName; (void)dwDesiredAccess; (void)dwShareMode; (void)lpSecurityAttributes;
  (void)dwCreationDisposition; (void)dwFlagsAndAttributes; (void)hTemplateFile;
  SetError(ERROR_FILE_NOT_FOUND);
  return -1;
}

int DeviceIoControl(int hDevice, unsigned int dwIoControlCode, void *lpInBuffer, unsigned int nInBufferSize,
                    void *lpOutBuffer, unsigned int nOutBufferSize, unsigned int *lpBytesReturned, void *lpOverlapped)
{
  (void)hDevice; (void)dwIoControlCode; (void)lpInBuffer; (void)nInBufferSize;
  (void)lpOutBuffer; (void)nOutBufferSize; (void)lpBytesReturned; (void)lpOverlapped;
  SetError(ERROR_INVALID_HANDLE);
  return 0;
}

/* ---------------------------------------------------------------- libraries */

void *LoadLibrary(const char *lpLibFileName)
{
  void *module = dlopen(lpLibFileName, RTLD_NOW);
  if (module == NULL)
    SetError(ERROR_MOD_NOT_FOUND);
  return module;
}

void *GetProcAddress(void *hModule, const char *lpProcName)
{
  void *proc = hModule != NULL ? dlsym(hModule, lpProcName) : NULL;
  if (proc == NULL)
    SetError(ERROR_PROC_NOT_FOUND);
  return proc;
}

int FreeLibrary(void *hModule)
{
  if (hModule == NULL || dlclose(hModule) != 0)
  {
    SetError(ERROR_INVALID_HANDLE);
    return 0;
  }
  return 1;
}

/* -------------------------------------------------- security descriptors */

typedef struct
{
  unsigned char Revision;
  unsigned char Sbz1;
  unsigned short Control;
  void *Owner, *Group, *Sacl, *Dacl;
} SecurityDescriptor;

#define SE_DACL_PRESENT    0x0004
#define SE_DACL_DEFAULTED  0x0008

/* Objects here are reachable by every process of the user: the descriptor is only kept. */
int InitializeSecurityDescriptor(SecurityDescriptor *pSecurityDescriptor, int dwRevision)
{
  if (dwRevision != 1)
  {
    SetError(ERROR_UNKNOWN_REVISION);
    return 0;
  }
  memset(pSecurityDescriptor, 0, sizeof(SecurityDescriptor));
  pSecurityDescriptor->Revision = 1;
  return 1;
}

int SetSecurityDescriptorDacl(SecurityDescriptor *pSecurityDescriptor, int bDaclPresent, void *pDacl, int bDaclDefaulted)
{
  if (pSecurityDescriptor->Revision != 1)
  {
    SetError(ERROR_UNKNOWN_REVISION);
    return 0;
  }
  pSecurityDescriptor->Control &= ~(SE_DACL_PRESENT | SE_DACL_DEFAULTED);
  if (bDaclPresent)
    pSecurityDescriptor->Control |= SE_DACL_PRESENT | (bDaclDefaulted ? SE_DACL_DEFAULTED : 0);
  pSecurityDescriptor->Dacl = bDaclPresent ? pDacl : NULL;
  return 1;
}

int IsValidSecurityDescriptor(SecurityDescriptor *pSecurityDescriptor)
{
  return pSecurityDescriptor != NULL && pSecurityDescriptor->Revision == 1;
}

/* ------------------------------------------------------------------- user32 */

typedef unsigned long XWindow;

/* The X display of the process, through libX11 loaded when first needed; used under xLock. */
static struct
{
  void *display;
  XWindow (*DefaultRootWindow)(void *);
  int (*QueryPointer)(void *, XWindow, XWindow *, XWindow *, int *, int *, int *, int *, unsigned int *);
  unsigned long (*InternAtom)(void *, const char *, int);
  int (*QueryTree)(void *, XWindow, XWindow *, XWindow *, XWindow **, unsigned int *);
  int (*Free)(void *);
  int (*SendEvent)(void *, XWindow, int, long, void *);
  int (*Sync)(void *, int);
  void *(*SetErrorHandler)(void *);
} x;
static pthread_mutex_t xLock = PTHREAD_MUTEX_INITIALIZER;

static int OpenDisplay(void)
{
  if (x.display == NULL)
  {
    void *x11 = dlopen("libX11.so.6", RTLD_NOW);
    void *(*openDisplay)(const char *);
    if (x11 == NULL)
      return 0;
    openDisplay = (void *(*)(const char *))dlsym(x11, "XOpenDisplay");
    *(void **)&x.DefaultRootWindow = dlsym(x11, "XDefaultRootWindow");
    *(void **)&x.QueryPointer = dlsym(x11, "XQueryPointer");
    *(void **)&x.InternAtom = dlsym(x11, "XInternAtom");
    *(void **)&x.QueryTree = dlsym(x11, "XQueryTree");
    *(void **)&x.Free = dlsym(x11, "XFree");
    *(void **)&x.SendEvent = dlsym(x11, "XSendEvent");
    *(void **)&x.Sync = dlsym(x11, "XSync");
    *(void **)&x.SetErrorHandler = dlsym(x11, "XSetErrorHandler");
    if (openDisplay != NULL && x.DefaultRootWindow != NULL && x.QueryPointer != NULL && x.InternAtom != NULL
        && x.QueryTree != NULL && x.Free != NULL && x.SendEvent != NULL && x.Sync != NULL && x.SetErrorHandler != NULL)
      x.display = openDisplay(NULL);
  }
  return x.display != NULL;
}

typedef struct
{
  int x;
  int y;
} Point;

/* The pointer position on the X display. */
int GetCursorPos(Point *lpPoint)
{
  XWindow root, child;
  int winX, winY, ok = 0;
  unsigned int mask;
  pthread_mutex_lock(&xLock);
  if (OpenDisplay())
    ok = x.QueryPointer(x.display, x.DefaultRootWindow(x.display), &root, &child,
                        &lpPoint->x, &lpPoint->y, &winX, &winY, &mask) != 0;
  pthread_mutex_unlock(&xLock);
  if (!ok)
    SetError(ERROR_ACCESS_DENIED);
  return ok;
}

/* Mouse capture under Mono is held by its own Windows Forms driver: there is none to release here. */
int ReleaseCapture(void)
{
  return 1;
}

/* No window here takes Win32 messages synchronously: a message is not handled and answers 0. */
int SendMessage(void *hWnd, int Msg, int wParam, int lParam)
{
  (void)hWnd; (void)Msg; (void)wParam; (void)lParam;
  return 0;
}

/* The same id for the same name (any case) in every process, in 0xC000..0xFFFF as on Windows. */
unsigned int RegisterWindowMessage(const char *lpString)
{
  uint32_t hash = 2166136261u;
  for (; *lpString != '\0'; lpString++)
    hash = (hash ^ (unsigned char)tolower((unsigned char)*lpString)) * 16777619u;
  return 0xC000 + hash % 0x4000;
}

#define HWND_BROADCAST 0xFFFF

/* X ClientMessage event, padded to the size of an XEvent. */
typedef struct
{
  int type;
  unsigned long serial;
  int sendEvent;
  void *display;
  XWindow window;
  unsigned long messageType;
  int format;
  long data[5];
  long pad[12];
} ClientMessageEvent;

static int IgnoreXError(void *display, void *error)
{
  (void)display; (void)error;
  return 0;
}

/*
 * Mono's Windows Forms driver takes a ClientMessage of its atom "_SWF_PostMessageAtom" as a posted
 * message (window handle, message, wParam, lParam) and hands it to that window's WndProc.
 */
static void PostToWindow(XWindow window, unsigned long atom, int Msg, intptr_t wParam, intptr_t lParam)
{
  ClientMessageEvent event;
  memset(&event, 0, sizeof(event));
  event.type = 33;    /* ClientMessage */
  event.window = window;
  event.messageType = atom;
  event.format = 32;
  event.data[0] = (long)window;
  event.data[1] = Msg;
  event.data[2] = (long)wParam;
  event.data[3] = (long)lParam;
  x.SendEvent(x.display, window, 0, 0, &event);
}

/* Top-level windows: the children of the root and two levels below (window manager frames, Mono's outer windows). */
static void PostToTopLevel(XWindow window, int depth, unsigned long atom, int Msg, intptr_t wParam, intptr_t lParam)
{
  XWindow root, parent, *children = NULL;
  unsigned int count, i;
  if (x.QueryTree(x.display, window, &root, &parent, &children, &count) == 0)
    return;
  for (i = 0; i < count; i++)
  {
    PostToWindow(children[i], atom, Msg, wParam, lParam);
    if (depth < 3)
      PostToTopLevel(children[i], depth + 1, atom, Msg, wParam, lParam);
  }
  if (children != NULL)
    x.Free(children);
}

/* Posts to a window of any process on the X display, or to all top-level windows (HWND_BROADCAST). */
int PostMessage(void *hWnd, int Msg, intptr_t wParam, intptr_t lParam)
{
  int ok = 0;
  pthread_mutex_lock(&xLock);
  if (OpenDisplay())
  {
    /* A window that goes away meanwhile is no error. */
    void *previous = x.SetErrorHandler((void *)IgnoreXError);
    unsigned long atom = x.InternAtom(x.display, "_SWF_PostMessageAtom", 0);
    if ((intptr_t)hWnd == HWND_BROADCAST)
      PostToTopLevel(x.DefaultRootWindow(x.display), 1, atom, Msg, wParam, lParam);
    else
      PostToWindow((XWindow)hWnd, atom, Msg, wParam, lParam);
    x.Sync(x.display, 0);
    x.SetErrorHandler(previous);
    ok = 1;
  }
  pthread_mutex_unlock(&xLock);
  if (!ok)
    SetError(ERROR_ACCESS_DENIED);
  return ok;
}
