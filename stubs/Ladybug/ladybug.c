/*
 * Stand-in for the native Ladybug camera library (Point Grey / FLIR Ladybug SDK), which these
 * machines lack. It has the functions that Telviren.SDK.Decoding.Ladybug.Ladybug calls:
 * contexts and stream contexts are created, checked and destroyed, and the settings of a
 * context are kept and handed back. It reads no stream format and holds no calibration, so
 * opening a stream file reports LADYBUG_INVALID_STREAM_FILE (LADYBUG_COULD_NOT_OPEN_FILE when the
 * file cannot be opened), and the image work (conversion, rendering, masks, 3D maps, GPS data)
 * reports LADYBUG_NOT_IMPLEMENTED. Built with gcc by Ladybug.targets into libladybug.so.
 */
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>

typedef enum {
    LADYBUG_OK = 0,
    LADYBUG_FAILED = 1,
    LADYBUG_INVALID_ARGUMENT = 2,
    LADYBUG_INVALID_CONTEXT = 3,
    LADYBUG_NOT_IMPLEMENTED = 4,
    LADYBUG_COULD_NOT_OPEN_FILE = 5,
    LADYBUG_INVALID_STREAM_FILE = 6,
    LADYBUG_STREAM_NOT_OPEN = 7
} LadybugError;

/* Same order and sizes as the C# LadybugAdjustmentParameters (flags are one byte). */
typedef struct {
    bool doAdjustment;
    bool blackLevelAdjustmentType;
    float blackLevel;
    int gainAdjustmentType;
    int gainRoi;
    bool considerGammaInGainAdjustment;
    float gainManualValue;
    float exposureTarget;
    float exposureCompensation;
    int whiteBalanceAdjustmentType;
    float gainRed_ManualValue;
    float gainBlue_ManualValue;
    bool gammaAdjustmentType;
    float gammaManualValue;
    int smearAlgo;
    bool noiseReduction;
    float saturation;
    int blackLevellingType;
    int whiteLevellingType;
    double blackPointManual;
    double whitePointManual;
} LadybugAdjustmentParameters;

typedef struct {
    double dCompressionScale;
    double dLocalAreaSize;
    int toneMappingMode;
} LadybugToneMappingParams;

#define CONTEXT_MAGIC 0x4C424358u /* "LBCX" */
#define STREAM_MAGIC 0x4C425354u  /* "LBST" */

typedef struct {
    unsigned magic;
    int colorProcessingMethod;
    int colorTileFormat;
    bool falloffCorrection;
    unsigned outputImages;
    bool alphaMasking;
    bool sharpening;
    bool falseColorRemoval;
    unsigned offScreenCols, offScreenRows;
    LadybugAdjustmentParameters adjustment;
    LadybugToneMappingParams toneMapping;
} Context;

typedef struct {
    unsigned magic;
} StreamContext;

static Context *context_of(void *p) { return p && ((Context *)p)->magic == CONTEXT_MAGIC ? (Context *)p : NULL; }
static StreamContext *stream_of(void *p) { return p && ((StreamContext *)p)->magic == STREAM_MAGIC ? (StreamContext *)p : NULL; }

const char *ladybugErrorToString(LadybugError error)
{
    switch (error) {
    case LADYBUG_OK: return "Ok";
    case LADYBUG_FAILED: return "Failed";
    case LADYBUG_INVALID_ARGUMENT: return "Invalid argument";
    case LADYBUG_INVALID_CONTEXT: return "Invalid context";
    case LADYBUG_NOT_IMPLEMENTED: return "Not implemented by the stand-in Ladybug library";
    case LADYBUG_COULD_NOT_OPEN_FILE: return "Could not open file";
    case LADYBUG_INVALID_STREAM_FILE: return "Not a stream file that this library can read";
    case LADYBUG_STREAM_NOT_OPEN: return "No stream is open";
    default: return "Unknown error";
    }
}

/* ---- contexts ---- */

LadybugError ladybugCreateContext(void **context)
{
    if (!context) return LADYBUG_INVALID_ARGUMENT;
    Context *c = calloc(1, sizeof(Context));
    if (!c) return LADYBUG_FAILED;
    c->magic = CONTEXT_MAGIC;
    c->colorProcessingMethod = 2; /* LADYBUG_HQLINEAR */
    c->colorTileFormat = 3;       /* LADYBUG_RGGB */
    c->adjustment.gammaManualValue = 1.0f;
    c->adjustment.saturation = 1.0f;
    c->adjustment.gainManualValue = 1.0f;
    c->adjustment.gainRed_ManualValue = 1.0f;
    c->adjustment.gainBlue_ManualValue = 1.0f;
    c->toneMapping.dCompressionScale = 1.0;
    c->toneMapping.dLocalAreaSize = 1.0;
    *context = c;
    return LADYBUG_OK;
}

