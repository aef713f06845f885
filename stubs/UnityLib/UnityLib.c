/* Stand-in for the printer plug-ins UnityLib and UnityLib32, native libraries that drive a printer, a device that is not here.
   The project's build makes libUnityLib.so and libUnityLib32.so from this file. It does a printer's part plainly: it writes
   the page it received as a PPM image, page_<number>.ppm in the working directory, and prints one line naming the page and size. */
#include <stdint.h>
#include <stdio.h>

/* Unity's Color: four floats r, g, b, a */
typedef struct { float r, g, b, a; } Color;

static int channel(float value)
{
	return value <= 0 ? 0 : value >= 1 ? 255 : (int)(value * 255 + 0.5f);
}

void doPrintImage(int pageNum, const Color *imageColors, int32_t imageBytesCount, int imageWidth, int imageHeight)
{
	char name[64];
	if ((int64_t)imageWidth * imageHeight > imageBytesCount) {
		fprintf(stderr, "UnityLib: %d colours are too few for %dx%d\n", imageBytesCount, imageWidth, imageHeight);
		return;
	}
	snprintf(name, sizeof name, "page_%d.ppm", pageNum);
	FILE *file = fopen(name, "wb");
	if (!file)
		return;
	fprintf(file, "P6\n%d %d\n255\n", imageWidth, imageHeight);
	/* Unity's rows start at the bottom, a PPM's at the top */
	for (int y = imageHeight - 1; y >= 0; y--)
		for (int x = 0; x < imageWidth; x++) {
			const Color *c = &imageColors[x + (int64_t)y * imageWidth];
			fputc(channel(c->r), file);
			fputc(channel(c->g), file);
			fputc(channel(c->b), file);
		}
	fclose(file);
	printf("UnityLib: printed page %d, %dx%d, to %s\n", pageNum, imageWidth, imageHeight, name);
	fflush(stdout);
}
