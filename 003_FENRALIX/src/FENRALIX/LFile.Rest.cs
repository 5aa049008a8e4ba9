/*
 * Holds the designer type for the LFile control and the rest of LFile: the constructor fills the
 * default licence settings and reads the user's short-date and time formats into two native
 * buffers of FORMAT_SIZE bytes allocated with Core.@new. CPCompNo and LicensedComputers each hand
 * unmanaged buffers to native routines and free them after the call returns. The private helpers
 * split date and time strings into three parts and format a date with the stored date format
 * through GetDateFormatA.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace FENRALIX
{
    // Design-time designer of the LFile control
    public class LFileDesigner : System.Windows.Forms.Design.ControlDesigner
    {
    }

    public unsafe partial class LFile
    {
        /// <summary>
        /// Win32 locale values: LOCALE_USER_DEFAULT selects the current user's locale, and the
        /// other two select its short-date and time format strings from GetLocaleInfoA.
        /// </summary>
        private const uint LOCALE_USER_DEFAULT = 0x400;
        private const uint LOCALE_SSHORTDATE = 0x1F;
        private const uint LOCALE_STIMEFORMAT = 0x1003;
        private const int FORMAT_SIZE = 80;             // size of the date/time format and formatted date buffers

        public LFile()
        {
            m_fileName = "";
            m_password = "";
            m_type = SKLFTYPES.SKLF_AUTO;
            m_openFlags = (int)SKLFOPENFLAGS.SKLFOPEN_LOCALONLY;
            m_semPath = "";
            m_semPrefix = "SEMA";
            m_semType = SKSEMTYPES.SEMFILE;
            m_bUseLastUsedTime = true;
            m_cpAlgorithm = (int)SKCPALGORITHMS.CP_RANDNUM;
            m_cpDrive = "C";
            m_cpFile = "";
            m_cpTolerance = 100;
            m_cpFlags = (int)SKCPCHECK.CP_NOFLAGS;
            m_tcSeed = 400;
            m_tcRegKey2Seed = 123;
            m_startup = true;

            // user's date and time formats
            m_dateFormat = (sbyte*)Core.@new(FORMAT_SIZE);
            m_timeFormat = (sbyte*)Core.@new(FORMAT_SIZE);
            // GetLocaleInfoA returns 0 when it fails, and the first byte is then zeroed so the
            // buffer reads as an empty string.
            if (Core.GetLocaleInfoA(LOCALE_USER_DEFAULT, LOCALE_SSHORTDATE, m_dateFormat, FORMAT_SIZE) == 0)
                *m_dateFormat = 0;
            if (Core.GetLocaleInfoA(LOCALE_USER_DEFAULT, LOCALE_STIMEFORMAT, m_timeFormat, FORMAT_SIZE) == 0)
                *m_timeFormat = 0;

            m_bEnabled = true;
            StatusChkInterval = 300;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CPCompNo
        {
            // Both strings are copied into unmanaged ANSI memory for pp_compno, and both copies
            // are freed before the result is returned.
            get
            {
                IntPtr drive = Marshal.StringToHGlobalAnsi(m_cpDrive);
                IntPtr file = Marshal.StringToHGlobalAnsi(m_cpFile);
                int nReturn = PPPCore.pp_compno(m_cpAlgorithm, (sbyte*)drive.ToPointer(), (sbyte*)file.ToPointer());
                Marshal.FreeHGlobal(drive);
                Marshal.FreeHGlobal(file);
                return nReturn;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LicensedComputers
        {
            get
            {
                // A 4-byte unmanaged buffer receives the value from GetVar(8, ...), and CheckError
                // is given GetVar's result before the buffer is read as an int and then deleted.
                IntPtr lpValue = new IntPtr((void*)Core.@new(4));
                CheckError(GetVar(8, lpValue));
                int nReturn = Marshal.ReadInt32(lpValue);
                Core.delete(lpValue.ToPointer());
                return nReturn;
            }
        }

        // Splits a date string by the date format into year, month and day (0 for a zero part as in "0/0/0", -1 for an empty or invalid one)
        private void StringToDate(sbyte* date, sbyte* format, ref int year, ref int month, ref int day)
        {
            int nYearPos = 0;
            int nMonthPos = 0;
            int nDayPos = 0;
            // nLen is the length plus the terminator, and each of the three parts gets nLen bytes,
            // so any one part can hold the whole string; a 10-character string gives a 33-byte
            // block with parts at offsets 0, 11 and 22.
            uint nLen = Core.strlen(date) + 1;
            sbyte* pParts = (sbyte*)Core.@new(nLen * 3);
            sbyte*[] parts = { pParts, pParts + nLen, pParts + nLen * 2 };

            ParseDateString(date, parts[0], parts[1], parts[2]);
            // The positions are used as indexes into parts, so each must be 0, 1 or 2.
            DatePositions(format, ref nYearPos, ref nMonthPos, ref nDayPos);
            year = StringToYear(parts[nYearPos]);
            // The month goes through the same digit parsing as the day, and only a positive month
            // is range-checked, so 0 and -1 pass through unchanged as the zero and empty markers.
            month = StringToDay(parts[nMonthPos]);
            if (month > 0 && !IsValidMonth(month))
                month = -1;
            day = StringToDay(parts[nDayPos]);
            Core.delete(pParts);
        }

        // Splits a time string ("12:00:00 AM", "23:59:59") into hours, minutes and seconds (-1 for an invalid part)
        private void StringToTime(sbyte* time, sbyte* format, ref int hours, ref int minutes, ref int seconds)
        {
            uint nLen = Core.strlen(time) + 1;
            sbyte* pParts = (sbyte*)Core.@new(nLen * 3);

            // The time is split by the same routine as a date into three nLen-byte slices of one
            // block.
            ParseDateString(time, pParts, pParts + nLen, pParts + nLen * 2);
            hours = Core.atol(pParts);
            minutes = Core.atol(pParts + nLen);
            seconds = Core.atol(pParts + nLen * 2);
            // The whole string is scanned for the letters, in either case: 'P' adds 12 to hours
            // below 12, so "1:00 PM" gives 13, and 'A' turns 12 into 0. A second 'P' cannot add 12
            // again, because hours is then already 12 or more.
            for (sbyte* p = time; *p != 0; p++)
            {
                if (Core.toupper(*p) == 'P' && hours < 12)
                    hours += 12;
                else if (Core.toupper(*p) == 'A' && hours == 12)
                    hours = 0;
            }
            // atol reads a non-numeric part as 0, so only out-of-range values become -1 here.
            if (!IsValidHour(hours))
                hours = -1;
            if (!IsValidMinute(minutes))
                minutes = -1;
            if (!IsValidSecond(seconds))
                seconds = -1;
            Core.delete(pParts);
        }

        // Formats a date by the date format into buffer (FORMAT_SIZE bytes); an invalid date leaves it empty
        private int GetFormattedDate(int day, int month, int year, sbyte* buffer)
        {
            // The whole struct is zeroed, so the fields not set below (day of week and the time
            // fields) are 0 when the struct is passed to GetDateFormatA.
            _SYSTEMTIME st;
            Core.memset(&st, 0, (uint)sizeof(_SYSTEMTIME));
            *buffer = 0;
            // Because the buffer was emptied first, a return of 14 always leaves an empty string;
            // 1 means the buffer holds the formatted date.
            if (!IsValidYear(year) || !IsValidMonth(month) || !IsValidDay(day))
                return 14;
            st.wYear = (ushort)year;
            st.wMonth = (ushort)month;
            st.wDay = (ushort)day;
            // The date is formatted with the user's short-date format that the constructor read
            // into m_dateFormat; GetDateFormatA returns 0 on failure.
            if (Core.GetDateFormatA(LOCALE_USER_DEFAULT, 0, &st, m_dateFormat, buffer, FORMAT_SIZE) == 0)
                return 14;
            return 1;
        }
    }
}
