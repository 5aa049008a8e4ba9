/*
 * Declares native functions as static extern methods on one class that holds no state, so callers
 * reach the C runtime (msvcrt.dll), the Windows libraries KERNEL32, USER32 and SHELL32, and the
 * libraries SDKWIN32.dll and SDKWINK.dll directly. Every declaration carries
 * SuppressUnmanagedCodeSecurity, which skips the runtime's per-call security stack walk for
 * unmanaged code. Any string or buffer parameter is a raw pointer or IntPtr, so nothing is
 * converted on the way in or out. Callers must work in an unsafe context, build their own
 * null-terminated byte strings, and keep every buffer fixed and large enough for the whole call.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

internal class Module1
{
    /// <summary>
    /// Copies p1 up to and including its zero terminator into p0 and returns p0; p0 must hold
    /// strlen(p1) + 1 bytes, so "ABC" needs 4.
    /// </summary>
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern sbyte* strcpy(
        sbyte* p0,
        sbyte* p1
    );

    /// <summary>
    /// p0 is a locale id, p1 the kind of information, p2 the output buffer and p3 its size in
    /// characters; it returns the count written including the terminator, or 0 on failure, and p3 =
    /// 0 returns the size needed without writing.
    /// </summary>
    [DllImport("KERNEL32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetLocaleInfoA(
        uint p0,
        uint p1,
        sbyte* p2,
        int p3
    );

    /// <summary>
    /// Sets p2 bytes starting at p0 to the low byte of p1 and returns p0; a p2 of 0 writes nothing.
    /// </summary>
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* memset(
        void* p0,
        int p1,
        uint p2
    );

    /// <summary>
    /// The @ only lets the reserved word serve as the method name, so the export looked up is
    /// "new".
    /// </summary>
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* @new(uint p0);

    /// <summary>
    /// Ends the process with exit code p0 and never returns to the caller.
    /// </summary>
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern void exit(int p0);

    [DllImport("MSVCRT.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int _DllMainCRTStartup(
        void* p0,
        uint p1,
        void* p2
    );

    /// <summary>
    /// Suspends the calling thread for p0 milliseconds; 0 gives up only the rest of the current
    /// time slice.
    /// </summary>
    [DllImport("KERNEL32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint p0);

    /// <summary>
    /// Atomically stores p1 at *p0 and returns the value that was there before; p0 must point at
    /// memory that does not move during the call.
    /// </summary>
    [DllImport("KERNEL32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int InterlockedExchange(
        int* p0,
        int p1
    );

    [DllImport("KERNEL32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint GetCurrentThreadId();

    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void delete(void* p0);

    /// <summary>
    /// p2 selects the image type, p3 and p4 give the width and height, and p5 holds flags; it
    /// returns the loaded handle, or null on failure.
    /// </summary>
    [DllImport("USER32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* LoadImageA(
        IntPtr p0,
        IntPtr p1,
        uint p2,
        int p3,
        int p4,
        uint p5
    );

    /// <summary>
    /// The only import from SDKWIN32.dll; every other pp_ entry point and IsLicenseValid come from
    /// SDKWINK.dll.
    /// </summary>
    [DllImport("SDKWIN32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_eztrial2(
        int p0,
        sbyte* p1,
        sbyte* p2,
        int p3,
        IntPtr p4,
        IntPtr p5
    );

    /// <summary>
    /// Returns the uppercase form of 'a' to 'z' and any other value unchanged; pass bytes as
    /// unsigned values, because a negative sbyte other than EOF is outside the accepted range.
    /// </summary>
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int toupper(int p0);

    /// <summary>
    /// The sbyte* arguments cross as bare addresses with no length, so the native side alone
    /// decides how many bytes it reads or writes there.
    /// </summary>
    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_compno(
        int p0,
        sbyte* p1,
        sbyte* p2
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_getcompnoxml(
        int p0,
        int p1,
        sbyte* p2,
        int p3
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_copyadd(
        int p0,
        int p1,
        int p2
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_copycheckth(
        int p0,
        int p1,
        int p2,
        int p3
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_copydelete(
        int p0,
        int p1
    );

    /// <summary>
    /// p2 is a raw address, so it must stay valid and unmoved for the whole call, for example the
    /// address of a fixed local or an AllocHGlobal block.
    /// </summary>
    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_copyget(
        int p0,
        int p1,
        IntPtr p2
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_transfer(
        int p0,
        sbyte* p1,
        sbyte* p2,
        int p3
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_sysinfo(int p0);

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_valdate(int p0);

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_daysleft(
        int p0,
        IntPtr p1
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void pp_npdate(
        IntPtr p0,
        IntPtr p1,
        IntPtr p2,
        int p3
    );

    /// <summary>
    /// p5 is a plain int pointer, so a caller passes the address of an int local with &amp;.
    /// </summary>
    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_lfalias(
        int p0,
        sbyte* p1,
        int p2,
        int p3,
        sbyte* p4,
        int* p5
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_lfcopy(
        int p0,
        sbyte* p1,
        int p2
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_lfdelete(
        sbyte* p0,
        int p1,
        int p2,
        sbyte* p3
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_lflock(int p0);

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_lfunlock(int p0);

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_setvardate(
        int p0,
        int p1,
        int p2,
        int p3,
        int p4
    );

    /// <summary>
    /// Has no length parameter for p1, so the caller's buffer must be large enough for whatever the
    /// native side writes.
    /// </summary>
    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void pp_errorstr(
        int p0,
        sbyte* p1
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_libtest(int p0);

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_ndecrypt(
        int p0,
        int p1
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_nencrypt(
        int p0,
        int p1
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_password(sbyte* p0);

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_redir(sbyte* p0);

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_gotourl(
        int p0,
        int p1,
        int p2,
        sbyte* p3
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_semcount(
        int p0,
        int p1,
        sbyte* p2,
        sbyte* p3,
        IntPtr p4
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_semused(
        int p0,
        int p1,
        sbyte* p2,
        sbyte* p3,
        IntPtr p4
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_semopen(
        int p0,
        int p1,
        sbyte* p2,
        sbyte* p3,
        IntPtr p4
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_semclose(int p0);

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_semtest(int p0);

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_cenum();

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_eztrig1(
        int p0,
        sbyte* p1,
        sbyte* p2,
        IntPtr p3
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_eztrig1dlg(
        int p0,
        int p1,
        int p2,
        sbyte* p3,
        int p4,
        int p5,
        int p6,
        int p7,
        IntPtr p8,
        IntPtr p9
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_tcode(
        int p0,
        int p1,
        int p2,
        int p3
    );

    /// <summary>
    /// p8 and p9 are int pointers, passed as the addresses of int locals.
    /// </summary>
    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_eztrig1ex(
        int p0,
        int p1,
        int p2,
        int p3,
        int p4,
        int p5,
        int p6,
        int p7,
        int* p8,
        int* p9
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_upddate(
        int p0,
        int p1
    );

    /// <summary>
    /// Writes the current UTC date and time through p0, which must point at writable storage of the
    /// struct's size.
    /// </summary>
    [DllImport("KERNEL32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern void GetSystemTime(
        _SYSTEMTIME* p0
    );

    /// <summary>
    /// Returns nonzero for a letter or digit and 0 otherwise, under the same argument range as
    /// toupper.
    /// </summary>
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int isalnum(int p0);

    /// <summary>
    /// Counts the bytes before the first zero byte, so "ABC" gives 3; p0 must be zero-terminated.
    /// </summary>
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint strlen(sbyte* p0);

    /// <summary>
    /// Skips leading whitespace, reads an optional sign and decimal digits, and stops at the first
    /// other byte, so "42x" gives 42 and a string with no digits gives 0.
    /// </summary>
    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int atol(sbyte* p0);

    [DllImport("msvcrt.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int tolower(int p0);

    /// <summary>
    /// A null p2 uses the current local date and a null p3 the locale's default format; the result
    /// is written into p4 of p5 characters, and p5 = 0 returns the size needed.
    /// </summary>
    [DllImport("KERNEL32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetDateFormatA(
        uint p0,
        uint p1,
        _SYSTEMTIME* p2,
        sbyte* p3,
        sbyte* p4,
        int p5
    );

    /// <summary>
    /// p0 may be null for no owner window; it returns the id of the button pressed, or 0 on
    /// failure.
    /// </summary>
    [DllImport("USER32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int MessageBoxA(
        HWND__* p0,
        sbyte* p1,
        sbyte* p2,
        uint p3
    );

    /// <summary>
    /// The returned value is greater than 32 on success, and 32 or less is an error code; p5 is the
    /// show-window command.
    /// </summary>
    [DllImport("SHELL32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern HINSTANCE__* ShellExecuteA(
        HWND__* p0,
        sbyte* p1,
        sbyte* p2,
        sbyte* p3,
        sbyte* p4,
        int p5
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int IsLicenseValid();

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_getvarchar(
        int p0,
        int p1,
        sbyte* p2
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_getvarnum(
        int p0,
        int p1,
        IntPtr p2
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_getvardate(
        int p0,
        int p1,
        IntPtr p2,
        IntPtr p3,
        IntPtr p4
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_setvarchar(
        int p0,
        int p1,
        sbyte* p2
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_setvarnum(
        int p0,
        int p1,
        int p2
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_lfopen(
        sbyte* p0,
        int p1,
        int p2,
        sbyte* p3,
        IntPtr p4
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_eztrial1(
        sbyte* p0,
        sbyte* p1,
        IntPtr p2,
        IntPtr p3
    );

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_lfclose(int p0);

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int pp_expired(int p0);

    [DllImport("SDKWINK.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int pp_eztrial1test(
        int p0,
        IntPtr p1
    );

    /// <summary>
    /// Gives the calling thread's last error code, so read it right after the failing call, before
    /// anything else can replace it.
    /// </summary>
    [DllImport("KERNEL32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint GetLastError();

    /// <summary>
    /// Works like GetDateFormatA, but for the time of day; a null p2 uses the current local time.
    /// </summary>
    [DllImport("KERNEL32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public unsafe static extern int GetTimeFormatA(
        uint p0,
        uint p1,
        _SYSTEMTIME* p2,
        sbyte* p3,
        sbyte* p4,
        int p5
    );
}
