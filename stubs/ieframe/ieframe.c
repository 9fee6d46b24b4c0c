/*
 * Stand-in for Internet Explorer's ieframe.dll (Windows), the two entry points
 * VALTETIA.Common's SystemUtilities imports. Built as libieframe.so for Mono:
 *   gcc -shared -fPIC -o stubs/lib/libieframe.so stubs/ieframe/ieframe.c
 * This process is never an IE Protected Mode process.
 */
#define S_OK 0
#define E_FAIL 0x80004005u

/* int IEIsProtectedModeProcess(ref bool pbResult): S_OK, *pbResult = FALSE. */
int IEIsProtectedModeProcess(int *pbResult)
{
    *pbResult = 0;
    return S_OK;
}

/* UInt32 IEGetWriteableFolderPath(ref Guid, ref string): there is no IE folder here,
   so the call fails and the caller keeps its empty path. */
unsigned int IEGetWriteableFolderPath(void *clsidFolderID, char **lppwstrPath)
{
    return E_FAIL;
}
