/*
 * Stand-in for TskMgr.dll, the console's native wrapper of the Windows Task Scheduler 1.0 API:
 * CreateTask, CreateMonthlyDateTask, DeleteTask and EnableTask, called by DllImport("TskMgr.dll")
 * (CharSet.Unicode, Cdecl). Instead of the OS scheduler it keeps the tasks in the task store file
 * that the managed stand-in (TaskStore.cs: TskMgr2 and the TaskScheduler COM types) reads and writes:
 * one task a line, UTF-8, fields split by tabs:
 *   Name  Enabled(1|0)  Program  Argument  WorkDir  Account  Comment  Schedule
 * Built as a shared object named TskMgr.dll, which Mono finds beside the calling assembly.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/stat.h>
#include <unistd.h>

#define STORE_DIR  "/usr/share/TaskScheduler"
#define STORE_PATH STORE_DIR "/Tasks.txt"

typedef int BOOL;
typedef uint16_t WCHAR16;

/* The structs as CommLib declares them (sequential, by value). */
typedef struct {
    uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} StSystemTime;

typedef struct {
    uint16_t wTime;
    uint16_t bSunday, bMonday, bTuesday, bWednesday, bThursday, bFriday, bSaturday;
} StTskFreqProfile;

typedef struct {
    uint16_t bDay[31]; /* b1st .. b31th */
    uint16_t bLast;
} StTskMonthlyDateFreqProfile;

/* UTF-16 (as Mono hands CharSet.Unicode strings) to UTF-8; tabs and line breaks become spaces. */
static char *to_utf8(const WCHAR16 *s)
{
    size_t n = 0, i = 0, o = 0;
    char *out;
    if (s == NULL) return strdup("");
    while (s[n]) n++;
    out = malloc(n * 3 + 1);
    while (i < n) {
        uint32_t c = s[i++];
        if (c >= 0xD800 && c <= 0xDBFF && i < n && s[i] >= 0xDC00 && s[i] <= 0xDFFF)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[i++] - 0xDC00);
        if (c == '\t' || c == '\r' || c == '\n') c = ' ';
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
    return out;
}

/* Reads the whole store; the caller frees it. */
static char *read_store(FILE *f)
{
    long len;
    char *buf;
    fseek(f, 0, SEEK_END);
    len = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(len + 2);
    len = (long)fread(buf, 1, len, f);
    buf[len] = 0;
    return buf;
}

/*
 * Rewrites the store under an exclusive lock: the line of task `name` is dropped (its enabled flag
 * set to `enable` instead when enable >= 0), and `newline` is added when given.
 * Returns whether the task was found.
 */
static BOOL change_store(const char *name, int enable, const char *newline)
{
    FILE *f;
    char *buf, *line, *next;
    size_t namelen = strlen(name);
    BOOL found = 0;
    char *out;
    size_t o = 0;

    mkdir(STORE_DIR, 0755);
    f = fopen(STORE_PATH, "a+");
    if (f == NULL) return 0;
    flock(fileno(f), LOCK_EX);
    buf = read_store(f);
    out = malloc(strlen(buf) + (newline ? strlen(newline) : 0) + 2);

    for (line = buf; *line; line = next) {
        char *end = strchr(line, '\n');
        next = end ? end + 1 : line + strlen(line);
        if (strncmp(line, name, namelen) == 0 && line[namelen] == '\t') {
            found = 1;
            if (enable >= 0 && line[namelen + 1] != 0) {
                line[namelen + 1] = enable ? '1' : '0';
            } else {
                continue;
            }
        }
        memcpy(out + o, line, next - line);
        o += next - line;
        if (end == NULL) out[o++] = '\n';
    }
    if (newline) {
        strcpy(out + o, newline);
        o += strlen(newline);
    }

    /* "a+" writes at the end, which is the start once the file is cut to nothing */
    fflush(f);
    if (ftruncate(fileno(f), 0) == 0) {
        fwrite(out, 1, o, f);
    }
    fclose(f);
    free(out);
    free(buf);
    return found;
}

