/*
 * win32stub.c - a stand-in for the Windows graphics system (user32/gdi32/kernel32/wgl), written on
 * Xlib/GLX so that the project's own OpenGL code draws under X or Xvfb when run with Mono on Linux.
 *
 * Mono maps the Windows DLL names to this library (see MiraTo.D3Viewer.Core.dll.config). Only the
 * functions the viewer calls at run time are here:
 *   user32   GetDC, ReleaseDC
 *   gdi32    ChoosePixelFormat, SetPixelFormat, SwapBuffers, CreateCompatibleDC,
 *            CreateCompatibleBitmap, SelectObject, DeleteObject, DeleteDC, GetPixel, SetPixel
 *   wgl      wglCreateContext, wglMakeCurrent, wglDeleteContext, wglUseFontBitmapsA/W
 *   opengl   stub_glFlush (mapped from glFlush: flushes, then copies a memory DC's frame into its
 *            bitmap)
 *   kernel32 GlobalAlloc, GlobalLock, GlobalUnlock, GlobalFree, LocalAlloc, LocalFree
 *
 * A window DC draws into the control's X window (under Mono, Control.Handle is the X window id).
 * A memory DC renders into a GLX pbuffer of its selected bitmap's size. A bitmap handle is a real
 * libgdiplus GpBitmap over a pixel buffer owned here, because Mono's Image.FromHbitmap passes the
 * handle straight to GdipCreateBitmapFromHBITMAP, which clones it as a GpBitmap.
 */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <GL/gl.h>
#include <GL/glx.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

/* The few libgdiplus entry points used (there are no gdiplus headers). */
int GdipCreateBitmapFromScan0(int w, int h, int stride, int format, unsigned char *scan0, void **bmp);
int GdipDisposeImage(void *image);
#define PixelFormat32bppARGB 0x26200A
#define CLR_INVALID 0xFFFFFFFFu

typedef struct Bmp { void *gp; int w, h; unsigned char *px; struct Bmp *next; } Bmp;
typedef struct Dc {
    Window win; int mem; unsigned flags;  /* X window (window DC), memory DC flag, PFD dwFlags */
    Bmp *bmp; void *other;                /* selected bitmap, selected other object (font) */
    GLXPbuffer pbuf; int pw, ph;          /* off-screen target of a memory DC */
    GC gc; struct Dc *next;
} Dc;
typedef struct Ctx { GLXContext glx; struct Ctx *next; } Ctx;

static Display *dpy;
static Bmp *bmps;
static Dc *dcs, *cur_dc;
static Ctx *ctxs;
static GLXFBConfig pbuf_cfg;
static XFontStruct *xfont;
static char stock_bitmap, stock_font;  /* stand-ins for a new DC's default bitmap and font */

/* Opens the shared X connection on first use. */
static Display *display(void)
{
    if (!dpy) dpy = XOpenDisplay(NULL);
    return dpy;
}

/* Handle look-ups: only handles made here are ever dereferenced. */
static Dc *find_dc(void *h) { Dc *d = dcs; while (d && d != h) d = d->next; return d; }
static Bmp *find_bmp(void *h) { Bmp *b = bmps; while (b && b->gp != h) b = b->next; return b; }
static Ctx *find_ctx(void *h) { Ctx *c = ctxs; while (c && c != h) c = c->next; return c; }

/* Ignores X errors while a call that may fail (such as XGetImage) runs. */
static int trapped;
static int trap_handler(Display *d, XErrorEvent *e) { (void)d; trapped = e->error_code; return 0; }
static XErrorHandler trap_on(void) { XSync(dpy, False); trapped = 0; return XSetErrorHandler(trap_handler); }
static int trap_off(XErrorHandler old) { XSync(dpy, False); XSetErrorHandler(old); return trapped; }

/* Makes a DC and adds it to the list. */
static Dc *new_dc(Window win, int mem)
{
    Dc *d;
    if (!display() || !(d = calloc(1, sizeof *d))) return NULL;
    d->win = win; d->mem = mem; d->next = dcs; dcs = d;
    return d;
}

/* Unlinks and frees a DC with its pbuffer and GC; an unknown handle is ignored. */
static int free_dc(void *h)
{
    Dc *d = find_dc(h), **p = &dcs;
    if (!d) return 0;
    if (cur_dc == d) { glXMakeContextCurrent(dpy, None, None, NULL); cur_dc = NULL; }
    if (d->pbuf) glXDestroyPbuffer(dpy, d->pbuf);
    if (d->gc) XFreeGC(dpy, d->gc);
    while (*p != d) p = &(*p)->next;
    *p = d->next;
    free(d);
    return 1;
}

