/*
 * Appends log text to per-day files. Write adds an entry to a file in the user's temp folder.
 * AmazonLog first checks the GlobalStatic.amazoncallbacklog flag; when it is true, it adds an
 * entry to a text file under the app's Devices\CallBackLog folder and can also add a row of
 * request and response timings to a CSV file beside it. Each method holds its own static lock
 * while writing, so calls to the same method from different threads in this process do not
 * interleave. Both catch every exception, so a logging failure is not raised to the caller.
 */
using Microsoft.Win32.TaskScheduler;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Protocol;
using NAudio.Lame;
using NAudio.Wave;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QrDisplayTray.Model;
using QrDisplayTray.Properties;
using RestSharp;
using RJCP.IO.Ports;
using System;
using System.Data.SQLite;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace QrDisplayTray
{
    /// <summary>
    /// Static logging helpers; the class holds no instance state.
    /// </summary>
    public class Writer
    {

        /// <summary>
        /// Serialises Write calls so two threads cannot append to the temp log file at once; it
        /// does not coordinate with other processes.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Appends the text, preceded by a line break, to a file named by today's date as day, full
        /// month name and four-digit year in the current culture, so one file collects a whole
        /// day's entries; any failure, such as a locked file, is dropped silently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Write(string WriteString)
        {
            try
            {
                lock (_lock)
                {
                    // GetTempPath returns a path that ends in a separator, so the file name can be
                    // joined by plain concatenation.
                    string tempFolder = Path.GetTempPath();
                    File.AppendAllText(tempFolder + DateTime.Now.Date.ToString("dd-MMMM-yyyy") + ".txt", Environment.NewLine + WriteString);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// A lock separate from _lock, so callback logging and general logging never wait on each
        /// other.
        /// </summary>
        private static readonly object _amazonLogLock = new object();

        /// <summary>
        /// Writes WriteString to the day's .txt log. When insertCsv is true, it also adds a CSV row
        /// of type, orderId, both timestamps, the elapsed time in seconds and in milliseconds, and
        /// status; request and response are used only for that row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AmazonLog(string WriteString, bool insertCsv, string type, string orderId, DateTime request, DateTime response, string status)
        {
            try
            {
                // The date string is taken once, so the .txt and .csv written by one call share
                // the same day even if the call runs across midnight.
                var datestr = DateTime.Now.Date.ToString("dd-MMMM-yyyy");
                // When the global flag is false, nothing is created or written.
                if (GlobalStatic.amazoncallbacklog == false)
                    return;
                lock (_amazonLogLock)
                {


                    // Granting the current user modify rights happens only when the folder is
                    // first created. If that step fails, the folder is still used with its
                    // inherited permissions.
                    if (!Directory.Exists(Application.StartupPath + @"\Devices\CallBackLog\"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + @"\Devices\CallBackLog\");
                        try
                        {
                            // Create a new DirectoryInfo object.
                            DirectoryInfo dInfo = new DirectoryInfo(Application.StartupPath + @"\Devices\CallBackLog\");
                            // Get a DirectorySecurity object that represents the 
                            // current security settings.
                            DirectorySecurity dSecurity =
                                dInfo.GetAccessControl();

                            // Add the FileSystemAccessRule to the security settings.
                            dSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User,
                                FileSystemRights.Modify,
                                InheritanceFlags.ContainerInherit |
                                InheritanceFlags.ObjectInherit,
                                PropagationFlags.NoPropagateInherit,
                                AccessControlType.Allow));

                            // Set the new access settings.
                            dInfo.SetAccessControl(dSecurity);
                        }
                        catch { }
                    }
                    File.AppendAllText(Application.StartupPath + @"\Devices\CallBackLog\" + datestr + ".txt", Environment.NewLine + WriteString);
                    if (insertCsv)
                    {
                        // -1 stays in place if the subtraction throws, so the row is still written
                        // with a sentinel duration.
                        double totalseconds = -1;
                        double totalMilliseconds = -1;
                        try
                        {
                            // Example: a request at 10:00:00.000 and a response at 10:00:01.500
                            // give 1.5 seconds and 1500 milliseconds; a response earlier than the
                            // request gives negative values.
                            var duration = response - request;
                            totalseconds = duration.TotalSeconds;
                            totalMilliseconds = duration.TotalMilliseconds;
                        }
                        catch
                        {

                        }
                        // The header is written only when the day's CSV does not exist yet, so
                        // each daily file gets it once, as its first line.
                        if (!File.Exists(Application.StartupPath + @"\Devices\CallBackLog\" + datestr + ".csv"))
                        {
                            StringBuilder headerrow = new StringBuilder();
                            headerrow.Append("Type");
                            headerrow.Append(",");
                            headerrow.Append("OrderId");
                            headerrow.Append(",");
                            headerrow.Append("Request");
                            headerrow.Append(",");
                            headerrow.Append("Response");
                            headerrow.Append(",");
                            headerrow.Append("Duration");
                            headerrow.Append(",");
                            headerrow.Append("Duration in ms");
                            headerrow.Append(",");
                            headerrow.Append("Status");
                            headerrow.Append(",");
                            // Every header field, the last one included, is followed by a comma,
                            // matching the data rows, which end the same way.
                            headerrow.Append(Environment.NewLine);
                            File.AppendAllText(Application.StartupPath + @"\Devices\CallBackLog\" + datestr + ".csv", headerrow.ToString());
                        }
                        StringBuilder sb = new StringBuilder();
                        sb.Append(type); sb.Append(",");
                        sb.Append(orderId); sb.Append(",");
                        // The "HH" format is a 24-hour clock, so 01:00 and 13:00 print apart.
                        // Commas and line breaks are stripped so a value cannot split a CSV cell.
                        sb.AppendFormat("{0}", request.ToString("yyyy-MM-dd HH:mm:ss.fffffff").Replace(",", "").Replace("\r", "").Replace(Environment.NewLine, "").Replace("\r", ""));
                        sb.Append(",");
                        sb.AppendFormat("{0}", response.ToString("yyyy-MM-dd HH:mm:ss.fffffff").Replace(",", "").Replace("\r", "").Replace(Environment.NewLine, "").Replace("\r", ""));
                        sb.Append(",");
                        // The invariant culture writes a decimal point whatever the machine's
                        // culture, so 1.5 stays 1.5.
                        sb.AppendFormat("{0}", totalseconds.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(",", "").Replace("\r", "").Replace(Environment.NewLine, "").Replace("\r", ""));
                        sb.Append(",");
                        sb.AppendFormat("{0}", totalMilliseconds.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(",", "").Replace("\r", "").Replace(Environment.NewLine, "").Replace("\r", ""));
                        sb.Append(",");
                        sb.Append(status);
                        sb.Append(",");
                        sb.Append(Environment.NewLine);
                        File.AppendAllText(Application.StartupPath + @"\Devices\CallBackLog\" + datestr + ".csv", sb.ToString());
                    }
                }
            }
            catch
            {

            }
        }

    }
}
