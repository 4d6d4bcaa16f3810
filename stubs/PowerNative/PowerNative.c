/*
 * Stand-in for the Windows power and keyboard entry points the project calls through P/Invoke, and for the vendor
 * power-plan DLLs (PwrPlanMgrW7.dll / PwrPlanMgrXP.dll) that PowerPlan loads: Powrprof SetSuspendState, kernel32
 * LoadLibrary/GetProcAddress/FreeLibrary, user32 OemKeyScan. Mono maps those DLL names onto this library with the
 * <dllmap> entries in RemoCtrl.dll.config and SysEng.dll.config.
 * It never suspends or powers anything off: each call is recorded (kept in memory, readable through
 * PowerStandIn_GetLog, and echoed to stderr), and the power plan is kept in memory (timeouts in seconds).
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdarg.h>
#include <string.h>
#include <strings.h>

static char g_log[16384];

static void record(const char *fmt, ...)
{
    char line[256];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(line, sizeof line, fmt, ap);
    va_end(ap);
    if (strlen(g_log) + strlen(line) + 2 < sizeof g_log) {
        strcat(g_log, line);
        strcat(g_log, "\n");
    }
    fprintf(stderr, "[power stand-in] %s\n", line);
}

/* Copies the calls recorded so far into buf; returns their length. */
int PowerStandIn_GetLog(char *buf, int len)
{
    int n = (int)strlen(g_log);
    if (buf && len > 0) {
        strncpy(buf, g_log, len - 1);
        buf[len - 1] = 0;
    }
    return n;
}

void PowerStandIn_ClearLog(void) { g_log[0] = 0; }

/* ---- Powrprof.dll ---- */
int SetSuspendState(int hibernate, int forceCritical, int disableWakeEvent)
{
    record("SetSuspendState(hibernate=%d, forceCritical=%d, disableWakeEvent=%d)", hibernate != 0, forceCritical != 0, disableWakeEvent != 0);
    return 1;
}

/* ---- user32.dll ---- */
unsigned int OemKeyScan(unsigned short wOemChar)
{
    /* No keyboard layout here: the OEM character itself stands for its scan code. */
    return wOemChar;
}

/* ---- kernel32.dll: the vendor power-plan DLLs resolve to this library ---- */
void *LoadLibrary(const char *dllToLoad)
{
    Dl_info self;
    record("LoadLibrary(%s)", dllToLoad ? dllToLoad : "(null)");
    if (!dllToLoad || (strcasecmp(dllToLoad, "PwrPlanMgrW7.dll") && strcasecmp(dllToLoad, "PwrPlanMgrXP.dll")))
        return 0;
    if (!dladdr((void *)&LoadLibrary, &self))
        return 0;
    return dlopen(self.dli_fname, RTLD_NOW | RTLD_NODELETE);
}

void *GetProcAddress(void *hModule, const char *procedureName)
{
    return hModule ? dlsym(hModule, procedureName) : 0;
}

int FreeLibrary(void *hModule)
{
    /* Handles and procedure addresses alike are accepted; the library stays loaded. */
    return 1;
}

/* ---- PwrPlanMgrW7.dll / PwrPlanMgrXP.dll: the active plan, AC and DC timeouts in seconds ---- */
static int g_acDim = 300, g_dcDim = 120, g_acOff = 600, g_dcOff = 300, g_acSleep = 1800, g_dcSleep = 900;
static int g_powerButton = 1;

int SetSleepTimeout(int acmin, int dcmin) { record("SetSleepTimeout(%d, %d)", acmin, dcmin); g_acSleep = acmin * 60; g_dcSleep = dcmin * 60; return 1; }
int SetTurnoffDisplayTimeout(int acmin, int dcmin) { record("SetTurnoffDisplayTimeout(%d, %d)", acmin, dcmin); g_acOff = acmin * 60; g_dcOff = dcmin * 60; return 1; }
int SetDimDisplayTimeout(int acmin, int dcmin) { record("SetDimDisplayTimeout(%d, %d)", acmin, dcmin); g_acDim = acmin * 60; g_dcDim = dcmin * 60; return 1; }
int SetPowerButtonAction(int action) { record("SetPowerButtonAction(%d)", action); g_powerButton = action; return 1; }
int GetACDimDisplayTimeout(int plan) { return g_acDim; }
int GetDCDimDisplayTimeout(int plan) { return g_dcDim; }
int GetACOffDisplayTimeout(int plan) { return g_acOff; }
int GetDCOffDisplayTimeout(int plan) { return g_dcOff; }
int GetACSleepTimeout(int plan) { return g_acSleep; }
int GetDCSleepTimeout(int plan) { return g_dcSleep; }
int GetPowerPoliceNum(void) { return 1; }
