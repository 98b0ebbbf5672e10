/* Stands in for the GMA native plug-in (PreSplash_script.cs, InGamePurchase_script.cs):
   _GetMACAddress gives this machine's network address as 12 hex digits, no separators
   (RegistrationData keeps the 12 alphanumerics). It takes the first interface by name in
   /sys/class/net, skipping lo and all-zero addresses; with none, 12 hex digits of
   /etc/machine-id, else a hash of the host name, never all zero. The string is malloc'ed:
   .NET frees a returned string with free(). */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

/* Keeps the hex digits of line in out (upper case); 1 when there are 12 and not all zero. */
static int take12(const char *line, char *out)
{
    int n = 0, nonzero = 0;
    for (; *line && n < 12; line++) {
        char c = *line;
        if (c >= 'a' && c <= 'f') c -= 'a' - 'A';
        if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'F')) { out[n++] = c; nonzero |= c != '0'; }
        else if (c != ':') break;
    }
    out[n] = 0;
    return n == 12 && nonzero;
}

static int readFirstLine(const char *path, char *line, int size)
{
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    int ok = fgets(line, size, f) != NULL;
    fclose(f);
    return ok;
}

char *_GetMACAddress(void)
{
    char *out = malloc(13), line[128], path[512];
    struct dirent **names;
    int found = 0;
    if (!out) return NULL;
    int n = scandir("/sys/class/net", &names, NULL, alphasort);
    for (int i = 0; i < n; i++) {
        if (!found && strcmp(names[i]->d_name, "lo") && names[i]->d_name[0] != '.') {
            snprintf(path, sizeof path, "/sys/class/net/%s/address", names[i]->d_name);
            found = readFirstLine(path, line, sizeof line) && take12(line, out);
        }
        free(names[i]);
    }
    if (n >= 0) free(names);
    if (!found) found = readFirstLine("/etc/machine-id", line, sizeof line) && take12(line, out);
    if (!found) {
        unsigned long long h = 1469598103934665603ULL;
        if (gethostname(line, sizeof line)) line[0] = 0;
        line[sizeof line - 1] = 0;
        for (char *c = line; *c; c++) h = (h ^ (unsigned char)*c) * 1099511628211ULL;
        h &= 0xFFFFFFFFFFFFULL;
        snprintf(out, 13, "%012llX", h ? h : 1ULL);
    }
    return out;
}
