/*
 * scanpack_stub.c - a stand-in for the laser scanner's native driver
 * (ScanPack.dll / LaserLib.dll) and for the few Windows Kernel32 module
 * functions (GetModuleHandleW, GetModuleFileNameW) that ScanPackLib009 calls.
 * It is a plain stand-in of the device, not the vendor's code: it keeps the
 * device's state (ports, parameters, laser tables, stage, rotary, coordination)
 * in memory, for the tests and the example, and computes transforms for real.
 *
 * Built as libscanpackstub.so; ScanPackLib009.dll.config (a Mono dllmap) sends
 * "ScanPack.dll", "LaserLib.dll" and "Kernel32.dll" here.
 *
 * Behaviour of the stand-in:
 *  - spk_get_sync_domain gives the handle SPK_STUB_HANDLE (0x5301) for any
 *    name; it stays valid until spk_close. Any other handle answers
 *    SPK_SYNC_DOMAIN_UNAVAILABLE (115) and leaves the outputs alone.
 *  - Port A is an input register that always reads PORT_A_INPUT (0).
 *    Port B is written and read back; ports C and F are registers whose bits
 *    spk_set_port_x sets and spk_clear_port_x clears. The Location argument
 *    of the port functions is accepted and ignored (one register per port).
 *  - Every parameter struct reads back what was last set (all zero at start).
 *  - Pulse and vector laser tables hold up to TABLE_MAX entries each; a full
 *    table answers SPK_TOO_MANY_PULSES_REQUESTED / SPK_VECT_TABLE_ERROR.
 *  - The stage moves at once: spk_move_stage and spk_set_stage_position set
 *    the position, spk_track_stage moves it relative to where it is, and
 *    spk_wait_stage_done / spk_wait return at once.
 *  - Angles of spk_gen_rotate_xform_x/y/z are in radians, right-hand rule.
 * Null pointers answer SPK_BAD_DATA_POINTER. The state is not thread-safe.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

/* SPK_RC values (UnmanagedTypes.cs) */
#define SPK_OPERATION_OK              0u
#define SPK_SYNC_DOMAIN_UNAVAILABLE   115u
#define SPK_BAD_DATA_POINTER          321u
#define SPK_POINT_ARRAY_OVERFLOW      1035u
#define SPK_VECT_TABLE_ERROR          2000u
#define SPK_TOO_MANY_PULSES_REQUESTED 2004u
#define SPK_INVALID_TIME              2205u

#define SPK_STUB_HANDLE 0x5301u
#define PORT_A_INPUT    0u
#define TABLE_MAX       128
#define NUM_STAGES      4

