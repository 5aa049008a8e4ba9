/*
 * Managed mirrors of Win32 types: two handle structs that each hold a single unused int, and
 * _SYSTEMTIME in sequential layout, so a pointer to it can be passed to GetDateFormatA.
 */
using System.Runtime.InteropServices;

public struct HINSTANCE__
{
    public int unused;
}

public struct HWND__
{
    public int unused;
}

[StructLayout(LayoutKind.Sequential)]
public struct _SYSTEMTIME
{
    public ushort wYear;
    public ushort wMonth;
    public ushort wDayOfWeek;
    public ushort wDay;
    public ushort wHour;
    public ushort wMinute;
    public ushort wSecond;
    public ushort wMilliseconds;
}