/* user32 GetDC: a DC for the X window whose id is hwnd. */
void *GetDC(void *hwnd) { return new_dc((Window)(uintptr_t)hwnd, 0); }

/* user32 ReleaseDC: frees a DC from GetDC. */
int ReleaseDC(void *hwnd, void *hdc) { (void)hwnd; free_dc(hdc); return 1; }

/* gdi32 CreateCompatibleDC: a memory DC with no bitmap selected yet. */
void *CreateCompatibleDC(void *hdc) { (void)hdc; return new_dc(0, 1); }

/* gdi32 DeleteDC: frees a memory DC. */
int DeleteDC(void *hdc) { return free_dc(hdc); }

/* gdi32 ChoosePixelFormat: there is one format, number 1. */
int ChoosePixelFormat(void *hdc, void *pfd) { (void)hdc; (void)pfd; return 1; }

/* gdi32 SetPixelFormat: records PIXELFORMATDESCRIPTOR.dwFlags (offset 4) on the DC. */
int SetPixelFormat(void *hdc, int format, void *pfd)
{
    Dc *d = find_dc(hdc);
    (void)format;
    if (d && pfd) memcpy(&d->flags, (char *)pfd + 4, 4);
    return d != NULL;
}

/* gdi32 CreateCompatibleBitmap: a w x h libgdiplus 32bppARGB bitmap, opaque black. */
void *CreateCompatibleBitmap(void *hdc, int w, int h)
{
    Bmp *b = calloc(1, sizeof *b);
    (void)hdc;
    if (!b) return NULL;
    b->w = w > 0 ? w : 1; b->h = h > 0 ? h : 1;
    if (!(b->px = calloc((size_t)b->w * b->h, 4))) { free(b); return NULL; }
    for (size_t i = 3; i < (size_t)b->w * b->h * 4; i += 4) b->px[i] = 255;
    if (GdipCreateBitmapFromScan0(b->w, b->h, b->w * 4, PixelFormat32bppARGB, b->px, &b->gp) != 0) {
        free(b->px); free(b); return NULL;
    }
    b->next = bmps; bmps = b;
    return b->gp;
}

/* gdi32 SelectObject: a bitmap goes into the bitmap slot, anything else (a font) into the other
   slot; returns the object the slot held before. */
void *SelectObject(void *hdc, void *obj)
{
    Dc *d = find_dc(hdc);
    void *prev;
    if (!d || !obj) return NULL;
    if (obj == &stock_bitmap || find_bmp(obj)) {
        prev = d->bmp ? d->bmp->gp : &stock_bitmap;
        d->bmp = find_bmp(obj);
    } else {
        prev = d->other ? d->other : &stock_font;
        d->other = obj == &stock_font ? NULL : obj;
    }
    return prev;
}

/* gdi32 DeleteObject: frees a bitmap made here; other objects are left alone. */
int DeleteObject(void *obj)
{
    Bmp *b = find_bmp(obj), **p = &bmps;
    Dc *d;
    if (!b) return obj != NULL;
    for (d = dcs; d; d = d->next) if (d->bmp == b) d->bmp = NULL;
    while (*p != b) p = &(*p)->next;
    *p = b->next;
    GdipDisposeImage(b->gp);
    free(b->px); free(b);
    return 1;
}

/* gdi32 GetPixel: COLORREF 0x00BBGGRR of a pixel of a memory DC's bitmap or of a window. */
unsigned GetPixel(void *hdc, int x, int y)
{
    Dc *d = find_dc(hdc);
    unsigned long p;
    XImage *img = NULL;
    XErrorHandler old;
    if (!d || x < 0 || y < 0) return CLR_INVALID;
    if (d->mem) {
        unsigned char *q;
        if (!d->bmp || x >= d->bmp->w || y >= d->bmp->h) return CLR_INVALID;
        q = d->bmp->px + ((size_t)y * d->bmp->w + x) * 4;
        return q[2] | q[1] << 8 | (unsigned)q[0] << 16;
    }
    old = trap_on();
    img = XGetImage(dpy, d->win, x, y, 1, 1, AllPlanes, ZPixmap);
    trap_off(old);
    if (!img) return CLR_INVALID;
    p = XGetPixel(img, 0, 0);
    XDestroyImage(img);
    return (p >> 16 & 255) | (p & 0xff00) | (unsigned)(p & 255) << 16;
}

