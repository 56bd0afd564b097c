/* Stand-in for the camera and its vendor libraries QHYCAM.dll and bioCCDDLL.dll: the build
 * compiles this file twice, as libQHYCAM.so and libbioCCDDLL.so, which Mono loads for the two
 * DllImport names. It keeps no state, so the two copies never need to share any.
 *   IMG1S2S_CAMERA      the model that is plugged in (IMG1S-0 or IMG2S-0); unset, none is.
 *   IMG1S2S_CAMERA_LOG  a file that every call is appended to, one line a call: the function's
 *                       name, then its arguments in decimal, separated by single spaces.
 * A frame holds in each 16-bit little-endian word its own word index modulo 65536. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdarg.h>

typedef struct
{
    const char *devname;
    unsigned short LineSize;
    short PatchNumber;
    unsigned char AMPVOLTAGE;
    unsigned char ShortExposure;
    unsigned char SDRAM_MAXSIZE;
    unsigned char DownloadSpeed;
    unsigned char TransferBIT;
    unsigned char BIOCCD_Mode;
    unsigned char BIOCCD_Video;
    unsigned char SDRAM_Bypass;
} BIOREG;

static void logCall(const char *format, ...)
{
    const char *path = getenv("IMG1S2S_CAMERA_LOG");
    FILE *log;
    va_list args;
    if (path == NULL || (log = fopen(path, "a")) == NULL)
        return;
    va_start(args, format);
    vfprintf(log, format, args);
    va_end(args);
    fputc('\n', log);
    fclose(log);
}

unsigned char openCamera(const char *devname)
{
    const char *model = getenv("IMG1S2S_CAMERA");
    logCall("openCamera %s", devname);
    return model != NULL && strcmp(model, devname) == 0;
}

unsigned char closeCamera(const char *devname)
{
    logCall("closeCamera %s", devname);
    return 1;
}

unsigned char readUSB2B(const char *devname, unsigned int P_size, unsigned int Total_P, unsigned char *ImgData, unsigned int *Posi)
{
    unsigned int i;
    logCall("readUSB2B %s %u", devname, P_size);
    for (i = 0; i < P_size; i++)
        ImgData[i] = (unsigned char)(i % 2 == 0 ? i / 2 : i / 2 >> 8);
    return 1;
}

void beginVideo(const char *devname) { logCall("beginVideo %s", devname); }
void sendForceStop(const char *devname) { logCall("sendForceStop %s", devname); }
void sendAbortCapture(const char *devname) { logCall("sendAbortCapture %s", devname); }
void setDisableGuider_INT(const char *devname) { logCall("setDisableGuider_INT %s", devname); }

void sendRegisterBioCCD(BIOREG reg)
{
    logCall("sendRegisterBioCCD %s %u %d %u %u %u %u %u %u %u %u", reg.devname, reg.LineSize, reg.PatchNumber,
        reg.AMPVOLTAGE, reg.ShortExposure, reg.SDRAM_MAXSIZE, reg.DownloadSpeed, reg.TransferBIT,
        reg.BIOCCD_Mode, reg.BIOCCD_Video, reg.SDRAM_Bypass);
}

void setBioCCDExp_INT(const char *devname, unsigned long long ExpTime)
{
    logCall("setBioCCDExp_INT %s %llu", devname, ExpTime);
}

void setBioCCDDigitalGain_INT(const char *devname, unsigned char gain)
{
    logCall("setBioCCDDigitalGain_INT %s %u", devname, gain);
}

void setBioCCDGain_INT(const char *devname, unsigned short gain)
{
    logCall("setBioCCDGain_INT %s %u", devname, gain);
}

void setBioCCDWB_INT(const char *devname, unsigned char g0, unsigned char g1, unsigned char g2, unsigned char g3)
{
    logCall("setBioCCDWB_INT %s %u %u %u %u", devname, g0, g1, g2, g3);
}

void setBioCCDClockADJ2_INT(const char *devname, unsigned char ClockADJ_0, unsigned char ClockADJ_1, unsigned char ClockADJ_2, unsigned char ClockADJ_3)
{
    logCall("setBioCCDClockADJ2_INT %s %u %u %u %u", devname, ClockADJ_0, ClockADJ_1, ClockADJ_2, ClockADJ_3);
}

void setBioCCDGuider_INT(const char *devname, unsigned char guideCommand, unsigned short guidePulse)
{
    logCall("setBioCCDGuider_INT %s %u %u", devname, guideCommand, guidePulse);
}
