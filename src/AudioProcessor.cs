/*
 * Plays an audio file through one of three back ends, chosen by the shared setting
 * GlobalStatic.audioDriver after trimming and lowercasing it. Each back end keeps its player
 * objects in static fields on GlobalStatic, so one call first stops and releases whatever the
 * previous call left there and then creates fresh objects. Playback keeps running after the method
 * returns. A started file is logged through CentralTMSProcessor.InsertLog with a separator line,
 * any exception during the attempt is logged instead, and failures in logging itself are
 * swallowed.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using WMPLib;
using DirectShowLib;
using NAudio.Wave;

namespace QrDisplayTray
{
    public class AudioProcessor
    {
        /// <summary>
        /// If the driver setting matches none of "wmp", "naudio" or "directshow", nothing plays and
        /// nothing is logged; a null setting throws at Trim and is logged as a playback error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void PlayAudio(string filePath)
        {
            try
            {
                // A missing file is not an error: nothing plays and nothing is logged.
                if (File.Exists(filePath))
                {
                    // Use audio driver and player to play the audio file
                    if (GlobalStatic.audioDriver.Trim().ToLower() == "wmp")
                    {
                        // Windows Media Player approach
                        try
                        {
                            // Any earlier player is stopped and released first; errors here are
                            // ignored so a stale or broken player never blocks the new one.
                            if (GlobalStatic.player != null)
                            {
                                GlobalStatic.player.controls.stop();
                                Marshal.ReleaseComObject(GlobalStatic.player);
                            }
                        }
                        catch
                        {
                            // Ignore errors if player is not playing
                        }

                        // The new player is stored in the shared field so the next call can find
                        // and release it.
                        GlobalStatic.player = new WindowsMediaPlayer();
                        GlobalStatic.player.URL = filePath;
                        GlobalStatic.player.controls.play();
                    }
                    else if (GlobalStatic.audioDriver.Trim().ToLower() == "naudio")
                    {
                        // NAudio approach
                        try
                        {
                            if (GlobalStatic.waveOut != null)
                            {
                                // Output is stopped before its reader is disposed. The reader is
                                // disposed only when a previous output exists.
                                GlobalStatic.waveOut.Stop();
                                GlobalStatic.waveOut.Dispose();
                                GlobalStatic.audioFileReader.Dispose();
                            }
                        }
                        catch
                        {
                            // Ignore errors if waveOut is not playing
                        }

                        // Init must precede Play. The reader stays in a static field because the
                        // next call disposes it.
                        GlobalStatic.waveOut = new WaveOutEvent();
                        GlobalStatic.audioFileReader = new AudioFileReader(filePath);
                        GlobalStatic.waveOut.Init(GlobalStatic.audioFileReader);
                        GlobalStatic.waveOut.Play();
                    }
                    else if (GlobalStatic.audioDriver.Trim().ToLower() == "directshow")
                    {
                        // DirectShow approach
                        try
                        {
                            if (GlobalStatic.mediaControl != null)
                            {
                                GlobalStatic.mediaControl.Stop();
                                // Only the graph builder is released; mediaControl is the same
                                // filter graph object reached through a different interface.
                                Marshal.ReleaseComObject(GlobalStatic.graphBuilder);
                            }
                        }
                        catch
                        {
                            // Ignore errors if mediaControl is not running
                        }

                        GlobalStatic.graphBuilder = new FilterGraph() as IGraphBuilder;
                        GlobalStatic.mediaControl = GlobalStatic.graphBuilder as IMediaControl;
                        // RenderFile builds the filter chain for the file, and Run then starts it
                        // without blocking.
                        GlobalStatic.graphBuilder.RenderFile(filePath, null);
                        GlobalStatic.mediaControl.Run();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }

                // Log the played file
                try
                {
                    // Logging happens only after one of the three back ends has started playback.
                    CentralTMSProcessor.InsertLog(DateTime.Now + " QR CODE Generated Played File: " + filePath + Environment.NewLine);
                    CentralTMSProcessor.InsertLog("----------------------------------");
                }
                catch
                {
                    // Ignore errors if logging fails
                }
            }
            catch (Exception ex)
            {
                // Log the error
                try
                {
                    // Only the exception message is logged, not its stack trace.
                    CentralTMSProcessor.InsertLog(DateTime.Now + " ERROR Playing File: " + filePath + " - " + ex.Message + Environment.NewLine);
                    CentralTMSProcessor.InsertLog("----------------------------------");
                }
                catch
                {
                    // Ignore errors if logging fails
                }
            }
        }
    }
}