/* Structs, laid out as the C# [StructLayout(Sequential)] declarations marshal them. */
typedef struct { float x, y, z; } Point_3d_type;
#pragma pack(push, 1)
typedef struct { float Xx, Yx, Zx, Dx, Xy, Yy, Zy, Dy, Xz, Yz, Zz, Dz; } Xform_3d_type;
#pragma pack(pop)
typedef struct {
    int32_t Mode; float LinkRate, LinkError, LinkSettleTc;
    int32_t Acknowledge, AckEvent; float Velocity; int32_t BiasMode;
    float BiasValue, LaserOnAdj, ResvA, ResvB, ResvC, ResvD;
} Point_params_type;
typedef struct {
    int32_t Mode; float EndVelocity, MidVelocity, Accel, MaxRadialError,
    VertexSettleTc, LinkRate, LinkSettleTc, MaxAccelRatio;
    int32_t Acknowledge, AckEvent; float LaserOnAdjust, LaserOffAdjust,
    ResvA, ResvB, ResvC, ResvD;
} Vector_params_type;
typedef struct {
    int32_t Type; float Frequency, Amplitude, TimeDelay, LaserAdj, LaserOffsetAdj,
    LaserForwardAdj, LaserEdgeAdj, ResvA, ResvB, ResvC, ResvD;
} Wobble_params_type;
typedef struct {
    int32_t Mode; float PixelPitch, LinkRate, LinkSettleTC, PulseWidth, PixelFreq;
    int32_t Replication, PixelCount;
} Raster_params_type;
typedef struct {
    float Dwell, Width, Power; int32_t Count;
    float PowerAlt, ResvA, ResvB, ResvC, ResvD;
} Pulse_laser_entry_type;
typedef struct {
    float Velocity, PWMFrequency, PWMWidth, Power, PowerAlt, ResvA, ResvB, ResvC, ResvD;
} Vector_laser_entry_type;
typedef struct {
    uint32_t Enable; float Radius, Width, CountsPerRev, Inclination, AxisHeight;
    int32_t Flags; float ResvA, ResvB, ResvC, ResvD;
} Rotary_Config_type;
typedef struct {
    uint32_t Mode, Flags, WaitInvert, WaitEdge; float ResvA, ResvB, ResvC, ResvD;
} Coordination_params_type;
typedef struct {            /* CharSet.Ansi, ByValTStr SizeConst = 80 */
    char Model[80]; char SN[80]; int32_t Type;
    float MaxFreqKHz, MinFreqKHz, PulseWidthNs; int32_t Control; uint32_t Guide;
    float MaxPowerW, MinPowerW, MaxPulseEnergyJ, M2, WavelengthNm, MaxDuty,
    ResvA, ResvB, ResvC, ResvD;
} Laser_specification_type;

/* The device's state */
static int domain_given;                       /* handle valid after spk_get_sync_domain */
static uint32_t port_b, port_c, port_f;
static Point_params_type point_params;
static Vector_params_type vector_params;
static Wobble_params_type wobble_params;
static Raster_params_type raster_params;
static Pulse_laser_entry_type pulse_table[TABLE_MAX];
static int pulse_count;
static Vector_laser_entry_type vector_table[TABLE_MAX];
static int vector_count;
static Point_3d_type stage_pos, stage_offset;
static int32_t stage_count[NUM_STAGES];
static uint32_t stage_on_mask, wait_event;
static Rotary_Config_type rotary;
static Coordination_params_type coordination;

#define CHECK_SDH(h) do { if (!domain_given || (h) != SPK_STUB_HANDLE) \
    return SPK_SYNC_DOMAIN_UNAVAILABLE; } while (0)
#define CHECK_PTR(p) do { if (!(p)) return SPK_BAD_DATA_POINTER; } while (0)
/* get/set pair copying a whole struct from/to the device state */
#define GET_SET(getname, setname, type, state) \
    EXPORT uint32_t getname(uint32_t sdh, type *p) \
    { CHECK_SDH(sdh); CHECK_PTR(p); *p = state; return SPK_OPERATION_OK; } \
    EXPORT uint32_t setname(uint32_t sdh, type *p) \
    { CHECK_SDH(sdh); CHECK_PTR(p); state = *p; return SPK_OPERATION_OK; }

/* ---- open / close ---- */
EXPORT uint32_t spk_open(void) { return SPK_OPERATION_OK; }

EXPORT uint32_t spk_get_sync_domain(const char *name, uint32_t *pSyncDomain)
{
    (void)name;                                 /* any scanner name is this device */
    CHECK_PTR(pSyncDomain);
    domain_given = 1;
    *pSyncDomain = SPK_STUB_HANDLE;
    return SPK_OPERATION_OK;
}

EXPORT uint32_t spk_close(void) { domain_given = 0; return SPK_OPERATION_OK; }

