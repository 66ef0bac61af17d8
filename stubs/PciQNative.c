/*
 * Stand-in for the PCI card and its native driver (libPciQNative.so): the calls that Module makes,
 * on cards held in memory for as long as the process runs.
 *
 * PCIQ_CARDS: the cards, a comma-separated list of bus.device.slot (one card 1.0.1 when unset).
 * PCIQ_TEMPERATURES: degrees Celsius of temperature sensors 9, 10 and 11 (25,40,35 when unset).
 * Every call but ReadFlash returns 0 on success and FAILED otherwise.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define FAILED 1u
#define MAX_CARDS 16
#define MAX_SESSIONS 64
#define FLASH_SIZE 0x10000
#define FIFO_SIZE 0x100000
#define REVISION 0x0203

typedef struct {
	char DevicePath[128];
	int32_t BusNumber, DeviceNumber, SlotNumber;
	char LocationDescription[128];
} QDeviceInfo;

typedef struct {
	int bus, device, slot;
	char path[128];
	uint32_t u1[16];
	uint32_t shadow[16][16];
	uint16_t control[16];
	uint8_t flash[FLASH_SIZE];
	int configured, interrupt;
	uint32_t u2[65536];
	uint8_t fifo[FIFO_SIZE];
	uint32_t held;
} Card;

static Card *cards;
static int card_count;
static double temperatures[3] = { 25, 40, 35 };
static Card *sessions[MAX_SESSIONS];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t raised = PTHREAD_COND_INITIALIZER;
static pthread_once_t once = PTHREAD_ONCE_INIT;

static void add_card(int bus, int device, int slot)
{
	Card *c = &cards[card_count++];
	c->bus = bus;
	c->device = device;
	c->slot = slot;
	snprintf(c->path, sizeof c->path, "/dev/pciq/%d.%d.%d", bus, device, slot);
	memset(c->flash, 0xFF, FLASH_SIZE);
}

static void load_cards(void)
{
	const char *list = getenv("PCIQ_CARDS"), *t = getenv("PCIQ_TEMPERATURES");
	int bus, device, slot;

	cards = calloc(MAX_CARDS, sizeof(Card));
	if (t)
		sscanf(t, "%lf,%lf,%lf", &temperatures[0], &temperatures[1], &temperatures[2]);
	for (const char *p = list; p && card_count < MAX_CARDS; p = strchr(p, ',') ? strchr(p, ',') + 1 : NULL)
		if (sscanf(p, "%d.%d.%d", &bus, &device, &slot) == 3)
			add_card(bus, device, slot);
	if (!list)
		add_card(1, 0, 1);
}

/* The card behind a handle from OpenSessionExStr, or NULL for any other handle. */
static Card *card_of(void *h)
{
	intptr_t slot = (intptr_t)h - 1;
	return slot >= 0 && slot < MAX_SESSIONS ? sessions[slot] : NULL;
}

static Card *u2_of(void *h)
{
	Card *c = card_of(h);
	return c && c->configured ? c : NULL;
}

int Discover(uint32_t *count, QDeviceInfo **list)
{
	pthread_once(&once, load_cards);
	*list = calloc(card_count ? card_count : 1, sizeof(QDeviceInfo));
	for (int i = 0; i < card_count; i++) {
		Card *c = &cards[i];
		strcpy((*list)[i].DevicePath, c->path);
		(*list)[i].BusNumber = c->bus;
		(*list)[i].DeviceNumber = c->device;
		(*list)[i].SlotNumber = c->slot;
		snprintf((*list)[i].LocationDescription, 128, "PCI bus %d, device %d, slot %d", c->bus, c->device, c->slot);
	}
	*count = card_count;
	return 0;
}

void FreeDeviceList(int count, QDeviceInfo **list)
{
	(void)count;
	free(*list);
	*list = NULL;
}

void *OpenSessionExStr(const char *path)
{
	pthread_once(&once, load_cards);
	pthread_mutex_lock(&lock);
	for (int i = 0; path && i < card_count; i++)
		if (strcmp(cards[i].path, path) == 0)
			for (intptr_t s = 0; s < MAX_SESSIONS; s++)
				if (!sessions[s]) {
					sessions[s] = &cards[i];
					pthread_mutex_unlock(&lock);
					return (void *)(s + 1);
				}
	pthread_mutex_unlock(&lock);
	return NULL;
}

void CloseSession(void *h)
{
	pthread_mutex_lock(&lock);
	if (card_of(h))
		sessions[(intptr_t)h - 1] = NULL;
	pthread_mutex_unlock(&lock);
}

uint32_t ReadU1Register(void *h, int timeout, uint16_t reg, uint32_t *value)
{
	Card *c = card_of(h);
	(void)timeout;
	if (!c || reg > 15)
		return FAILED;
	*value = reg == 0 ? 0 : reg == 4 ? c->u1[5] & 1 : reg == 6 ? REVISION : c->u1[reg];
	return 0;
}

uint32_t WriteU1Register(void *h, int timeout, uint16_t reg, uint32_t value)
{
	Card *c = card_of(h);
	(void)timeout;
	if (!c || reg > 15)
		return FAILED;
	c->u1[reg] = value;
	return 0;
}

