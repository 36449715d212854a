/*
 * Stand-in for Photonfocus' double-rate library (pfDoubleRate), the camera maker's library that
 * demodulates the images of its double-rate cameras and that these machines lack. It answers
 * its version and keeps the number of threads; it knows no modulation, so it reports that it
 * cannot demodulate (no demodulated width, and PFDR_NOT_SUPPORTED from the demodulation).
 * Built with gcc by PhotonfocusDoubleRate.targets into libpfdoublerate.so.
 */
#define PFDR_OK 0
#define PFDR_INVALID_ARGUMENT (-1)
#define PFDR_NOT_SUPPORTED (-2)

static int threads = 1;

int pfDoubleRate_GetVersion(void) { return 1; }

void pfDoubleRate_SetNrOfThreads(int n) { if (n > 0) threads = n; }

/* Width of the image that a modulated image of this width demodulates into; 0 if none. */
int pfDoubleRate_GetDeModulatedWidth(int modulatedWidth) { return 0; }

int pfDoubleRate_DeModulateImage(unsigned char *dst, const unsigned char *src, int modulatedWidth, int height, int isColor)
{
    if (!dst || !src || modulatedWidth <= 0 || height <= 0) return PFDR_INVALID_ARGUMENT;
    return PFDR_NOT_SUPPORTED;
}
