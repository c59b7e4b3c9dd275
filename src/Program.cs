/*
 * Starts the tray application and provides the shared serial write and read helpers. Main kills
 * other running copies, registers a disabled logon task if none exists, prepares the database and
 * runs MyCustomApplicationContext. The context's constructor checks the registration and usage
 * counters, loads settings, builds the tray menu and starts the display. The task helpers all look
 * up the same task name to stop, enable, disable, query or create it, logging failures through
 * Writer. SendByte sends to whichever serial backend GlobalStatic.serialType selects, with one
 * lock for writes, another for reads, and a shared busy flag.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32.TaskScheduler;


namespace QrDisplayTray
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // Any exception escaping the startup steps is shown in a message box and Main returns.
            try
            {
                // Errors inside KillOtherInstances are shown there and do not stop startup.
                KillOtherInstances();
                try
                {
                    // Registers the task disabled only when it does not exist yet, so a task
                    // already enabled keeps its state across starts; failures are ignored.
                    CreateTask(false);
                }catch { }

                // These create and insert calls run on every start, before the application context
                // is built.
                Database.createDatabase();
                Database.createTableParameterTbl();
                Database.createTableDQRTbl();
                Database.InsertParam();

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MyCustomApplicationContext());
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// All task helpers look up the task by this name; a task registered under another name is
        /// not found, and CreateTask would register a second one.
        /// </summary>
        public static string taskName = "QrDisplayTray";
        /// <summary>
        /// Built from the startup folder with a forward slash; this path becomes the action of the
        /// registered task.
        /// </summary>
        public static string executablePath = Application.StartupPath+"/QrDisplayTray.exe";
        /// <summary>
        /// Stops running instances only; the task stays registered and keeps its enabled state.
        /// Failures show the stack trace when showError is set and are passed to Writer in any
        /// case.
        /// </summary>
        public static void StopScheduledTask(bool showError)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    Task task = ts.GetTask(taskName);

                    // GetTask returns null when no task has that name, and then nothing happens.
                    if (task != null && task.GetInstances().Any())
                    {
                        task.Stop();
                    }
                }
            }catch(Exception ex)
            {
                if (showError)
                {
                    System.Windows.Forms.MessageBox.Show(ex.StackTrace.ToString());
                }
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "StopScheduledTask" + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }

            }
        }

        /// <summary>
        /// Turns the task off by clearing Settings.Enabled and saving with RegisterChanges; a
        /// missing or already disabled task is left untouched.
        /// </summary>
        public static void DisableScheduledTask(bool showError)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    Task task = ts.GetTask(taskName);

                    if (task != null && task.Definition.Settings.Enabled)
                    {
                        task.Definition.Settings.Enabled = false;
                        task.RegisterChanges();
                    }
                }

            }catch(Exception ex)
            {
                if (showError)
                {
                    System.Windows.Forms.MessageBox.Show(ex.StackTrace.ToString());
                }
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "DisableScheduledTask" + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }

            }
        }

        /// <summary>
        /// Returns true only when the task exists and is enabled. A missing task or any failure
        /// reading it gives false, with the failure logged but never shown.
        /// </summary>
        public static bool CheckEnableScheduledTask()
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    Task task = ts.GetTask(taskName);

                    if (task != null)
                    {
                        if (!task.Definition.Settings.Enabled)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch(Exception ex)
            {
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "EnableScheduledTask" + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// Enables an existing disabled task, or registers a new enabled one through
        /// CreateTaskWithEnable when none exists.
        /// </summary>
        public static void EnableScheduledTask(bool showError)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    Task task = ts.GetTask(taskName);

                    if (task != null)
                    {
                        if (!task.Definition.Settings.Enabled)
                        {
                            task.Definition.Settings.Enabled = true;
                            task.RegisterChanges();
                        }
                    }
                    else
                    {
                        CreateTaskWithEnable(showError);

                    }
                }
            }catch(Exception ex)
            {
                if (showError)
                {
                    System.Windows.Forms.MessageBox.Show(ex.StackTrace.ToString());
                }
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "EnableScheduledTask" + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }

            }
        }

        /// <summary>
        /// Same definition as CreateTask except that the task is registered enabled. It does
        /// nothing when a task with the name exists, even a disabled one.
        /// </summary>
        public static void CreateTaskWithEnable(bool showError)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    Task task = ts.GetTask(taskName);
                    if (task == null)
                    {
                        TaskDefinition td = ts.NewTask();

                        td.RegistrationInfo.Description = "";   // Comment or note in the task definition

                        // The highest run level makes the task start the executable elevated.
                        td.Principal.RunLevel = TaskRunLevel.Highest;


                        // A LogonTrigger with no user set fires at the logon of any user.
                        LogonTrigger t = new LogonTrigger();


                        td.Triggers.Add(t);


                        ExecAction a = new ExecAction(executablePath, null, null);
                        td.Actions.Add(a);

                        td.Settings.StartWhenAvailable = true;        // Task should run ASAP after a scheduled start is missed
                        td.Settings.AllowDemandStart = true;            // Task can be started with the Run command
                        td.Settings.StopIfGoingOnBatteries = false;     // Don't let Task stop when system switches to battery power
                        td.Settings.DisallowStartOnRemoteAppSession = false;  // Allow task to run when accessed through Remote Apps
                        td.Settings.DisallowStartIfOnBatteries = false; // Don't prevent task from starting when starting on Battery power
                        td.Settings.StopIfGoingOnBatteries = false;     // Don't automatically stop task when switching to battery power
                        td.Settings.ExecutionTimeLimit = TimeSpan.Zero; // Remove the maximum run time for the application. 
                        td.Settings.Enabled = true;
                        // Registering in the root folder is what lets GetTask in the other helpers
                        // find the task by name alone.
                        ts.RootFolder.RegisterTaskDefinition(taskName, td);
                    }

                }
            }catch(Exception ex)
            {
                if (showError)
                {
                    System.Windows.Forms.MessageBox.Show(ex.StackTrace.ToString());
                }
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "CreateTaskWithEnable" + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }

            }
        }                    
        /// <summary>
        /// Called at every start from Main. It registers the task disabled, so the program does not
        /// start at logon until EnableScheduledTask is used.
        /// </summary>
        public static void CreateTask(bool showError)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    Task task = ts.GetTask(taskName);
                    if (task == null)
                    {
                        TaskDefinition td = ts.NewTask();

                        td.RegistrationInfo.Description = "";   // Comment or note in the task definition

                        td.Principal.RunLevel = TaskRunLevel.Highest;


                        LogonTrigger t = new LogonTrigger();


                        td.Triggers.Add(t);


                        ExecAction a = new ExecAction(executablePath, null, null);
                        td.Actions.Add(a);

                        td.Settings.StartWhenAvailable = true;        // Task should run ASAP after a scheduled start is missed
                        td.Settings.AllowDemandStart = true;            // Task can be started with the Run command
                        td.Settings.StopIfGoingOnBatteries = false;     // Don't let Task stop when system switches to battery power
                        td.Settings.DisallowStartOnRemoteAppSession = false;  // Allow task to run when accessed through Remote Apps
                        td.Settings.DisallowStartIfOnBatteries = false; // Don't prevent task from starting when starting on Battery power
                        td.Settings.StopIfGoingOnBatteries = false;     // Don't automatically stop task when switching to battery power
                        td.Settings.ExecutionTimeLimit = TimeSpan.Zero; // Remove the maximum run time for the application. 
                        // Disabled at creation; only EnableScheduledTask or CreateTaskWithEnable
                        // produce an enabled task.
                        td.Settings.Enabled = false;
                        ts.RootFolder.RegisterTaskDefinition(taskName, td);
                    }

                }
            }catch(Exception ex)
            {
                if (showError)
                {
                    System.Windows.Forms.MessageBox.Show(ex.StackTrace.ToString());
                }
                try
                {
                    Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + "CreateTaskWithEnable" + ex.Message.ToString() + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace.ToString());
                }
                catch { }

            }
        }


        /// <summary>
        /// Builds the whole tray state in its constructor; Application.Run then keeps the message
        /// loop going with no main form.
        /// </summary>
        public class MyCustomApplicationContext : ApplicationContext
        {
            public MyCustomApplicationContext()
            {
                // Only the thread running the constructor gets this culture, so date and number
                // formatting on that thread follows the en-IN rules.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-IN");
                try
                {
                    try
                    {
                        // A null or disposed Dialog is replaced, because AxActiveLock1 on it is
                        // read in each step below.
                        if (GlobalStatic.Dia == null)
                        {
                            GlobalStatic.Dia = new Dialog();
                        }

                        if (GlobalStatic.Dia.IsDisposed)
                        {
                            GlobalStatic.Dia = new Dialog();
                        }

                    }
                    catch { }


                    try
                    {
                        // A last run date later than now leads to a message and Application.Exit;
                        // the constructor itself still continues with the remaining steps.
                        if (GlobalStatic.Dia.AxActiveLock1.LastRunDate > DateTime.Now)
                        {
                            System.Windows.Forms.MessageBox.Show("Software Blocked.");
                            Application.Exit();
                        }
                    }
                    catch { }

                    // Any failure reading RegisteredUser counts as unregistered.
                    try
                    {
                        GlobalStatic.isReg = GlobalStatic.Dia.AxActiveLock1.RegisteredUser;
                    }catch
                    {
                        GlobalStatic.isReg = false;
                    }

                    // Unregistered copies are blocked after more than 50 counts or more than 15
                    // used days. For example, 51 counts or 16 days sets blockSoftware, while 50
                    // counts and 15 days does not. Neither check clears the flag, so an earlier
                    // true value stays. Registered copies are always unblocked. These two reads
                    // are not guarded, so a failure here goes to the outer catch.
                    if (!GlobalStatic.isReg)
                    {
                        //check counter
                        if (GlobalStatic.Dia.AxActiveLock1.Counter > 50)
                        {
                            GlobalStatic.blockSoftware = true;
                        }

                        //check used days
                        if (GlobalStatic.Dia.AxActiveLock1.UsedDays > 15)
                        {
                            GlobalStatic.blockSoftware = true;
                        }
                    }
                    else
                    {
                        GlobalStatic.blockSoftware = false;
                    }

                    GlobalStatic.ReadParam();
                    GlobalStatic.ReadFile();


                    // The icon and menu are set up first, but the context menu is attached to the
                    // icon only at the end, after the display and StartTMS calls.
                    MyMenu.SetTrayIcon();
                    MyMenu.Set();
                    try
                    {
                        // Sends the first command in "new" mode. currentAdMode is recorded only
                        // when the call does not throw, and a failure here does not stop InitAd or
                        // StartTMS.
                        DisplayQr.ExecuteCommand(false, "new", "new", "", "", "", "", "", "", null, false, false, false, "", "","","","","","","","","","","","","",""
                            ,"","","","","","","");
                        GlobalStatic.currentAdMode = "new";
                    }catch { }
                    DisplayQr.InitAd();

                    GlobalStatic.StartTMS();

                    MyMenu.trayIcon.ContextMenu = MyMenu.contextMenu;

                }
                catch (Exception ex)
                {
                    // Any unguarded failure above shows its message, then requests exit through
                    // Application.Exit.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    try
                    {

                       
                        System.Windows.Forms.Application.Exit();

                        return;
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Kills every other process with this program's name, so this copy is the one that runs.
        /// Under the device-debug name they are killed only when more than one copy runs.
        /// </summary>
        private static void KillOtherInstances()
        {
            try
            {
                //First get the exact process name of this program. 
                String processName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;

                //when debug mode exe name is device-debug.exe
                if (processName.Split('.')[0] == "device-debug")
                {
                    //Now, let us see if there are multiple processes with the same name. 
                    if (System.Diagnostics.Process.GetProcessesByName(processName).Length > 1)
                    {
                        // The current process is matched by Id and skipped, so only the other
                        // copies are killed. A Kill that throws, for example on a process that has
                        // already ended, jumps to the catch and the remaining copies are not
                        // visited.
                        foreach (System.Diagnostics.Process pro in System.Diagnostics.Process.GetProcessesByName(processName))
                        {
                            if (pro.Id != System.Diagnostics.Process.GetCurrentProcess().Id)
                            {
                                pro.Kill();
                            }
                        }
                    }
                }else
                {
                    if (System.Diagnostics.Process.GetProcessesByName(processName).Length > 0)
                    {
                        foreach (System.Diagnostics.Process pro in System.Diagnostics.Process.GetProcessesByName(processName))
                        {
                            if (pro.Id != System.Diagnostics.Process.GetCurrentProcess().Id)
                            {
                                pro.Kill();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is reported in a message box and startup continues in Main.
                System.Windows.Forms.MessageBox.Show("MultipleInstances : " + ex.Message + Environment.NewLine + ex.StackTrace + Environment.NewLine, "Error on Checking Multiple Instances", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }


    }

    /// <summary>
    /// Wraps the active serial port for sending and receiving. Writes share _lock and reads share
    /// readlock, so one write and one read can run at the same time, while two writes or two reads
    /// cannot.
    /// </summary>
    public class SendByte
    {
        /// <summary>
        /// Updated after each write attempt, whether it succeeded or not.
        /// </summary>
        public static DateTime lastSend = new DateTime();
        public static readonly object _lock = new object();
        public static object readlock = new object();
        /// <summary>
        /// Shared by reads and writes and set without a lock, so it reports that some transfer is
        /// in progress rather than which one.
        /// </summary>
        public static bool busy = false;

        /// <summary>
        /// With serialType 1 the whole array goes out in one SerialPort.Write; any other value
        /// sends it with one WriteByte call per byte on the RJCP stream. Failures, including a null
        /// port, are swallowed.
        /// </summary>
        public static void Write(byte[] byteArray)
        {
            try
            {
                lock (_lock)
                {
                    busy = true;
                    if (GlobalStatic.serialType != 1)
                    {
                        for (int i = 0; i < byteArray.Length; i++)
                        {
                            MySerial.comSerial.WriteByte(byteArray[i]);
                        }
                    }
                    else
                    {
                        MySerialCore.comSerial.Write(byteArray, 0, byteArray.Length);
                    }
                }
            }
            catch (ThreadAbortException)
            { }
            catch (Exception)
            { }
            // Reached after success or an ordinary exception, once the lock has been released.
            lastSend = DateTime.Now;
            busy = false;
        }

        /// <summary>
        /// Sends the array in pieces of GlobalStatic.chunk bytes, sleeping chunkdelay milliseconds
        /// after each piece when chunkdelay is positive. For example, 150 bytes with chunk 64 go
        /// out as 64, 64 and 22 bytes, with offset moving 0, 64, 128, 192. chunk must be positive,
        /// because with zero nothing is written and the offset never advances.
        /// </summary>
        public static void WriteWithChunk(byte[] byteArray)
        {
            try
            {
                lock (_lock)
                {
                    busy = true;
                    if (GlobalStatic.serialType != 1)
                    {
                        int offset = 0;
                        while (offset < byteArray.Length)
                        {
                            int writeLength = Math.Min(GlobalStatic.chunk, byteArray.Length - offset);
                            MySerial.comSerial.Write(byteArray, offset, writeLength);
                            if (GlobalStatic.chunkdelay > 0)
                            {
                                System.Threading.Thread.Sleep(GlobalStatic.chunkdelay);
                            }
                            offset += GlobalStatic.chunk;
                        }
                    }
                    else
                    {
                        int offset = 0;
                        while (offset < byteArray.Length)
                        {
                            int writeLength = Math.Min(GlobalStatic.chunk, byteArray.Length - offset);
                            MySerialCore.comSerial.Write(byteArray, offset, writeLength);
                            if (GlobalStatic.chunkdelay > 0)
                            {
                                System.Threading.Thread.Sleep(GlobalStatic.chunkdelay);
                            }
                            offset += GlobalStatic.chunk;
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            { }
            catch (Exception)
            { }
            lastSend = DateTime.Now;
            busy = false;
        }


        /// <summary>
        /// WriteLine adds the port's NewLine string after the value.
        /// </summary>
        public static void Write(string value)
        {
            try
            {
                lock (_lock)
                {
                    busy = true;
                    if (GlobalStatic.serialType != 1)
                    {
                        MySerial.comSerial.WriteLine(value);
                    }
                    else
                    {
                        MySerialCore.comSerial.WriteLine(value);
                    }
                }
            }
            catch (ThreadAbortException)
            { }
            catch (Exception)
            { }
            lastSend = DateTime.Now;
            busy = false;
        }

        public static void WriteWithoutNewLine(string value)
        {
            try
            {
                lock (_lock)
                {
                    busy = true;
                    if (GlobalStatic.serialType != 1)
                    {
                        MySerial.comSerial.Write(value);
                    }
                    else
                    {
                        MySerialCore.comSerial.Write(value);
                    }
                }
            }
            catch (ThreadAbortException)
            { }
            catch (Exception)
            { }
            lastSend = DateTime.Now;
            busy = false;
        }


        /// <summary>
        /// Blocks until the port delivers a full line or ReadTimeout expires. Any failure,
        /// including a timeout or a closed or null port, returns an empty string, so callers cannot
        /// tell a failure from an empty line.
        /// </summary>
        public static string read()
        {
            try
            {
                lock (readlock)
                {
                    busy = true;
                    String line = "";
                    if (GlobalStatic.serialType != 1)
                    {
                        line = (MySerial.comSerial.ReadLine());
                    }
                    else
                    {
                        line = (MySerialCore.comSerial.ReadLine());
                    }
                    busy = false;
                    return line;
                }   
            }catch(System.ObjectDisposedException)
            {
                busy = false;
                return "";
            }
            catch (System.Threading.ThreadAbortException)
            {
                busy = false;
                return "";
            }
            catch
            {
                busy = false;
                return "";
            }
        }


        /// <summary>
        /// Returns whatever text is already buffered without waiting, or an empty string on any
        /// failure.
        /// </summary>
        public static string readAll()
        {
            try
            {
                lock (readlock)
                {
                    busy = true;
                    String line = "";
                    if (GlobalStatic.serialType != 1)
                    {
                        line = (MySerial.comSerial.ReadExisting());
                    }
                    else
                    {
                        line = (MySerialCore.comSerial.ReadExisting());
                    }
                    busy = false;
                    return line;
                }
            }
            catch (System.ObjectDisposedException)
            {
                busy = false;
                return "";
            }
            catch (System.Threading.ThreadAbortException)
            {
                busy = false;
                return "";
            }
            catch
            {
                busy = false;
                return "";
            }
        }
    }
}
