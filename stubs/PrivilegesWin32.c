/*
 * Stand-in for the native licence library PrivilegesWin32.dll, with only the functions the
 * traceability module calls. It holds no licence and always refuses: there is no order number.
 */
#include <stddef.h>

typedef void (*PrivilegesChangedCallback)(int result);

void HookToPrivilegesChangedEventWin32(PrivilegesChangedCallback func)
{
    (void)func;
}

void UnHookToPrivilegesChangedEventWin32(PrivilegesChangedCallback func)
{
    (void)func;
}

char *GetOrderNumberWin32(void)
{
    return NULL;
}

void FreeOrderNumberWin32(char *orderNumber)
{
    (void)orderNumber;
}
