/*
 * Stand-in for FTDI's D2XX driver library (ftd2xx.dll / libftd2xx.so), which this machine
 * lacks. It exports the D2XX functions DriverFTDIWrapper (003) calls and acts as one FTDI
 * USB-serial device whose serial line is the tty named by the environment variable
 * FTD2XX_STANDIN_TTY (e.g. one end of a socat pty pair). With the variable unset, or naming no
 * file, no device is attached. The serial number is not one of the vendor's (ZEH/ZER).
 *
 * FT_SetEventNotification is not exported: on Linux D2XX wants an EVENT_HANDLE (condition
 * variable + mutex), which the wrapper's SafeWaitHandle cannot give, and nothing calls it.
 *
 * Build: gcc -shared -fPIC -O2 -o stubs/ftd2xx/libftd2xx.so stubs/ftd2xx/ftd2xx.c
 * (.ci/run does this and puts stubs/ftd2xx on LD_LIBRARY_PATH).
 */
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

typedef unsigned int DWORD;
typedef unsigned int ULONG;
typedef unsigned short USHORT;
typedef unsigned char UCHAR;
typedef void *FT_HANDLE;
typedef ULONG FT_STATUS;

enum
{
    FT_OK = 0,
    FT_INVALID_HANDLE = 1,
    FT_DEVICE_NOT_FOUND = 2,
    FT_DEVICE_NOT_OPENED = 3,
    FT_IO_ERROR = 4,
    FT_INVALID_PARAMETER = 6,
    FT_INVALID_BAUD_RATE = 7
};

#define FT_OPEN_BY_SERIAL_NUMBER 1
#define FT_OPEN_BY_DESCRIPTION 2
#define FT_OPEN_BY_LOCATION 4

#define FT_FLAGS_OPENED 1
#define FT_DEVICE_232R 5
#define FT_PURGE_RX 1
#define FT_PURGE_TX 2

#define FT_FLOW_RTS_CTS 0x0100
#define FT_FLOW_XON_XOFF 0x0400

typedef struct
{
    ULONG Flags;
    ULONG Type;
    ULONG ID;
    DWORD LocId;
    char SerialNumber[16];
    char Description[64];
    FT_HANDLE ftHandle;
} FT_DEVICE_LIST_INFO_NODE;

/* The one device. */
static const char *const StandInSerial = "FTSTANDIN1";
static const char *const StandInDescription = "FT232R USB UART (stand-in)";
static const DWORD StandInId = 0x04036001; /* VID 0403, PID 6001 */
static const DWORD StandInLocId = 0x11;

static struct
{
    int fd;            /* -1 while closed */
    DWORD readTimeout; /* ms, 0 = wait forever */
    DWORD writeTimeout;
} device = { -1, 0, 0 };

static DWORD listedDevices;

static const char *standInTty(void)
{
    const char *tty = getenv("FTD2XX_STANDIN_TTY");
    if (tty == NULL || *tty == '\0' || access(tty, F_OK) != 0)
        return NULL;
    return tty;
}

static int validHandle(FT_HANDLE handle)
{
    return handle == (FT_HANDLE)&device && device.fd >= 0;
}

