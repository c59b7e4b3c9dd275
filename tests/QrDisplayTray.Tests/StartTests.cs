using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QrDisplayTray.Tests
{
    public class StartTests : IDisposable
    {
        // The start's trial check sets blockSoftware, which the listener reads, once this
        // machine's trial is used up. The other classes drive their parts without the start, so
        // the flag is put back as it was, like the settings each class puts back.
        private readonly bool oldBlock = GlobalStatic.blockSoftware;

        public void Dispose()
        {
            GlobalStatic.blockSoftware = oldBlock;
        }

        /// <summary>
        /// Main's database calls, then the start context: the tray icon shows with the menu
        /// MyMenu.Set builds.
        /// </summary>
        [Fact]
        public void StartShowsTheTrayIconWithItsMenu()
        {
            Database.createDatabase();
            Database.createTableParameterTbl();
            Database.createTableDQRTbl();
            Database.InsertParam();
            new Program.MyCustomApplicationContext();

            Assert.True(MyMenu.trayIcon.Visible);
            string[] items = MyMenu.trayIcon.ContextMenu.MenuItems.Cast<MenuItem>().Select(i => i.Text).ToArray();
            Assert.Equal(new[] { "Product", "Setting", "Com Port Setting", "Volume Control", "Central TMS", "Advertisement On Screen", "Voice QR Response", "D-QR Loader On Screen", "Start && Stop Listener", "Records History", "Exit" }, items);
            Assert.Equal(new[] { "Register...", "UnRegister...", typeof(Program).Assembly.GetName().Version.ToString(3) }, MyMenu.productMenuItem.MenuItems.Cast<MenuItem>().Select(i => i.Text));
            Assert.False(MyMenu.unRegisterMenuItem.Enabled);
        }

        /// <summary>
        /// Each voice, advertisement and D-QR item flips its flag and its check mark.
        /// </summary>
        [Fact]
        public void ToggleItemsFlipTheirSettings()
        {
            MyMenu.Set();
            var toggles = new (MenuItem item, System.Func<bool> flag)[]
            {
                (MyMenu.voiceQrMenuItem, () => GlobalStatic.voiceqr), (MyMenu.voiceFailMenuItem, () => GlobalStatic.voicefail),
                (MyMenu.advertisementSuccessMenuItem, () => GlobalStatic.advertisementonsuccess), (MyMenu.advertisementCancelMenuItem, () => GlobalStatic.advertisementoncancel),
                (MyMenu.dqrLoaderPendingMenuItem, () => GlobalStatic.dqrpending), (MyMenu.dqrLoaderWelcomeMenuItem, () => GlobalStatic.dqrwelcome),
            };
            foreach (var toggle in toggles)
            {
                bool before = toggle.flag();
                toggle.item.PerformClick();
                Assert.Equal(!before, toggle.flag());
                Assert.Equal(!before, toggle.item.Checked);
                toggle.item.PerformClick();
                Assert.Equal(before, toggle.flag());
            }
        }

        /// <summary>
        /// Auto Start flips the flag and reports the write of the setting, which fails here, the
        /// database being inert.
        /// </summary>
        [Fact]
        public void AutoStartFlipsTheFlagAndReportsTheFailedWrite()
        {
            MyMenu.Set();
            bool before = MyMenu.autoStartMenuItem.Checked;
            using (MessageBoxes boxes = new MessageBoxes())
            {
                MyMenu.autoStartMenuItem.PerformClick();
                Assert.Equal(!before, GlobalStatic.autoStart);
                Assert.Equal(!before, MyMenu.autoStartMenuItem.Checked);
                Assert.Equal(new[] { "Something went wrong while updating Auto start" }, boxes.Texts);
                MyMenu.autoStartMenuItem.PerformClick();
            }
        }

        /// <summary>
        /// A right click on the tray icon refreshes Records History from the display layer's records.
        /// </summary>
        [Fact]
        public void RightClickListsTheRecordsHistory()
        {
            MyMenu.SetTrayIcon();
            GlobalStatic.AddRecord("Generic 320 X 480 Pixels Display - bytes length: 307200");
            typeof(MyMenu).GetMethod("TrayIcon_MouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { MyMenu.trayIcon, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0) });
            Assert.Contains("Generic 320 X 480 Pixels Display - bytes length: 307200", MyMenu.recordsHistoryMenuItem.MenuItems.Cast<MenuItem>().Select(i => i.Text));
        }
    }
}