/* gdi32 SetPixel: sets a pixel of a memory DC's bitmap or of a window; returns the colour. */
unsigned SetPixel(void *hdc, int x, int y, unsigned color)
{
    Dc *d = find_dc(hdc);
    unsigned r = color & 255, g = color >> 8 & 255, b = color >> 16 & 255;
    if (!d || x < 0 || y < 0) return CLR_INVALID;
    if (d->mem) {
        unsigned char *q;
        if (!d->bmp || x >= d->bmp->w || y >= d->bmp->h) return CLR_INVALID;
        q = d->bmp->px + ((size_t)y * d->bmp->w + x) * 4;
        q[0] = b; q[1] = g; q[2] = r; q[3] = 255;
        return color & 0xffffff;
    }
    if (!d->gc) d->gc = XCreateGC(dpy, d->win, 0, NULL);
    XSetForeground(dpy, d->gc, r << 16 | g << 8 | b);
    XDrawPoint(dpy, d->win, d->gc, x, y);
    XFlush(dpy);
    return color & 0xffffff;
}

/* Copies the current frame of a memory DC into its bitmap as top-down BGRA, alpha 255. */
static void read_back(Dc *d)
{
    Bmp *b = d->bmp;
    int w, h, y;
    size_t row, i;
    unsigned char *tmp;
    if (!b || !d->pbuf) return;
    w = b->w < d->pw ? b->w : d->pw; h = b->h < d->ph ? b->h : d->ph;
    row = (size_t)b->w * 4;
    glPushClientAttrib(GL_CLIENT_PIXEL_STORE_BIT);
    glPixelStorei(GL_PACK_ALIGNMENT, 4);
    glPixelStorei(GL_PACK_ROW_LENGTH, b->w);
    glPixelStorei(GL_PACK_SKIP_ROWS, 0);
    glPixelStorei(GL_PACK_SKIP_PIXELS, 0);
    glReadPixels(0, 0, w, h, GL_BGRA, GL_UNSIGNED_BYTE, b->px);
    glPopClientAttrib();
    if ((tmp = malloc(row)) != NULL) {       /* GL rows run bottom-up: flip them */
        for (y = 0; y < h / 2; y++) {
            memcpy(tmp, b->px + y * row, row);
            memcpy(b->px + y * row, b->px + (h - 1 - y) * row, row);
            memcpy(b->px + (h - 1 - y) * row, tmp, row);
        }
        free(tmp);
    }
    for (i = 3; i < row * b->h; i += 4) b->px[i] = 255;
}

/* opengl32 glFlush (mapped to this name): the real glFlush, then the read-back for a memory DC. */
void stub_glFlush(void)
{
    glFlush();
    if (cur_dc && cur_dc->mem) read_back(cur_dc);
}

/* gdi32 SwapBuffers: shows the back buffer of a window; a memory DC is read back instead. */
int SwapBuffers(void *hdc)
{
    Dc *d = find_dc(hdc);
    if (!d) return 0;
    if (d->mem) { if (d == cur_dc) { glFlush(); read_back(d); } return 1; }
    glXSwapBuffers(dpy, d->win);
    XSync(dpy, False);
    return 1;
}

/* Picks an RGBA frame-buffer config with a depth buffer for a window (matching its visual) or for
   a pbuffer. */
static GLXFBConfig choose_config(Dc *d)
{
    int attr[] = { GLX_DRAWABLE_TYPE, d->mem ? GLX_PBUFFER_BIT : GLX_WINDOW_BIT,
                   GLX_RENDER_TYPE, GLX_RGBA_BIT, GLX_RED_SIZE, 8, GLX_GREEN_SIZE, 8,
                   GLX_BLUE_SIZE, 8, GLX_DEPTH_SIZE, 16,
                   GLX_DOUBLEBUFFER, !d->mem && (d->flags == 0 || (d->flags & 1)), None };
    int n = 0, i, vid;
    XWindowAttributes wa;
    GLXFBConfig *list, cfg = NULL;
    if (!(list = glXChooseFBConfig(dpy, DefaultScreen(dpy), attr, &n)) || n == 0) return NULL;
    cfg = list[0];
    if (!d->mem && XGetWindowAttributes(dpy, d->win, &wa))
        for (i = 0; i < n; i++)
            if (!glXGetFBConfigAttrib(dpy, list[i], GLX_VISUAL_ID, &vid)
                && (VisualID)vid == XVisualIDFromVisual(wa.visual)) { cfg = list[i]; break; }
    XFree(list);
    return cfg;
}