/* ---- ports ---- */
static uint32_t read_port(uint32_t sdh, uint32_t value, uint32_t *pvalue)
{
    CHECK_SDH(sdh); CHECK_PTR(pvalue);
    *pvalue = value;
    return SPK_OPERATION_OK;
}
EXPORT uint32_t spk_get_port_a(uint32_t sdh, uint32_t loc, uint32_t *v) { (void)loc; return read_port(sdh, PORT_A_INPUT, v); }
EXPORT uint32_t spk_get_port_b(uint32_t sdh, uint32_t loc, uint32_t *v) { (void)loc; return read_port(sdh, port_b, v); }
EXPORT uint32_t spk_get_port_c(uint32_t sdh, uint32_t loc, uint32_t *v) { (void)loc; return read_port(sdh, port_c, v); }
EXPORT uint32_t spk_get_port_f(uint32_t sdh, uint32_t loc, uint32_t *v) { (void)loc; return read_port(sdh, port_f, v); }

EXPORT uint32_t spk_write_port_b(uint32_t sdh, uint32_t loc, uint32_t value)
{ (void)loc; CHECK_SDH(sdh); port_b = value; return SPK_OPERATION_OK; }
EXPORT uint32_t spk_set_port_c(uint32_t sdh, uint32_t mask)   { CHECK_SDH(sdh); port_c |= mask;  return SPK_OPERATION_OK; }
EXPORT uint32_t spk_clear_port_c(uint32_t sdh, uint32_t mask) { CHECK_SDH(sdh); port_c &= ~mask; return SPK_OPERATION_OK; }
EXPORT uint32_t spk_set_port_f(uint32_t sdh, uint32_t mask)   { CHECK_SDH(sdh); port_f |= mask;  return SPK_OPERATION_OK; }
EXPORT uint32_t spk_clear_port_f(uint32_t sdh, uint32_t mask) { CHECK_SDH(sdh); port_f &= ~mask; return SPK_OPERATION_OK; }

/* ---- parameters ---- */
GET_SET(spk_get_point_parameters, spk_set_point_parameters, Point_params_type, point_params)
GET_SET(spk_get_vector_parameters, spk_set_vector_parameters, Vector_params_type, vector_params)
GET_SET(spk_get_wobble_parameters, spk_set_wobble_parameters, Wobble_params_type, wobble_params)
GET_SET(spk_get_raster_parameters, spk_set_raster_parameters, Raster_params_type, raster_params)
GET_SET(GetRotaryConfig, SetRotaryConfig, Rotary_Config_type, rotary)
GET_SET(spk_get_coordination_parameters, spk_set_coordination_parameters, Coordination_params_type, coordination)
GET_SET(GetStageOffset, SetStageOffset, Point_3d_type, stage_offset)

/* ---- laser tables ---- */
EXPORT uint32_t spk_clear_pulse_table(uint32_t sdh)
{ CHECK_SDH(sdh); pulse_count = 0; return SPK_OPERATION_OK; }

EXPORT uint32_t spk_add_pulse_table_entry(uint32_t sdh, Pulse_laser_entry_type *e)
{
    CHECK_SDH(sdh); CHECK_PTR(e);
    if (pulse_count >= TABLE_MAX) return SPK_TOO_MANY_PULSES_REQUESTED;
    pulse_table[pulse_count++] = *e;
    return SPK_OPERATION_OK;
}

EXPORT uint32_t spk_clear_vector_laser_table(uint32_t sdh)
{ CHECK_SDH(sdh); vector_count = 0; return SPK_OPERATION_OK; }

EXPORT uint32_t spk_add_vector_laser_table_entry(uint32_t sdh, Vector_laser_entry_type *e)
{
    CHECK_SDH(sdh); CHECK_PTR(e);
    if (vector_count >= TABLE_MAX) return SPK_VECT_TABLE_ERROR;
    vector_table[vector_count++] = *e;
    return SPK_OPERATION_OK;
}

/* ---- stage ---- */
EXPORT uint32_t spk_get_stage_position(uint32_t sdh, Point_3d_type *p)
{ CHECK_SDH(sdh); CHECK_PTR(p); *p = stage_pos; return SPK_OPERATION_OK; }

