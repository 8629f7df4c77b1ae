/* Stand-in for the native render plugin libBFMJMediaSurface.so: one surface per video texture */
#include <stdlib.h>

typedef struct Surface
{
    void *texture;
    int width;
    int height;
    struct Surface *next;
} Surface;

static Surface *surfaces;

void BFMJ_InitMediaSurface(void)
{
    while (surfaces)
    {
        Surface *next = surfaces->next;
        free(surfaces);
        surfaces = next;
    }
}

/* The surface the decoder draws into for this texture, made on first use; NULL without a texture. */
void *BFMJ_Media_Surface(void *texture, int width, int height)
{
    Surface *s;
    if (!texture || width <= 0 || height <= 0)
    {
        return NULL;
    }
    for (s = surfaces; s; s = s->next)
    {
        if (s->texture == texture && s->width == width && s->height == height)
        {
            return s;
        }
    }
    s = malloc(sizeof(Surface));
    s->texture = texture;
    s->width = width;
    s->height = height;
    s->next = surfaces;
    surfaces = s;
    return s;
}
