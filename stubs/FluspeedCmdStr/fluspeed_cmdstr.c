/* Stand-in for the pump maker's native command-string library fluspeed_cmdstr.dll, which part 003's
 * service device (PumpModuleServiceDevice) loads to turn a typed service request into a pump frame
 * and a pump response frame back into text. Written from that caller. Frame layout as the pump
 * stand-in (stubs/Devices/RheosPump) reads it: 0xFF, address 1, frame 0, length, mnemonic and
 * parameter bytes, XOR checksum of every byte after the lead byte.
 *   request text  "<mnemonic> [hex bytes]", e.g. "?SN", "YB 01" or "YB01": a 2-letter mnemonic,
 *                 "?" in front to read; parameters as hex byte pairs (spaces ignored).
 *   response text "<return code> [hex bytes]", e.g. "0 31 32 33" (0 done, 1 not executed, ...).
 * Each call returns false when the caller's buffer is too small; a rejected request text gives
 * length 0 and its reason through get_res_str. */
#include <ctype.h>
#include <stdio.h>
#include <string.h>

static char last_error[256] = "";

static int hexval(int c)
{
    if (c >= '0' && c <= '9') return c - '0';
    c = toupper(c);
    if (c >= 'A' && c <= 'F') return c - 'A' + 10;
    return -1;
}

static int reject(const char *reason, int *length)
{
    snprintf(last_error, sizeof last_error, "%s", reason);
    *length = 0;
    return 1;
}

int to_request_frame(const char *cmdline, unsigned char *frame, int *length)
{
    unsigned char body[300];
    int n = 0, i, capacity = *length;
    const char *p = cmdline ? cmdline : "";
    while (*p == ' ') p++;
    if (*p == '?') body[n++] = (unsigned char)*p++;
    if (!isalpha((unsigned char)p[0]) || !isalpha((unsigned char)p[1]))
        return reject("A request starts with a 2-letter mnemonic, with '?' in front to read.", length);
    body[n++] = (unsigned char)toupper((unsigned char)*p++);
    body[n++] = (unsigned char)toupper((unsigned char)*p++);
    while (*p)
    {
        int hi, lo;
        if (*p == ' ') { p++; continue; }
        hi = hexval((unsigned char)p[0]);
        lo = p[1] ? hexval((unsigned char)p[1]) : -1;
        if (hi < 0 || lo < 0)
            return reject("Parameters are given as pairs of hex digits.", length);
        if (n >= 250)
            return reject("The request is too long.", length);
        body[n++] = (unsigned char)(hi * 16 + lo);
        p += 2;
    }
    if (capacity < n + 5)
        return 0;
    frame[0] = 0xFF;
    frame[1] = 1;
    frame[2] = 0;
    frame[3] = (unsigned char)n;
    memcpy(frame + 4, body, n);
    frame[n + 4] = 0;
    for (i = 1; i < n + 4; i++)
        frame[n + 4] ^= frame[i];
    *length = n + 5;
    last_error[0] = 0;
    return 1;
}

int to_response_str(const unsigned char *frame, char *cmdline, int *length)
{
    int count, i, used, capacity = *length;
    /* 0xFF, 0x00, frame, 1 + parameter count, return code, parameters, checksum */
    if (frame == NULL || frame[0] != 0xFF || frame[3] == 0)
    {
        *length = 0;
        return 1;
    }
    count = frame[3] - 1;
    if (capacity < 4 + 3 * count)
        return 0;
    used = snprintf(cmdline, capacity, "%d", frame[4]);
    for (i = 0; i < count; i++)
        used += snprintf(cmdline + used, capacity - used, " %02X", frame[5 + i]);
    *length = used;
    return 1;
}

int get_res_str(char *errcmdline, int *length)
{
    int needed = (int)strlen(last_error) + 1;
    if (*length < needed)
        return 0;
    memcpy(errcmdline, last_error, needed);
    *length = needed - 1;
    return 1;
}