EXPORT uint32_t spk_set_stage_position(uint32_t sdh, Point_3d_type *p)
{ CHECK_SDH(sdh); CHECK_PTR(p); stage_pos = *p; return SPK_OPERATION_OK; }

EXPORT uint32_t spk_move_stage(uint32_t sdh, float accel, float velocity, Point_3d_type *p)
{
    (void)accel; (void)velocity;                /* the stand-in arrives at once */
    CHECK_SDH(sdh); CHECK_PTR(p);
    stage_pos = *p;
    return SPK_OPERATION_OK;
}

EXPORT uint32_t spk_track_stage(uint32_t sdh, Point_3d_type *p)
{
    CHECK_SDH(sdh); CHECK_PTR(p);               /* relative move */
    stage_pos.x += p->x; stage_pos.y += p->y; stage_pos.z += p->z;
    return SPK_OPERATION_OK;
}

static void set_counts(uint32_t mask, int32_t count)
{
    for (int i = 0; i < NUM_STAGES; i++)
        if (mask & (1u << i)) stage_count[i] = count;
}

EXPORT uint32_t spk_init_stage(uint32_t sdh, uint32_t mask)
{ CHECK_SDH(sdh); stage_on_mask |= mask & 0xFu; return SPK_OPERATION_OK; }

EXPORT uint32_t spk_turn_off_stage(uint32_t sdh, uint32_t mask)
{ CHECK_SDH(sdh); stage_on_mask &= ~mask; return SPK_OPERATION_OK; }

EXPORT uint32_t spk_clear_stage_count(uint32_t sdh, uint32_t mask)
{ CHECK_SDH(sdh); set_counts(mask, 0); return SPK_OPERATION_OK; }

EXPORT uint32_t spk_set_stage_count(uint32_t sdh, uint32_t mask, int32_t count)
{ CHECK_SDH(sdh); set_counts(mask, count); return SPK_OPERATION_OK; }

EXPORT uint32_t spk_wait_stage_done(uint32_t sdh) { CHECK_SDH(sdh); return SPK_OPERATION_OK; }

EXPORT uint32_t spk_set_wait_on_event(uint32_t sdh, uint32_t event)
{ CHECK_SDH(sdh); wait_event = event; return SPK_OPERATION_OK; }

EXPORT uint32_t spk_wait(uint32_t sdh, float wait_time)
{
    CHECK_SDH(sdh);
    if (!(wait_time >= 0.0f)) return SPK_INVALID_TIME;
    wait_event = 0;                             /* the awaited event has come */
    return SPK_OPERATION_OK;
}

/* ---- laser ---- */
EXPORT uint32_t GetLaserType(uint32_t sdh, Laser_specification_type *s)
{
    CHECK_SDH(sdh); CHECK_PTR(s);
    memset(s, 0, sizeof *s);
    snprintf(s->Model, sizeof s->Model, "ScanPack stand-in fiber laser 20W");
    snprintf(s->SN, sizeof s->SN, "STANDIN-0001");
    s->Type = 1;
    s->MaxFreqKHz = 1000.0f;  s->MinFreqKHz = 20.0f;  s->PulseWidthNs = 100.0f;
    s->Control = 0;           /* ControlType.POWER */
    s->Guide = 1;
    s->MaxPowerW = 20.0f;     s->MinPowerW = 0.0f;    s->MaxPulseEnergyJ = 0.001f;
    s->M2 = 1.3f;             s->WavelengthNm = 1064.0f;  s->MaxDuty = 1.0f;
    return SPK_OPERATION_OK;
}

/* ---- Kernel32 module functions (UTF-16 strings, 2 bytes a char) ---- */
static Dl_info self_info(void)
{
    Dl_info info;
    memset(&info, 0, sizeof info);
    dladdr((void *)&spk_open, &info);
    return info;
}

