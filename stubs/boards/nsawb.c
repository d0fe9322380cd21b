/*
 * Stand-in for the PCIe (nsawb.dll) and USB3.0 (nsauwb.dll) board drivers: the boards are a
 * device and are not rebuilt. This file is built twice, into libnsawb.so with the WB_ names and,
 * with -DUSB, into libnsauwb.so with the UWB_ names. Board 0 is present on each link. It reports
 * no option (every register reads 0) and never raises a capture event; its capture memory holds,
 * at byte address a, the 32-bit little-endian word a / 4.
 */
#include <stdint.h>
#include <stddef.h>
#include <string.h>

#ifdef USB
#define F(name) UWB_##name
#define READ_DMA UWB_ReadDMA
#else
#define F(name) WB_##name
#define READ_DMA WB_ReadDMAHardScatterGather
#endif

typedef int BOOL;
typedef void (*callback_t)(void *handle, uint32_t eventPattern, void *mailbox, void *param);

/* The marshalled WB_MULTICONTROL: fields at 0, 8 and 16, 24 bytes each. */
typedef struct {
    uint32_t dwAddress;
    uint64_t qwValue;
    uint32_t dwReserve;
} multicontrol;

static struct {
    callback_t callback;
    void *param;
} board0;
static uint32_t last_error;

#define INVALID_HANDLE 1
#define INVALID_PARAMETER 2

static BOOL fail(uint32_t code)
{
    last_error = code;
    return 0;
}

BOOL F(Initialize)(void) { return 1; }
BOOL F(Terminate)(void) { return 1; }
uint32_t F(GetLastError)(void) { return last_error; }

void *F(Open)(uint32_t boardno)
{
    if (boardno != 0) {
        fail(INVALID_PARAMETER);
        return NULL;
    }
    return &board0;
}

BOOL F(Close)(void *handle)
{
    return (handle == &board0) ? 1 : fail(INVALID_HANDLE);
}

BOOL F(SetCallBack)(void *handle, callback_t callback, void *param)
{
    if (handle != &board0)
        return fail(INVALID_HANDLE);
    board0.callback = callback;
    board0.param = param;
    return 1;
}

BOOL F(WriteMultiRegister)(void *handle, uint32_t index, multicontrol *regs, uint32_t count, uint32_t width)
{
    return (handle == &board0) ? 1 : fail(INVALID_HANDLE);
}

BOOL F(ReadMultiRegister)(void *handle, uint32_t index, multicontrol *regs, uint32_t count, uint32_t width)
{
    if (handle != &board0)
        return fail(INVALID_HANDLE);
    for (uint32_t i = 0; i < count; i++)
        regs[i].qwValue = 0;
    return 1;
}

BOOL READ_DMA(void *handle, uint64_t offset, void *buffer, uint32_t size, uint32_t channel)
{
    if (handle != &board0)
        return fail(INVALID_HANDLE);
    if (buffer == NULL)
        return fail(INVALID_PARAMETER);
    for (uint32_t i = 0; i < size; i += 4) {
        uint32_t word = (uint32_t)((offset + i) / 4);
        memcpy((char *)buffer + i, &word, (size - i < 4) ? size - i : 4);
    }
    return 1;
}
