/* Stand-in for the Dokan user-mode library dokan2.dll (the Dokan file-system driver, a Windows
   device driver that can't run here), mapped from "dokan2.dll" by app.config under Mono. It has the
   entry points DokanNet 2.3.0.3 P/Invokes. Creating a file system succeeds and hands out a handle,
   but no drive appears and no file-system callback is ever made. */
#include <stdint.h>
#include <stdlib.h>

typedef struct { int running; } instance;

void DokanInit(void) {}
void DokanShutdown(void) {}
uint32_t DokanNtStatusFromWin32(int32_t error) { return error == 0 ? 0 : 0xC0000001u; /* STATUS_UNSUCCESSFUL */ }
int32_t DokanCreateFileSystem(void *options, void *operations, instance **handle)
{
    *handle = calloc(1, sizeof(instance));
    (*handle)->running = 1;
    return 0; /* DOKAN_SUCCESS */
}
int32_t DokanIsFileSystemRunning(instance *h) { return h && h->running; }
uint32_t DokanWaitForFileSystemClosed(instance *h, uint32_t ms) { return 0x102; /* WAIT_TIMEOUT: never closes by itself */ }
int32_t DokanRegisterWaitForFileSystemClosed(instance *h, void **wait, void *callback, void *context, uint32_t ms)
{
    *wait = h;
    return 1;
}
int32_t DokanUnregisterWaitForFileSystemClosed(void *wait, int32_t waitForCallbacks) { return 1; }
void DokanCloseHandle(instance *h) { free(h); }
int32_t DokanUnmount(uint16_t driveLetter) { return 1; }
int32_t DokanRemoveMountPoint(const uint16_t *mountPoint) { return 1; }
uint32_t DokanVersion(void) { return 230; }
uint32_t DokanDriverVersion(void) { return 400; }
void DokanMapKernelToUserCreateFileFlags(uint32_t desiredAccess, uint32_t fileAttributes, uint32_t createOptions,
                                         uint32_t createDisposition, uint32_t *outDesiredAccess,
                                         uint32_t *outFileAttributesAndFlags, uint32_t *outCreationDisposition) {}
int32_t DokanNotifyCreate(instance *h, const uint16_t *path, int32_t isDirectory) { return 1; }
int32_t DokanNotifyDelete(instance *h, const uint16_t *path, int32_t isDirectory) { return 1; }
int32_t DokanNotifyUpdate(instance *h, const uint16_t *path) { return 1; }
int32_t DokanNotifyXAttrUpdate(instance *h, const uint16_t *path) { return 1; }
int32_t DokanNotifyRename(instance *h, const uint16_t *oldPath, const uint16_t *newPath, int32_t isDirectory, int32_t isInSameDirectory) { return 1; }
int32_t DokanResetTimeout(uint32_t timeout, void *fileInfo) { return 1; }
void *DokanOpenRequestorToken(void *fileInfo) { return 0; }
int32_t DokanMain(void *options, void *operations) { return -1; /* DOKAN_ERROR */ }