/* Path of this .so: dladdr's name, or /proc/self/maps when that is not absolute. */
static int self_path(char *out, size_t size)
{
    Dl_info info = self_info();
    if (info.dli_fname && info.dli_fname[0] == '/') {
        if (!realpath(info.dli_fname, out)) snprintf(out, size, "%s", info.dli_fname);
        return 1;
    }
    FILE *f = fopen("/proc/self/maps", "r");
    char line[4096 + 128];
    unsigned long lo, hi, addr = (unsigned long)(void *)&spk_open;
    int found = 0;
    while (f && !found && fgets(line, sizeof line, f)) {
        char *slash = strchr(line, '/');
        if (slash && sscanf(line, "%lx-%lx", &lo, &hi) == 2 && addr >= lo && addr < hi) {
            slash[strcspn(slash, "\n")] = '\0';
            snprintf(out, size, "%s", slash);
            found = 1;
        }
    }
    if (f) fclose(f);
    return found;
}

static int name_is(const uint16_t *w, const char *ascii)
{
    for (; *ascii; w++, ascii++) {
        uint16_t c = *w;
        if (c >= 'A' && c <= 'Z') c += 'a' - 'A';
        if (c != (unsigned char)*ascii) return 0;
    }
    return *w == 0;
}

EXPORT void *GetModuleHandleW(const uint16_t *name)
{
    static const char *names[] = { "scanpack.dll", "laserlib.dll", "kernel32.dll",
        "scanpack", "laserlib", "kernel32", "libscanpackstub.so" };
    if (!name) return NULL;
    for (size_t i = 0; i < sizeof names / sizeof names[0]; i++)
        if (name_is(name, names[i])) return self_info().dli_fbase;
    return NULL;
}

EXPORT uint32_t GetModuleFileNameW(void *handle, uint16_t *buf, uint32_t size)
{
    char path[4096];
    uint32_t n = 0;
    if (!handle || handle != self_info().dli_fbase || !buf || size == 0) return 0;
    if (!self_path(path, sizeof path)) return 0;
    for (const unsigned char *s = (const unsigned char *)path; *s && n + 1 < size; ) {
        uint32_t cp = *s++;                     /* decode UTF-8 */
        int more = cp >= 0xF0 ? 3 : cp >= 0xE0 ? 2 : cp >= 0xC0 ? 1 : 0;
        if (more) cp &= 0x3Fu >> more;
        while (more-- > 0 && (*s & 0xC0) == 0x80) cp = (cp << 6) | (*s++ & 0x3F);
        if (cp >= 0x10000) {                    /* surrogate pair */
            if (n + 2 >= size) break;
            cp -= 0x10000;
            buf[n++] = (uint16_t)(0xD800 + (cp >> 10));
            buf[n++] = (uint16_t)(0xDC00 + (cp & 0x3FF));
        } else {
            buf[n++] = (uint16_t)cp;
        }
    }
    buf[n] = 0;
    return n;                                   /* chars written, without the NUL */
}

/* ---- transforms (no handle) ----
 * An Xform maps (x, y, z) to (Xx*x + Yx*y + Zx*z + Dx, Xy*x + Yy*y + Zy*z + Dy,
 * Xz*x + Yz*y + Zz*z + Dz). */
static void set_xform(Xform_3d_type *t, const float m[3][3], const float d[3])
{
    t->Xx = m[0][0]; t->Yx = m[0][1]; t->Zx = m[0][2]; t->Dx = d[0];
    t->Xy = m[1][0]; t->Yy = m[1][1]; t->Zy = m[1][2]; t->Dy = d[1];
    t->Xz = m[2][0]; t->Yz = m[2][1]; t->Zz = m[2][2]; t->Dz = d[2];
}

static void get_xform(const Xform_3d_type *t, float m[3][3], float d[3])
{
    m[0][0] = t->Xx; m[0][1] = t->Yx; m[0][2] = t->Zx; d[0] = t->Dx;
    m[1][0] = t->Xy; m[1][1] = t->Yy; m[1][2] = t->Zy; d[1] = t->Dy;
    m[2][0] = t->Xz; m[2][1] = t->Yz; m[2][2] = t->Zz; d[2] = t->Dz;
}

