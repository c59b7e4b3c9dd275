/*
 * Runs a looping advertisement slideshow on the attached display, and separately builds
 * rounded-rectangle outlines for drawing; RunAd does not call RoundedRect. RunAd polls shared
 * GlobalStatic fields: it goes on only when displayType matches one of seven supported display
 * kinds and advertisementArray holds entries. It then waits an idle time set for the current ad
 * mode (qr, failed, pending, success, welcome or cancel) and steps through the image paths,
 * handing each existing file to ExecuteCommand. Before every image it re-reads the mode flags,
 * stopad and allowWait, so another thread changing those fields can end a cycle early.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using NAudio.Wave;
using DirectShowLib;
using System.Data.SQLite;
using System.Management;
using QrDisplayTray;
using RJCP.IO.Ports;
using RestSharp;
using System.Net.NetworkInformation;
using SuperSocket.ClientEngine;
using WebSocket4Net;
using Newtonsoft.Json;
namespace QrDisplayTray
{
    public partial class DisplayQr
    {


        /// <summary>
        /// Builds a closed outline from four quarter-circle corner arcs; GDI+ joins consecutive
        /// arcs with straight segments, so the straight edges come from the arc endpoints. For
        /// bounds (0,0,100,50) and radius 10 the 20x20 corner squares sit at (0,0), (80,0), (80,30)
        /// and (0,30). The returned GraphicsPath is disposable, and the caller owns it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Drawing2D.GraphicsPath RoundedRect(System.Drawing.Rectangle bounds, int radius)
        {
            // Each corner arc is drawn inside a square as wide as the corner circle's diameter.
            int diameter = radius * 2;
            var size = new System.Drawing.Size(diameter, diameter);
            // One rectangle is moved from corner to corner, changing a single coordinate per step,
            // so the arcs run clockwise: top-left, top-right, bottom-right, bottom-left.
            var arc = new System.Drawing.Rectangle(bounds.Location, size);
            var path = new GraphicsPath();

            // Top-left arc
            path.AddArc(arc, 180, 90);

            // Top-right arc
            arc.X = bounds.Right - diameter;
            // Angles are degrees measured clockwise from the positive x-axis, so a start of 270
            // with a 90 sweep runs from the top of this corner's circle to its right side.
            path.AddArc(arc, 270, 90);

            // Bottom-right arc
            arc.Y = bounds.Bottom - diameter;
            path.AddArc(arc, 0, 90);

            // Bottom-left arc
            arc.X = bounds.Left;
            path.AddArc(arc, 90, 90);

            // Closing the figure adds the left edge, from the end of the bottom-left arc back to
            // the start of the top-left arc.
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Loops without returning and blocks in Thread.Sleep, so it is meant to run on its own
        /// thread. Any exception inside one pass is swallowed and the loop carries on. The outer
        /// handlers end the method on ObjectDisposedException or thread abort.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunAd()
        {
            try
            {
                while (true)
                {
                    try
                    {
                        // Every pass starts with this half-second pause, so the branches below
                        // that continue without sleeping still poll at most twice a second.
                        Thread.Sleep(500);

                        // displayType is compared trimmed and lower-cased on both sides; any value
                        // outside the seven listed types idles an extra 1.5 s and polls again.
                        if (string.IsNullOrWhiteSpace(GlobalStatic.displayType))
                        {
                            Thread.Sleep(1500);
                            continue;
                        }
                        else if
                            (
                                (GlobalStatic.displayType.ToLower().Trim() != GlobalStatic.displayType_7_0_Inch_WiFi_JPEG_Image_Display.ToLower().Trim())
                                &&
                                (GlobalStatic.displayType.ToLower().Trim() != GlobalStatic.displayType_7_0_Inch_USB_JPEG_Image_Display.ToLower().Trim())
                                &&
                                (GlobalStatic.displayType.ToLower().Trim() != GlobalStatic.displayType_3_5_Inch_USB_JPEG_Image_Display.ToLower().Trim())
                                &&
                                (GlobalStatic.displayType.ToLower().Trim() != GlobalStatic.displayType_3_5_Inch_WiFi_JPEG_Image_Display.ToLower().Trim())
                                &&
                                (GlobalStatic.displayType.ToLower().Trim() != GlobalStatic.displayType_Generic_240_X_320_Pixels_Display.ToLower().Trim())
                                &&
                                (GlobalStatic.displayType.ToLower().Trim() != GlobalStatic.displayType_Generic_320_X_480_Pixels_Display.ToLower().Trim())
                                &&
                                (GlobalStatic.displayType.ToLower().Trim() != GlobalStatic.displayType_Generic_320_X_480_Pixels_Display_With_Audio.ToLower().Trim())
                            )
                        {
                            Thread.Sleep(1500);
                            continue;
                        }


                        // With no image list, or an empty one, each pass takes two seconds in all:
                        // 500 ms plus 1500 ms.
                        if (GlobalStatic.advertisementArray == null)
                        {
                            Thread.Sleep(1500);
                            continue;
                        }
                        else if (GlobalStatic.advertisementArray.Count <= 0)
                        {
                            Thread.Sleep(1500);
                            continue;
                        }
                        else if (GlobalStatic.stopad == true)
                        {
                            // While ads are stopped, only the 500 ms pause at the top of the pass
                            // applies.
                            continue;
                        }
                        else if (GlobalStatic.currentAdMode.Trim().ToLower() == "qr")
                        {
                            // Each mode has an on-flag and an idle time in seconds. When the mode
                            // is disabled, the loop goes back after 500 ms. A zero or negative
                            // time counts as one second; for example, adtimeqr = 5 waits 5000 ms
                            // before the slideshow starts. A null currentAdMode throws at Trim,
                            // and the inner catch absorbs it.
                            if (GlobalStatic.advertisementonqr == false)
                            {
                                continue;
                            }
                            else if (GlobalStatic.adtimeqr <= 0)
                            {
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                Thread.Sleep(GlobalStatic.adtimeqr * 1000);
                            }
                        }
                        else if (GlobalStatic.currentAdMode.Trim().ToLower() == "failed")
                        {
                            if (GlobalStatic.advertisementonfail == false)
                            {
                                continue;
                            }
                            else if (GlobalStatic.adtimefail <= 0)
                            {
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                Thread.Sleep(GlobalStatic.adtimefail * 1000);
                            }
                        }
                        else if (GlobalStatic.currentAdMode.Trim().ToLower() == "pending")
                        {
                            if (GlobalStatic.advertisementonpending == false)
                            {
                                continue;
                            }
                            else if (GlobalStatic.adtimepending <= 0)
                            {
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                Thread.Sleep(GlobalStatic.adtimepending * 1000);
                            }
                        }
                        else if (GlobalStatic.currentAdMode.Trim().ToLower() == "success")
                        {
                            if (GlobalStatic.advertisementonsuccess == false)
                            {
                                continue;
                            }
                            else if (GlobalStatic.adtimesuccess <= 0)
                            {
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                Thread.Sleep(GlobalStatic.adtimesuccess * 1000);
                            }
                        }
                        else if (GlobalStatic.currentAdMode.Trim().ToLower() == "welcome")
                        {
                            if (GlobalStatic.advertisementonwelcome == false)
                            {
                                continue;
                            }
                            else if (GlobalStatic.adtimewelcome <= 0)
                            {
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                Thread.Sleep(GlobalStatic.adtimewelcome * 1000);
                            }
                        }
                        else if (GlobalStatic.currentAdMode.Trim().ToLower() == "cancel")
                        {
                            if (GlobalStatic.advertisementoncancel == false)
                            {
                                continue;
                            }
                            else if (GlobalStatic.adtimecancel <= 0)
                            {
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                Thread.Sleep(GlobalStatic.adtimecancel * 1000);
                            }
                        }
                        else
                        {
                            // A mode name outside the six known ones shows no ads and rechecks
                            // after 1.5 s.
                            Thread.Sleep(1500);
                            continue;
                        }





                        // Clearing allowWait here means only a value of 1 written by another
                        // thread during this cycle can stop it at the check below.
                        GlobalStatic.allowWait = 0;
                        // Count is read again on each iteration, so changes to the list during a
                        // cycle affect how far it runs. An index that falls out of range is caught
                        // by the catch inside the loop.
                        for (int i = 0; i < GlobalStatic.advertisementArray.Count; i++)
                        {
                            try
                            {
                                // These checks repeat before every image because the mode or flags
                                // may change during the idle sleep or between images. Any match
                                // breaks out of the cycle and returns to the outer loop, skipping
                                // the between-image pause. The empty-mode check compares the
                                // untrimmed value exactly.
                                if (
                                     (GlobalStatic.currentAdMode.Trim().ToLower() == "success")
                                     &&
                                     (GlobalStatic.advertisementonsuccess == false)
                                   )
                                {
                                    break;
                                }
                                else if (
                                            (GlobalStatic.currentAdMode.Trim().ToLower() == "failed")
                                            &&
                                            (GlobalStatic.advertisementonfail == false)
                                        )
                                {
                                    break;
                                }
                                else if (
                                            (GlobalStatic.currentAdMode.Trim().ToLower() == "qr")
                                            &&
                                            (GlobalStatic.advertisementonqr == false)
                                        )
                                {
                                    break;
                                }
                                else if (
                                            (GlobalStatic.currentAdMode.Trim().ToLower() == "pending")
                                            &&
                                            (GlobalStatic.advertisementonpending == false)
                                        )
                                {
                                    break;
                                }
                                else if (
                                            (GlobalStatic.currentAdMode.Trim().ToLower() == "welcome")
                                            &&
                                            (GlobalStatic.advertisementonwelcome == false)
                                        )
                                {
                                    break;
                                }
                                else if (
                                            (GlobalStatic.currentAdMode.Trim().ToLower() == "cancel")
                                            &&
                                            (GlobalStatic.advertisementoncancel == false)
                                        )
                                {
                                    break;
                                }
                                else if (GlobalStatic.stopad == true)
                                {
                                    break;
                                }
                                else if (GlobalStatic.allowWait == 1)
                                {
                                    break;
                                }
                                else if (GlobalStatic.currentAdMode == "")
                                {
                                    break;
                                }
                                else if (File.Exists(GlobalStatic.advertisementArray[i]))
                                {
                                    // Hands the image path to ExecuteCommand under the
                                    // "displayimage" command, with every other argument empty,
                                    // null or false.
                                    ExecuteCommand(false, "displayimage", "", "", "", "", "", "", GlobalStatic.advertisementArray[i], null, false, false, false, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                                }
                            }
                            catch
                            {

                            }

                            // The pause runs after every index, including skipped files and caught
                            // exceptions. A zero or negative setting waits 2 s; for example,
                            // adtimebetweenimage = 3 waits 3000 ms.
                            if (GlobalStatic.adtimebetweenimage <= 0)
                            {
                                Thread.Sleep(2000);
                            }
                            else
                            {
                                Thread.Sleep(GlobalStatic.adtimebetweenimage * 1000);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (ObjectDisposedException)
            {

            }
            catch (ThreadAbortException)
            {
            }
            catch
            {
            }
        }

    }
}