uint32_t SpiReadShadowDevice(void *h, int device, uint16_t address, uint32_t *value)
{
	Card *c = card_of(h);
	if (!c || device < 0 || device > 15 || address > 15)
		return FAILED;
	*value = c->shadow[device][address];
	return 0;
}

/* Sensors 9..11 reply with their temperature in quarter degrees, two's complement, in bits 5..14. */
uint32_t SpiDeviceTransaction(void *h, int device, uint16_t address, uint32_t data, uint32_t *reply)
{
	Card *c = card_of(h);
	if (!c || device < 0 || device > 15 || address > 15)
		return FAILED;
	if (device >= 9 && device <= 11)
		*reply = data & 1 ? 0 : ((uint32_t)(int)(temperatures[device - 9] * 4) & 0x3FF) << 5;
	else
		*reply = c->shadow[device][address];
	c->shadow[device][address] = data;
	return 0;
}

uint32_t SpiControlBits(void *h, int reg, uint16_t mask, uint16_t bits)
{
	Card *c = card_of(h);
	if (!c || reg < 0 || reg > 15)
		return FAILED;
	c->control[reg] = (c->control[reg] & ~mask) | (bits & mask);
	return 0;
}

/* For tests: the clock control registers, which the session only writes. */
uint32_t ReadControlBits(void *h, int reg, uint16_t *bits)
{
	Card *c = card_of(h);
	if (!c || reg < 0 || reg > 15)
		return FAILED;
	*bits = c->control[reg];
	return 0;
}

/* A new image empties U2's store and forgets its interrupt; an empty one leaves U2 unconfigured. */
uint32_t ConfigureU2(void *h, const uint8_t *data, uint32_t length)
{
	Card *c = card_of(h);
	(void)data;
	if (!c)
		return FAILED;
	pthread_mutex_lock(&lock);
	c->configured = length != 0;
	c->held = 0;
	c->interrupt = 0;
	pthread_mutex_unlock(&lock);
	return c->configured ? 0 : FAILED;
}

uint32_t WdmReadU2Register(void *h, uint16_t address, uint32_t *value)
{
	Card *c = u2_of(h);
	if (!c)
		return FAILED;
	*value = c->u2[address];
	return 0;
}

uint32_t WdmWriteU2Register(void *h, uint16_t address, uint32_t value)
{
	Card *c = u2_of(h);
	if (!c)
		return FAILED;
	c->u2[address] = value;
	return 0;
}

/* Direction 1 appends to U2's first-in first-out store and raises the interrupt; 0 takes the oldest bytes. */
uint32_t WdmSynchronousU2Transfer(void *h, int direction, void *buffer, uint32_t count)
{
	Card *c = u2_of(h);
	uint32_t status = FAILED;
	if (!c)
		return FAILED;
	pthread_mutex_lock(&lock);
	if (direction == 1 && count <= FIFO_SIZE - c->held) {
		memcpy(c->fifo + c->held, buffer, count);
		c->held += count;
		c->interrupt = 1;
		pthread_cond_broadcast(&raised);
		status = 0;
	} else if (direction == 0 && count <= c->held) {
		memcpy(buffer, c->fifo, count);
		memmove(c->fifo, c->fifo + count, c->held - count);
		c->held -= count;
		status = 0;
	}
	pthread_mutex_unlock(&lock);
	return status;
}

uint32_t BeginWaitForU2Interrupt(void *h, void **event, void **overlapped)
{
	Card *c = u2_of(h);
	(void)event;
	(void)overlapped;
	if (!c)
		return FAILED;
	pthread_mutex_lock(&lock);
	c->interrupt = 0;
	pthread_mutex_unlock(&lock);
	return 0;
}

uint32_t EndWaitForU2Interrupt(void *h, void **event, void **overlapped, uint32_t timeout)
{
	Card *c = u2_of(h);
	struct timespec until;
	long ns;
	(void)event;
	(void)overlapped;
	if (!c)
		return FAILED;
	clock_gettime(CLOCK_REALTIME, &until);
	ns = until.tv_nsec + (timeout % 1000) * 1000000L;
	until.tv_sec += timeout / 1000 + ns / 1000000000L;
	until.tv_nsec = ns % 1000000000L;
	pthread_mutex_lock(&lock);
	while (!c->interrupt && pthread_cond_timedwait(&raised, &lock, &until) == 0)
		;
	uint32_t status = c->interrupt ? 0 : FAILED;
	pthread_mutex_unlock(&lock);
	return status;
}

/* Returns the number of bytes copied: count, or 0 when they do not all lie in the flash. */
uint32_t ReadFlash(void *h, uint32_t flash_offset, void *bytes, uint32_t offset, uint32_t count)
{
	Card *c = card_of(h);
	if (!c || (uint64_t)flash_offset + count > FLASH_SIZE)
		return 0;
	memcpy((uint8_t *)bytes + offset, c->flash + flash_offset, count);
	return count;
}

uint32_t WriteFlash(void *h, uint32_t flash_offset, const uint8_t *data, uint32_t count)
{
	Card *c = card_of(h);
	if (!c || (uint64_t)flash_offset + count > FLASH_SIZE)
		return FAILED;
	memcpy(c->flash + flash_offset, data, count);
	return 0;
}