static long long nowMs(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

/* Milliseconds left until deadline for poll(); -1 (forever) when timeout is 0. */
static int remainingMs(DWORD timeout, long long deadline)
{
    long long left;
    if (timeout == 0)
        return -1;
    left = deadline - nowMs();
    return left > 0 ? (int)left : 0;
}

static FT_STATUS openDevice(FT_HANDLE *pHandle)
{
    const char *tty = standInTty();
    struct termios tio;
    int fd;

    if (pHandle == NULL)
        return FT_INVALID_PARAMETER;
    if (tty == NULL)
        return FT_DEVICE_NOT_FOUND;
    if (device.fd >= 0)
        return FT_DEVICE_NOT_OPENED; /* already open */
    fd = open(tty, O_RDWR | O_NOCTTY | O_NONBLOCK);
    if (fd < 0)
        return FT_DEVICE_NOT_OPENED;
    if (tcgetattr(fd, &tio) == 0)
    {
        cfmakeraw(&tio);
        tio.c_cflag |= CLOCAL | CREAD;
        tcsetattr(fd, TCSANOW, &tio);
    }
    device.fd = fd;
    device.readTimeout = 0;
    device.writeTimeout = 0;
    *pHandle = (FT_HANDLE)&device;
    return FT_OK;
}

static FT_STATUS changeTermios(FT_HANDLE handle, tcflag_t clearMask, tcflag_t setMask, int speed)
{
    struct termios tio;
    if (!validHandle(handle))
        return FT_INVALID_HANDLE;
    if (tcgetattr(device.fd, &tio) != 0)
        return FT_IO_ERROR;
    tio.c_cflag = (tio.c_cflag & ~clearMask) | setMask;
    if (speed >= 0 && (cfsetispeed(&tio, (speed_t)speed) != 0 || cfsetospeed(&tio, (speed_t)speed) != 0))
        return FT_INVALID_BAUD_RATE;
    if (tcsetattr(device.fd, TCSANOW, &tio) != 0)
        return FT_IO_ERROR;
    return FT_OK;
}

static FT_STATUS modemLines(FT_HANDLE handle, unsigned long request, int lines)
{
    if (!validHandle(handle))
        return FT_INVALID_HANDLE;
    return ioctl(device.fd, request, &lines) == 0 ? FT_OK : FT_IO_ERROR;
}

/* ---------------------------------------------------------------- device list */

FT_STATUS FT_CreateDeviceInfoList(DWORD *lpdwNumDevs)
{
    if (lpdwNumDevs == NULL)
        return FT_INVALID_PARAMETER;
    listedDevices = standInTty() != NULL ? 1 : 0;
    *lpdwNumDevs = listedDevices;
    return FT_OK;
}

FT_STATUS FT_GetDeviceInfoList(FT_DEVICE_LIST_INFO_NODE *pDest, DWORD *lpdwNumDevs)
{
    if (pDest == NULL || lpdwNumDevs == NULL)
        return FT_INVALID_PARAMETER;
    if (listedDevices > 0)
    {
        memset(pDest, 0, sizeof(*pDest));
        pDest->Flags = device.fd >= 0 ? FT_FLAGS_OPENED : 0;
        pDest->Type = FT_DEVICE_232R;
        pDest->ID = StandInId;
        pDest->LocId = StandInLocId;
        strncpy(pDest->SerialNumber, StandInSerial, sizeof(pDest->SerialNumber) - 1);
        strncpy(pDest->Description, StandInDescription, sizeof(pDest->Description) - 1);
        pDest->ftHandle = device.fd >= 0 ? (FT_HANDLE)&device : NULL;
    }
    *lpdwNumDevs = listedDevices;
    return FT_OK;
}

/* ---------------------------------------------------------------- open and close */

FT_STATUS FT_Open(int deviceNumber, FT_HANDLE *pHandle)
{
    if (deviceNumber != 0)
        return FT_DEVICE_NOT_FOUND;
    return openDevice(pHandle);
}

FT_STATUS FT_OpenEx(void *pArg1, DWORD Flags, FT_HANDLE *pHandle)
{
    switch (Flags)
    {
    case FT_OPEN_BY_SERIAL_NUMBER:
        if (pArg1 == NULL || strcmp((const char *)pArg1, StandInSerial) != 0)
            return FT_DEVICE_NOT_FOUND;
        break;
    case FT_OPEN_BY_DESCRIPTION:
        if (pArg1 == NULL || strcmp((const char *)pArg1, StandInDescription) != 0)
            return FT_DEVICE_NOT_FOUND;
        break;
    case FT_OPEN_BY_LOCATION:
        if ((DWORD)(uintptr_t)pArg1 != StandInLocId)
            return FT_DEVICE_NOT_FOUND;
        break;
    default:
        return FT_INVALID_PARAMETER;
    }
    return openDevice(pHandle);
}

FT_STATUS FT_Close(FT_HANDLE ftHandle)
{
    if (!validHandle(ftHandle))
        return FT_INVALID_HANDLE;
    close(device.fd);
    device.fd = -1;
    return FT_OK;
}

FT_STATUS FT_GetDeviceInfo(FT_HANDLE ftHandle, ULONG *lpftDevice, DWORD *lpdwID, char *SerialNumber,
                           char *Description, void *Dummy)
{
    (void)Dummy;
    if (!validHandle(ftHandle))
        return FT_INVALID_HANDLE;
    if (lpftDevice != NULL)
        *lpftDevice = FT_DEVICE_232R;
    if (lpdwID != NULL)
        *lpdwID = StandInId;
    if (SerialNumber != NULL)
        strcpy(SerialNumber, StandInSerial);
    if (Description != NULL)
        strcpy(Description, StandInDescription);
    return FT_OK;
}

/* ---------------------------------------------------------------- settings */

FT_STATUS FT_ResetDevice(FT_HANDLE ftHandle)
{
    if (!validHandle(ftHandle))
        return FT_INVALID_HANDLE;
    return tcflush(device.fd, TCIOFLUSH) == 0 ? FT_OK : FT_IO_ERROR;
}

/* A pty has no latency timer: only the handle is checked. */
FT_STATUS FT_SetLatencyTimer(FT_HANDLE ftHandle, UCHAR ucLatency)
{
    (void)ucLatency;
    return validHandle(ftHandle) ? FT_OK : FT_INVALID_HANDLE;
}

FT_STATUS FT_SetBaudRate(FT_HANDLE ftHandle, ULONG BaudRate)
{
    static const struct { ULONG rate; speed_t speed; } rates[] = {
        { 300, B300 }, { 600, B600 }, { 1200, B1200 }, { 2400, B2400 }, { 4800, B4800 },
        { 9600, B9600 }, { 19200, B19200 }, { 38400, B38400 }, { 57600, B57600 },
        { 115200, B115200 }, { 230400, B230400 }, { 460800, B460800 }, { 921600, B921600 }
    };
    size_t i;
    if (!validHandle(ftHandle))
        return FT_INVALID_HANDLE;
    for (i = 0; i < sizeof(rates) / sizeof(rates[0]); i++)
        if (rates[i].rate == BaudRate)
            return changeTermios(ftHandle, 0, 0, (int)rates[i].speed);
    return FT_INVALID_BAUD_RATE;
}

FT_STATUS FT_SetTimeouts(FT_HANDLE ftHandle, ULONG ReadTimeout, ULONG WriteTimeout)
{
    if (!validHandle(ftHandle))
        return FT_INVALID_HANDLE;
    device.readTimeout = ReadTimeout;
    device.writeTimeout = WriteTimeout;
    return FT_OK;
}

FT_STATUS FT_SetDataCharacteristics(FT_HANDLE ftHandle, UCHAR WordLength, UCHAR StopBits, UCHAR Parity)
{
    tcflag_t set = 0;
    if (WordLength == 8)
        set |= CS8;
    else if (WordLength == 7)
        set |= CS7;
    else
        return FT_INVALID_PARAMETER;
    if (StopBits == 2)
        set |= CSTOPB;
    else if (StopBits != 0)
        return FT_INVALID_PARAMETER;
    switch (Parity)
    {
    case 0: break;                                    /* none */
    case 1: set |= PARENB | PARODD; break;            /* odd */
    case 2: set |= PARENB; break;                     /* even */
    case 3: set |= PARENB | CMSPAR | PARODD; break;   /* mark */
    case 4: set |= PARENB | CMSPAR; break;            /* space */
    default: return FT_INVALID_PARAMETER;
    }
    return changeTermios(ftHandle, CSIZE | CSTOPB | PARENB | PARODD | CMSPAR, set, -1);
}

FT_STATUS FT_SetFlowControl(FT_HANDLE ftHandle, USHORT FlowControl, UCHAR XonChar, UCHAR XoffChar)
{
    struct termios tio;
    if (!validHandle(ftHandle))
        return FT_INVALID_HANDLE;
    if (tcgetattr(device.fd, &tio) != 0)
        return FT_IO_ERROR;
    tio.c_cflag &= ~CRTSCTS;
    tio.c_iflag &= ~(IXON | IXOFF);
    if (FlowControl & FT_FLOW_RTS_CTS)
        tio.c_cflag |= CRTSCTS;
    if (FlowControl & FT_FLOW_XON_XOFF)
        tio.c_iflag |= IXON | IXOFF;
    tio.c_cc[VSTART] = XonChar;
    tio.c_cc[VSTOP] = XoffChar;
    return tcsetattr(device.fd, TCSANOW, &tio) == 0 ? FT_OK : FT_IO_ERROR;
}

FT_STATUS FT_GetModemStatus(FT_HANDLE ftHandle, ULONG *lpulModemStatus)
{
    int lines;
    ULONG status = 0;
    if (!validHandle(ftHandle))
        return FT_INVALID_HANDLE;
    if (lpulModemStatus == NULL)
        return FT_INVALID_PARAMETER;
    if (ioctl(device.fd, TIOCMGET, &lines) != 0)
        return FT_IO_ERROR;
    if (lines & TIOCM_CTS)
        status |= 0x10;
    if (lines & TIOCM_DSR)
        status |= 0x20;
    if (lines & TIOCM_RI)
        status |= 0x40;
    if (lines & TIOCM_CD)
        status |= 0x80;
    *lpulModemStatus = status;
    return FT_OK;
}

FT_STATUS FT_SetDtr(FT_HANDLE ftHandle) { return modemLines(ftHandle, TIOCMBIS, TIOCM_DTR); }
FT_STATUS FT_ClrDtr(FT_HANDLE ftHandle) { return modemLines(ftHandle, TIOCMBIC, TIOCM_DTR); }
FT_STATUS FT_SetRts(FT_HANDLE ftHandle) { return modemLines(ftHandle, TIOCMBIS, TIOCM_RTS); }
FT_STATUS FT_ClrRts(FT_HANDLE ftHandle) { return modemLines(ftHandle, TIOCMBIC, TIOCM_RTS); }

FT_STATUS FT_Purge(FT_HANDLE ftHandle, ULONG Mask)
{
    int queue;
    if (!validHandle(ftHandle))
        return FT_INVALID_HANDLE;
    if ((Mask & (FT_PURGE_RX | FT_PURGE_TX)) == (FT_PURGE_RX | FT_PURGE_TX))
        queue = TCIOFLUSH;
    else if (Mask & FT_PURGE_RX)
        queue = TCIFLUSH;
    else if (Mask & FT_PURGE_TX)
        queue = TCOFLUSH;
    else
        return FT_INVALID_PARAMETER;
    return tcflush(device.fd, queue) == 0 ? FT_OK : FT_IO_ERROR;
}

/* ---------------------------------------------------------------- read and write */

FT_STATUS FT_GetQueueStatus(FT_HANDLE ftHandle, DWORD *lpdwAmountInRxQueue)
{
    int count;
    if (!validHandle(ftHandle))
        return FT_INVALID_HANDLE;
    if (lpdwAmountInRxQueue == NULL)
        return FT_INVALID_PARAMETER;
    if (ioctl(device.fd, FIONREAD, &count) != 0)
        return FT_IO_ERROR;
    *lpdwAmountInRxQueue = (DWORD)count;
    return FT_OK;
}

/* Waits up to the read timeout for all bytes; returns FT_OK with fewer bytes on a timeout. */
FT_STATUS FT_Read(FT_HANDLE ftHandle, void *lpBuffer, DWORD dwBytesToRead, DWORD *lpdwBytesReturned)
{
    long long deadline = nowMs() + device.readTimeout;
    DWORD got = 0;
    if (!validHandle(ftHandle))
        return FT_INVALID_HANDLE;
    if (lpBuffer == NULL || lpdwBytesReturned == NULL)
        return FT_INVALID_PARAMETER;
    while (got < dwBytesToRead)
    {
        ssize_t n = read(device.fd, (char *)lpBuffer + got, dwBytesToRead - got);
        if (n > 0)
        {
            got += (DWORD)n;
            continue;
        }
        if (n < 0 && errno != EAGAIN && errno != EWOULDBLOCK && errno != EINTR && errno != EIO)
        {
            *lpdwBytesReturned = got;
            return FT_IO_ERROR;
        }
        {
            /* EIO: the peer end of the pty is not open yet; wait like for no data. */
            struct pollfd pfd = { device.fd, POLLIN, 0 };
            int wait = remainingMs(device.readTimeout, deadline);
            if (wait == 0)
                break;
            if (n < 0 && errno == EIO)
                wait = (wait < 0 || wait > 10) ? 10 : wait;
            if (poll(&pfd, 1, wait) < 0 && errno != EINTR)
            {
                *lpdwBytesReturned = got;
                return FT_IO_ERROR;
            }
        }
    }
    *lpdwBytesReturned = got;
    return FT_OK;
}

FT_STATUS FT_Write(FT_HANDLE ftHandle, void *lpBuffer, DWORD dwBytesToWrite, DWORD *lpdwBytesWritten)
{
    long long deadline = nowMs() + device.writeTimeout;
    DWORD put = 0;
    if (!validHandle(ftHandle))
        return FT_INVALID_HANDLE;
    if (lpBuffer == NULL || lpdwBytesWritten == NULL)
        return FT_INVALID_PARAMETER;
    while (put < dwBytesToWrite)
    {
        ssize_t n = write(device.fd, (const char *)lpBuffer + put, dwBytesToWrite - put);
        if (n > 0)
        {
            put += (DWORD)n;
            continue;
        }
        if (n < 0 && errno != EAGAIN && errno != EWOULDBLOCK && errno != EINTR)
        {
            *lpdwBytesWritten = put;
            return FT_IO_ERROR;
        }
        {
            struct pollfd pfd = { device.fd, POLLOUT, 0 };
            int wait = remainingMs(device.writeTimeout, deadline);
            if (wait == 0)
                break;
            if (poll(&pfd, 1, wait) < 0 && errno != EINTR)
            {
                *lpdwBytesWritten = put;
                return FT_IO_ERROR;
            }
        }
    }
    *lpdwBytesWritten = put;
    return FT_OK;
}
