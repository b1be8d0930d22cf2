/*
 * Limits trial use by storing a flag and a count in a current-user registry value, then checking
 * the days since the installation date and scanning the system event log for entries dated after
 * today. The singleton sets the flag when it is constructed. CheckExecution and IsTrail first
 * write the value if it is absent, then read its first comma-separated field as a boolean.
 * Non-trial runs pass at once; trial runs pass only within the day window and when no log entry is
 * newer than today.
 */
using BRADEZA.SolviMex.Extensions;
using System;
using System.Diagnostics;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    public class ExcecutionHelper
    {
        #region Properties

        /// <summary>
        /// Created on first access of Instance and reused afterwards.
        /// </summary>
        private static ExcecutionHelper instance;

        #endregion

        #region Global Variables

        private const int maxSpanDay = 30;
        private const int maxExecution = 10;
        private const string regKey = "ExecutionInformations";
        private bool isTrail;

        #endregion // Global Variables

        #region Instance

        /// <summary>
        /// 対象パターンのシングルトン インスタンスを返します。 
        /// </summary>
        public static ExcecutionHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ExcecutionHelper();
                }
                return instance;
            }
        }

        #endregion // Instance

        #region Constructor

        public ExcecutionHelper()
        {
            isTrail = true;
            // The trial flag is cleared when a debugger is attached, the lowercased machine name
            // contains the given substring, or the machine is not a member of the named domain.
            if (Debugger.IsAttached || Environment.MachineName.ToLower().Contains("273") || !NetworkHelper.IsDomainMember("BRADEZA.DE"))
            {
                isTrail = false;
            }
        }

        #endregion // Constructor

        public void SetExecutionInformation()
        {
            // Stored as "1,10" for a trial run or "0,10" otherwise, because the boolean is
            // converted to its Int16 form.
            RegistryHelper.WriteBinaryRegKey(HKey.CurrentUser, regKey, string.Format($"{Convert.ToInt16(isTrail)},{maxExecution}"));
        }

        #region Initilize

        public static bool CheckExecution()
        {
            bool ret = false;
            if (RegistryHelper.ReadGlobalAppKey(HKey.CurrentUser, regKey) == null)
            {
                Instance.SetExecutionInformation();
            }

            DateTime firstUseDate = RegistryHelper.GetInstallationDate();
            // Only the leading "1" or "0" is read; a non-trial value returns true before any date
            // check.
            bool value = RegistryHelper.ReadBinaryRegKey<string>(HKey.CurrentUser, regKey).Split(Convert.ToChar(","))[0].ToBoolean();
            if (!value)
            {
                ret = true;
                return ret;
            }
            DateTime today = DateTime.Now;
            // With the installation on day 0, a run 30 days later still reaches the event log
            // check, a run after 31 days fails, and a negative span fails.
            int days = today.Date.Subtract(firstUseDate).Days;
            if (days > maxSpanDay)
            {
                ret = false;
            }
            else if (0 <= days && days <= maxSpanDay)
            {
                ret = !DetectClockManipulation(today);
            }
            else if (days < 0)
            {
                ret = false; // Clock manipulated
            }

            return ret;
        }

        public static bool IsTrail()
        {
            if (RegistryHelper.ReadGlobalAppKey(HKey.CurrentUser, regKey) == null)
            {
                Instance.SetExecutionInformation();
            }
            bool value = RegistryHelper.ReadBinaryRegKey<string>(HKey.CurrentUser, regKey).Split(Convert.ToChar(","))[0].ToBoolean();
            return value;
        }

        public static bool DetectClockManipulation(DateTime thresholdTime)
        {
            // The cutoff is the last second of the given day, so any log entry written after it
            // means the system clock was set back.
            DateTime compareDate = new DateTime(thresholdTime.Year, thresholdTime.Month, thresholdTime.Day, 23, 59, 59);
            EventLog list = new EventLog("system");
            // Returns on the first newer entry; an empty log yields false.
            foreach (EventLogEntry eLogEntry in list.Entries)
            {
                if (eLogEntry.TimeWritten > compareDate)
                {
                    return true;
                } 
            }
            return false;
        }
        #endregion // Initilize
    }
}
