/*
 * Static helpers that turn burn-engine values into display text: sizes in KB, sector counts as
 * clock times, a drive's supported media, drive-busy and progress messages, and shortened paths.
 * Size, media, busy and progress text comes from WPF application resources looked up by key
 * through LoadString, so Application.Current must exist and the keys must be present; each
 * resource is a format that receives the values built here. The sector and second conversions
 * share one rate constant, and the time formatters round partial seconds up through
 * SectorsToSeconds. Name cleaning, FormatTime and TruncatePath work on plain strings and need no
 * resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Sonic.PluginFramework;
using System.Windows;
using System.Windows.Controls;
using Valletra.WPF.Windows;
using Valletra.WPF.Windows.Controls;
using System.Xml.Serialization;
using System.Globalization;
using UTrace = Sonic.UTrace.UTrace;

namespace Valletra.RCPlugin.RcBurnSupport
{
    public class DiscTaskHelper
    {
        /// <summary>
        /// Rate for converting sector counts to whole seconds and back; both conversions below use
        /// it.
        /// </summary>
        private const long SECTORS_PER_SECOND = 75;

        /// <summary>
        /// Picks the largest unit the size reaches, dividing by 1024 per step, and formats the
        /// value with the requested number of decimals before passing it to that unit's resource
        /// format. Example: 1536 KB with one decimal is 1536 / 1024 = 1.5, so the RcsMB format
        /// receives "1.5". Sizes under 1024 KB pass the raw count with no decimal formatting.
        /// </summary>
        public static string FormatKB(long sizeInKB, int decimalPlaces)
        {
            String returnString;

            // A freshly created NumberFormatInfo uses invariant separators, so the N format gives
            // a period and comma grouping whatever the user's culture; only the decimal digit
            // count is changed.
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalDigits = decimalPlaces;

            if (sizeInKB < 1024)
            {
                returnString = LoadString("RcsKB", sizeInKB);
            }
            else if (sizeInKB < (1024 * 1024))
            {
                returnString = LoadString("RcsMB", string.Format(nfi, "{0:N}", (float)sizeInKB / 1024.0f));
            }
            else if (sizeInKB < (1024 * 1024 * 1024))
            {
                returnString = LoadString("RcsGB", String.Format(nfi, "{0:N}", (float)sizeInKB / (1024.0f * 1024.0f)));
            }
            else
            {
                returnString = LoadString("RcsTB", String.Format(nfi, "{0:N}", (float)sizeInKB / (1024.0f * 1024.0f * 1024.0f)));
            }

            return returnString;
        }

        /// <summary>
        /// Default overload with one decimal place.
        /// </summary>
        public static string FormatKB(long sizeInKB)
        {
            return FormatKB(sizeInKB, 1);
        }

        /// <summary>
        /// Rounds the sector count up to whole seconds, then formats as h:mm:ss from one hour
        /// upward, otherwise as m:ss with unpadded minutes. Example: 9000 sectors is 120 seconds,
        /// giving "2:00"; 277500 sectors is 3700 seconds, giving "1:01:40".
        /// </summary>
        public static string FormatTime(int sectors)
        {
            // Narrowing to int cannot overflow here, since an int sector count gives at most about
            // 28.6 million seconds.
            int seconds = (int)DiscTaskHelper.SectorsToSeconds(sectors);
            
            if (seconds / 3600 > 0)
            {
                return String.Format("{0}:{1:D2}:{2:D2}", seconds / 3600, (seconds % 3600) / 60, seconds % 60);
            }

            return String.Format("{0}:{1:D2}", seconds / 60, seconds % 60);
        }

        /// <summary>
        /// Same formatting as the int overload, kept in long throughout.
        /// </summary>
        public static string FormatTime(long sectors)
        {
            long seconds = DiscTaskHelper.SectorsToSeconds(sectors);

            if (seconds / 3600 > 0)
            {
                return String.Format("{0}:{1:D2}:{2:D2}", seconds / 3600, (seconds % 3600) / 60, seconds % 60);
            }

            return String.Format("{0}:{1:D2}", seconds / 60, seconds % 60);
        }

        /// <summary>
        /// Ceiling division, so any partial second counts as a full one. Example: 76 sectors has
        /// remainder 1, is raised to 150 and yields 2 seconds; 75 yields 1 and 0 yields 0.
        /// </summary>
        public static long SectorsToSeconds(long sectors)
        {
            long sec = sectors;
            long remainder = sectors % SECTORS_PER_SECOND;

            if (remainder != 0)
            {
                sec += (SECTORS_PER_SECOND - remainder);
            }

            return sec / SECTORS_PER_SECOND;
        }

        /// <summary>
        /// Exact inverse only for whole seconds, since SectorsToSeconds rounds up.
        /// </summary>
        public static long SecondsToSectors(long seconds)
        {
            return (seconds * SECTORS_PER_SECOND);
        }

        /// <summary>
        /// Tests each media flag of the drive in a fixed order, from CD through the DVD types to
        /// BD, and joins the matching resource names with commas, so the order of the list never
        /// depends on the flag values.
        /// </summary>
        public static string GetSupportedMediaString(RCEngineLib.DrivePx drive)
        {
            StringBuilder media = new StringBuilder();

            if ((drive.SupportedMedia & RCEngineLib.MediaType.MEDIATYPE_CDR) != 0)
            {
                media = AppendStringToList(media, LoadString("RcsMPT_CDR"));
            }

            if ((drive.SupportedMedia & RCEngineLib.MediaType.MEDIATYPE_CDRW) != 0)
            {
                media = AppendStringToList(media, LoadString("RcsMPT_CDRW"));
            }

            if ((drive.SupportedMedia & RCEngineLib.MediaType.MEDIATYPE_DVDDASHR) != 0)
            {
                media = AppendStringToList(media, LoadString("RcsMPT_DVDMR"));
            }

            if ((drive.SupportedMedia & RCEngineLib.MediaType.MEDIATYPE_DVDDASHRW) != 0)
            {
                media = AppendStringToList(media, LoadString("RcsMPT_DVDMRW"));
            }

            if ((drive.SupportedMedia & RCEngineLib.MediaType.MEDIATYPE_DVDPLUSR) != 0)
            {
                media = AppendStringToList(media, LoadString("RcsMPT_DVDPR"));
            }

            if ((drive.SupportedMedia & RCEngineLib.MediaType.MEDIATYPE_DVDPLUSRW) != 0)
            {
                media = AppendStringToList(media, LoadString("RcsMPT_DVDPRW"));
            }

            if ((drive.SupportedMedia & RCEngineLib.MediaType.MEDIATYPE_DVDDASHR_DL) != 0)
            {
                media = AppendStringToList(media, LoadString("RcsMPT_DVDR9"));
            }

            if ((drive.SupportedMedia & RCEngineLib.MediaType.MEDIATYPE_DVDPLUSR_DL) != 0)
            {
                media = AppendStringToList(media, LoadString("RcsMPT_DVDPR9"));
            }

            if ((drive.SupportedMedia & RCEngineLib.MediaType.MEDIATYPE_DVDRAM) != 0)
            {
                media = AppendStringToList(media, LoadString("RcsMPT_DVDRAM"));
            }

            if ((drive.SupportedMedia & RCEngineLib.MediaType.MEDIATYPE_BD_R) != 0)
            {
                media = AppendStringToList(media, LoadString("RcsMPT_BDR"));
            }

            if ((drive.SupportedMedia & RCEngineLib.MediaType.MEDIATYPE_BD_RE) != 0)
            {
                media = AppendStringToList(media, LoadString("RcsMPT_BDRE"));
            }

            // With no recognised flag the builder is still empty, so the unknown text is placed
            // inside the same outer format rather than an empty list.
            if (string.IsNullOrEmpty(media.ToString()))
            {
                media.Append(LoadString("RcsUnknown"));
            }

            // The builder is passed as a format argument, so its current text is inserted through
            // ToString.
            return LoadString("RcsSupportedMedia", media);
        }

        /// <summary>
        /// Mutates and returns the same builder; a separator is added only when it already holds
        /// text, so the first item has no leading comma.
        /// </summary>
        public static StringBuilder AppendStringToList(StringBuilder inString, string AppendString)
        {
            if (!string.IsNullOrEmpty(inString.ToString()))
            {
                inString.Append(", ");
            }

            return inString.Append(AppendString);
        }

        /// <summary>
        /// FindResource throws when the key is absent, and the cast throws if the resource is not a
        /// string.
        /// </summary>
        public static string LoadString(object resourceKey)
        {
            return (string)Application.Current.FindResource(resourceKey);
        }

        /// <summary>
        /// Applies composite formatting to the resource with the given arguments; a null or empty
        /// resource yields an empty string instead of reaching AppendFormat. A call with only a key
        /// binds to the overload above, not to this one.
        /// </summary>
        public static string LoadString(object resourceKey, params object[] args)
        {
            StringBuilder sBuilder = new StringBuilder();

            string format = (string)Application.Current.FindResource(resourceKey);

            if (!string.IsNullOrEmpty(format))
            {
                sBuilder.AppendFormat(format, args);
            }

            return sBuilder.ToString();
        }

        /// <summary>
        /// Names the drive and the time left only when the drive reports itself unavailable and
        /// both texts are non-empty; in every other case, including when IsAvailable returns true,
        /// the generic busy text is used. Any exception is traced and an empty string is returned.
        /// </summary>
        public static string CreateDriveBusyString(RCEngineLib.DiscTaskPx task)
        {
            StringBuilder sBuilder = new StringBuilder();

            try
            {
                string running_time_left;

                if (!task.drive.IsAvailable(out running_time_left) && !string.IsNullOrEmpty(task.drive.Description) && !string.IsNullOrEmpty(running_time_left))
                {
                    sBuilder.Append(LoadString("RcsErrorDriveBusy", task.drive.Description, running_time_left));
                }
                else
                {
                    sBuilder.Append(LoadString("RcsErrorDriveBusyByUnknown"));
                }
            }
            catch (Exception e)
            {
                UTrace.TraceOut.Error(e);
            }

            return sBuilder.ToString();
        }

        /// <summary>
        /// Removes each character that Path reports as invalid in a file name, one Replace per
        /// character; the input must not be null.
        /// </summary>
        public static string TrimBadFileNameChars(string instring)
        {
            char[] InvalidChars = Path.GetInvalidFileNameChars();

            foreach (char invalid_char_key in InvalidChars)
            {
                instring = instring.Replace(string.Format("{0}", invalid_char_key), "");
            }

            return instring;
        }

        /// <summary>
        /// Same as above with the invalid path characters, so directory separators are kept, unlike
        /// in TrimBadFileNameChars.
        /// </summary>
        public static string TrimBadPathChars(string instring)
        {
            char[] InvalidChars = Path.GetInvalidPathChars();

            foreach (char invalid_char_key in InvalidChars)
            {
                instring = instring.Replace(string.Format("{0}", invalid_char_key), "");
            }

            return instring;
        }

        /// <summary>
        /// Fills the progress format with four arguments in order: current size and total size,
        /// each cast to long and formatted by FormatKB, then the raw Current and total counts.
        /// </summary>
        public static string FormatProgressTextKB(RCEngineLib.TaskProgressPx progress)
        {
            return LoadString("RcsProgressKB", FormatKB((long)progress.CurrentKB), FormatKB((long)progress.TotalKB), progress.Current, progress.total);
        }

        /// <summary>
        /// Shortens a backslash-separated path by one segment per call: segments equal to "..." are
        /// ignored and the middle remaining one is replaced with "...". Example: "C:\a\b\c" has
        /// four segments and becomes "C:\...\b\c"; passing that back gives "C:\...\c", then
        /// "...\c". With one segment left the text itself is cut, and with none the result is null.
        /// </summary>
        public static string TruncatePath(string inPath)
        {
            string outString = null;

            // Split the inPath into an array named words.
            string[] words = inPath.Split('\\');

            // Empty segments from doubled or trailing backslashes are counted as valid here.
            int nValidPathEntries = 0;

            // count the valid entries
            foreach (string currentWord in words)
            {
                if (currentWord != "...")
                {
                    nValidPathEntries++;
                }
            }

            {
                if (nValidPathEntries > 1)
                {
                    string[] truncatedArray = new string[nValidPathEntries];

                    int index = 0;
                    // populate an array with only valid entries
                    foreach (string currentWord in words)
                    {
                        if (currentWord != "...")
                        {
                            // Figure out if we should replace part of the path with an elipse.

                            if (((nValidPathEntries / 2) + (nValidPathEntries % 2)) != (index + 1))
                            {
                                // Reached for every valid segment except the one at position
                                // ceil(n / 2), counted from one: n = 4 replaces the second
                                // segment, n = 5 the third, n = 2 the first.
                                truncatedArray[index] = currentWord;
                            }
                            else
                            {
                                truncatedArray[index] = "...";
                            }

                            // Counts only valid segments, so it stays aligned with the slots of
                            // truncatedArray.
                            index++;
                        }
                    }

                    // Finally, reconstruct the path
                    StringBuilder pathBuilder = new StringBuilder();
                    // Restarted at one so a separator follows every segment except the last.
                    index = 1;
                    foreach (string currentWord in truncatedArray)
                    {
                        if (index < nValidPathEntries)
                        {
                            pathBuilder.AppendFormat("{0}{1}", currentWord, Path.DirectorySeparatorChar);
                        }
                        else
                        {
                            pathBuilder.Append(currentWord);
                        }

                        index++;
                    }

                    outString = pathBuilder.ToString();
                }
                else
                {
                    // Zero or one valid segment remains: take the first segment that is not "...".
                    // An empty input gives one empty segment and ends as "...".
                    foreach (string currentWord in words)
                    {
                        if (currentWord != "...")
                        {
                            outString = currentWord;
                            break;
                        }
                    }

                    // We can't find anything to return, so go home.
                    if (outString == null)
                    {
                        return null;
                    }

                    // With a leading "...", dropping index 3 removes the character after the dots.
                    // Otherwise the first four characters are replaced by "...", and a name
                    // shorter than that becomes "..." alone.
                    if (outString.StartsWith("..."))
                    {
                        outString = outString.Remove(3, 1);
                    }
                    else
                    {
                        outString = "..." + outString.Remove(0, Math.Min(4, outString.Length));
                    }
                }

                return outString;
            }
        }
    }
}
