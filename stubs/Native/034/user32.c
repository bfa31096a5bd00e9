/* Stand-in for the Windows user32 entry points 034_NCStartScreen calls (mapped from "user32.dll" by
   app.config under Mono): window-message registration and the DDEML client. No CAD application runs
   here, so every DDE conversation attempt answers "no server". */
#include <stdint.h>

/* Same name (case-insensitive, as Windows has it) gives the same id in 0xC000..0xFFFF, in every process. */
unsigned int RegisterWindowMessage(const char *name)
{
    uint32_t h = 2166136261u;
    for (; name && *name; name++)
        h = (h ^ (unsigned char)(*name >= 'A' && *name <= 'Z' ? *name + 32 : *name)) * 16777619u;
    return 0xC000 + h % 0x4000;
}

unsigned int DdeInitialize(uint32_t *pidInst, void *callback, uint32_t afCmd, uint32_t ulRes)
{
    *pidInst = 1;
    return 0; /* DMLERR_NO_ERROR */
}
int DdeUninitialize(uint32_t idInst) { return 1; }
void *DdeCreateStringHandle(uint32_t idInst, const void *psz, int iCodePage) { return 0; }
int DdeFreeStringHandle(uint32_t idInst, void *hsz) { return 1; }
void *DdeConnect(uint32_t idInst, void *hszService, void *hszTopic, void *pCC) { return 0; /* no server */ }
int DdeDisconnect(void *hConv) { return 0; }
void *DdeClientTransaction(void *pData, uint32_t cbData, void *hConv, void *hszItem, uint32_t wFmt,
                           uint32_t wType, uint32_t dwTimeout, uint32_t *pdwResult) { return 0; }
