/*
 * Stand-in for Windows' dwrite.dll (DirectWrite), for running RALLETO under Mono.
 * It is not DirectWrite: it exports DWriteCreateFactory and serves only the vtable slots the
 * chart uses: factory CreateTextFormat; text format SetTextAlignment, SetParagraphAlignment,
 * GetTextAlignment, GetParagraphAlignment and GetFontSize; Release on each object. A text format
 * keeps only its size and alignments; the Direct2D stand-in draws with them. Every other slot
 * does nothing and returns S_OK.
 */
#include <stdint.h>
#include <stdlib.h>

#define SLOTS 32
typedef int32_t HRESULT;
typedef void *(*slot_fn)();

typedef struct { slot_fn *vtbl; int refs; } object;
typedef struct { object base; float size; int text_alignment, paragraph_alignment; } text_format;

static slot_fn factory_vtbl[SLOTS], format_vtbl[SLOTS];

static HRESULT nothing(void) { return 0; }

static HRESULT query_interface(object *self, const void *riid, void **out)
{
    self->refs++;
    *out = self;
    return 0;
}

static uint32_t add_ref(object *self) { return ++self->refs; }

static uint32_t release(object *self)
{
    int refs = --self->refs;
    if (refs == 0)
        free(self);
    return refs;
}

static void init_vtbl(slot_fn *vtbl)
{
    for (int i = 0; i < SLOTS; i++)
        vtbl[i] = (slot_fn)nothing;
    vtbl[0] = (slot_fn)query_interface;
    vtbl[1] = (slot_fn)add_ref;
    vtbl[2] = (slot_fn)release;
}

static HRESULT set_text_alignment(text_format *f, int value) { f->text_alignment = value; return 0; }
static HRESULT set_paragraph_alignment(text_format *f, int value) { f->paragraph_alignment = value; return 0; }
static int get_text_alignment(text_format *f) { return f->text_alignment; }
static int get_paragraph_alignment(text_format *f) { return f->paragraph_alignment; }
static float get_font_size(text_format *f) { return f->size; }

static HRESULT create_text_format(object *factory, const uint16_t *family, void *collection, int weight,
                                  int style, int stretch, float size, const uint16_t *locale, text_format **out)
{
    text_format *f = calloc(1, sizeof(text_format));
    f->base.vtbl = format_vtbl;
    f->base.refs = 1;
    f->size = size;
    *out = f;
    return 0;
}

HRESULT DWriteCreateFactory(int factory_type, const void *riid, object **out)
{
    if (!factory_vtbl[0]) {
        init_vtbl(factory_vtbl);
        factory_vtbl[15] = (slot_fn)create_text_format;
        init_vtbl(format_vtbl);
        format_vtbl[3] = (slot_fn)set_text_alignment;
        format_vtbl[4] = (slot_fn)set_paragraph_alignment;
        format_vtbl[11] = (slot_fn)get_text_alignment;
        format_vtbl[12] = (slot_fn)get_paragraph_alignment;
        format_vtbl[25] = (slot_fn)get_font_size;
    }
    object *f = calloc(1, sizeof(object));
    f->vtbl = factory_vtbl;
    f->refs = 1;
    *out = f;
    return 0;
}