/* Rotation by angle (radians, right-hand rule) about axis 0 = x, 1 = y, 2 = z. */
static uint32_t rotate_xform(int axis, float angle, Xform_3d_type *t)
{
    CHECK_PTR(t);
    float m[3][3] = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } }, d[3] = { 0, 0, 0 };
    float c = (float)cos((double)angle), s = (float)sin((double)angle);
    int i = (axis + 1) % 3, j = (axis + 2) % 3;   /* the plane turned: i -> j */
    m[i][i] = c; m[i][j] = -s;
    m[j][i] = s; m[j][j] = c;
    set_xform(t, m, d);
    return SPK_OPERATION_OK;
}
EXPORT uint32_t spk_gen_rotate_xform_x(float a, Xform_3d_type *t) { return rotate_xform(0, a, t); }
EXPORT uint32_t spk_gen_rotate_xform_y(float a, Xform_3d_type *t) { return rotate_xform(1, a, t); }
EXPORT uint32_t spk_gen_rotate_xform_z(float a, Xform_3d_type *t) { return rotate_xform(2, a, t); }

EXPORT uint32_t spk_gen_scale_xform(float x, float y, float z, Xform_3d_type *t)
{
    CHECK_PTR(t);
    float m[3][3] = { { x, 0, 0 }, { 0, y, 0 }, { 0, 0, z } }, d[3] = { 0, 0, 0 };
    set_xform(t, m, d);
    return SPK_OPERATION_OK;
}

/* out = A applied after B: out(p) = A(B(p)); out may be A or B. */
EXPORT uint32_t spk_mult_xform(Xform_3d_type *a, Xform_3d_type *b, Xform_3d_type *out)
{
    CHECK_PTR(a); CHECK_PTR(b); CHECK_PTR(out);
    float ma[3][3], da[3], mb[3][3], db[3], mc[3][3], dc[3];
    get_xform(a, ma, da);
    get_xform(b, mb, db);
    for (int r = 0; r < 3; r++) {
        dc[r] = da[r];
        for (int c = 0; c < 3; c++) {
            mc[r][c] = 0;
            for (int k = 0; k < 3; k++) mc[r][c] += ma[r][k] * mb[k][c];
            dc[r] += ma[r][c] * db[c];
        }
    }
    set_xform(out, mc, dc);
    return SPK_OPERATION_OK;
}

/* Transforms in place count points of a packed x,y,z float array: the points
 * start, start + stride, start + 2*stride, ... (indices counted in points, so
 * stride 1 = consecutive points); length is the array's length in floats, and
 * a point past it answers SPK_POINT_ARRAY_OVERFLOW without changing anything. */
EXPORT uint32_t spk_xform_point_field(Xform_3d_type *t, uint32_t count, uint32_t start,
                                      uint32_t stride, float *arr, int32_t length)
{
    CHECK_PTR(t);
    if (count == 0) return SPK_OPERATION_OK;
    CHECK_PTR(arr);
    uint64_t last = ((uint64_t)start + (uint64_t)(count - 1) * stride) * 3 + 3;
    if (length < 0 || last > (uint64_t)length) return SPK_POINT_ARRAY_OVERFLOW;
    for (uint64_t i = 0; i < count; i++) {
        float *p = arr + ((uint64_t)start + i * stride) * 3;
        float x = p[0], y = p[1], z = p[2];
        p[0] = t->Xx * x + t->Yx * y + t->Zx * z + t->Dx;
        p[1] = t->Xy * x + t->Yy * y + t->Zy * z + t->Dy;
        p[2] = t->Xz * x + t->Yz * y + t->Zz * z + t->Dz;
    }
    return SPK_OPERATION_OK;
}