static BOOL register_task(BOOL enable, const WCHAR16 *taskname, const WCHAR16 *exename, const WCHAR16 *exeparam,
                          const WCHAR16 *workdir, const WCHAR16 *accountname, const WCHAR16 *comment, const char *schedule)
{
    char *f[6];
    char *line;
    int i;
    BOOL ok;
    size_t len = strlen(schedule) + 16;
    f[0] = to_utf8(taskname); f[1] = to_utf8(exename); f[2] = to_utf8(exeparam);
    f[3] = to_utf8(workdir); f[4] = to_utf8(accountname); f[5] = to_utf8(comment);
    for (i = 0; i < 6; i++) len += strlen(f[i]);
    line = malloc(len);
    sprintf(line, "%s\t%d\t%s\t%s\t%s\t%s\t%s\t%s\n", f[0], enable ? 1 : 0, f[1], f[2], f[3], f[4], f[5], schedule);
    ok = f[0][0] != 0;
    if (ok) change_store(f[0], -1, line);
    free(line);
    for (i = 0; i < 6; i++) free(f[i]);
    return ok;
}

static void format_time(char *out, StSystemTime t)
{
    sprintf(out, "%04u-%02u-%02uT%02u:%02u:%02u", t.wYear, t.wMonth, t.wDay, t.wHour, t.wMinute, t.wSecond);
}

BOOL CreateTask(BOOL _enable, const WCHAR16 *_taskname, const WCHAR16 *_exename, const WCHAR16 *_exeparam,
                const WCHAR16 *_workdir, const WCHAR16 *_accountname, const WCHAR16 *_comment,
                StSystemTime _startsystime, StSystemTime _endsystime, int _enumfreq, StTskFreqProfile _freqprof)
{
    char start[40], end[40], schedule[160];
    format_time(start, _startsystime);
    format_time(end, _endsystime);
    sprintf(schedule, "Freq=%d Start=%s End=%s Time=%d Days=%d%d%d%d%d%d%d", _enumfreq, start, end, _freqprof.wTime,
            _freqprof.bMonday ? 1 : 0, _freqprof.bTuesday ? 1 : 0, _freqprof.bWednesday ? 1 : 0, _freqprof.bThursday ? 1 : 0,
            _freqprof.bFriday ? 1 : 0, _freqprof.bSaturday ? 1 : 0, _freqprof.bSunday ? 1 : 0);
    return register_task(_enable, _taskname, _exename, _exeparam, _workdir, _accountname, _comment, schedule);
}

BOOL CreateMonthlyDateTask(BOOL _enable, const WCHAR16 *_taskname, const WCHAR16 *_exename, const WCHAR16 *_exeparam,
                           const WCHAR16 *_workdir, const WCHAR16 *_accountname, const WCHAR16 *_comment,
                           StSystemTime _startsystime, StSystemTime _endsystime, StTskMonthlyDateFreqProfile _freqprof)
{
    char start[40], end[40], schedule[256];
    int i, o;
    format_time(start, _startsystime);
    format_time(end, _endsystime);
    o = sprintf(schedule, "Monthly Start=%s End=%s Days=", start, end);
    for (i = 0; i < 31; i++) {
        if (_freqprof.bDay[i]) o += sprintf(schedule + o, "%d,", i + 1);
    }
    if (_freqprof.bLast) o += sprintf(schedule + o, "Last,");
    if (schedule[o - 1] == ',') schedule[o - 1] = 0;
    return register_task(_enable, _taskname, _exename, _exeparam, _workdir, _accountname, _comment, schedule);
}

BOOL DeleteTask(const WCHAR16 *_taskname)
{
    char *name = to_utf8(_taskname);
    BOOL found = change_store(name, -1, NULL);
    free(name);
    return found;
}

BOOL EnableTask(BOOL _enable, const WCHAR16 *_taskname)
{
    char *name = to_utf8(_taskname);
    BOOL found = change_store(name, _enable ? 1 : 0, NULL);
    free(name);
    return found;
}
