// Licence stand-in that NEVER registers. It stands in for the licence ActiveX control that the
// form Dialog holds as AxActiveLock1; that control is a Windows COM component and cannot be had
// here. RegisteredUser is always false and no key, setting, file or date makes it true, so the
// program's trial limits (start counter and used days) stay in force.
// The trial state lives in the user's registry (Registry.CurrentUser, Software\QrDisplayTrayTrial;
// Mono keeps it under ~/.mono/registry), so a rebuild or a new output folder does not reset it:
//   FirstRead - UTC ticks of the first read of any member, ever (UsedDays counts from it)
//   LastRead  - UTC ticks of the latest read of any member, never moved back (LastRunDate of the next instance)
//   Counter   - the number of reads of Counter
// No member throws: when the registry fails, in-memory values are used instead.
using System;
using Microsoft.Win32;

namespace AxActiveLockLib
{
    public class AxActiveLock
    {
        const string KeyPath = @"Software\QrDisplayTrayTrial";

        readonly object sync = new object();
        bool started;
        bool loaded;       // the stored dates have been read
        DateTime firstRead;    // UTC
        DateTime lastRunDate;  // UTC, the last read before this instance's first
        int counter;

        /// <summary>The date of the previous read: the last one before this instance's first read, or now when none.</summary>
        public DateTime LastRunDate
        {
            get
            {
                lock (sync)
                {
                    Touch();
                    return lastRunDate.ToLocalTime();
                }
            }
        }

        /// <summary>Always false: this stand-in never registers.</summary>
        public bool RegisteredUser
        {
            get
            {
                lock (sync)
                {
                    Touch();
                    return false;
                }
            }
        }

        /// <summary>Counts its own reads; each read adds one, stores it and returns it.</summary>
        public int Counter
        {
            get
            {
                lock (sync)
                {
                    Touch();
                    try
                    {
                        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
                        {
                            int stored;
                            if (int.TryParse(Convert.ToString(key.GetValue("Counter")), out stored) && stored > counter)
                            {
                                counter = stored;
                            }
                            counter++;
                            key.SetValue("Counter", counter.ToString());
                            key.Flush();
                        }
                    }
                    catch
                    {
                        counter++;
                    }
                    return counter;
                }
            }
        }

        /// <summary>Whole days since the first read of any member.</summary>
        public int UsedDays
        {
            get
            {
                lock (sync)
                {
                    Touch();
                    return (int)Math.Floor((DateTime.UtcNow - firstRead).TotalDays);
                }
            }
        }

        // Runs on every read: on this instance's first read it loads the stored dates (until the
        // registry has answered once), and every read records its time as LastRead.
        void Touch()
        {
            DateTime now = DateTime.UtcNow;
            if (!started)
            {
                started = true;
                firstRead = now;
                lastRunDate = now;
            }
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
                {
                    if (!loaded)
                    {
                        DateTime stored;
                        if (ReadDate(key, "FirstRead", out stored))
                        {
                            firstRead = stored;
                        }
                        else
                        {
                            key.SetValue("FirstRead", firstRead.Ticks.ToString());
                        }
                        if (ReadDate(key, "LastRead", out stored))
                        {
                            lastRunDate = stored;
                        }
                        loaded = true;
                    }
                    // The later of the stored date and now, so a clock set back stays caught.
                    DateTime last;
                    if (!ReadDate(key, "LastRead", out last) || last < now)
                    {
                        key.SetValue("LastRead", now.Ticks.ToString());
                    }
                    key.Flush();
                }
            }
            catch
            {
                // registry unusable: keep the in-memory values
            }
        }

        static bool ReadDate(RegistryKey key, string name, out DateTime value)
        {
            long ticks;
            value = DateTime.MinValue;
            if (!long.TryParse(Convert.ToString(key.GetValue(name)), out ticks) || ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
            {
                return false;
            }
            value = new DateTime(ticks, DateTimeKind.Utc);
            return true;
        }
    }
}
