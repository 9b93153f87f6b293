/* Stand-in for the sound output of Windows' winmm.dll (a device), built as libwinmm.so beside
   NAudio.dll. It has the waveOut calls that NAudio's WaveOutEvent makes: it accepts each buffer
   and marks it done at once, so playback, its fades and its loop run without a sound device.
   WaveOutEvent waits on its event with a time-out, so it goes on though nothing signals it. */
#include <stdint.h>

#define MMSYSERR_NOERROR 0
#define WHDR_DONE 0x00000001
#define WHDR_PREPARED 0x00000002
#define WHDR_INQUEUE 0x00000010

typedef struct wavehdr {
    char *lpData;
    uint32_t dwBufferLength;
    uint32_t dwBytesRecorded;
    uintptr_t dwUser;
    uint32_t dwFlags;
    uint32_t dwLoops;
    struct wavehdr *lpNext;
    uintptr_t reserved;
} WAVEHDR;

static int next_handle = 1;

int waveOutOpen(intptr_t *phwo, intptr_t device, void *format, intptr_t callback, intptr_t instance, uint32_t flags)
{
    (void)device; (void)format; (void)callback; (void)instance; (void)flags;
    *phwo = next_handle++;
    return MMSYSERR_NOERROR;
}

int waveOutPrepareHeader(intptr_t hwo, WAVEHDR *header, uint32_t size)
{
    (void)hwo; (void)size;
    header->dwFlags |= WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

int waveOutUnprepareHeader(intptr_t hwo, WAVEHDR *header, uint32_t size)
{
    (void)hwo; (void)size;
    header->dwFlags &= ~WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

int waveOutWrite(intptr_t hwo, WAVEHDR *header, uint32_t size)
{
    (void)hwo; (void)size;
    header->dwFlags = (header->dwFlags & ~WHDR_INQUEUE) | WHDR_DONE;
    return MMSYSERR_NOERROR;
}

int waveOutReset(intptr_t hwo) { (void)hwo; return MMSYSERR_NOERROR; }
int waveOutPause(intptr_t hwo) { (void)hwo; return MMSYSERR_NOERROR; }
int waveOutRestart(intptr_t hwo) { (void)hwo; return MMSYSERR_NOERROR; }
int waveOutClose(intptr_t hwo) { (void)hwo; return MMSYSERR_NOERROR; }
