/*
 * Stand-in for Internet Explorer's ieframe.dll (Windows), the two entry points
 * VALTETIA.Common's SystemUtilities imports. Built as libieframe.so for Mono:
 *   gcc -shared -fPIC -o stubs/lib/libieframe.so stubs/ieframe/ieframe.c
 * This process is never an IE Protected Mode process.
 */
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define S_OK 0
#define E_FAIL 0x80004005u

/* int IEIsProtectedModeProcess(ref bool pbResult): S_OK, *pbResult = FALSE. */
int IEIsProtectedModeProcess(int *pbResult)
{
    *pbResult = 0;
    return S_OK;
}

/* HRESULT IEGetWriteableFolderPath(REFGUID, LPWSTR *): outside Protected Mode every known folder
   is writable as it is, so any folder ID gets the user's local application data folder (as Mono
   names it: $XDG_DATA_HOME, else $HOME/.local/share), as a UTF-16 string that the caller frees
   with CoTaskMemFree (Mono's is free). E_FAIL without a home folder. */
unsigned int IEGetWriteableFolderPath(void *clsidFolderID, unsigned short **lppwstrPath)
{
    char path[4096];
    const char *data = getenv("XDG_DATA_HOME");
    const char *home = getenv("HOME");
    if (data != NULL && data[0] != '\0')
        snprintf(path, sizeof path, "%s", data);
    else if (home != NULL && home[0] != '\0')
        snprintf(path, sizeof path, "%s/.local/share", home);
    else
        return E_FAIL;

    size_t inLeft = strlen(path), outSize = (inLeft + 1) * 4, outLeft = outSize;
    char *in = path, *wide = malloc(outSize), *out = wide;
    iconv_t cd = iconv_open("UTF-16LE", "UTF-8");
    if (wide == NULL || cd == (iconv_t)-1 || iconv(cd, &in, &inLeft, &out, &outLeft) == (size_t)-1)
    {
        if (cd != (iconv_t)-1)
            iconv_close(cd);
        free(wide);
        return E_FAIL;
    }
    iconv_close(cd);
    out[0] = out[1] = 0;
    *lppwstrPath = (unsigned short *)wide;
    return S_OK;
}
