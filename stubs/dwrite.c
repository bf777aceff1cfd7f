/*
 * Stand-in for Windows' dwrite.dll (DirectWrite), for running RALLETO under Mono.
 * It is not DirectWrite: it exports DWriteCreateFactory and serves only the vtable slots the
 * chart uses: factory CreateTextFormat; text format SetTextAlignment, SetParagraphAlignment,
 * GetTextAlignment, GetParagraphAlignment and GetFontSize; Release on each object. A text format
 * keeps only its size and alignments; the Direct2D stand-in draws with them. Every other slot
 * does nothing and returns S_OK.
 */
#include "com.h"

typedef struct { object base; float size; int text_alignment, paragraph_alignment; } text_format;

static slot_fn factory_vtbl[SLOTS], format_vtbl[SLOTS];

static HRESULT set_text_alignment(text_format *f, int value) { f->text_alignment = value; return 0; }
static HRESULT set_paragraph_alignment(text_format *f, int value) { f->paragraph_alignment = value; return 0; }
static int get_text_alignment(text_format *f) { return f->text_alignment; }
static int get_paragraph_alignment(text_format *f) { return f->paragraph_alignment; }
static float get_font_size(text_format *f) { return f->size; }

static HRESULT create_text_format(object *factory, const uint16_t *family, void *collection, int weight,
                                  int style, int stretch, float size, const uint16_t *locale, text_format **out)
{
    text_format *f = create(sizeof(text_format), format_vtbl);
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
    *out = create(sizeof(object), factory_vtbl);
    return 0;
}
