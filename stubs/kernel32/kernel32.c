/*
 * Stand-in for Windows' kernel32.dll: the one entry point the smart tags call, GetLocaleInfo
 * (ANSI, as the DllImport declares it), for LOCALE_SISO3166CTRYNAME only. The country of the
 * locale comes from Mono's own culture data through its embedding API:
 * new RegionInfo(lcid).TwoLetterISORegionName. Mono maps "kernel32.dll" into its own process,
 * so this library is found only when preloaded (LD_PRELOAD=.../libkernel32.so mono ...).
 * Symbols resolve against the running mono process (do not link libmono).
 */
#include <string.h>
#include <mono/jit/jit.h>
#include <mono/metadata/debug-helpers.h>
#include <mono/metadata/object.h>

#define LOCALE_SISO3166CTRYNAME 0x5A

/* Returns the count written including the terminating null (the count needed when cchData is 0),
 * or 0 for an unknown LCID or a buffer too small. */
int GetLocaleInfo(unsigned int Locale, unsigned int LCType, char *lpLCData, int cchData)
{
    if (LCType != LOCALE_SISO3166CTRYNAME)
        return 0;
    MonoClass *klass = mono_class_from_name(mono_get_corlib(), "System.Globalization", "RegionInfo");
    MonoMethodDesc *desc = mono_method_desc_new(":.ctor(int)", 0);
    MonoMethod *ctor = mono_method_desc_search_in_class(desc, klass);
    mono_method_desc_free(desc);
    MonoObject *region = mono_object_new(mono_domain_get(), klass);
    int lcid = Locale;
    void *args[1] = { &lcid };
    MonoObject *exc = NULL;
    mono_runtime_invoke(ctor, region, args, &exc);
    if (exc != NULL)
        return 0;
    MonoMethod *getter = mono_class_get_method_from_name(klass, "get_TwoLetterISORegionName", 0);
    MonoString *iso = (MonoString *)mono_runtime_invoke(getter, region, NULL, &exc);
    if (exc != NULL)
        return 0;
    char *utf8 = mono_string_to_utf8(iso);
    int count = strlen(utf8) + 1;
    if (count <= cchData)
        memcpy(lpLCData, utf8, count);
    else if (cchData != 0)
        count = 0;
    mono_free(utf8);
    return count;
}
