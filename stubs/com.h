/*
 * The COM plumbing the native stand-ins share (libd2d1.so, libdwrite.so): an object is a pointer
 * to its vtable and a reference count; every slot that is not set does nothing and returns S_OK.
 */
#ifndef STUBS_COM_H
#define STUBS_COM_H
#include <stdint.h>
#include <stdlib.h>

#define SLOTS 64
typedef int32_t HRESULT;
typedef void *(*slot_fn)();

typedef struct object { slot_fn *vtbl; int refs; void (*destroy)(struct object *); } object;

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
    if (refs == 0) {
        if (self->destroy)
            self->destroy(self);
        free(self);
    }
    return refs;
}

static void *create(size_t size, slot_fn *vtbl)
{
    object *o = calloc(1, size);
    o->vtbl = vtbl;
    o->refs = 1;
    return o;
}

static void init_vtbl(slot_fn *vtbl)
{
    for (int i = 0; i < SLOTS; i++)
        vtbl[i] = (slot_fn)nothing;
    vtbl[0] = (slot_fn)query_interface;
    vtbl[1] = (slot_fn)add_ref;
    vtbl[2] = (slot_fn)release;
}

#endif
