/*
 * Speaks a configured announcement for an event type on a background thread. SpeechAsync takes the
 * phrase template and the on/off switch for that type from GlobalStatic and fills in {amount}. It
 * then turns the gender and age settings into voice hints and speaks through a fresh
 * SpeechSynthesizer. The shared lock GlobalStatic._lockSpeech lets only one announcement play at a
 * time, so calls made while one is speaking wait on pool threads. Callers get no completion
 * signal, and exceptions are caught and dropped.
 */
using System;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace QrDisplayTray
{

    public class VoiceService
    {
        /// <summary>
        /// As async void, it returns to the caller at the await and cannot be awaited. The catches
        /// below keep exceptions from escaping to the caller's context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void SpeechAsync(string type,string amount)
        {
            // Covers exceptions that reach the await; they are all dropped without logging.
            try
            {
                //{type} is qr, success, fail, pending, welcome, cancel
                await Task.Run(() =>
                {
                    // The lock is held through the whole Speak call, so a second announcement
                    // starts only when the first has finished. The early returns inside release
                    // it.
                    lock (GlobalStatic._lockSpeech)
                    {
                        string speechText = "";
                        // The type is compared trimmed and case-insensitive. A disabled switch, or
                        // a type not listed, returns without speaking.
                        if (type.ToLower().Trim() == "qr")
                        {
                            if (!GlobalStatic.voiceqr)
                            {
                                return;
                            }
                            speechText = GlobalStatic.voiceqrgrammer;
                            // Braces not followed by digits are literal in .NET regex, so this
                            // replaces every {amount}, in any letter case, with the amount text:
                            // "Paid {amount}" with "50" gives "Paid 50". A null amount makes
                            // Regex.Replace throw, and nothing is spoken.
                            speechText = Regex.Replace(speechText,
                     "{amount}", amount, RegexOptions.IgnoreCase);
                        }
                        else if (type.ToLower().Trim() == "success")
                        {
                            if (!GlobalStatic.voicesuccess)
                            {
                                return;
                            }
                            speechText = GlobalStatic.voicesuccessgrammer;
                            speechText = Regex.Replace(speechText,
                     "{amount}", amount, RegexOptions.IgnoreCase);
                        }
                        else if (type.ToLower().Trim() == "fail")
                        {
                            if (!GlobalStatic.voicefail)
                            {
                                return;
                            }
                            speechText = GlobalStatic.voicefailgrammer;
                            speechText = Regex.Replace(speechText,
                     "{amount}", amount, RegexOptions.IgnoreCase);
                        }
                        else if (type.ToLower().Trim() == "pending")
                        {
                            if (!GlobalStatic.voicepending)
                            {
                                return;
                            }
                            speechText = GlobalStatic.voicependinggrammer;
                            speechText = Regex.Replace(speechText,
                     "{amount}", amount, RegexOptions.IgnoreCase);
                        }
                        else if (type.ToLower().Trim() == "welcome")
                        {
                            if (!GlobalStatic.voicewelcome)
                            {
                                return;
                            }
                            speechText = GlobalStatic.voicewelcomegrammer;
                            speechText = Regex.Replace(speechText,
                     "{amount}", amount, RegexOptions.IgnoreCase);
                        }
                        else if (type.ToLower().Trim() == "cancel")
                        {
                            if (!GlobalStatic.voicecancel)
                            {
                                return;
                            }
                            speechText = GlobalStatic.voicecancelgrammer;
                            speechText = Regex.Replace(speechText,
                     "{amount}", amount, RegexOptions.IgnoreCase);
                        }
                        else
                        {
                            return;
                        }
                        // The same gender and age mapping as in TextToMp3, with female and adult
                        // as defaults for unrecognised settings.
                        VoiceGender voiceGenderValue = VoiceGender.Female;
                        if (GlobalStatic.voicegender.Trim().ToLower() == "female")
                        {
                            voiceGenderValue = VoiceGender.Female;
                        }
                        else if (GlobalStatic.voicegender.Trim().ToLower() == "male")
                        {
                            voiceGenderValue = VoiceGender.Male;
                        }
                        else if (GlobalStatic.voicegender.Trim().ToLower() == "neutral")
                        {
                            voiceGenderValue = VoiceGender.Neutral;
                        }
                        else if (GlobalStatic.voicegender.Trim().ToLower() == "notset")
                        {
                            voiceGenderValue = VoiceGender.NotSet;
                        }

                        VoiceAge voiceAgeValue = VoiceAge.Adult;
                        if (GlobalStatic.voiceage.Trim().ToLower() == "adult")
                        {
                            voiceAgeValue = VoiceAge.Adult;
                        }
                        else if (GlobalStatic.voiceage.Trim().ToLower() == "child")
                        {
                            voiceAgeValue = VoiceAge.Child;
                        }
                        else if (GlobalStatic.voiceage.Trim().ToLower() == "notset")
                        {
                            voiceAgeValue = VoiceAge.NotSet;
                        }
                        else if (GlobalStatic.voiceage.Trim().ToLower() == "senior")
                        {
                            voiceAgeValue = VoiceAge.Senior;
                        }
                        else if (GlobalStatic.voiceage.Trim().ToLower() == "teen")
                        {
                            voiceAgeValue = VoiceAge.Teen;
                        }
                        // A new synthesizer per call, disposed afterwards. Unlike TextToMp3, this
                        // one also sets Volume and speaks to the default audio output.
                        using (SpeechSynthesizer voice = new SpeechSynthesizer())
                        {
                            voice.Rate = GlobalStatic.voicerate;
                            voice.Volume = GlobalStatic.voicevolume;
                            voice.SelectVoiceByHints(voiceGenderValue, voiceAgeValue);
                            // An empty or blank template skips Speak, so a configured but empty
                            // phrase stays silent.
                            if (!string.IsNullOrWhiteSpace(speechText))
                            {
                                voice.Speak(speechText);
                            }
                        }
                    }
                }).CancelAfter(18000*1000);
            }
            catch (ThreadAbortException tx)
            {
            }
            catch (Exception ex)
            {
            }
            catch { }
        }

    }
}
