/* Stand-in for Windows' user32.dll, built as libuser32.so beside the launcher. Mono finds it
   for Helper.ActuallyLoadCursor's DllImport("user32.dll"). LoadCursorFromFile answers no cursor
   (NULL), as Windows does when it loads none, so Mono keeps the default pointer. */
#include <stddef.h>

void *LoadCursorFromFile(const char *fileName)
{
    (void)fileName;
    return NULL;
}
