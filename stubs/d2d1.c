/*
 * Stand-in for Windows' d2d1.dll (Direct2D), for running RALLETO under Mono on X11.
 * It is not Direct2D: it exports D2D1CreateFactory and serves, with cairo on the X window that
 * Mono gives as a form's Handle, only the vtable slots the chart uses: factory CreateStrokeStyle
 * and CreateHwndRenderTarget; render target CreateSolidColorBrush, DrawLine, FillRectangle,
 * DrawEllipse, DrawText, SetTransform, Push/PopAxisAlignedClip, Clear, BeginDraw, EndDraw and
 * Resize; Release on each object. Every other slot does nothing and returns S_OK.
 * Drawing goes into a group from BeginDraw that is painted at EndDraw, so nothing flickers.
 * Text formats come from the dwrite stand-in and are asked through their own vtable.
 */
#include <math.h>
#include <string.h>
#include <X11/Xlib.h>
#include <cairo.h>
#include <cairo-xlib.h>
#include "com.h"

typedef struct { float x, y; } point2f;
typedef struct { float left, top, right, bottom; } rect2f;
typedef struct { float r, g, b, a; } color4f;
typedef struct { float m11, m12, m21, m22, m31, m32; } matrix3x2;
typedef struct { point2f center; float rx, ry; } ellipse2f;
typedef struct { int start_cap, end_cap, dash_cap, line_join; float miter_limit; int dash_style; float dash_offset; } stroke_props;
typedef struct { void *hwnd; uint32_t width, height; int present_options; } hwnd_props;

typedef struct { object base; color4f color; } brush;
typedef struct { object base; stroke_props props; double *dashes; int count; } stroke_style;
typedef struct { object base; cairo_surface_t *surface; cairo_t *cr; } render_target;

static slot_fn factory_vtbl[SLOTS], target_vtbl[SLOTS], brush_vtbl[SLOTS], stroke_vtbl[SLOTS];
static Display *display;

/* --- stroke style and brush --- */

static void destroy_stroke(object *o) { free(((stroke_style *)o)->dashes); }

static void set_stroke(cairo_t *cr, brush *b, float width, stroke_style *s)
{
    cairo_set_source_rgba(cr, b->color.r, b->color.g, b->color.b, b->color.a);
    cairo_set_line_width(cr, width);
    cairo_set_line_cap(cr, CAIRO_LINE_CAP_BUTT);
    cairo_set_dash(cr, NULL, 0, 0);
    if (s && s->props.dash_style == 5 && s->count > 0) {
        /* Direct2D's dashes are in stroke widths. */
        double dashes[16];
        int n = s->count < 16 ? s->count : 16;
        for (int i = 0; i < n; i++)
            dashes[i] = s->dashes[i] * width;
        cairo_set_dash(cr, dashes, n, s->props.dash_offset * width);
        if (s->props.dash_cap == 2)
            cairo_set_line_cap(cr, CAIRO_LINE_CAP_ROUND);
    }
}

/* --- render target --- */

static void destroy_target(object *o)
{
    render_target *t = (render_target *)o;
    if (t->cr)
        cairo_destroy(t->cr);
    if (t->surface)
        cairo_surface_destroy(t->surface);
}

static HRESULT create_brush(render_target *t, const color4f *color, const float *properties, brush **out)
{
    brush *b = create(sizeof(brush), brush_vtbl);
    b->color = *color;
    if (properties)
        b->color.a *= properties[0];
    *out = b;
    return 0;
}

static void draw_line(render_target *t, point2f p0, point2f p1, brush *b, float width, stroke_style *s)
{
    set_stroke(t->cr, b, width, s);
    cairo_move_to(t->cr, p0.x, p0.y);
    cairo_line_to(t->cr, p1.x, p1.y);
    cairo_stroke(t->cr);
}

static void fill_rectangle(render_target *t, const rect2f *r, brush *b)
{
    cairo_set_source_rgba(t->cr, b->color.r, b->color.g, b->color.b, b->color.a);
    cairo_rectangle(t->cr, r->left, r->top, r->right - r->left, r->bottom - r->top);
    cairo_fill(t->cr);
}