LadybugError ladybugDestroyContext(void **context)
{
    if (!context) return LADYBUG_INVALID_ARGUMENT;
    Context *c = context_of(*context);
    if (!c) return LADYBUG_INVALID_CONTEXT;
    c->magic = 0;
    free(c);
    *context = NULL;
    return LADYBUG_OK;
}

#define CONTEXT_OR_FAIL(p) Context *c = context_of(p); if (!c) return LADYBUG_INVALID_CONTEXT

LadybugError ladybugLoadConfig(void *context, const char *file)
{
    CONTEXT_OR_FAIL(context);
    if (!file) return LADYBUG_INVALID_ARGUMENT;
    FILE *f = fopen(file, "rb");
    if (!f) return LADYBUG_COULD_NOT_OPEN_FILE;
    fclose(f);
    return LADYBUG_OK;
}

LadybugError ladybugSetColorProcessingMethod(void *context, int method) { CONTEXT_OR_FAIL(context); c->colorProcessingMethod = method; return LADYBUG_OK; }
LadybugError ladybugSetColorTileFormat(void *context, int format) { CONTEXT_OR_FAIL(context); c->colorTileFormat = format; return LADYBUG_OK; }
LadybugError ladybugSetFalloffCorrectionFlag(void *context, bool on) { CONTEXT_OR_FAIL(context); c->falloffCorrection = on; return LADYBUG_OK; }
LadybugError ladybugConfigureOutputImages(void *context, unsigned images) { CONTEXT_OR_FAIL(context); c->outputImages = images; return LADYBUG_OK; }
LadybugError ladybugSetAlphaMasking(void *context, bool on) { CONTEXT_OR_FAIL(context); c->alphaMasking = on; return LADYBUG_OK; }
LadybugError ladybugSetSharpening(void *context, bool on) { CONTEXT_OR_FAIL(context); c->sharpening = on; return LADYBUG_OK; }
LadybugError ladybugSetFalseColorRemoval(void *context, bool on) { CONTEXT_OR_FAIL(context); c->falseColorRemoval = on; return LADYBUG_OK; }

LadybugError ladybugGetSharpening(void *context, bool *on)
{
    CONTEXT_OR_FAIL(context);
    if (!on) return LADYBUG_INVALID_ARGUMENT;
    *on = c->sharpening;
    return LADYBUG_OK;
}

LadybugError ladybugGetFalseColorRemoval(void *context, bool *on)
{
    CONTEXT_OR_FAIL(context);
    if (!on) return LADYBUG_INVALID_ARGUMENT;
    *on = c->falseColorRemoval;
    return LADYBUG_OK;
}

LadybugError ladybugGetAdjustmentParameters(void *context, LadybugAdjustmentParameters *p)
{
    CONTEXT_OR_FAIL(context);
    if (!p) return LADYBUG_INVALID_ARGUMENT;
    *p = c->adjustment;
    return LADYBUG_OK;
}

LadybugError ladybugSetAdjustmentParameters(void *context, const LadybugAdjustmentParameters *p)
{
    CONTEXT_OR_FAIL(context);
    if (!p) return LADYBUG_INVALID_ARGUMENT;
    c->adjustment = *p;
    return LADYBUG_OK;
}

LadybugError ladybugGetToneMappingParams(void *context, LadybugToneMappingParams *p)
{
    CONTEXT_OR_FAIL(context);
    if (!p) return LADYBUG_INVALID_ARGUMENT;
    *p = c->toneMapping;
    return LADYBUG_OK;
}

LadybugError ladybugSetToneMappingParams(void *context, const LadybugToneMappingParams *p)
{
    CONTEXT_OR_FAIL(context);
    if (!p) return LADYBUG_INVALID_ARGUMENT;
    c->toneMapping = *p;
    return LADYBUG_OK;
}

LadybugError ladybugSetOffScreenImageSize(void *context, unsigned image, unsigned cols, unsigned rows)
{
    CONTEXT_OR_FAIL(context);
    if (cols == 0 || rows == 0) return LADYBUG_INVALID_ARGUMENT;
    c->offScreenCols = cols;
    c->offScreenRows = rows;
    return LADYBUG_OK;
}

