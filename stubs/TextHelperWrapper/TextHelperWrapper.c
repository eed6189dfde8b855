/*
 * Stand-in for the native text helper TextHelperWrapper.dll / TextHelperWrapper64.dll that
 * 001_CommunicationSettingsSecurity/src/TextCryptor.cs calls; that helper is not in the
 * repository. Built by the build as libTextHelperWrapper.so and mapped for Mono by <dllmap> in
 * CommunicationSettings.Security.dll.config.
 *
 * Only the entry points TextCryptor calls, with the signatures it marshals: every buffer comes as
 * a pointer to the buffer address (ref IntPtr), the output size as a pointer to a 4-byte slot.
 * The caller allocates the output buffer: 256 bytes for LCC and P12 (input at most 256 bytes),
 * at least 4096 bytes or twice the input length for the other modes.
 *
 * The transform is a plain, reversible one and no protection: each byte is XOR-ed with a
 * keystream that depends on the mode family and the position. The BASE forms are that result in
 * Base64. PLAIN2BASE is undone by BASE2PLAIN, PLAINSTREAM2SDB by SDB2PLAINSTREAM and
 * PLAINSTREAM2SDBBASE64 by SDB2PLAINSTREAMBASE64; LCC and P12 keep the length (no decrypt exists).
 * Results: 0 on success, 87 (invalid parameter) for missing buffers, 13 (invalid data) for input
 * that is not valid Base64.
 */
#include <stdint.h>
#include <string.h>

#define RESULT_OK 0
#define RESULT_INVALID_DATA 13
#define RESULT_INVALID_PARAMETER 87

#define KEY_LCC 0x4C
#define KEY_BASE 0x42
#define KEY_SDB 0x53
#define KEY_P12 0x50