/* wgl wglCreateContext: a direct GLX context fit for the DC's window or off-screen target. */
void *wglCreateContext(void *hdc)
{
    Dc *d = find_dc(hdc);
    GLXFBConfig cfg;
    Ctx *c;
    if (!d) return NULL;
    if (d->mem && !pbuf_cfg) pbuf_cfg = choose_config(d);
    cfg = d->mem ? pbuf_cfg : choose_config(d);
    if (!cfg || !(c = calloc(1, sizeof *c))) return NULL;
    if (!(c->glx = glXCreateNewContext(dpy, cfg, GLX_RGBA_TYPE, NULL, True))) { free(c); return NULL; }
    c->next = ctxs; ctxs = c;
    return c;
}

/* wgl wglMakeCurrent: binds the context to the DC; (NULL, NULL) or a NULL context releases. */
int wglMakeCurrent(void *hdc, void *hglrc)
{
    Dc *d = find_dc(hdc);
    Ctx *c = find_ctx(hglrc);
    int ok;
    if (!c) {
        if (dpy) glXMakeContextCurrent(dpy, None, None, NULL);
        cur_dc = NULL;
        return hglrc == NULL;
    }
    if (!d) return 0;
    if (d->mem) {
        int w = d->bmp ? d->bmp->w : 1, h = d->bmp ? d->bmp->h : 1;
        if (d->pbuf && (d->pw != w || d->ph != h)) {
            glXMakeContextCurrent(dpy, None, None, NULL);
            glXDestroyPbuffer(dpy, d->pbuf);
            d->pbuf = 0;
        }
        if (!d->pbuf) {
            int attr[] = { GLX_PBUFFER_WIDTH, w, GLX_PBUFFER_HEIGHT, h, None };
            if (!pbuf_cfg || !(d->pbuf = glXCreatePbuffer(dpy, pbuf_cfg, attr))) return 0;
            d->pw = w; d->ph = h;
        }
        ok = glXMakeContextCurrent(dpy, d->pbuf, d->pbuf, c->glx);
    } else {
        ok = glXMakeCurrent(dpy, d->win, c->glx);
    }
    cur_dc = ok ? d : NULL;
    return ok ? 1 : 0;
}

/* wgl wglDeleteContext: releases the context if current and destroys it. */
int wglDeleteContext(void *hglrc)
{
    Ctx *c = find_ctx(hglrc), **p = &ctxs;
    if (!c) return 0;
    if (glXGetCurrentContext() == c->glx) { glXMakeContextCurrent(dpy, None, None, NULL); cur_dc = NULL; }
    glXDestroyContext(dpy, c->glx);
    while (*p != c) p = &(*p)->next;
    *p = c->next;
    free(c);
    return 1;
}

/* wgl wglUseFontBitmapsA/W: glyph display lists from the X core font "fixed" (ISO 8859-1) in the
   current context. Greek mu shows as the micro sign; other codes above 255 get empty lists. */
int wglUseFontBitmapsW(void *hdc, unsigned first, unsigned count, unsigned list_base)
{
    unsigned i, ch;
    (void)hdc;
    if (!dpy || !glXGetCurrentContext()) return 0;
    if (!xfont && !(xfont = XLoadQueryFont(dpy, "fixed"))) return 0;
    for (i = 0; i < count; i++) {
        ch = first + i == 0x3BC ? 0xB5 : first + i;
        if (ch < 256) glXUseXFont(xfont->fid, (int)ch, 1, (int)(list_base + i));
        else { glNewList(list_base + i, GL_COMPILE); glEndList(); }
    }
    return 1;
}

int wglUseFontBitmapsA(void *hdc, unsigned first, unsigned count, unsigned list_base)
{
    return wglUseFontBitmapsW(hdc, first, count, list_base);
}

/* kernel32 heap memory: a handle is the block's own address, always zero-filled. */
void *GlobalAlloc(unsigned flags, unsigned bytes) { (void)flags; return calloc(1, bytes ? bytes : 1); }
void *GlobalLock(void *h) { return h; }
int GlobalUnlock(void *h) { (void)h; return 0; }
void *GlobalFree(void *h) { free(h); return NULL; }
void *LocalAlloc(unsigned flags, unsigned bytes) { (void)flags; return calloc(1, bytes ? bytes : 1); }
void *LocalFree(void *h) { free(h); return NULL; }