/* Image work needs the camera's calibration and image codec, which this stand-in lacks. */

LadybugError ladybugInitializeAlphaMasks(void *context, unsigned cols, unsigned rows, bool force) { CONTEXT_OR_FAIL(context); return LADYBUG_NOT_IMPLEMENTED; }
LadybugError ladybugGetAlphaMask(void *context, unsigned camera, unsigned cols, unsigned rows, unsigned char **mask) { CONTEXT_OR_FAIL(context); if (mask) *mask = NULL; return LADYBUG_NOT_IMPLEMENTED; }
LadybugError ladybugGet3dMap(void *context, unsigned camera, unsigned gridCols, unsigned gridRows, unsigned imageCols, unsigned imageRows, bool original, void **map) { CONTEXT_OR_FAIL(context); if (map) *map = NULL; return LADYBUG_NOT_IMPLEMENTED; }
LadybugError ladybugConvertImage(void *context, const void *image, unsigned char **buffers, int pixelFormat) { CONTEXT_OR_FAIL(context); if (!image) return LADYBUG_INVALID_ARGUMENT; return LADYBUG_NOT_IMPLEMENTED; }
LadybugError ladybugUpdateTextures(void *context, unsigned cameras, const unsigned char **buffers, int pixelFormat) { CONTEXT_OR_FAIL(context); return LADYBUG_NOT_IMPLEMENTED; }
LadybugError ladybugRenderOffScreenImage(void *context, unsigned image, int pixelFormat, void *processed) { CONTEXT_OR_FAIL(context); return LADYBUG_NOT_IMPLEMENTED; }

LadybugError ladybugGetGPSNMEADataFromImage(const void *image, const char *sentence, void *data)
{
    if (!image || !sentence || !data) return LADYBUG_INVALID_ARGUMENT;
    return LADYBUG_NOT_IMPLEMENTED;
}

/* ---- stream contexts: no stream ever opens, so the reading calls report that none is open ---- */

LadybugError ladybugCreateStreamContext(void **stream)
{
    if (!stream) return LADYBUG_INVALID_ARGUMENT;
    StreamContext *s = calloc(1, sizeof(StreamContext));
    if (!s) return LADYBUG_FAILED;
    s->magic = STREAM_MAGIC;
    *stream = s;
    return LADYBUG_OK;
}

LadybugError ladybugDestroyStreamContext(void **stream)
{
    if (!stream) return LADYBUG_INVALID_ARGUMENT;
    StreamContext *s = stream_of(*stream);
    if (!s) return LADYBUG_INVALID_CONTEXT;
    s->magic = 0;
    free(s);
    *stream = NULL;
    return LADYBUG_OK;
}

#define STREAM_OR_FAIL(p) StreamContext *s = stream_of(p); if (!s) return LADYBUG_INVALID_CONTEXT

LadybugError ladybugInitializeStreamForReading(void *stream, const char *file, bool async)
{
    STREAM_OR_FAIL(stream);
    if (!file) return LADYBUG_INVALID_ARGUMENT;
    FILE *f = fopen(file, "rb");
    if (!f) return LADYBUG_COULD_NOT_OPEN_FILE;
    fclose(f);
    return LADYBUG_INVALID_STREAM_FILE;
}

LadybugError ladybugStopStream(void *stream)
{
    STREAM_OR_FAIL(stream);
    return LADYBUG_OK;
}

LadybugError ladybugGetStreamNumOfImages(void *stream, unsigned *count) { STREAM_OR_FAIL(stream); if (count) *count = 0; return LADYBUG_STREAM_NOT_OPEN; }
LadybugError ladybugGetStreamConfigFile(void *stream, const char *file) { STREAM_OR_FAIL(stream); return LADYBUG_STREAM_NOT_OPEN; }
LadybugError ladybugGetStreamHeader(void *stream, void *head, const char *file) { STREAM_OR_FAIL(stream); return LADYBUG_STREAM_NOT_OPEN; }
LadybugError ladybugGoToImage(void *stream, unsigned index) { STREAM_OR_FAIL(stream); return LADYBUG_STREAM_NOT_OPEN; }
LadybugError ladybugReadImageFromStream(void *stream, void *image) { STREAM_OR_FAIL(stream); return LADYBUG_STREAM_NOT_OPEN; }