static const char base64Chars[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

/* Keystream byte for position i of a text. */
static uint8_t keyAt(uint8_t key, int i)
{
    return (uint8_t)(key + 31 * i);
}

static int checkArgs(uint8_t **inBuffer, int inSize, uint8_t **outBuffer, int32_t *outSize)
{
    if (inBuffer == NULL || (*inBuffer == NULL && inSize > 0) || inSize < 0 ||
        outBuffer == NULL || *outBuffer == NULL || outSize == NULL)
        return RESULT_INVALID_PARAMETER;
    return RESULT_OK;
}

/* XOR-s the input, then writes it as Base64 text (no terminator). */
static int toBase64(uint8_t **inBuffer, int inSize, uint8_t **outBuffer, int32_t *outSize, uint8_t key)
{
    int result = checkArgs(inBuffer, inSize, outBuffer, outSize);
    if (result != RESULT_OK)
        return result;

    const uint8_t *in = *inBuffer;
    uint8_t *out = *outBuffer;
    int n = 0;
    for (int i = 0; i < inSize; i += 3)
    {
        uint8_t b[3] = { 0, 0, 0 };
        int count = inSize - i < 3 ? inSize - i : 3;
        for (int j = 0; j < count; j++)
            b[j] = in[i + j] ^ keyAt(key, i + j);
        uint32_t v = ((uint32_t)b[0] << 16) | ((uint32_t)b[1] << 8) | b[2];
        out[n++] = base64Chars[(v >> 18) & 63];
        out[n++] = base64Chars[(v >> 12) & 63];
        out[n++] = count > 1 ? base64Chars[(v >> 6) & 63] : '=';
        out[n++] = count > 2 ? base64Chars[v & 63] : '=';
    }
    *outSize = n;
    return RESULT_OK;
}

static int base64Value(uint8_t c)
{
    const char *p = c != 0 ? strchr(base64Chars, c) : NULL;
    return p != NULL ? (int)(p - base64Chars) : -1;
}

/* Reads Base64 text, then undoes the XOR. */
static int fromBase64(uint8_t **inBuffer, int inSize, uint8_t **outBuffer, int32_t *outSize, uint8_t key)
{
    int result = checkArgs(inBuffer, inSize, outBuffer, outSize);
    if (result != RESULT_OK)
        return result;
    if (inSize % 4 != 0)
        return RESULT_INVALID_DATA;

    const uint8_t *in = *inBuffer;
    uint8_t *out = *outBuffer;
    int n = 0;
    for (int i = 0; i < inSize; i += 4)
    {
        int pad = 0;
        uint32_t v = 0;
        for (int j = 0; j < 4; j++)
        {
            int d = 0;
            if (in[i + j] == '=' && i + 4 == inSize && j >= 2 && (j == 3 || in[i + 3] == '='))
                pad++;
            else if (pad > 0 || (d = base64Value(in[i + j])) < 0)
                return RESULT_INVALID_DATA;
            v = (v << 6) | (uint32_t)d;
        }
        uint8_t b[3] = { (uint8_t)(v >> 16), (uint8_t)(v >> 8), (uint8_t)v };
        for (int j = 0; j < 3 - pad; j++, n++)
            out[n] = b[j] ^ keyAt(key, n);
    }
    *outSize = n;
    return RESULT_OK;
}

/* Same length in and out, for the fixed 256-byte buffers and the raw SDB stream. */
static int xorCopy(uint8_t **inBuffer, int inSize, uint8_t **outBuffer, int32_t *outSize, uint8_t key)
{
    int result = checkArgs(inBuffer, inSize, outBuffer, outSize);
    if (result != RESULT_OK)
        return result;

    for (int i = 0; i < inSize; i++)
        (*outBuffer)[i] = (*inBuffer)[i] ^ keyAt(key, i);
    *outSize = inSize;
    return RESULT_OK;
}

/* The local id is passed with a size of 0 by its one caller; it is not used here. */
int cryptPlainToLcc_wrapped(uint8_t **inBuffer, int inBufferSize, uint8_t **localId, int localIdSize, uint8_t **outBuffer, int32_t *outSize)
{
    if (localId == NULL || localIdSize < 0)
        return RESULT_INVALID_PARAMETER;
    return xorCopy(inBuffer, inBufferSize, outBuffer, outSize, KEY_LCC);
}

int cryptPlainToBase_wrapped(uint8_t **inBuffer, int inBufferSize, uint8_t **outBuffer, int32_t *outSize)
{
    return toBase64(inBuffer, inBufferSize, outBuffer, outSize, KEY_BASE);
}

int cryptBaseToPlain_wrapped(uint8_t **inBuffer, int inSize, uint8_t **outBuffer, int32_t *outSize)
{
    return fromBase64(inBuffer, inSize, outBuffer, outSize, KEY_BASE);
}

int cryptPlainToP12_wrapped(uint8_t **inBuffer, int inSize, uint8_t **outBuffer, int32_t *outSize)
{
    return xorCopy(inBuffer, inSize, outBuffer, outSize, KEY_P12);
}

int cryptPlainStreamToSdb_wrapped(uint8_t **inBuffer, int inSize, uint8_t **outBuffer, int32_t *outSize)
{
    return xorCopy(inBuffer, inSize, outBuffer, outSize, KEY_SDB);
}

int cryptSdbToPlainStream_wrapped(uint8_t **inBuffer, int inSize, uint8_t **outBuffer, int32_t *outSize)
{
    return xorCopy(inBuffer, inSize, outBuffer, outSize, KEY_SDB);
}

int cryptPlainStreamToSdbBase64_wrapped(uint8_t **inBuffer, int inSize, uint8_t **outBuffer, int32_t *outSize)
{
    return toBase64(inBuffer, inSize, outBuffer, outSize, KEY_SDB);
}

int cryptSdbToPlainStreamBase64_wrapped(uint8_t **inBuffer, int inSize, uint8_t **outBuffer, int32_t *outSize)
{
    return fromBase64(inBuffer, inSize, outBuffer, outSize, KEY_SDB);
}
