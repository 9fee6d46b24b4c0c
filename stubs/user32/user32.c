/*
 * Stand-in for Windows' user32.dll: the two entry points the Outlook add-in's reminder window
 * calls (ShowWindow, SetWindowPos), for Mono, which maps "user32.dll" to libuser32.so.
 * Under Mono a window is a Mono WinForms control, so the calls go back into Mono through its
 * embedding API: the control of the handle is shown, hidden or raised.
 * Symbols resolve against the running mono process (do not link libmono).
 */
#include <stdint.h>
#include <mono/jit/jit.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/class.h>
#include <mono/metadata/object.h>

#define SW_HIDE 0

/* Control.FromHandle(hWnd) */
static MonoObject *control_from_handle(void *hWnd, MonoClass **klass)
{
    MonoAssemblyName *name = mono_assembly_name_new("System.Windows.Forms");
    MonoAssembly *assembly = mono_assembly_loaded(name);
    mono_assembly_name_free(name);
    if (assembly == NULL)
        return NULL;
    *klass = mono_class_from_name(mono_assembly_get_image(assembly), "System.Windows.Forms", "Control");
    MonoMethod *from_handle = mono_class_get_method_from_name(*klass, "FromHandle", 1);
    void *args[1] = { &hWnd };
    MonoObject *exc = NULL;
    MonoObject *control = mono_runtime_invoke(from_handle, NULL, args, &exc);
    return exc == NULL ? control : NULL;
}

/* Calls the control's parameterless method (Show, Hide, BringToFront). */
static int call_on_control(void *hWnd, const char *method)
{
    MonoClass *klass = NULL;
    MonoObject *control = control_from_handle(hWnd, &klass);
    if (control == NULL)
        return 0;
    MonoObject *exc = NULL;
    mono_runtime_invoke(mono_class_get_method_from_name(klass, method, 0), control, NULL, &exc);
    return exc == NULL;
}

int ShowWindow(void *hWnd, int nCmdShow)
{
    return call_on_control(hWnd, nCmdShow == SW_HIDE ? "Hide" : "Show");
}

/* Only the Z order is acted on (the callers pass the window's own position and size). */
int SetWindowPos(int hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, unsigned int uFlags)
{
    return call_on_control((void *)(intptr_t)hWnd, "BringToFront");
}
