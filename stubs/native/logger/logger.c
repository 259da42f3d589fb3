/*
 * Stand-in for logger.dll, the native logger behind TallaRo.Logger (008_TallaRo/src/Logger.cs).
 * Built with gcc into liblogger.so beside the program. Messages at or above the set level are
 * queued, appended to a dated file in the set directory when writing to file is on, and handed
 * to every registered sink on LoggerSync. Strings are UTF-16, as the U16 entry points take them.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/syscall.h>
#include <sys/time.h>
#include <time.h>
#include <unistd.h>

typedef uint16_t char16;
typedef int32_t (*LoggerCallback)(uint8_t level, const char16 *ns, const char16 *message,
                                  uint64_t stamp, uint32_t threadId, void *data);

enum { LEVEL_WARNING = 5, LEVEL_OFF = 8, MAX_SINKS = 32 };

typedef struct Entry {
    uint8_t level;
    char16 *ns;
    char16 *message;
    uint64_t stamp;
    uint32_t threadId;
    struct Entry *next;
} Entry;

typedef struct {
    LoggerCallback callback;
    void *data;
} Sink;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Entry *head = NULL, *tail = NULL;
static Sink sinks[MAX_SINKS];
static uint8_t level = 4; /* Info */
static char directory[4096] = "";
static int writeToFile = 0;

static const char *levelNames[] = { "", "TRACE", "DEBUG", "PASS", "INFO", "WARNING", "ERROR", "FATAL", "OFF" };

static size_t Length16(const char16 *s)
{
    size_t n = 0;
    while (s && s[n])
        n++;
    return n;
}

static char16 *Copy16(const char16 *s)
{
    if (!s)
        return NULL;
    size_t n = Length16(s);
    char16 *r = malloc((n + 1) * sizeof(char16));
    memcpy(r, s, (n + 1) * sizeof(char16));
    return r;
}

/* UTF-16 to UTF-8, surrogate pairs joined. */
static void Write8(FILE *f, const char16 *s)
{
    for (size_t i = 0; s && s[i]; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80)
            fputc((int)c, f);
        else if (c < 0x800)
            fprintf(f, "%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
        else if (c < 0x10000)
            fprintf(f, "%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
        else
            fprintf(f, "%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
    }
}

/* Appends one line to <directory>/log_YYYY-MM-DD.txt; called with the lock held. */
static void WriteLine(const Entry *e, const char16 *file, const char16 *func)
{
    if (!writeToFile || !directory[0])
        return;
    time_t seconds = (time_t)(e->stamp / 10000000);
    struct tm t;
    localtime_r(&seconds, &t);
    char path[4200];
    snprintf(path, sizeof path, "%s/log_%04d-%02d-%02d.txt", directory, t.tm_year + 1900, t.tm_mon + 1, t.tm_mday);
    FILE *f = fopen(path, "a");
    if (!f)
        return;
    fprintf(f, "%04d-%02d-%02d %02d:%02d:%02d.%03d [%s] [%u] ", t.tm_year + 1900, t.tm_mon + 1, t.tm_mday,
            t.tm_hour, t.tm_min, t.tm_sec, (int)(e->stamp / 10000 % 1000),
            e->level <= LEVEL_OFF ? levelNames[e->level] : "?", e->threadId);
    if (Length16(e->ns)) {
        Write8(f, e->ns);
        fputs(": ", f);
    }
    Write8(f, e->message);
    if (Length16(func) || Length16(file)) {
        fputs(" (", f);
        Write8(f, func);
        fputs(", ", f);
        Write8(f, file);
        fputc(')', f);
    }
    fputc('\n', f);
    fclose(f);
}

static int Log(uint8_t msgLevel, const char16 *message, const char16 *ns, const char16 *file, const char16 *func)
{
    pthread_mutex_lock(&lock);
    if (msgLevel < level || level >= LEVEL_OFF) {
        pthread_mutex_unlock(&lock);
        return 0;
    }
    struct timeval now;
    gettimeofday(&now, NULL);
    Entry *e = calloc(1, sizeof(Entry));
    e->level = msgLevel;
    e->ns = Copy16(ns);
    e->message = Copy16(message);
    e->stamp = (uint64_t)now.tv_sec * 10000000u + (uint64_t)now.tv_usec * 10u;
    e->threadId = (uint32_t)syscall(SYS_gettid);
    WriteLine(e, file, func);
    if (tail)
        tail->next = e;
    else
        head = e;
    tail = e;
    pthread_mutex_unlock(&lock);
    return 1;
}

int8_t LoggerLogU16(int32_t msgLevel, const char16 *message, const char16 *ns)
{
    return (int8_t)Log((uint8_t)msgLevel, message, ns, NULL, NULL);
}

int8_t LoggerLogDU16(int32_t msgLevel, const char16 *message, const char16 *ns, const char16 *file, const char16 *func)
{
    return (int8_t)Log((uint8_t)msgLevel, message, ns, file, func);
}

/* Hands the queued messages to the sinks, outside the lock so a sink may log again. */
void LoggerSync(void)
{
    pthread_mutex_lock(&lock);
    Entry *e = head;
    Sink current[MAX_SINKS];
    memcpy(current, sinks, sizeof sinks);
    head = tail = NULL;
    pthread_mutex_unlock(&lock);
    while (e) {
        for (int i = 0; i < MAX_SINKS; i++)
            if (current[i].callback)
                current[i].callback(e->level, e->ns, e->message, e->stamp, e->threadId, current[i].data);
        Entry *next = e->next;
        free(e->ns);
        free(e->message);
        free(e);
        e = next;
    }
}

/* True when this thread logged a warning not yet handed on by LoggerSync. */
int8_t LoggerHasThreadLoggedWarnings(void)
{
    uint32_t self = (uint32_t)syscall(SYS_gettid);
    int8_t found = 0;
    pthread_mutex_lock(&lock);
    for (Entry *e = head; e && !found; e = e->next)
        found = e->threadId == self && e->level == LEVEL_WARNING;
    pthread_mutex_unlock(&lock);
    return found;
}

void LoggerSetLogLevel(int32_t newLevel)
{
    pthread_mutex_lock(&lock);
    level = (uint8_t)newLevel;
    pthread_mutex_unlock(&lock);
}

uint8_t LoggerGetLogLevel(void)
{
    return level;
}

void LoggerSetDirectoryU16(const char16 *dir)
{
    pthread_mutex_lock(&lock);
    FILE *f = fmemopen(directory, sizeof directory - 1, "w");
    if (f) {
        Write8(f, dir);
        fputc(0, f);
        fclose(f);
    }
    directory[sizeof directory - 1] = 0;
    for (char *p = directory; *p; p++)
        if (*p == '\\')
            *p = '/';
    pthread_mutex_unlock(&lock);
}

void LoggerWriteToFile(int8_t value)
{
    pthread_mutex_lock(&lock);
    writeToFile = value != 0;
    pthread_mutex_unlock(&lock);
}

/* Returns the sink's index for LoggerRemoveSink, or 255 when every slot is taken. */
uint8_t LoggerAddSinkU16(LoggerCallback callback, void *data)
{
    uint8_t index = 255;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_SINKS && index == 255; i++)
        if (!sinks[i].callback) {
            sinks[i].callback = callback;
            sinks[i].data = data;
            index = (uint8_t)i;
        }
    pthread_mutex_unlock(&lock);
    return index;
}

void LoggerRemoveSink(uint8_t index)
{
    pthread_mutex_lock(&lock);
    if (index < MAX_SINKS)
        sinks[index].callback = NULL;
    pthread_mutex_unlock(&lock);
}
