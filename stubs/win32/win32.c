/* Stand-in for the Windows API calls the add-in declares (user32 GetFocus, GetDlgCtrlID; kernel32 GetUserDefaultLCID). */
#include <stdlib.h>
#include <string.h>

/* No native window of the host's has the focus here. */
void *GetFocus(void)
{
    return 0;
}

int GetDlgCtrlID(void *hwnd)
{
    return 0;
}

/* The LCID of the locale in LANG (e.g. "de_DE.UTF-8"); 127, the invariant locale, when unknown or unset. */
int GetUserDefaultLCID(void)
{
    static const struct { const char *name; int lcid; } table[] = {
        { "en_US", 1033 }, { "en_GB", 2057 }, { "de_DE", 1031 }, { "fr_FR", 1036 }, { "ru_RU", 1049 },
        { "es_ES", 3082 }, { "it_IT", 1040 }, { "ja_JP", 1041 }, { "zh_CN", 2052 }, { "pt_BR", 1046 }
    };
    const char *lang = getenv("LANG");
    size_t i;
    if (lang == NULL)
        return 127;
    for (i = 0; i < sizeof(table) / sizeof(table[0]); i++)
    {
        size_t n = strlen(table[i].name);
        if (strncmp(lang, table[i].name, n) == 0 && (lang[n] == '\0' || lang[n] == '.' || lang[n] == '@'))
            return table[i].lcid;
    }
    return 127;
}
