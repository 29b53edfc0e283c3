/* Stand-in for kernel32.dll on this host, built into bin/ as libkernel32.so (the name Mono loads for
 * kernel32.dll). GetUserDefaultLCID gives the Windows locale id of the user's locale, read from
 * LC_ALL, LC_MESSAGES or LANG, the first that is set: zh_CN, French, else US English. */
#include <stdlib.h>
#include <string.h>

unsigned int GetUserDefaultLCID(void)
{
    const char *names[] = { "LC_ALL", "LC_MESSAGES", "LANG" };
    const char *locale = "";
    for (int i = 0; i < 3 && *locale == '\0'; i++)
    {
        const char *value = getenv(names[i]);
        if (value != NULL)
            locale = value;
    }
    if (strncmp(locale, "zh_CN", 5) == 0)
        return 0x0804;
    if (strncmp(locale, "fr", 2) == 0)
        return 0x040C;
    return 0x0409;
}