/* A centre that is not finite draws nothing, as in Direct2D; cairo_translate would put the context
 * into its sticky error state and nothing would be drawn after it. */
static void draw_ellipse(render_target *t, const ellipse2f *e, brush *b, float width, stroke_style *s)
{
    if (!isfinite(e->center.x) || !isfinite(e->center.y))
        return;
    cairo_save(t->cr);
    cairo_translate(t->cr, e->center.x, e->center.y);
    cairo_scale(t->cr, e->rx, e->ry);
    cairo_new_path(t->cr);
    cairo_arc(t->cr, 0, 0, 1, 0, 2 * M_PI);
    cairo_restore(t->cr);
    set_stroke(t->cr, b, width, s);
    cairo_stroke(t->cr);
}

/* UTF-16 to UTF-8; writes at most size - 1 bytes and a terminating zero. */
static void to_utf8(const uint16_t *text, uint32_t length, char *out, size_t size)
{
    size_t n = 0;
    for (uint32_t i = 0; i < length && n + 4 < size; i++) {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < length)
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        if (c < 0x80) {
            out[n++] = (char)c;
        } else if (c < 0x800) {
            out[n++] = (char)(0xC0 | (c >> 6));
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[n++] = (char)(0xE0 | (c >> 12));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[n++] = (char)(0xF0 | (c >> 18));
            out[n++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[n] = 0;
}

/* Text alignment: 0 leading, 1 trailing, 2 center; paragraph alignment: 0 near, 1 far, 2 center.
 * Option 2 clips the text to the layout box. */
static void draw_text(render_target *t, const uint16_t *text, uint32_t length, object *format,
                      const rect2f *r, brush *b, int options, int measuring_mode)
{
    char utf8[4096];
    cairo_t *cr = t->cr;
    int text_alignment = ((int (*)(object *))format->vtbl[11])(format);
    int paragraph_alignment = ((int (*)(object *))format->vtbl[12])(format);
    float size = ((float (*)(object *))format->vtbl[25])(format);
    cairo_font_extents_t fe;
    int lines = 1;

    to_utf8(text, length, utf8, sizeof utf8);
    for (char *c = utf8; *c; c++)
        lines += *c == '\n';

    cairo_save(cr);
    if (options & 2) {
        cairo_rectangle(cr, r->left, r->top, r->right - r->left, r->bottom - r->top);
        cairo_clip(cr);
    }
    cairo_select_font_face(cr, "sans-serif", CAIRO_FONT_SLANT_NORMAL, CAIRO_FONT_WEIGHT_NORMAL);
    cairo_set_font_size(cr, size);
    cairo_font_extents(cr, &fe);
    cairo_set_source_rgba(cr, b->color.r, b->color.g, b->color.b, b->color.a);

    double y = r->top;
    if (paragraph_alignment == 1)
        y = r->bottom - lines * fe.height;
    else if (paragraph_alignment == 2)
        y = (r->top + r->bottom - lines * fe.height) / 2;

    for (char *line = strtok(utf8, "\r\n"); line; line = strtok(NULL, "\r\n")) {
        cairo_text_extents_t te;
        cairo_text_extents(cr, line, &te);
        double x = r->left;
        if (text_alignment == 1)
            x = r->right - te.x_advance;
        else if (text_alignment == 2)
            x = (r->left + r->right - te.x_advance) / 2;
        cairo_move_to(cr, x, y + fe.ascent);
        cairo_show_text(cr, line);
        y += fe.height;
    }
    cairo_restore(cr);
}

static void set_transform(render_target *t, const matrix3x2 *m)
{
    cairo_matrix_t cm;
    cairo_matrix_init(&cm, m->m11, m->m12, m->m21, m->m22, m->m31, m->m32);
    cairo_set_matrix(t->cr, &cm);
}

static void push_clip(render_target *t, const rect2f *r, int antialias_mode)
{
    cairo_save(t->cr);
    cairo_rectangle(t->cr, r->left, r->top, r->right - r->left, r->bottom - r->top);
    cairo_clip(t->cr);
}

/* The clip is kept apart from the transform: popping it keeps the current transform. */
static void pop_clip(render_target *t)
{
    cairo_matrix_t cm;
    cairo_get_matrix(t->cr, &cm);
    cairo_restore(t->cr);
    cairo_set_matrix(t->cr, &cm);
}

/* Clear ignores the transform; a null colour clears to transparent black. */
static void clear(render_target *t, const color4f *c)
{
    cairo_save(t->cr);
    cairo_identity_matrix(t->cr);
    cairo_set_operator(t->cr, CAIRO_OPERATOR_SOURCE);
    if (c)
        cairo_set_source_rgba(t->cr, c->r, c->g, c->b, c->a);
    else
        cairo_set_source_rgba(t->cr, 0, 0, 0, 0);
    cairo_paint(t->cr);
    cairo_restore(t->cr);
}

static void begin_draw(render_target *t)
{
    cairo_push_group(t->cr);
}

static HRESULT end_draw(render_target *t, void *tag1, void *tag2)
{
    cairo_pop_group_to_source(t->cr);
    cairo_identity_matrix(t->cr);
    cairo_paint(t->cr);
    cairo_surface_flush(t->surface);
    XFlush(display);
    return 0;
}

static HRESULT resize(render_target *t, const uint32_t *size)
{
    cairo_xlib_surface_set_size(t->surface, size[0] ? size[0] : 1, size[1] ? size[1] : 1);
    return 0;
}

/* --- factory --- */

static HRESULT create_stroke_style(object *f, const stroke_props *props, const float *dashes, uint32_t count,
                                   stroke_style **out)
{
    stroke_style *s = create(sizeof(stroke_style), stroke_vtbl);
    s->base.destroy = destroy_stroke;
    s->props = *props;
    s->count = dashes ? (int)count : 0;
    s->dashes = calloc(count + 1, sizeof(double));
    for (int i = 0; i < s->count; i++)
        s->dashes[i] = dashes[i];
    *out = s;
    return 0;
}

static HRESULT create_hwnd_render_target(object *f, const void *properties, const hwnd_props *hwnd,
                                         render_target **out)
{
    XWindowAttributes attributes;
    if (!display && !(display = XOpenDisplay(NULL)))
        return (HRESULT)0x80004005;
    Window window = (Window)(uintptr_t)hwnd->hwnd;
    if (!XGetWindowAttributes(display, window, &attributes))
        return (HRESULT)0x80070006;

    render_target *t = create(sizeof(render_target), target_vtbl);
    t->base.destroy = destroy_target;
    t->surface = cairo_xlib_surface_create(display, window, attributes.visual,
                                           hwnd->width ? hwnd->width : 1, hwnd->height ? hwnd->height : 1);
    t->cr = cairo_create(t->surface);
    *out = t;
    return 0;
}

HRESULT D2D1CreateFactory(int factory_type, const void *riid, const void *options, object **out)
{
    if (!factory_vtbl[0]) {
        init_vtbl(factory_vtbl);
        factory_vtbl[11] = (slot_fn)create_stroke_style;
        factory_vtbl[14] = (slot_fn)create_hwnd_render_target;
        init_vtbl(brush_vtbl);
        init_vtbl(stroke_vtbl);
        init_vtbl(target_vtbl);
        target_vtbl[8] = (slot_fn)create_brush;
        target_vtbl[15] = (slot_fn)draw_line;
        target_vtbl[17] = (slot_fn)fill_rectangle;
        target_vtbl[20] = (slot_fn)draw_ellipse;
        target_vtbl[27] = (slot_fn)draw_text;
        target_vtbl[30] = (slot_fn)set_transform;
        target_vtbl[45] = (slot_fn)push_clip;
        target_vtbl[46] = (slot_fn)pop_clip;
        target_vtbl[47] = (slot_fn)clear;
        target_vtbl[48] = (slot_fn)begin_draw;
        target_vtbl[49] = (slot_fn)end_draw;
        target_vtbl[58] = (slot_fn)resize;
    }
    *out = create(sizeof(object), factory_vtbl);
    return 0;
}
