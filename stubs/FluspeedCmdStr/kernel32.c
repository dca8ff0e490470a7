/* Stand-in for the one Windows loader call part 003 makes, kernel32 LoadLibrary (UTF-16 path):
 * loads the shared library at that path (".dll" files are looked up as "lib<name>.so" beside
 * them) and returns its handle, or NULL when there is none. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

void *LoadLibraryW(const unsigned short *path)
{
    char name[4096], so[4200];
    size_t n = 0;
    char *slash, *dot;
    if (path == NULL)
        return NULL;
    while (path[n] && n < sizeof name - 1) { name[n] = path[n] < 128 ? (char)path[n] : '?'; n++; }
    name[n] = 0;
    slash = strrchr(name, '/');
    dot = strrchr(name, '.');
    if (dot && strcmp(dot, ".dll") == 0)
    {
        *dot = 0;
        if (slash) { *slash = 0; snprintf(so, sizeof so, "%s/lib%s.so", name, slash + 1); }
        else snprintf(so, sizeof so, "lib%s.so", name);
        return dlopen(so, RTLD_NOW);
    }
    return dlopen(name, RTLD_NOW);
}

void *LoadLibrary(const unsigned short *path) { return LoadLibraryW(path); }
