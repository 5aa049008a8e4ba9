/*
 * Wraps a native license-file library (PPPCore) as a Windows Forms control. Properties and methods
 * copy .NET strings and ints into unmanaged buffers, call a native function with the open file
 * handle m_handle, and usually pass the return code through CheckError, which records it and
 * raises Error for codes outside a small accepted set. Open obtains the handle, through the
 * EZTrial call or a plain open. CheckStatus then queries expiry or clock rollback, compares the
 * result with m_lastStatus, and raises Expired, ClockTurnedBack, CPCheckFailed and StatusChanged
 * only when the status changes. Two System.Timers timers drive recurring work: one reruns
 * CheckStatus and stamps the last-used date, the other counts one-minute ticks against
 * ExecutionTimeAllowed. Dispose closes the semaphore, stamps last-used info, closes the file and
 * frees the native date and time format strings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel.Design.Serialization;

namespace FENRALIX
{
    #region Control
    [DesignerSerializer(typeof(LFileSerializer), typeof(CodeDomSerializer))]
    [System.ComponentModel.DesignerAttribute(typeof(FENRALIX.LFileDesigner))]
    [System.ComponentModel.ToolboxItemAttribute(true)]
    [System.Drawing.ToolboxBitmapAttribute(typeof(ToolboxBitmapAnchor), "FENRALIX.LFile.bmp")]
    public unsafe partial class LFile : System.Windows.Forms.Control
    {
        #region Private Display Interface
        #region Private Status Member Variables
        /// <summary>
        /// Zero means no license file is open. Open, Close, IsLFOpen and the GetVar and SetVar
        /// guards key on it, and almost every native call receives it.
        /// </summary>
        private int m_handle;                       // PPP file handle
        private uint m_timerID;                     // initial 60-second execute timer id
        /// <summary>
        /// Set once InitStatusTimer has created pStatusTimer. SetStatusTimer uses it to choose
        /// between creating the timer and reconfiguring the existing one.
        /// </summary>
        private bool m_statusInit;                  // status timer init status
        /// <summary>
        /// Set after the first run-time SetExecTimer call from ExecutionTimeAllowed, so later
        /// assignments there only change m_execTime and do not build another timer.
        /// </summary>
        private bool m_ExecTimerInit;               // execution timer init status
        private uint m_execTimerID;                 // execute timer id
        /// <summary>
        /// Set to 1 by OnExecTimeEvent when the allowed time has run out. IsExpired reports true
        /// while it is nonzero. Setters that change license data reset it to 0.
        /// </summary>
        private int m_execTimerExpired;             // execute timer expired flag
        /// <summary>
        /// Open sets this to -1, so the first CheckStatus after an open always sees a change and
        /// raises StatusChanged.
        /// </summary>
        private int m_lastStatus;                   // last licensing status
        /// <summary>
        /// Passed as the argument of every StatusChanged raise. Open clears it right after the
        /// first enabled status check, so only that first notification after opening carries the
        /// value it had before.
        /// </summary>
        private bool m_startup;                     // control startup state
        private bool m_lastPersisted;               // last persisted startup state
        /// <summary>
        /// Records that a status change was detected while m_bEnabled was false. The next
        /// CheckStatus run while enabled raises StatusChanged even if the status itself has not
        /// changed since.
        /// </summary>
        private bool m_statusChgPending;            // status change pending when disabled handling
        /// <summary>
        /// Holds every code passed to CheckError, success codes included, and is exposed through
        /// LastErrorNumber.
        /// </summary>
        private int m_lastError;                    // last error number
        private static int m_crtLoaded;              // C Runtime Loaded flag
        #endregion

        /// <summary>
        /// Stores the code and then, for anything other than 0, 1, 22 or 30, raises Error
        /// synchronously before returning. The code is returned unchanged, so callers can wrap a
        /// native call inline, as in CheckError(Open(true)), and still use its result.
        /// </summary>
        private int CheckError(int errorNumber)
        {
            m_lastError = errorNumber;
            switch (errorNumber)
            {
                case 0:
                case 1:
                case 22:
                case 30:
                    return errorNumber;
            }

            // Raise Error event
            raise_Error();
            return errorNumber;
        }

        /// <summary>
        /// Returns 1 when the license is judged expired and 0 otherwise. In design mode, or with no
        /// open handle, it returns 1 because bExpired starts true. The body matches the
        /// three-argument overload with forceChange false and no last-used update; bReset is never
        /// set, so only a real change or a pending change raises StatusChanged.
        /// </summary>
        private int CheckStatus()
        {
            int nReturn;
            bool bExpired;
            IntPtr lpVarDate;
            bool bReset;

            bReset = false;
            // Starting true makes the design-mode and no-handle paths report expired.
            bExpired = true;

            if (!DesignMode)
                if (m_handle != 0)
                {
                    // Starting from the last status means that when neither branch detects
                    // anything new, nReturn equals m_lastStatus and no event fires.
                    nReturn = m_lastStatus;
                    
                    if (m_ezTrial && !base.DesignMode)
                    {
                        // A native 4-byte buffer from Core.@new that pp_eztrial1test fills with a
                        // status value; it is released with Core.delete after the test.
                        lpVarDate = new IntPtr((void*)Core.@new(4));
                        nReturn = PPPCore.pp_eztrial1test(m_handle, lpVarDate);
                        // A 4 from the test is replaced by the raw result that Open stored from
                        // pp_eztrial1, unless that result was also 4. For example, if Open got 0,
                        // a 4 here becomes 0 and the status is then read from the buffer.
                        if (nReturn == 4 && m_ezTrialReturn != 4)
                            nReturn = m_ezTrialReturn;

                        // On 0 the real status is the value in the buffer. It is also sent through
                        // CheckError, so a status outside the accepted codes raises Error as well
                        // as possibly a status event.
                        if (nReturn == 0)
                        {
                            nReturn = Marshal.ReadInt32(lpVarDate);
                            CheckError(Marshal.ReadInt32(lpVarDate));
                        }
                        else if (nReturn == 4 || nReturn == 5)
                            bExpired = true;
                        else
                            bExpired = false;

                        Core.delete(lpVarDate.ToPointer());

                        // If status has changed, set corresponding flags and events
                        if (nReturn != m_lastStatus)
                        {
                            switch (nReturn)
                            {
                                case 3:
                                    raise_CPCheckFailed();
                                    break;
                                case 4:
                                    bExpired = true;
                                    raise_Expired();
                                    break;
                                case 5:
                                    raise_ClockTurnedBack();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Without EZTrial, expiry comes straight from the native expiry test on
                        // the open handle.
                        if (PPPCore.pp_expired(m_handle) != 0)
                            bExpired = true;
                        else
                            bExpired = false;

                        // The clock check runs only when this call has not newly reported expiry,
                        // so one call raises at most one of Expired and ClockTurnedBack. An
                        // already-reported expiry, with m_lastStatus at 4, still lets the clock
                        // check run.
                        if (bExpired && m_lastStatus != 4)
                        {
                            nReturn = 4;
                            raise_Expired();
                        }
                        else
                        {
                            bool bTimeBack = IsClockTurnedBack;
                            if (bTimeBack && m_lastStatus != 5)
                            {
                                nReturn = 5;
                                raise_ClockTurnedBack();
                            }
                        }
                    }

                    // While disabled, m_lastStatus is left alone and the change is only flagged.
                    // That lets the first enabled check afterwards report it.
                    if (nReturn != m_lastStatus || bReset || m_statusChgPending)
                    {
                        if (m_bEnabled)
                        {
                            m_lastStatus = nReturn;
                            m_statusChgPending = false;
                            if (m_bEnabled)
                                raise_StatusChanged(m_startup);
                        }
                        else
                            m_statusChgPending = true;
                    }
                    return (bExpired == true) ? 1 : 0;
                }
            return (bExpired == true) ? 1 : 0;
        }

        /// <summary>
        /// Same status logic as the parameterless overload, plus two options. forceChange raises
        /// StatusChanged even when the status is unchanged; Open, the trigger dialogs, Transfer and
        /// ForceStatusChanged pass true. updateLastUsed stamps the last-used date after the check;
        /// the status timer passes true. The return value is 1 for expired and 0 otherwise, and 1
        /// when there is no handle or in design mode.
        /// </summary>
        private int CheckStatus(bool updateLastUsed, bool recheck, bool forceChange)
        {
            int nReturn;
            bool bExpired;
            IntPtr lpVarDate;

            bExpired = true;

            if (!DesignMode)
                if (m_handle != 0)
                {
                    nReturn = m_lastStatus;
                    if (m_ezTrial && !base.DesignMode)
                    {
                        // A native 4-byte status buffer, freed with Core.delete after the EZTrial
                        // test.
                        lpVarDate = new IntPtr((void*)Core.@new(4));
                        nReturn = PPPCore.pp_eztrial1test(m_handle, lpVarDate);
                        // As in the other overload, a 4 from the test gives way to the last
                        // pp_eztrial1 result from Open unless that result was 4 too.
                        if (nReturn == 4 && m_ezTrialReturn != 4)
                            nReturn = m_ezTrialReturn;

                        if (nReturn == 0)
                        {
                            nReturn = Marshal.ReadInt32(lpVarDate);
                            CheckError(Marshal.ReadInt32(lpVarDate));
                        }
                        else if (nReturn == 4 || nReturn == 5)
                            bExpired = true;
                        else
                            bExpired = false;

                        Core.delete(lpVarDate.ToPointer());

                        // If status has changed, set corresponding flags and events
                        if (nReturn != m_lastStatus)
                        {
                            switch (nReturn)
                            {
                                case 3:
                                    raise_CPCheckFailed();
                                    break;
                                case 4:
                                    bExpired = true;
                                    raise_Expired();
                                    break;
                                case 5:
                                    raise_ClockTurnedBack();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        if (PPPCore.pp_expired(m_handle) != 0)
                            bExpired = true;
                        else
                            bExpired = false;

                        // Expiry is reported first; the clock-rollback check and its event happen
                        // only when this call did not newly flag expiry.
                        if (bExpired && m_lastStatus != 4)
                        {
                            nReturn = 4;
                            raise_Expired();
                        }
                        else
                        {
                            bool bTimeBack = IsClockTurnedBack;
                            if (bTimeBack && m_lastStatus != 5)
                            {
                                nReturn = 5;
                                raise_ClockTurnedBack();
                            }
                        }
                    }

                    // forceChange lets callers re-announce the current status, for example after a
                    // trigger code has changed the license, even when the numeric status is
                    // unchanged.
                    if (nReturn != m_lastStatus || forceChange || m_statusChgPending)
                    {
                        if (m_bEnabled)
                        {
                            m_lastStatus = nReturn;
                            m_statusChgPending = false;
                            if (m_bEnabled)
                                raise_StatusChanged(m_startup);
                        }
                        else
                            m_statusChgPending = true;
                    }

                    // Runs after the status events, so the stored last-used date reflects this
                    // check. UpdateLastUsedDate(0) also does nothing when no handle is open.
                    if (updateLastUsed)
                        UpdateLastUsedDate(0);
                    return (bExpired == true) ? 1 : 0;
                }
            return (bExpired == true) ? 1 : 0;
        }

        /// <summary>
        /// Opens m_fileName and stores the resulting handle in m_handle. With reopen true any
        /// current handle is closed first; with reopen false an open handle is kept and 1 is
        /// returned. On the EZTrial path a nonzero pp_eztrial1 result is reported as 1, and 0 is
        /// replaced by the status written to lpStatus. On the plain path the pp_lfopen code is
        /// returned as is.
        /// </summary>
        private int Open(bool reopen)
        {
            int nReturn;
            IntPtr lpStatus = new IntPtr((void*)Core.@new(4));
            IntPtr lpHandle = new IntPtr((void*)Core.@new(4));
            // The handle buffer is zeroed so that a failed open reads back 0 rather than stale
            // memory.
            Marshal.WriteInt32(lpHandle, 0);

            // With no file name and no handle there is nothing to open; 1 is returned without a
            // native call.
            if (m_fileName == "" && m_handle == 0)
                return 1;

            // ANSI copies of the password and file name for the native call, released with
            // FreeHGlobal before returning.
            IntPtr password = Marshal.StringToHGlobalAnsi(m_password);
            sbyte* cPassword = (sbyte*)password.ToPointer();
            IntPtr fileName = Marshal.StringToHGlobalAnsi(m_fileName);
            sbyte* cFileName = (sbyte*)fileName.ToPointer();

            if (m_handle == 0 || reopen)
            {
                Close();
                // The EZTrial open is used only at run time while enabled. Otherwise the plain
                // open takes m_openFlags and m_type, which LFOpenFlags and LFType set beforehand.
                if (m_ezTrial && !base.DesignMode && m_bEnabled)
                {
                    // The raw result is kept in m_ezTrialReturn, because CheckStatus consults it
                    // when the EZTrial test later returns 4.
                    m_ezTrialReturn = PPPCore.pp_eztrial1(cFileName, cPassword, lpStatus, lpHandle);
                    nReturn = m_ezTrialReturn;
                    if (nReturn == 0)
                        nReturn = Marshal.ReadInt32(lpStatus);
                    else
                        nReturn = 1;
                    // On this path the handle is always taken from the buffer, whatever the call
                    // returned.
                    m_handle = Marshal.ReadInt32(lpHandle);
                }
                else
                    nReturn = PPPCore.pp_lfopen(cFileName, m_openFlags, (int)m_type, cPassword, lpHandle);

                // -1 matches no real status, so the next CheckStatus is guaranteed to see a
                // change.
                m_lastStatus = -1;
                // Only a result of 1 stores the handle from the buffer and, while enabled, runs a
                // forced status check. That check raises StatusChanged with m_startup still at its
                // earlier value, and m_startup is cleared only afterwards.
                if (nReturn == 1)
                {
                    m_handle = Marshal.ReadInt32(lpHandle);
                    if (m_bEnabled)
                    {
                        CheckStatus(false, true, true);
                        m_startup = false;
                    }
                }
            }
            else
                nReturn = 1;

            Core.delete(lpHandle.ToPointer());
            Core.delete(lpStatus.ToPointer());
            Marshal.FreeHGlobal(password);
            Marshal.FreeHGlobal(fileName);
            return nReturn;
        }

        /// <summary>
        /// Returns the native close result, or 1 when nothing is open. m_handle is zeroed whatever
        /// the native call returns.
        /// </summary>
        private int Close()
        {
            int nReturn;
            if (m_handle != 0)
            {
                nReturn = PPPCore.pp_lfclose(m_handle);
                m_handle = 0;
            }
            else
                nReturn = 1;
            return nReturn;
        }

        private string GetFile()
        {
            return m_fileName;
        }

        /// <summary>
        /// Builds the flag word for pp_upddate. A nonzero reset adds 1, and UseLastUsedTime being
        /// false adds 2. For example, reset 1 with UseLastUsedTime false gives 3. Returns 1 without
        /// a native call when no handle is open.
        /// </summary>
        private int UpdateLastUsedDate(int reset)
        {
            int nReturn;
            if (m_handle != 0)
            {
                int nFlags = 0;
                if (reset != 0)
                    nFlags = nFlags | 1;
                if (!m_bUseLastUsedTime)
                    nFlags = nFlags | 2;
                nReturn = CheckError(PPPCore.pp_upddate(m_handle, nFlags));
            }
            else
                nReturn = 1;
            return nReturn;
        }

        /// <summary>
        /// Reads a three-part value (month/day/year or hours/minutes/seconds) into three
        /// caller-supplied 4-byte buffers. The outputs are zeroed first and zeroed again if the
        /// native call does not return 1, so callers see 0, 0, 0 on failure.
        /// </summary>
        private int GetVar(int field, IntPtr lpMonth_Hours, IntPtr lpDay_Minutes, IntPtr lpYear_Secs)
        {
            int nReturn;
            Marshal.WriteInt32(lpMonth_Hours, 0);
            Marshal.WriteInt32(lpDay_Minutes, 0);
            Marshal.WriteInt32(lpYear_Secs, 0);
            // The no-file guard returns 1 only when the name is empty and no handle is open. A set
            // name with no handle still reaches the native call with handle 0.
            if (m_fileName == "" && m_handle == 0)
                nReturn = 1;
            else
            {
                nReturn = PPPCore.pp_getvardate(m_handle, field, lpMonth_Hours, lpDay_Minutes, lpYear_Secs);
                if (nReturn != 1)
                {
                    Marshal.WriteInt32(lpDay_Minutes, 0);
                    Marshal.WriteInt32(lpMonth_Hours, 0);
                    Marshal.WriteInt32(lpYear_Secs, 0);
                }
            }
            return nReturn;
        }

        /// <summary>
        /// Reads a numeric field through a private 4-byte buffer and copies it into value. A result
        /// other than 1 yields 0.
        /// </summary>
        private int GetVar(int field, IntPtr value)
        {
            int nReturn;
            Marshal.WriteInt32(value, 0);
            if (m_fileName == "" && m_handle == 0)
                nReturn = 1;
            else
            {
                IntPtr lpValue = new IntPtr((void*)Core.@new(4));
                nReturn = PPPCore.pp_getvarnum(m_handle, field, lpValue);
                if (nReturn != 1)
                    Marshal.WriteInt32(lpValue, 0);
                Marshal.WriteInt32(value, Marshal.ReadInt32(lpValue));
                Core.delete(lpValue.ToPointer());
            }
            return nReturn;
        }

        /// <summary>
        /// Fills a caller-supplied buffer with a string field; ExpireMode supplies 256 bytes. On
        /// failure the first byte is set to 0, so the caller builds an empty string.
        /// </summary>
        private int GetVar(int field, sbyte* value)
        {
            int nReturn;
            if (m_fileName == "" && m_handle == 0)
                nReturn = 1;
            else
            {
                nReturn = PPPCore.pp_getvarchar(m_handle, field, value);
                if (nReturn != 1)
                    *value = 0;
            }
            return nReturn;
        }

        /// <summary>
        /// Writes a numeric field. It returns 1 without a native call when there is no file name
        /// and no handle.
        /// </summary>
        private int SetVar(int field, int value)
        {
            int nReturn;
            if (m_fileName == "" && m_handle == 0)
                nReturn = 1;
            else
                nReturn = PPPCore.pp_setvarnum(m_handle, field, value);
            return nReturn;
        }

        /// <summary>
        /// Writes a null-terminated ANSI string field, with the same no-file guard as the numeric
        /// SetVar.
        /// </summary>
        private int SetVar(int field, sbyte* value)
        {
            int nReturn;
            if (m_fileName == "" && m_handle == 0)
                nReturn = 1;
            else
                nReturn = PPPCore.pp_setvarchar(m_handle, field, value);
            return nReturn;
        }

        /// <summary>
        /// Writes three raw integers to a date or time field and passes the result through
        /// CheckError; no string parsing is involved.
        /// </summary>
        public int SetVarDate(SKGETVARDATE field, int month_hours, int day_minutes, int year_secs)
        {
            int nReturn = CheckError(PPPCore.pp_setvardate(m_handle, (int)field, month_hours, day_minutes, year_secs));
            return nReturn;
        }

        /// <summary>
        /// Parses date with StringToDate using m_dateFormat, then passes month, day and year in the
        /// order pp_setvardate takes them. The native result is returned without CheckError, so
        /// callers wrap it.
        /// </summary>
        private int SetVarDate(int field, sbyte* date)
        {
            int nYear = 0;
            int nMonth = 0;
            int nDay = 0;

            StringToDate(date, m_dateFormat, ref nYear, ref nMonth, ref nDay);
            int nReturn = PPPCore.pp_setvardate(m_handle, field, nMonth, nDay, nYear);
            return nReturn;
        }

        /// <summary>
        /// Time counterpart of SetVarDate. It parses with m_timeFormat and reuses pp_setvardate,
        /// passing hours, minutes and seconds in the month, day and year positions, as GetVar's
        /// month_hours naming shows.
        /// </summary>
        private int SetVarTime(int field, sbyte* time)
        {
            int nHours = 0;
            int nMinutes = 0;
            int nSeconds = 0;

            StringToTime(time, m_timeFormat, ref nHours, ref nMinutes, ref nSeconds);
            int nReturn = PPPCore.pp_setvardate(m_handle, field, nHours, nMinutes, nSeconds);
            return nReturn;
        }

        /// <summary>
        /// Splits source into up to three runs of letters and digits. Any run of other characters
        /// separates them, and the return value is how many parts came out non-empty. For example,
        /// "ab,,12 x" gives "ab", "12" and "x" and returns 3. first, second and third must each
        /// have room for the longest run plus a terminator.
        /// </summary>
        private int ParseDateString(sbyte* source, sbyte* first, sbyte* second, sbyte* third)
        {
            sbyte* pSource = source;
            sbyte* pDest;
            bool bSeparator;
            int nLen;
            int i;
            int nCount;

            *third = 0;
            *second = 0;
            *first = 0;

            // First part ends where the next part begins
            bSeparator = false;
            // Characters are copied until a separator has been seen; the next letter or digit
            // after it ends the part and leaves pSource at the start of the next part. Leading
            // separators therefore leave first empty: "--ab" puts nothing in first, then "ab" goes
            // to second, and the count is 1.
            pDest = first;
            nLen = (int)Core.strlen(pSource);
            for (i = 0; i < nLen; i++)
            {
                if (Core.isalnum(*pSource) != 0)
                {
                    if (bSeparator)
                        break;
                    *pDest++ = *pSource++;
                }
                else
                {
                    bSeparator = true;
                    pSource++;
                }
            }
            *pDest = 0;

            // Second part
            bSeparator = false;
            // The same scan restarts from where the first part stopped, with a fresh separator
            // flag.
            pDest = second;
            nLen = (int)Core.strlen(pSource);
            for (i = 0; i < nLen; i++)
            {
                if (Core.isalnum(*pSource) != 0)
                {
                    if (bSeparator)
                        break;
                    *pDest++ = *pSource++;
                }
                else
                {
                    bSeparator = true;
                    pSource++;
                }
            }
            *pDest = 0;

            // Third part ends at the first separator
            pDest = third;
            nLen = (int)Core.strlen(pSource);
            for (i = 0; i < nLen; i++)
            {
                if (Core.isalnum(*pSource) == 0)
                    break;
                *pDest++ = *pSource++;
            }
            *pDest = 0;

            // Only parts whose first byte is non-zero are counted.
            nCount = 0;
            if (*first != 0)
                nCount++;
            if (*second != 0)
                nCount++;
            if (*third != 0)
                nCount++;
            return nCount;
        }

        /// <summary>
        /// Finds the first Y, M and D in format, ignoring case, and turns their indexes into ranks
        /// 0 to 2 by counting how many of the other two letters appear earlier. For example,
        /// "MM/DD/YYYY" has M at 0, D at 3 and Y at 6, giving month 0, day 1 and year 2. A missing
        /// letter takes the terminator's index and ranks after the letters that are present.
        /// </summary>
        private void DatePositions(sbyte* format, ref int yearPos, ref int monthPos, ref int dayPos)
        {
            int nYear = 0;
            while (format[nYear] != 0 && Core.toupper(format[nYear]) != 'Y')
                nYear++;

            int nMonth = 0;
            while (format[nMonth] != 0 && Core.toupper(format[nMonth]) != 'M')
                nMonth++;

            int nDay = 0;
            while (format[nDay] != 0 && Core.toupper(format[nDay]) != 'D')
                nDay++;

            dayPos = 0;
            monthPos = 0;
            yearPos = 0;
            if (nYear > nMonth)
                yearPos++;
            if (nYear > nDay)
                yearPos++;
            if (nMonth > nYear)
                monthPos++;
            if (nMonth > nDay)
                monthPos++;
            if (nDay > nYear)
                dayPos++;
            if (nDay > nMonth)
                dayPos++;
        }

        /// <summary>
        /// Converts with atol and widens two-digit years. Values 0 to 69 become 2000 to 2069 and 70
        /// to 99 become 1970 to 1999; for example "5" gives 2005, "85" gives 1985 and "1985" is
        /// unchanged. Anything that ends up outside 1 to 9999, including negatives, returns -1.
        /// </summary>
        private int StringToYear(sbyte* value)
        {
            int nYear = Core.atol(value);
            if (nYear >= 0)
            {
                if (nYear < 70)
                    nYear = nYear + 2000;
                else if (nYear < 100)
                    nYear = nYear + 1900;
            }

            if (nYear == 0 && *value != 0)
            {
                if (*value != '0')
                    nYear = -1;
            }
            else if (!IsValidYear(nYear))
                nYear = -1;
            return nYear;
        }

        /// <summary>
        /// A zero from atol on text that does not start with '0' returns -1. Text starting with '0'
        /// returns 0 as is. Anything else must fall in 1 to 31. For example, "32" gives -1, "x"
        /// gives -1, "0" gives 0 and "" gives -1 because zero fails IsValidDay.
        /// </summary>
        private int StringToDay(sbyte* value)
        {
            int nDay = Core.atol(value);
            if (nDay == 0 && *value != 0)
            {
                if (*value != '0')
                    nDay = -1;
            }
            else if (!IsValidDay(nDay))
                nDay = -1;
            return nDay;
        }

        private bool IsValidYear(int year)
        {
            return year > 0 && year <= 9999;
        }

        private bool IsValidMonth(int month)
        {
            return month >= 1 && month <= 12;
        }

        private bool IsValidDay(int day)
        {
            return day >= 1 && day <= 31;
        }

        private bool IsValidHour(int hour)
        {
            return hour >= 0 && hour < 24;
        }

        private bool IsValidMinute(int minute)
        {
            // Accepts 0 through 60 inclusive.
            return minute >= 0 && minute <= 60;
        }

        private bool IsValidSecond(int second)
        {
            // Seconds are held to the same 0 to 60 range as minutes.
            return IsValidMinute(second);
        }

        #endregion

        #endregion

        #region Private Member Variables
        #region General Member Variables
        /// <summary>
        /// Keeps Dispose from repeating native cleanup on a second call.
        /// </summary>
        private bool m_disposed;            // control has been properly disposed
        #endregion

        #region LF Member Variables
        /// <summary>
        /// An empty name combined with a zero handle makes Open, GetVar and SetVar return 1 without
        /// calling the library.
        /// </summary>
        private string m_fileName;          // LF file path and/or name
        private string m_password;          // password used to open the file
        private SKLFTYPES m_type;           // license file type
        /// <summary>
        /// Stored as an int cast from SKLFOPENFLAGS and passed straight to pp_lfopen.
        /// </summary>
        private int m_openFlags;            // LF Open flags
        #endregion

        #region LF SEM Member Variables
        /// <summary>
        /// Zero means no semaphore is open. SemOpen opens one only when this is zero, and SemClose
        /// zeroes it only on success.
        /// </summary>
        private int m_semHandle;            // semaphore handle
        /// <summary>
        /// The SemPath setter keeps this ending in a backslash whenever it is not empty.
        /// </summary>
        private string m_semPath;           // semaphore directory
        private string m_semPrefix;         // semaphore prefix
        private SKSEMTYPES m_semType;       // semaphore type
        #endregion

        #region Date Control Member Variables
        /// <summary>
        /// Native null-terminated strings released with Core.delete in Dispose. Date and time
        /// parsing reads them directly, and DateFormat copies m_dateFormat into a managed string.
        /// </summary>
        private unsafe sbyte* m_dateFormat; // user selected date format
        private unsafe sbyte* m_timeFormat; // user selected time format
        /// <summary>
        /// When false, UpdateLastUsedDate adds flag 2, and the UseLastUsedTime setter writes a
        /// fixed midnight time.
        /// </summary>
        private bool m_bUseLastUsedTime;    // times is used for last used date
        #endregion

        #region Status Member Variables
        /// <summary>
        /// Seconds between status checks. The setter raises 1 to 9 to 10, and 0 stops the timer.
        /// </summary>
        private int m_statusChkInterval;    // time that status checks are performed
        /// <summary>
        /// Compared with the value in Core.bb on each 60-second tick of pExecTimer, so the limit is
        /// counted in ticks of one minute.
        /// </summary>
        private int m_execTime;             // number of seconds allowed for execution

        /// <summary>
        /// Both timers set SynchronizingObject to this control, so their Elapsed handlers run on
        /// the control's thread.
        /// </summary>
        System.Timers.Timer pExecTimer;      // execution timer
        System.Timers.Timer pStatusTimer;    // status timer
        #endregion

        #region Copy Protection Member Variables
        /// <summary>
        /// When the CP_IGNORETEST1 bit is set, the copy-protection methods and Transfer replace the
        /// computer id with a fixed value or add the ignore-computer-number flag.
        /// </summary>
        private int m_cpAlgorithm;          // algorithms to check
        private string m_cpDrive;           // drive used for license based COpy protection
        private string m_cpFile;            // file used for license based Copy Protect
        /// <summary>
        /// Passed as the tolerance to pp_copycheckth, except that CPC_SKIPCOMPNO without the ignore
        /// bit forces 0.
        /// </summary>
        private int m_cpTolerance;          // copy protect tolerance
        /// <summary>
        /// ORed into the action of every CPCheck call.
        /// </summary>
        private int m_cpFlags;              // action flags
        #endregion

        #region EZTrial Member Functions
        /// <summary>
        /// Selects pp_eztrial1 in Open and pp_eztrial1test in CheckStatus. It also decides whether
        /// the seed and copy-protection setters write their values into the file.
        /// </summary>
        private bool m_ezTrial;             // enable/disable EZTrial
        /// <summary>
        /// Raw result of the last pp_eztrial1 call in Open; CheckStatus uses it in place of a 4
        /// from the EZTrial test.
        /// </summary>
        private int m_ezTrialReturn;        // return of last EZTrial function call.
        #endregion

        #region EZTrigger Member Variables
        /// <summary>
        /// When false, ShowEZTriggerDlg reports error 14. When true, ShowTriggerDlg adds
        /// EZTRIG_USEDLG to its flags.
        /// </summary>
        private bool m_bUseEZTrigger;          // enable/disable EZTrigger
        /// <summary>
        /// Always stored, and passed as the seed argument of pp_eztrig1dlg in ShowTriggerDlg.
        /// </summary>
        private int m_tcSeed;               // seed used in download approach
        private int m_tcRegKey2Seed;        // seed used for 2nd registration number in download approach

        int m_lastReturnedCPCompno;         // last returned cp number

        int m_lastUsedCPAlgorithms;         // last used algorithms
        #endregion
        /// <summary>
        /// While false, Open skips the EZTrial path and the initial status check, and status
        /// changes are deferred through m_statusChgPending.
        /// </summary>
        private bool m_bEnabled;            // enabled flag
        Bitmap bm = null;
        #endregion

        #region Public Display Interface
        #region Events
        public delegate void __Delegate_Error();
        /// <summary>
        /// Raised from CheckError for any code other than 0, 1, 22 or 30; LastErrorNumber holds
        /// that code.
        /// </summary>
        public event __Delegate_Error Error;

        public delegate void __Delegate_StatusChanged(bool startup);
        /// <summary>
        /// The bool argument carries m_startup at the moment of the raise.
        /// </summary>
        public event __Delegate_StatusChanged StatusChanged;

        public delegate void __Delegate_CPCheckFailed();
        public event __Delegate_CPCheckFailed CPCheckFailed;

        public delegate void __Delegate_ClockTurnedBack();
        public event __Delegate_ClockTurnedBack ClockTurnedBack;

        public delegate void __Delegate_Expired();
        public event __Delegate_Expired Expired;

        public delegate void __Delegate_TimerExpired();
        public event __Delegate_TimerExpired TimerExpired;

        public delegate void __Delegate_Trigger(int event_num, int event_data);
        /// <summary>
        /// Carries the event number and data from the trigger dialogs; (0, 0) is raised for the
        /// send-info results.
        /// </summary>
        public event __Delegate_Trigger Trigger;

        /// <summary>
        /// Each raise method is Synchronized, so it holds the lock on this instance while handlers
        /// run and one raise cannot interleave with another on the same control.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_Error()
        {
            if (Error != null)
                Error();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_StatusChanged(bool startup)
        {
            if (StatusChanged != null)
                StatusChanged(startup);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_CPCheckFailed()
        {
            if (CPCheckFailed != null)
                CPCheckFailed();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_ClockTurnedBack()
        {
            if (ClockTurnedBack != null)
                ClockTurnedBack();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_Expired()
        {
            if (Expired != null)
                Expired();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_TimerExpired()
        {
            if (TimerExpired != null)
                TimerExpired();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_Trigger(int event_num, int event_data)
        {
            if (Trigger != null)
                Trigger(event_num, event_data);
        }
        #endregion

        #region Properties
        [Category("Protection PLUS")]
        [Description("Returns/sets the path and/or location of the license file.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LFName
        {
            get { return m_fileName; }
            set
            {
                // At run time while enabled, assigning a name immediately reopens, closing any
                // current handle and running a forced status check. In design mode, or while
                // disabled, the name is only stored for a later Open.
                m_fileName = m_fileName = (string)value;
                if (!base.DesignMode )
                {
                    if (m_bEnabled)
                    {
                        CheckError(Open(true));
                    }
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LFChecksum
        {
            get
            {
                // Reads numeric field 14; it reads 0 when no file is available or the read fails.
                IntPtr lpValue = new IntPtr((void*)Core.@new(4));
                CheckError(GetVar(14, lpValue));
                int nReturn = Marshal.ReadInt32(lpValue);
                Core.delete(lpValue.ToPointer());
                return nReturn;
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets type of license file")]
        [DefaultValue(SKLFTYPES.SKLF_AUTO)]
        public SKLFTYPES LFType
        {
            get { return m_type; }
            // Only used by the next plain open; changing it does not reopen the file.
            set { m_type = (SKLFTYPES)value; }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the flags used to open the license file.")]
        [DefaultValue(SKLFOPENFLAGS.SKLFOPEN_LOCALONLY)]
        public SKLFOPENFLAGS LFOpenFlags
        {
            get
            {
                return (SKLFOPENFLAGS)m_openFlags;
            }
            set
            {
                // Like LFType, it takes effect at the next plain open.
                m_openFlags = (int)value;
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the password used to open the license file.")]
        [DefaultValue("")]
        public string LFPassword
        {
            get { return m_password; }
            // Used by Open, Transfer and ShowEZTriggerDlg; it is not sent to the library when set.
            set { m_password = (string)value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LastErrorNumber
        {
            // The most recent code seen by CheckError, which can be a success code such as 1.
            get { return m_lastError; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int LFHandle
        {
            get { return m_handle; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsLFOpen
        {
            get
            {
                if (m_handle != 0)
                    return true;
                else
                    return false;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int DaysLeft
        {
            // Any result other than 1 from pp_daysleft makes this return 0.
            get
            {
                IntPtr lpValue = new IntPtr((void*)Core.@new(4));
                int nReturn = CheckError(PPPCore.pp_daysleft(m_handle, lpValue));
                if (nReturn != 1)
                    Marshal.WriteInt32(lpValue, 0);
                nReturn = Marshal.ReadInt32(lpValue);
                Core.delete(lpValue.ToPointer());
                return nReturn;
            }
        }

        [Category("Protection PLUS")]
        [DefaultValue(0)]
        [Browsable(false)]
        [Description("Returns/sets the value stored in the Expiration Count field in the license file.  Checked when ExpireMode='E'.")]
        public int ExecutionCount
        {
            get
            {
                // Reads numeric field 2 through a 4-byte native buffer; it reads 0 on failure.
                IntPtr lpValue = new IntPtr((void*)Core.@new(4));
                CheckError(GetVar(2, lpValue));
                int nReturn = Marshal.ReadInt32(lpValue);
                Core.delete(lpValue.ToPointer());
                return nReturn;
            }
            set
            {
                // Writes field 2, clears the execution-timer expiry, then rechecks status so
                // Expired and StatusChanged reflect the new value. The numeric setters that follow
                // repeat this write, clear and recheck sequence.
                CheckError(SetVar(2, (int)value));
                m_execTimerExpired = 0;
                CheckStatus();
            }
        }

        [DefaultValue(0)]
        [Description("Returns/sets the value stored in the Expiration Limit field in the license file.  Checked when ExpireMode='E'.")]
        [Browsable(false)]
        [Category("Protection PLUS")]
        public int ExecutionsAllowed
        {
            set
            {
                // Same sequence as ExecutionCount, on numeric field 3; there is no getter.
                CheckError(SetVar(3, (int)value));
                m_execTimerExpired = 0;
                CheckStatus();
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the number of minutes the application should run before indicating expiration.")]
        [Browsable(false)]
        [DefaultValue(0)]
        public int ExecutionTimeAllowed
        {
            get { return m_execTime; }
            set
            {
                // The limit and the expiry flag are always updated. Only the first run-time
                // assignment made while enabled starts the timer; later ones change the target
                // that the running timer compares against.
                m_execTime = value;
                m_execTimerExpired = 0;
                if (!base.DesignMode)
                    if (!m_ExecTimerInit)
                    {
                        if (m_bEnabled)
                        {
                            SetExecTimer();
                            m_ExecTimerInit = true;
                        }
                    }
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the value stored in the Hard Expiration Date field in the license file.  Date is formatted using the Date Format property.")]
        [Browsable(false)]
        [DefaultValue("0/0/0")]
        public string ExpireDateHard
        {
            set
            {
                // Parsed with m_dateFormat and written to date field 2. The ANSI copy is freed
                // before the status recheck, after the parse no longer needs it.
                IntPtr pDateStr = Marshal.StringToHGlobalAnsi(value);
                unsafe
                {
                    sbyte* pDate = (sbyte*)pDateStr.ToPointer();
                    CheckError(SetVarDate(2, pDate));
                }
                m_execTimerExpired = 0;
                Marshal.FreeHGlobal(pDateStr);
                CheckStatus();
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the value stored in the Soft Expiration Date field in the license file.  Date is formatted using the Date Format property.")]
        [Browsable(false)]
        [DefaultValue("0/0/0")]
        public string ExpireDateSoft
        {
            set
            {
                // Parsed with m_dateFormat and written to date field 1.
                IntPtr pDateStr = Marshal.StringToHGlobalAnsi(value);
                unsafe
                {
                    sbyte* pDate = (sbyte*)pDateStr.ToPointer();
                    CheckError(SetVarDate(1, pDate));
                }
                m_execTimerExpired = 0;
                CheckStatus();
                Marshal.FreeHGlobal(pDateStr);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string ExpireMode
        {
            get
            {
                // A 256-byte stack buffer receives string field 9; it becomes an empty string on
                // failure.
                sbyte* cValue = stackalloc sbyte[256];
                CheckError(GetVar(9, cValue));
                return new string(cValue);
            }
            set
            {
                // An empty string is ignored without an error.
                if (value.Length > 0)
                {
                    value = value.ToUpper(CultureInfo.InvariantCulture);

                    unsafe
                    {
                        sbyte* cValue;
                        IntPtr localString = Marshal.StringToHGlobalAnsi(value);
                        cValue = (sbyte*)localString.ToPointer();
                        // Writing a terminator at index 1 keeps only the first character, so
                        // "expire" is stored as "E".
                        cValue[1] = 0;

                        // Subtracting the character code of 'D' (68) lets the cases 0, 1, 10, 12
                        // and 15 accept exactly the letters D, E, N, P and S. Any other letter
                        // goes to CheckError(14) and nothing is written.
                        int nNum = (byte)cValue[0];
                        nNum -= 68;
                        switch (nNum)
                        {
                            case 0:
                            case 1:
                            case 10:
                            case 12:
                            case 15:
                                CheckError(SetVar(9, cValue));
                                m_execTimerExpired = 0;
                                CheckStatus();
                                break;
                            default:
                                CheckError(14);
                                break;
                        }
                        Marshal.FreeHGlobal(localString);
                    }
                }
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets whether to use the EZTrial algorithm.")]
        [DefaultValue(false)]
        public bool EZTrial
        {
            // Takes effect at the next Open and the next CheckStatus; setting it does not reopen.
            get { return m_ezTrial; }
            set
            {
                m_ezTrial = (bool)value;
            }
        }

        [DefaultValue(0)]
        [Browsable(false)]
        [Category("Protection PLUS")]
        [Description("Returns/sets the value stored in the Installation Limit field in the license file.")]
        public int InstallsAllowed
        {
            set
            {
                // Same write, clear and recheck sequence as ExecutionCount, on numeric field 7.
                CheckError(SetVar(7, (int)value));
                m_execTimerExpired = 0;
                CheckStatus();
            }
        }

        [Browsable(false)]
        [Category("Protection PLUS")]
        [Description("Returns/sets the value stored in the Installation Count field in the license file.")]
        [DefaultValue(0)]
        public int InstallCount
        {
            set
            {
                // Same sequence on numeric field 6.
                CheckError(SetVar(6, (int)value));
                m_execTimerExpired = 0;
                CheckStatus();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsClockTurnedBack
        {
            get
            {
                // Any pp_valdate result other than 1 is reported as clock rollback.
                int nReturn = PPPCore.pp_valdate(m_handle);
                bool bReturn;
                if (nReturn == 1)
                    bReturn = false;
                else
                    bReturn = true;
                return bReturn;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsDemo
        {
            get
            {
                int nReturn;
                string mode = null;
                // Reading ExpireMode calls the library, so a failed read passes through CheckError
                // and yields an empty mode here.
                mode = (string)ExpireMode;
                if (mode.Length > 0)
                {
                    // The first letter of the mode decides. D, E and S are treated as demo and any
                    // other letter is not; for example "N" gives false. An empty mode reports
                    // error 27 and returns true.
                    if (mode[0] >= 'D')
                    {
                        if (mode[0] <= 'E' || mode[0] == 'S')
                            nReturn = 1;
                        else
                            nReturn = 0;
                    }
                    else
                        nReturn = 0;
                }
                else
                {
                    CheckError(27);
                    nReturn = 1;
                }
                return ((bool)(nReturn != 0));
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsExpired
        {
            get
            {
                int nReturn;
                // An expired execution timer answers true without a native call. Otherwise
                // CheckStatus runs, and it may raise status events as a side effect of this read.
                if (m_execTimerExpired != 0)
                    nReturn = 1;
                else
                {
                    if (CheckStatus() != 0)
                        nReturn = 1;
                    else
                        nReturn = 0;
                }
                return ((bool)(nReturn != 0));
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the value stored in the Last Used Date field in the license file.  Date is formatted using the Date Format property.")]
        [Browsable(false)]
        [DefaultValue("0/0/0")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LastUsedDate
        {
            set
            {
                // Trimmed before parsing with m_dateFormat into date field 3.
                value = value.Trim();
                IntPtr pDateStr = Marshal.StringToHGlobalAnsi(value);
                unsafe
                {
                    sbyte* pDate = (sbyte*)pDateStr.ToPointer();
                    CheckError(SetVarDate(3, pDate));
                }
                m_execTimerExpired = 0;
                CheckStatus();
                Marshal.FreeHGlobal(pDateStr);
            }
        }
        [DefaultValue("00:00:00")]
        [Description("Returns/sets the value stored in the Last Used Time field in the license file.  If UseLastUsedTime property is FALSE then 00:00:00 is used.")]
        [Browsable(false)]
        [Category("Protection PLUS")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LastUsedTime
        {
            set
            {
                // Parsed with m_timeFormat through SetVarTime into field 4.
                IntPtr pTimeStr = Marshal.StringToHGlobalAnsi(value);
                unsafe
                {
                    sbyte* pTime = (sbyte*)pTimeStr.ToPointer();
                    CheckError(SetVarTime(4, pTime));
                }
                m_execTimerExpired = 0;
                CheckStatus();
                Marshal.FreeHGlobal(pTimeStr);
            }
        }

        [Category("Protection PLUS")]
        [DefaultValue(true)]
        [Description("Returns/sets whether or not to use the time when determining if the system clock has been turned back.")]
        public bool UseLastUsedTime
        {
            get
            {
                if (m_bUseLastUsedTime)
                    return true;
                else
                    return false;
            }
            set
            {
                // Turning this off writes a fixed midnight time through LastUsedTime, so any
                // earlier time-of-day stored in the file no longer counts in later checks.
                m_bUseLastUsedTime = (bool)value;
                if (!m_bUseLastUsedTime)
                    LastUsedTime = "12:00:00 AM";
                m_execTimerExpired = 0;
                CheckStatus();
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the format of the date properties of this component")]
        public string DateFormat
        {
            // Returns a fresh managed copy of the native format on each read; there is no setter.
            get { return string.Copy(new System.String(m_dateFormat)); }
        }

        [Category("Protection PLUS")]
        [Description("Returns the number of workstations allowed to be licensed.  This is the same value as the UsersAllowed property.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int FloatingUsersAllowed
        {
            // Pure alias of UsersAllowed, so both read and write numeric field 5.
            get { return UsersAllowed; }
            set { UsersAllowed = (int)value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int FloatingUsersCount
        {
            get
            {
                // Users in use are taken as the allowed count minus free semaphore slots, floored
                // at 0. For example, 10 allowed and 3 available gives 7. If SemAvail fails it
                // returns 0, and the result equals UsersAllowed.
                int nSemAvail = (int)SemAvail;
                int nUsersAllowed = (int)UsersAllowed;
                int nReturn = (nUsersAllowed - nSemAvail);
                if (nReturn < 0)
                    nReturn = 0;
                return nReturn;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Returns/sets the value stored in the LAN Limit field in the license file.  This is the same value as the FloatingUsersAllowed property.")]
        [Browsable(false)]
        public int UsersAllowed
        {
            get
            {
                IntPtr lpValue = new IntPtr();
                lpValue = new IntPtr((void*)Core.@new(4));
                // Reads numeric field 5; the setter uses the same field with the usual write,
                // clear and recheck sequence.
                CheckError(GetVar(5, lpValue));
                int nReturn = Marshal.ReadInt32(lpValue);
                Core.delete(lpValue.ToPointer());
                return nReturn;
            }
            set
            {
                CheckError(SetVar(5, (int)value));
                m_execTimerExpired = 0;
                CheckStatus();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SemAvail
        {
            get
            {
                // Asks pp_semcount, with the license handle plus the semaphore type, path and
                // prefix, how many slots are free. The count is replaced by 0 when the call does
                // not return 1. Both ANSI copies and the buffer are released before returning.
                IntPtr lpValue = new IntPtr();
                unsafe
                {
                    int lpLock;
                    lpValue = new IntPtr((void*)Core.@new(4));
                    IntPtr nativeString = Marshal.StringToHGlobalAnsi(m_semPath);
                    IntPtr semPrefix = Marshal.StringToHGlobalAnsi(m_semPrefix);

                    sbyte* cSemPath = (sbyte*)nativeString.ToPointer();
                    sbyte* cSemPrefix = (sbyte*)semPrefix.ToPointer();
                    lpLock = CheckError(PPPCore.pp_semcount(m_handle, (int)m_semType, cSemPath, cSemPrefix, lpValue));

                    int nReturn;
                    nReturn = Marshal.ReadInt32(lpValue);
                    Core.delete(lpValue.ToPointer());
                    Marshal.FreeHGlobal(nativeString);
                    Marshal.FreeHGlobal(semPrefix);
                    if (lpLock != 1)
                        nReturn = 0;

                    return nReturn;
                }
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int SemUsed
        {
            get
            {
                // Same shape as SemAvail, using pp_semused; it also gives 0 when the call does not
                // return 1.
                IntPtr lpValue = new IntPtr();
                unsafe
                {
                    int lpLock;
                    lpValue = new IntPtr((void*)Core.@new(4));
                    IntPtr nativeString = Marshal.StringToHGlobalAnsi(m_semPath);
                    IntPtr semPrefix = Marshal.StringToHGlobalAnsi(m_semPrefix);

                    sbyte* cSemPath = (sbyte*)nativeString.ToPointer();
                    sbyte* cSemPrefix = (sbyte*)semPrefix.ToPointer();
                    lpLock = CheckError(PPPCore.pp_semused(m_handle, (int)m_semType, cSemPath, cSemPrefix, lpValue));

                    int nReturn;
                    nReturn = Marshal.ReadInt32(lpValue);
                    Core.delete(lpValue.ToPointer());
                    Marshal.FreeHGlobal(nativeString);
                    Marshal.FreeHGlobal(semPrefix);
                    if (lpLock != 1)
                        nReturn = 0;

                    return nReturn;
                }
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the path of the physical location on the network for the semaphore files.")]
        [DefaultValue("")]
        public string SemPath
        {
            get { return m_semPath; }
            set
            {
                // A trailing backslash is appended when missing, so "share\sem" becomes
                // "share\sem\"; an empty path stays empty.
                m_semPath = (string)value;
                int nLen = m_semPath.Length;
                if (nLen > 0 && m_semPath[nLen - 1] != '\\')
                    m_semPath = m_semPath + "\\";
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the first part of the filename used in the semaphore files.  The prefix must be 4 characters or less.")]
        [DefaultValue("SEMA")]
        public string SemPrefix
        {
            get { return m_semPrefix; }
            // Passed as given to the semaphore calls; its length is not checked here.
            set { m_semPrefix = (string)value; }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the semaphore file locking type. Currently only type FILE is valid.")]
        [DefaultValue(SKSEMTYPES.SEMFILE)]
        public SKSEMTYPES SemType
        {
            get
            {
                return m_semType;
            }
            set
            {
                // Only SEMFILE is stored. SEMTCPIP and any other value keep the previous type and
                // report error 14.
                switch ((SKSEMTYPES)value)
                {
                    case SKSEMTYPES.SEMFILE:
                        m_semType = (SKSEMTYPES)value;
                        break;

                    case SKSEMTYPES.SEMTCPIP:
                        CheckError(14);
                        break;

                    default:
                        CheckError(14);
                        break;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int UsersCount
        {
            get
            {
                IntPtr lpValue = new IntPtr();
                lpValue = new IntPtr((void*)Core.@new(4));
                // The CheckError result is replaced by the field value; errors still reach Error
                // and LastErrorNumber.
                int nReturn = CheckError(GetVar(4, lpValue));
                nReturn = Marshal.ReadInt32(lpValue);
                Core.delete(lpValue.ToPointer());
                return nReturn;
            }
            set
            {
                CheckError(SetVar(4, (int)value));
                m_execTimerExpired = 0;
                CheckStatus();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RegAddress1
        {
            set
            {
                // Write-only string field 3. The ANSI copy exists only for the native call and is
                // freed right after. The other Reg setters follow the same pattern with their own
                // field numbers.
                IntPtr localString = Marshal.StringToHGlobalAnsi(value);

                unsafe
                {
                    sbyte* cValue = (sbyte*)localString.ToPointer();
                    CheckError(SetVar(3, cValue));
                }
                Marshal.FreeHGlobal(localString);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RegAddress2
        {
            set
            {
                // String field 4.
                IntPtr localString = Marshal.StringToHGlobalAnsi(value);

                unsafe
                {
                    sbyte* cValue = (sbyte*)localString.ToPointer();
                    CheckError(SetVar(4, cValue));
                }
                Marshal.FreeHGlobal(localString);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RegAddress3
        {
            set
            {
                // String field 5.
                IntPtr localString = Marshal.StringToHGlobalAnsi(value);

                unsafe
                {
                    sbyte* cValue = (sbyte*)localString.ToPointer();
                    CheckError(SetVar(5, cValue));
                }
                Marshal.FreeHGlobal(localString);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string RegCompany
        {
            set
            {
                // String field 1.
                IntPtr localString = Marshal.StringToHGlobalAnsi(value);

                unsafe
                {
                    sbyte* cValue = (sbyte*)localString.ToPointer();
                    CheckError(SetVar(1, cValue));
                }
                Marshal.FreeHGlobal(localString);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string RegPhone1
        {
            set
            {
                // String field 6.
                IntPtr localString = Marshal.StringToHGlobalAnsi(value);

                unsafe
                {
                    sbyte* cValue = (sbyte*)localString.ToPointer();
                    CheckError(SetVar(6, cValue));
                }
                Marshal.FreeHGlobal(localString);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RegPhone2
        {
            set
            {
                // String field 7.
                IntPtr localString = Marshal.StringToHGlobalAnsi(value);

                unsafe
                {
                    sbyte* cValue = (sbyte*)localString.ToPointer();
                    CheckError(SetVar(7, cValue));
                }
                Marshal.FreeHGlobal(localString);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RegUser
        {
            set
            {
                // String field 2.
                IntPtr localString = Marshal.StringToHGlobalAnsi(value);

                unsafe
                {
                    sbyte* cValue = (sbyte*)localString.ToPointer();
                    CheckError(SetVar(2, cValue));
                }
                Marshal.FreeHGlobal(localString);
            }
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SerialNum
        {
            // Numeric field 1, written without a status recheck.
            set { CheckError(SetVar(1, value)); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SerialText
        {
            set
            {
                // String field 8.
                IntPtr localString = Marshal.StringToHGlobalAnsi(value);

                unsafe
                {
                    sbyte* cValue = (sbyte*)localString.ToPointer();
                    CheckError(SetVar(8, cValue));
                }
                Marshal.FreeHGlobal(localString);
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the seed used to randomize the RegKey2 value (if used) during the Trigger Code sessions.")]
        [DefaultValue(123)]
        public int TCRegKey2Seed
        {
            set
            {
                // Always stored for ShowTriggerDlg. It is also written to numeric field 25, but
                // only at run time in EZTrial mode while enabled.
                m_tcRegKey2Seed = (int)value;
                if (m_ezTrial && !base.DesignMode)
                {
                    if (m_bEnabled)
                        CheckError(SetVar(25, (int)value));
                }

            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets the seed used to randomize the Trigger Code during the Trigger Code sessions.")]
        [DefaultValue(400)]
        public int TCSeed
        {
            set
            {
                // Stored for ShowTriggerDlg, and written to numeric field 24 under the same
                // EZTrial, run-time and enabled condition.
                m_tcSeed = (int)value;
                if (m_ezTrial && !base.DesignMode)
                {
                    if (m_bEnabled)
                        CheckError(SetVar(24, (int)value));
                }

            }
        }

        [Browsable(false)]
        public int TCSessionCode
        {
            get
            {
                // Queried from the library on every read; ShowTriggerDlg passes it as the
                // algorithms argument.
                return PPPCore.pp_cenum();
            }
        }
        [Category("Protection PLUS")]
        [Description("Returns/sets whether to enable or disable the EZ Trigger features of PPP.  Set this property to True if you want to use the default Trigger Code processing engine. Set this property to False if you want to process your Trigger Codes manually.")]
        [DefaultValue(false)]
        public bool UseEZTrigger
        {
            get { return m_bUseEZTrigger; }
            set { m_bUseEZTrigger = (bool)value; }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets which Computer ID algorithms are used during the optional Copy Protection tests.")]
        [DefaultValue(SKCPALGORITHMS.CP_RANDNUM)]
        public int CPAlgorithm
        {
            set
            {
                // Stored for the copy-protection methods, and written to numeric field 20 under
                // the EZTrial, run-time and enabled condition.
                m_cpAlgorithm = (int)value;
                if (m_ezTrial && !base.DesignMode)
                {
                    if (m_bEnabled)
                        CheckError(SetVar(20, (int)value));
                }
            }
        }


        [Category("Protection PLUS")]
        [Description("Returns/sets the drive letter used in the algorithm that generates the Computer ID Number.")]
        [DefaultValue("C")]
        public string CPAlgorithmDrive
        {
            set
            {
                if (m_ezTrial && !base.DesignMode)
                {
                    if (m_bEnabled)
                    {
                        unsafe
                        {
                            IntPtr localString = Marshal.StringToHGlobalAnsi(value);

                            sbyte* pChar = (sbyte*)localString.ToPointer();
                            // The first character is upper-cased and the string cut to that one
                            // character before it is written to string field 20. m_cpDrive keeps
                            // the full original value.
                            pChar[0] = (sbyte)Char.ToUpper((char)pChar[0]);
                            pChar[1] = 0;
                            CheckError(SetVar(20, pChar));
                            Marshal.FreeHGlobal(localString);
                        }
                    }
                }

                m_cpDrive = (string)value;
            }
        }


        [Category("Protection PLUS")]
        [Description("Returns/sets the file name used in the algorithm that generates the Computer ID Number.")]
        [DefaultValue("")]
        public string CPAlgorithmFile
        {
            set
            {
                IntPtr localString = Marshal.StringToHGlobalAnsi(value);
                unsafe
                {
                    sbyte* pFile = (sbyte*)localString.ToPointer();
                    if (m_ezTrial && !base.DesignMode)
                    {
                        // String field 31 is written only under the EZTrial, run-time and enabled
                        // condition; m_cpFile always keeps the value.
                        if (m_bEnabled)
                            CheckError(SetVar(31, pFile));
                    }
                    m_cpFile = (string)value;
                }
                Marshal.FreeHGlobal(localString);
            }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets varias flags that tell the copy protection check method how it should operate.")]
        [DefaultValue(SKCPCHECK.CP_NOFLAGS)]
        public int CPFlags
        {
            get { return m_cpFlags; }
            set { m_cpFlags = (int)value; }
        }

        [Category("Protection PLUS")]
        [Description("Returns/sets a value that defines how strict the Copy Protection algorithm tests are performed.")]
        [DefaultValue(100)]
        public int CPTolerance
        {
            get { return m_cpTolerance; }
            set { m_cpTolerance = (int)value; }
        }

        [Category("Protection PLUS")]
        [Description("Returns/set if the control is enabled.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        public bool Enabled
        {
            get { return m_bEnabled; }
            set
            {
                // Enabling reopens the file, which runs a forced status check. A change deferred
                // while disabled is then reported, unless the reopen fails. Disabling only stores
                // the flag and leaves the file open.
                m_bEnabled = (bool)value;
                if (m_bEnabled)
                {
                    CheckError(Open(true));
                }
            }
        }

        [Category("Protection PLUS")]
        [DefaultValue(300)]
        [Description("Returns/sets the time interval in Seconds that the control performs its internal checks.")]
        public int StatusChkInterval
        {
            get { return m_statusChkInterval; }
            set
            {
                // Values 1 to 9 are raised to 10; 0 and other values are kept as given. For
                // example, 5 becomes 10 and 0 stops a running status timer. Timers are touched
                // only at run time.
                if ((int)value < 10 && (int)value > 0)
                    m_statusChkInterval = 10;
                else
                    m_statusChkInterval = (int)value;

                if (!base.DesignMode)
                    SetStatusTimer(m_statusChkInterval);
            }
        }
        #endregion

        #region Public Functions


        /// <summary>
        /// Opens FileName through pp_eztrial2. On 1 the control adopts that name, password and
        /// handle. On any other result the code in lpError goes through CheckError and m_handle is
        /// set to 0. No status check runs here.
        /// </summary>
        public int EZTrial2(int hwnd, string FileName, string Password, int Flags)
        {
            IntPtr lpHandle = new IntPtr((void*)Core.@new(4));
            IntPtr lpError = new IntPtr((void*)Core.@new(4));

            int nReturn;
            unsafe
            {
                IntPtr fileName = Marshal.StringToHGlobalAnsi(FileName);

                sbyte* cFileName = (sbyte*)fileName.ToPointer();

                IntPtr password = Marshal.StringToHGlobalAnsi(Password);
                sbyte* cPassword = (sbyte*)password.ToPointer();

                // Both output buffers are zeroed so that an early failure reads back 0.
                Marshal.WriteInt32(lpHandle, 0);
                Marshal.WriteInt32(lpError, 0);
                nReturn = PPPCore.pp_eztrial2(hwnd, cFileName, cPassword, Flags, lpError, lpHandle);

                if (nReturn != 1)
                {
                    CheckError(Marshal.ReadInt32(lpError));
                    m_handle = 0;
                }
                else
                {
                    m_fileName = FileName;
                    m_password = Password;
                    m_handle = Marshal.ReadInt32(lpHandle);
                }

                Core.delete(lpHandle.ToPointer());
                Core.delete(lpError.ToPointer());
                Marshal.FreeHGlobal(fileName);
                Marshal.FreeHGlobal(password);
            }
            return nReturn;
        }

        public int LFCopy(string filename, SKLFTYPES type)
        {
            int nReturn;
            unsafe
            {
                IntPtr localString = Marshal.StringToHGlobalAnsi(filename);

                sbyte* cFilename = (sbyte*)localString.ToPointer();

                // Copies the currently open file to filename in the given type.
                nReturn = CheckError(PPPCore.pp_lfcopy(m_handle, cFilename, (int)type));

                Marshal.FreeHGlobal(localString);
                return nReturn;
            }
        }


        public int LFDelete(string filename, int flags, SKLFTYPES type, string password)
        {
            int nReturn;
            unsafe
            {
                IntPtr fileName = Marshal.StringToHGlobalAnsi(filename);

                sbyte* cFileName = (sbyte*)fileName.ToPointer();

                IntPtr localString = Marshal.StringToHGlobalAnsi(password);

                sbyte* cPassword = (sbyte*)localString.ToPointer();

                // Works on the named file and its own password and does not touch m_handle.
                nReturn = CheckError(PPPCore.pp_lfdelete(cFileName, flags, (int)type, cPassword));

                Marshal.FreeHGlobal(fileName);
                Marshal.FreeHGlobal(localString);

                return nReturn;
            }
        }

        public int LFLock()
        {
            // Lock and unlock act on the open handle and report through CheckError.
            int nReturn = CheckError(PPPCore.pp_lflock(m_handle));
            return nReturn;
        }

        public int LFUnlock()
        {
            int nReturn = CheckError(PPPCore.pp_lfunlock(m_handle));
            return nReturn;
        }

        public int LibTest(int number)
        {
            // Returned without CheckError, so this call never raises Error.
            int nReturn = PPPCore.pp_libtest(number);
            return nReturn;
        }

        public string NextPaymentDate(string date, int dop)
        {
            unsafe
            {
                string sReturn = null;

                IntPtr lpDay = new IntPtr((void*)Core.@new(4));
                IntPtr lpMonth = new IntPtr((void*)Core.@new(4));
                IntPtr lpYear = new IntPtr((void*)Core.@new(4));


                IntPtr myString = Marshal.StringToHGlobalAnsi(date);
                sbyte* pDate = (sbyte*)myString.ToPointer();

                int nDay = 0;
                int nMonth = 0;
                int nYear = 0;

                // The input date is parsed with m_dateFormat.
                StringToDate(pDate, m_dateFormat, ref nYear, ref nMonth, ref nDay);

                Marshal.WriteInt32(lpDay, nDay);
                Marshal.WriteInt32(lpMonth, nMonth);
                Marshal.WriteInt32(lpYear, nYear);

                // pp_npdate updates the month, year and day buffers in place, in that argument
                // order, with dop as its last argument. The updated values are then formatted back
                // with GetFormattedDate into a FORMAT_SIZE stack buffer.
                PPPCore.pp_npdate(lpMonth, lpYear, lpDay, dop);

                sbyte* pNext = stackalloc sbyte[FORMAT_SIZE];
                CheckError(GetFormattedDate(Marshal.ReadInt32(lpDay), Marshal.ReadInt32(lpMonth), Marshal.ReadInt32(lpYear), pNext));
                sReturn = new string(pNext);

                Core.delete(lpDay.ToPointer());
                Core.delete(lpMonth.ToPointer());
                Core.delete(lpYear.ToPointer());
                Marshal.FreeHGlobal(myString);

                return sReturn;
            }
        }


        /// <summary>
        /// Passes reset 1 to UpdateLastUsedDate, setting flag 1 for the native update.
        /// </summary>
        public int ResetLastUsedInfo()
        {
            int nReturn = UpdateLastUsedDate(1);
            return nReturn;
        }

        public int UpdateLastUsedInfo()
        {
            int nReturn = UpdateLastUsedDate(0);
            return nReturn;
        }


        /// <summary>
        /// Requires UseEZTrigger; otherwise it reports error 14 and returns 0. It calls pp_eztrig1
        /// with the current file name and password, and errorcode receives the secondary code
        /// written to lpPass. A 22 is folded into 1.
        /// </summary>
        public int ShowEZTriggerDlg(int hwnd, ref int errorcode)
        {
            int nReturn;

            if (m_bUseEZTrigger)
            {
                unsafe
                {
                    // Get Last filename
                    string sFName = LFName;
                    string sPassword = LFPassword;

                    IntPtr lpPass = new System.IntPtr((void*)Core.@new(4));
                    IntPtr myString = Marshal.StringToHGlobalAnsi(sFName);

                    sbyte* pFname = (sbyte*)myString.ToPointer();

                    IntPtr nativePass = Marshal.StringToHGlobalAnsi(sPassword);
                    sbyte* pPass = (sbyte*)nativePass.ToPointer();


                    nReturn = PPPCore.pp_eztrig1(hwnd, pFname, pPass, lpPass);

                    errorcode = Marshal.ReadInt32(lpPass);

                    Core.delete(lpPass.ToPointer());
                    Marshal.FreeHGlobal(myString);
                    Marshal.FreeHGlobal(nativePass);

                    if (nReturn == 22)
                        nReturn = 1;

                    // On success StatusChanged is raised directly, if enabled, and then again by
                    // the forced status check, so listeners can be notified twice. The send-info
                    // results raise Trigger(0, 0). Any other result passes errorcode, not nReturn,
                    // to CheckError.
                    if (nReturn == 1)
                    {
                        if (m_bEnabled)
                            raise_StatusChanged(m_startup);
                        CheckStatus(false, true, true);
                    }
                    else if (nReturn == (int)PERROR.PE_SUCCESSSENDINFO || nReturn == 70)
                        raise_Trigger(0, 0);
                    else
                        CheckError(errorcode);
                }
            }
            else
            {
                CheckError(14);
                nReturn = 0;
            }

            return nReturn;
        }


        /// <summary>
        /// Gathers the session code, the current computer id and both seeds, then runs
        /// pp_eztrig1dlg on the open handle. tcvalue and tcdata receive the event and data whatever
        /// the result.
        /// </summary>
        public int ShowTriggerDlg(int hwnd, int flags, string labels, ref int tcvalue, ref int tcdata)
        {
            unsafe
            {
                int nReturn;
                IntPtr Event = new IntPtr((void*)Core.@new(4));
                IntPtr Data = new IntPtr((void*)Core.@new(4));


                int nRegKey2;
                int nSeed;
                int nComputerID;
                int nAlgorithms;

                IntPtr myString = Marshal.StringToHGlobalAnsi(labels);

                sbyte* pLabels = (sbyte*)myString.ToPointer();

                nAlgorithms = TCSessionCode;
                nComputerID = CPCompNo;
                nSeed = m_tcSeed;
                nRegKey2 = m_tcRegKey2Seed;

                // If user tells us to use default trigger code handling, then set flags passed to library function accordingly
                if (m_bUseEZTrigger)
                    flags = flags | (int)EZTRIGGERDLGFLAGS.EZTRIG_USEDLG;

                nReturn = PPPCore.pp_eztrig1dlg(hwnd, m_handle, flags, pLabels,
                                                    nAlgorithms, nComputerID, nSeed, nRegKey2, Event, Data);
                // 22 is folded into 1. On 1, Trigger is raised with the dialog's event and data,
                // followed by a forced status check. Send-info raises Trigger(0, 0). A result of 0
                // is returned without CheckError, and other results are reported.
                if (nReturn == 22)
                    nReturn = 1;

                tcvalue = Marshal.ReadInt32(Event);
                tcdata = Marshal.ReadInt32(Data);

                if (nReturn == 1)
                {
                    raise_Trigger(Marshal.ReadInt32(Event), Marshal.ReadInt32(Data));
                    CheckStatus(false, true, true);
                }
                else if (nReturn == (int)PERROR.PE_SUCCESSSENDINFO)
                    raise_Trigger(0, 0);
                else if (nReturn != 0)
                    CheckError(nReturn);

                Core.delete(Event.ToPointer());
                Core.delete(Data.ToPointer());
                Marshal.FreeHGlobal(myString);
                return nReturn;
            }
        }

        #region Copy Protect Support

        /// <summary>
        /// With the CP_IGNORETEST1 bit, the ignore-computer-number flag is added and id is passed
        /// through. Otherwise an id of 0 is replaced by the current CPCompNo.
        /// </summary>
        public int CPAdd(int flags, int id)
        {
            int nId = (int)id;
            if ((m_cpAlgorithm & (int)SKCPALGORITHMS.CP_IGNORETEST1) != 0)
                flags = flags | (int)SKCPMETHODFLAGS.CMETHODF_IGNORECOMPNO;
            else if (id == 0)
                nId = CPCompNo;

            int nReturn = CheckError(PPPCore.pp_copyadd(m_handle, flags, nId));
            return nReturn;
        }

        public int CPCheck(int action)
        {
            int nAction = (int)action;
            int nReturn;
            int nTol;

            // m_cpFlags is always merged into the caller's action.
            nAction = nAction | (int)m_cpFlags;
            int nComputerID = CPCompNo;
            // The tolerance is 0 only when CPC_SKIPCOMPNO is set and the ignore bit is not. For
            // example, m_cpAlgorithm without CP_IGNORETEST1 and an action containing
            // CPC_SKIPCOMPNO check with tolerance 0.
            if ((m_cpAlgorithm & (int)SKCPALGORITHMS.CP_IGNORETEST1) != 0)
            {
                nAction = nAction | (int)SKCPMETHODFLAGS.CMETHODF_IGNORECOMPNO;
                nTol = m_cpTolerance;
            }
            else if ((nAction & (int)SKCPCHECK.CPC_SKIPCOMPNO) != 0)
                nTol = 0;
            else
                nTol = m_cpTolerance;
            nReturn = CheckError(PPPCore.pp_copycheckth(m_handle, nAction, nComputerID, nTol));
            // Any result other than 1 raises CPCheckFailed, on top of the Error that CheckError
            // may already have raised.
            if (nReturn != 1)
                raise_CPCheckFailed();

            return nReturn;
        }

        public int CPDelete(int id)
        {
            int nId = (int)id;
            // Under the ignore bit the id sent is -2. Otherwise an id of 0 means the current
            // CPCompNo.
            if ((m_cpAlgorithm & (int)SKCPALGORITHMS.CP_IGNORETEST1) != 0)
                nId = (int)-2;
            else if (id == 0)
                nId = CPCompNo;

            int nReturn = CheckError(PPPCore.pp_copydelete(m_handle, nId));
            return nReturn;
        }

        #endregion Copy Protect Support

        public int Transfer(int step, string filename)
        {
            unsafe
            {
                int nHandle;
                int nReturn;
                int nId;

                IntPtr lpString = Marshal.StringToHGlobalAnsi(filename);
                sbyte* pFileName = (sbyte*)lpString.ToPointer();

                IntPtr lpPassword = Marshal.StringToHGlobalAnsi(m_password);
                sbyte* pPassword = (sbyte*)lpPassword.ToPointer();

                // Under the ignore bit the id is -1; otherwise it is the current computer id.
                if ((m_cpAlgorithm & (int)SKCPALGORITHMS.CP_IGNORETEST1) != 0)
                    nId = -1;
                else
                    nId = CPCompNo;

                // Only TS_SETCPKEY passes the open handle; TS_GETLFHANDLE and any other step pass
                // 0.
                switch (step)
                {
                    case (int)SKTRANSFERSTEPS.TS_GETLFHANDLE:
                        nHandle = 0;
                        break;

                    case (int)SKTRANSFERSTEPS.TS_SETCPKEY:
                        nHandle = (int)m_handle;
                        break;

                    default:
                        nHandle = 0;
                        break;
                }

                nReturn = CheckError(PPPCore.pp_transfer(nHandle, pFileName, pPassword, nId));
                // A successful TS_SETCPKEY step forces a status check so listeners see the changed
                // license.
                if (nReturn == 1 && step == (int)SKTRANSFERSTEPS.TS_SETCPKEY)
                    CheckStatus(false, true, true);

                Marshal.FreeHGlobal(lpString);
                Marshal.FreeHGlobal(lpPassword);
                return nReturn;
            }
        }

        public int SemOpen()
        {
            unsafe
            {
                int nReturn;
                IntPtr lpSem;

                lpSem = new IntPtr((void*)Core.@new(4));
                Marshal.WriteInt32(lpSem, m_semHandle);

                // Opens only when no semaphore is held; an already open one returns 1 without a
                // call.
                if (m_semHandle == 0)
                {
                    IntPtr myString = Marshal.StringToHGlobalAnsi(m_semPath);
                    IntPtr semPrefix = Marshal.StringToHGlobalAnsi(m_semPrefix);
                    sbyte* pSemPath = (sbyte*)myString.ToPointer();
                    sbyte* pSemPrefix = (sbyte*)semPrefix.ToPointer();

                    nReturn = PPPCore.pp_semopen((int)m_handle, (int)m_semType, pSemPath, pSemPrefix, lpSem);
                    // A 23 leaves m_semHandle unchanged and skips CheckError. Any other result
                    // stores whatever handle was written to lpSem and is reported.
                    if (nReturn != 23)
                    {
                        m_semHandle = (int)Marshal.ReadInt32(lpSem);
                        CheckError(nReturn);
                    }
                    Marshal.FreeHGlobal(myString);
                    Marshal.FreeHGlobal(semPrefix);
                }
                else
                    nReturn = 1;
                Core.delete(lpSem.ToPointer());
                return nReturn;
            }
        }

        public int SemClose()
        {
            int nReturn;
            if (m_semHandle != 0)
            {
                // m_semHandle is cleared only on 1, so a failed close leaves the handle in place
                // for another attempt.
                nReturn = CheckError(PPPCore.pp_semclose((int)m_semHandle));
                if (nReturn == 1)
                    m_semHandle = 0;
            }
            else
                nReturn = 1;
            return nReturn;
        }

        public int SemTest()
        {
            int nReturn;
            // With no semaphore open this returns 0, unlike SemClose, which returns 1 in that
            // case.
            if (m_semHandle != 0)
                nReturn = CheckError(PPPCore.pp_semtest(m_semHandle));
            else
                nReturn = 0;

            return nReturn;
        }

        public void ClearPendingStatusChange()
        {
            // Drops a deferred notification. Re-enabling then raises StatusChanged only because
            // Open's reset of m_lastStatus forces a change.
            m_statusChgPending = false;
        }

        public void ForceStatusChanged()
        {
            // Raises StatusChanged for the current status even if it has not changed, provided the
            // control is enabled at run time with a file open.
            CheckStatus(false, true, true);
        }

        public int NDecrypt(int number, int seed)
        {
            // Passed straight to the library, without range checks or CheckError.
            int nReturn = PPPCore.pp_ndecrypt(number, seed);
            return nReturn;
        }

        public int NEncrypt(int number, int seed)
        {
            int nReturn;

            // Only 0 to 16383 is encoded; anything outside reports error 14 and returns 0.
            if (number < 0 || number > 16383)
            {
                CheckError(14);
                nReturn = 0;
            }
            else
                nReturn = PPPCore.pp_nencrypt(number, seed);

            return nReturn;
        }

        public int Password(string buffer)
        {
            int nReturn;
            unsafe
            {
                IntPtr lpString = Marshal.StringToHGlobalAnsi(buffer);
                sbyte* pBuffer = (sbyte*)lpString.ToPointer();

                // The library result is returned without CheckError.
                nReturn = PPPCore.pp_password(pBuffer);
                Marshal.FreeHGlobal(lpString);

                return nReturn;
            }
        }

        public bool Redir(string drive)
        {
            int nReturn;
            unsafe
            {
                IntPtr lpString = Marshal.StringToHGlobalAnsi(drive);
                sbyte* nativeString = (sbyte*)lpString.ToPointer();

                nReturn = PPPCore.pp_redir(nativeString);
                Marshal.FreeHGlobal(lpString);

                // Only a library result of 1 maps to true.
                if (nReturn == 1)
                    return true;
                else
                    return false;
            }
        }

        public int GotoURL(int hwnd, int flags, string URL)
        {
            unsafe
            {
                int nReturn;
                IntPtr lpString = Marshal.StringToHGlobalAnsi(URL);
                sbyte* nativeString = (sbyte*)lpString.ToPointer();

                // Passes the open handle along with the window, flags and URL, and reports through
                // CheckError.
                nReturn = CheckError(PPPCore.pp_gotourl(hwnd, m_handle, flags, nativeString));
                Marshal.FreeHGlobal(lpString);

                return nReturn;
            }
        }

        public int GetVarDate(SKGETVARDATE field, ref int month_hours, ref int day_minutes, ref int year_secs)
        {
            unsafe
            {
                int nError;

                IntPtr lpMonth_Hours = new IntPtr((void*)Core.@new(4));
                IntPtr lpDay_Minutes = new IntPtr((void*)Core.@new(4));
                IntPtr lpYear_Secs = new IntPtr((void*)Core.@new(4));

                // The three values are copied out even on failure, when GetVar has left them at 0.
                nError = CheckError(GetVar((int)field, lpMonth_Hours, lpDay_Minutes, lpYear_Secs));
                month_hours = Marshal.ReadInt32(lpMonth_Hours);
                day_minutes = Marshal.ReadInt32(lpDay_Minutes);
                year_secs = Marshal.ReadInt32(lpYear_Secs);

                Core.delete(lpMonth_Hours.ToPointer());
                Core.delete(lpDay_Minutes.ToPointer());
                Core.delete(lpYear_Secs.ToPointer());

                return nError;
            }
        }


        public int SetVarChar(SKGETVARCHAR field, string value)
        {
            unsafe
            {
                int nReturn;
                IntPtr localString = Marshal.StringToHGlobalAnsi(value);

                sbyte* cValue = (sbyte*)localString.ToPointer();
                // Maps the enum to the string-field number and reports through CheckError.
                nReturn = CheckError(SetVar((int)field, cValue));
                Marshal.FreeHGlobal(localString);
                return nReturn;
            }
        }
        public int SetVarNum(SKGETVARNUM field, Int32 value)
        {
            unsafe
            {
                int nReturn;
                // Unlike SetVarChar, the result is returned without CheckError and no status
                // recheck follows.
                nReturn = SetVar((int)field, (int)value);
                return nReturn;
            }
        }

        public int SysInfo(SKSYSTEMTYPES flags)
        {
            unsafe
            {
                int nReturn;
                // The library result is returned unchanged.
                nReturn = PPPCore.pp_sysinfo((int)flags);
                return nReturn;
            }
        }

        public int GetLicensedComputer(int slot)
        {
            IntPtr lpValue = new IntPtr((void*)Core.@new(4));
            // Under the ignore bit every slot request becomes slot -1.
            if ((m_cpAlgorithm & (int)SKCPALGORITHMS.CP_IGNORETEST1) != 0)
                slot = -1;

            CheckError(PPPCore.pp_copyget(m_handle, slot, lpValue));
            int nReturn = Marshal.ReadInt32(lpValue);
            Core.delete(lpValue.ToPointer());
            return nReturn;
        }

        public void SetLicensedComputer(int slot, int ID)
        {
            int nFlags = 0;
            int nOldID = 0;
            int nMinAvail;

            // PP_FORCESLOTNUM is always set, and the ignore-computer-number flag is added under
            // the ignore bit.
            nFlags = ((int)SKCOPYADDFLAGS.PP_FORCESLOTNUM);
            if ((m_cpAlgorithm & (int)SKCPALGORITHMS.CP_IGNORETEST1) != 0)
                nFlags = nFlags | (int)SKCPMETHODFLAGS.CMETHODF_IGNORECOMPNO;

            nMinAvail = LicensedComputers;

            // if slot in range for computer locks, delete it
            if (slot <= nMinAvail)
            {
                nOldID = GetLicensedComputer(slot);
                CheckError(PPPCore.pp_copydelete(m_handle, nOldID));
            }
            CheckError(PPPCore.pp_copyadd(m_handle, nFlags, ID));
        }

        public void SetUserDate(int field, string date)
        {
            // Fields 1 to 5 map onto consecutive date fields from SK_USERDATEBASE, so field 1 is
            // the base itself and field 5 is base + 4. Anything else reports error 14.
            if (field >= 1 && field <= 5)
            {
                unsafe
                {
                    IntPtr localString = Marshal.StringToHGlobalAnsi(date);

                    sbyte* cValue = (sbyte*)localString.ToPointer();
                    CheckError(SetVarDate((field + (int)SKGETVARDATE.SK_USERDATEBASE - 1), cValue));
                    Marshal.FreeHGlobal(localString);
                }
            }
            else
                CheckError(14);
        }
        public void SetUserNumber(int field, int number)
        {
            // Same 1 to 5 mapping onto numeric fields from SK_USERNUMBERBASE.
            if (field >= 1 && field <= 5)
            {
                CheckError(SetVar(field + (int)SKGETVARNUM.SK_USERNUMBERBASE - 1, number));
            }
            else
                CheckError(14);
        }

        public void SetUserString(int field, string value)
        {
            // Strings allow fields 1 to 10, from SK_USERSTRINGBASE.
            if (field >= 1 && field <= 10)
            {
                unsafe
                {
                    IntPtr localString = Marshal.StringToHGlobalAnsi(value);

                    sbyte* cValue = (sbyte*)localString.ToPointer();
                    CheckError(SetVar(field + (int)SKGETVARCHAR.SK_USERSTRINGBASE - 1, cValue));
                    Marshal.FreeHGlobal(localString);
                }
            }
            else
                CheckError(14);
        }

        public void ReOpen()
        {
            // Always closes and reopens, even if the file is already open.
            CheckError(Open(true));
        }

        public void LFClose()
        {
            // The last-used stamp must come before Close, because UpdateLastUsedDate does nothing
            // once m_handle is zero.
            UpdateLastUsedInfo();
            CheckError(Close());
        }

        /// <summary>
        /// Runs once per 60-second tick, incrementing Core.bb and comparing it with m_execTime. On
        /// a match the timer is switched off, Core.bb is reset to 0, the expiry flag is set,
        /// TimerExpired is raised, and StatusChanged is raised if enabled. With m_execTime at 30,
        /// this happens on the thirtieth tick.
        /// </summary>
        private void OnExecTimeEvent(Object pSender, System.Timers.ElapsedEventArgs pArgs)
        {
            Core.bb++;
            if (Core.bb == m_execTime)
            {
                // turn off execution timing
                pExecTimer.Enabled = false;
                Core.bb = 0;
                m_execTimerExpired = 1;
                raise_TimerExpired();
                if (m_bEnabled)
                    raise_StatusChanged(m_startup);
            }
        }

        /// <summary>
        /// forceChange is false, so events fire only on a real change, while every tick still
        /// stamps the last-used date.
        /// </summary>
        private void OnStatusTimeEvent(Object pSender, System.Timers.ElapsedEventArgs pArgs)
        {
            CheckStatus(true, true, false);
        }

        /// <summary>
        /// Does nothing in design mode, or when no limit is set and no timer exists yet. Otherwise
        /// a fresh 60-second timer is built, bound to OnExecTimeEvent and started. When m_execTime
        /// is 0, the existing timer is stopped before the new one is created.
        /// </summary>
        private void SetExecTimer()
        {
            if (!base.DesignMode)
            {
                if (!(m_execTime == 0 && this.pExecTimer == null))
                {
                    if (m_execTime == 0)
                    {
                        pExecTimer.Stop();
                        pExecTimer.Enabled = false;
                    }

                    // Initialize our Timer
                    pExecTimer = new System.Timers.Timer();
                    pExecTimer.Interval = (double)(60000);
                    pExecTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnExecTimeEvent);
                    pExecTimer.SynchronizingObject = this;
                    pExecTimer.Enabled = true;
                    pExecTimer.Start();
                }
            }
        }

        /// <summary>
        /// Four cases: 0 with no timer does nothing; 0 with a timer stops it; a nonzero value with
        /// no timer creates one; a nonzero value with a timer restarts it at the new interval. For
        /// example, 300 seconds becomes 300000 ms.
        /// </summary>
        private void SetStatusTimer(int seconds)
        {
            if (seconds == 0 && !m_statusInit)
            {
            }
            else
            {
                if (seconds == 0 && m_statusInit)
                    pStatusTimer.Stop();
                else
                {
                    if (!m_statusInit)
                        InitStatusTimer((int)seconds);
                    else
                    {
                        pStatusTimer.Enabled = false;
                        pStatusTimer.Stop();
                        pStatusTimer.Interval = (double)(seconds * 1000);
                        pStatusTimer.Enabled = true;
                        pStatusTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// In design mode no timer is created and m_statusInit stays false, so a later run-time
        /// call will create it.
        /// </summary>
        private void InitStatusTimer(int seconds)
        {
            if (!base.DesignMode)
            {

                // Initialize our Timer
                pStatusTimer = new System.Timers.Timer();
                pStatusTimer.Interval = (double)(seconds * 1000);
                pStatusTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnStatusTimeEvent);
                pStatusTimer.SynchronizingObject = this;
                pStatusTimer.Enabled = true;
                pStatusTimer.Start();
                m_statusInit = true;
            }
        }

        /// <summary>
        /// Draws only in the designer, using the bitmap LoadImageA returns for id 101 from this
        /// assembly's module. The top-left pixel's colour is made transparent, and at run time the
        /// control paints nothing.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            if (this.DesignMode)
            {

                Assembly myAssembly = Assembly.GetExecutingAssembly();
                Graphics g = pe.Graphics;

                IntPtr instance = Marshal.GetHINSTANCE(myAssembly.GetModules(false)[0]);
                IntPtr sample = new IntPtr((void*)(PPPCore.LoadImageA(instance, new IntPtr(101),
                         0, 0, 0, 0)));
                Bitmap image = Bitmap.FromHbitmap(sample);
                Color myColor = image.GetPixel(0, 0);
                image.MakeTransparent(myColor);

                g.DrawImage(image, 0, 0);
                Marshal.Release(instance);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Any size other than 32 by 32 is forced back. The nested SizeChanged caused by
            // setting Width or Height finds 32 and makes no further change.
            if (this.Width > 32 || this.Width < 32)
                this.Width = 32;
            if (this.Height > 32 || this.Height < 32)
                this.Height = 32;
            Invalidate();
            base.OnSizeChanged(e);
        }

        protected override void InitLayout()
        {
            if (!this.DesignMode)
            {
                // At run time, a limit that was assigned before a timer existed is assigned again
                // through ExecutionTimeAllowed, so the execution timer starts once layout begins.
                if (m_execTime != 0)
                    if (this.pExecTimer == null)
                        ExecutionTimeAllowed = m_execTime;
            }
            base.InitLayout();
        }

        protected override void Dispose(bool disposing )
        {
            // Only the first call does any work. The managed part detaches timer handlers,
            // disposes the status timer, closes the semaphore, stamps last-used info and closes
            // the file. The native format strings are freed whether or not disposing is true.
            if (!m_disposed)
            {
                // Stop timer and release resources
                if (disposing)
                {
                    // Check if m_statusInit timer has been set
                    if (this.pStatusTimer != null)
                    {
                        // The execution timer's handler is detached inside the status-timer block,
                        // so this happens only when a status timer exists.
                        if (this.pExecTimer != null)
                            this.pExecTimer.Elapsed -= new System.Timers.ElapsedEventHandler(this.OnExecTimeEvent);
                        if (m_statusChkInterval != 0)
                            this.pStatusTimer.Elapsed -= new System.Timers.ElapsedEventHandler(this.OnStatusTimeEvent);
                        this.pStatusTimer.Dispose();
                        this.pStatusTimer = null;
                    }

                    // The semaphore is closed and the last-used stamp written before Close,
                    // because both depend on the handle.
                    SemClose();
                    UpdateLastUsedInfo();
                    Close();
                }

                if (m_dateFormat != null)
                {
                    Core.delete(m_dateFormat);
                    m_dateFormat = (sbyte*)0;
                }
                if (m_timeFormat != null)
                {
                    Core.delete(m_timeFormat);
                    m_timeFormat = (sbyte*)0;
                }

                m_disposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion
    }
    #endregion
}
