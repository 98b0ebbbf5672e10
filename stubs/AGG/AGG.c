/* Stands in for the AGG native plug-in (FileIO_script.cs GETURL): AGG_URLDownloadToFile fetches an
   http:// URL with a plain HTTP/1.0 GET and writes the body to a file. 0 on success, non-zero on
   failure (bad URL, no connection, a status other than 2xx, the file not written). The setting
   TA_GAME_SERVER (http://host:port, as for L1_GameSession) points the game's server URLs at this
   machine: when it is set, the URL's path and query are asked of that server instead. */
#include <netdb.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

/* Splits http://host[:port][/path] into host, port and path. */
static int split(const char *url, char *host, size_t hn, char *port, const char **path)
{
    if (strncmp(url, "http://", 7)) return -1;
    const char *h = url + 7, *e = h + strcspn(h, ":/?#");
    if (e == h || (size_t)(e - h) >= hn) return -1;
    memcpy(host, h, e - h);
    host[e - h] = 0;
    strcpy(port, "80");
    if (*e == ':') {
        size_t pn = strspn(e + 1, "0123456789");
        if (pn == 0 || pn > 5) return -1;
        memcpy(port, e + 1, pn);
        port[pn] = 0;
        e += 1 + pn;
    }
    *path = e;
    return 0;
}

int AGG_URLDownloadToFile(const char *url, const char *filename)
{
    char host[256], port[8], shost[256], sport[8];
    const char *path, *spath, *server = getenv("TA_GAME_SERVER");
    if (!url || !filename || split(url, host, sizeof host, port, &path)) return 1;
    if (server && *server) {
        if (split(server, shost, sizeof shost, sport, &spath)) return 1;
        strcpy(host, shost);
        strcpy(port, sport);
    }

    struct addrinfo hints = {0}, *ai;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &ai)) return 2;
    int s = -1;
    for (struct addrinfo *a = ai; a; a = a->ai_next) {
        s = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
        if (s < 0) continue;
        struct timeval tv = {10, 0};
        setsockopt(s, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
        setsockopt(s, SOL_SOCKET, SO_SNDTIMEO, &tv, sizeof tv);
        if (connect(s, a->ai_addr, a->ai_addrlen) == 0) break;
        close(s);
        s = -1;
    }
    freeaddrinfo(ai);
    if (s < 0) return 3;

    /* "http://host?x" asks for "/?x". */
    size_t qn = strlen(path) + strlen(host) + strlen(port) + 64;
    char *req = malloc(qn);
    if (!req) { close(s); return 4; }
    int len = snprintf(req, qn, "GET %s%s HTTP/1.0\r\nHost: %s:%s\r\n\r\n", *path == '/' ? "" : "/", path, host, port);
    int sent = send(s, req, len, MSG_NOSIGNAL) == len;
    free(req);
    if (!sent) { close(s); return 5; }

    size_t cap = 65536, n = 0;
    char *buf = malloc(cap);
    ssize_t r;
    while (buf && (r = recv(s, buf + n, cap - n - 1, 0)) > 0) {
        n += r;
        if (n + 1 == cap) { char *b = realloc(buf, cap *= 2); if (!b) { free(buf); buf = NULL; } else buf = b; }
    }
    close(s);
    if (!buf || r < 0) { free(buf); return 6; }
    buf[n] = 0;

    int status = 0;
    char *body = strstr(buf, "\r\n\r\n");
    if (sscanf(buf, "HTTP/%*s %d", &status) != 1 || status < 200 || status > 299 || !body) { free(buf); return 7; }
    body += 4;
    FILE *f = fopen(filename, "wb");
    int ok = f && fwrite(body, 1, n - (body - buf), f) == n - (size_t)(body - buf);
    if (f && fclose(f)) ok = 0;
    free(buf);
    return ok ? 0 : 8;
}
