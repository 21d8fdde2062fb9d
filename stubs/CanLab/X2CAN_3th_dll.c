/* Stand-in for the CanLab native library X2CAN_3th_dll (outside code, not rebuilt).
 * Exports only the 8 functions ZaltarixAdapterCAN_AdapterCanLab.cs calls, over an in-memory
 * loopback: a frame sent on the selected adapter is queued to that same adapter's RX ring.
 * X2CANStub_OpenedBitrate is the stand-in's own: it reports the bit-rate code of the last open,
 * the rate a device would run its bus at, so tests can see it.
 * Built by 002_AdapterImplementations/AdapterImplementations.csproj with gcc into
 * libX2CAN_3th_dll.so, the name Mono's DllImport("X2CAN_3th_dll.dll") loads on Linux. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>
#include <time.h>

#pragma pack(push, 1)
typedef struct {            /* the managed NativeCanMessage, explicit layout, 36 bytes */
    uint16_t IdHigh;        /* @0 */
    uint8_t  pad0[2];
    uint32_t IdLow;         /* @4 */
    uint32_t CanId;         /* @8 */
    uint8_t  Length;        /* @12 */
    uint8_t  Remote;        /* @13 */
    uint8_t  Extended;      /* @14 */
    uint8_t  Data[8];       /* @15 */
    uint16_t Reserved[4];   /* @23 */
    uint32_t TimeStamp;     /* @31 */
    uint8_t  pad1;
} NativeCanMessage;
#pragma pack(pop)
_Static_assert(sizeof(NativeCanMessage) == 36, "NativeCanMessage must be 36 bytes");

#define RING 1024

typedef struct {
    int open;
    int head, count;
    NativeCanMessage ring[RING];
} Adapter;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Adapter *selected;
static int opened_bitrate;

static uint32_t now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (uint32_t)(ts.tv_sec * 1000u + ts.tv_nsec / 1000000u);
}

void *USB2CAN_PrepareAdapterEx(int kind, const char *spec)
{
    (void)kind; (void)spec;
    return calloc(1, sizeof(Adapter));
}

void USB2CAN_SelectActualAdapter(void *adapter)
{
    pthread_mutex_lock(&lock);
    selected = adapter;
    pthread_mutex_unlock(&lock);
}

int USB2CAN_Open(int bitrate, int silent, void *customBaudRate, int eightSamplingPoints)
{
    (void)silent; (void)customBaudRate; (void)eightSamplingPoints;
    int ok = 0;
    pthread_mutex_lock(&lock);
    if (selected) {
        opened_bitrate = bitrate;
        selected->open = 1;
        selected->head = selected->count = 0;
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int X2CANStub_OpenedBitrate(void)
{
    pthread_mutex_lock(&lock);
    int bitrate = opened_bitrate;
    pthread_mutex_unlock(&lock);
    return bitrate;
}

int USB2CAN_Close(void)
{
    int ok = 0;
    pthread_mutex_lock(&lock);
    if (selected && selected->open) {
        selected->open = 0;
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

void USB2CAN_DestroyAdapter(void *adapter)
{
    pthread_mutex_lock(&lock);
    if (selected == adapter)
        selected = NULL;
    free(adapter);
    pthread_mutex_unlock(&lock);
}

int USB2CAN_GetRXBufferLength(void)
{
    int n = 0;
    pthread_mutex_lock(&lock);
    if (selected && selected->open)
        n = selected->count;
    pthread_mutex_unlock(&lock);
    return n;
}

int USB2CAN_GetCANMessage(NativeCanMessage *m)
{
    int ok = 0;
    pthread_mutex_lock(&lock);
    if (m && selected && selected->open && selected->count > 0) {
        *m = selected->ring[selected->head];
        selected->head = (selected->head + 1) % RING;
        selected->count--;
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int USB2CAN_SendCANMessage(NativeCanMessage m)
{
    int ok = 0;
    pthread_mutex_lock(&lock);
    if (selected && selected->open && selected->count < RING) {
        m.CanId = ((uint32_t)m.IdHigh << 18) | m.IdLow;
        m.TimeStamp = now_ms();
        selected->ring[(selected->head + selected->count) % RING] = m;
        selected->count++;
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}
