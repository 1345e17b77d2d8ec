/*
 * Scans Revit journal files line by line and pulls out command text, a size number for an add-in's
 * command, or whether a TempWSControl add-in was last enabled for an add-in identifier. Each
 * public method opens the file read-only with shared read/write access, so a journal that is still
 * being written can be read. Each method keys off marker text such as "Jrn.Command" or the
 * TempWSControl.addin load and unload lines. Each returns an empty string, 0 or false when nothing
 * matches or parsing throws. GetCommandHashCode uses GetActualHashKey to get the identifier out of
 * a command line and GetIntegerFromString to turn a size with a unit suffix into a number.
 */
using System.IO;
using System;
using System.Collections.Generic;

namespace TELBEZO.HIVE.PAL.Revit
    {
    internal partial class JournalReader
        {
        /// <summary>
        /// Returns a slice of the line that follows the first line containing "Jrn.Command", so the
        /// first command in the journal decides the result. Returns an empty string when there is
        /// no such line or when any read or slicing step throws.
        /// </summary>
        public static string CheckJournalForInvalidCommand(string file, string addInIdentifier)
            {
            try
                {
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader sr = new StreamReader(fs))
                    {
                    while (!sr.EndOfStream)
                        {
                        string line = sr.ReadLine();
                        if (line.Contains("Jrn.Command"))
                            {
                            // The text comes from the next line, not the matching one; if the
                            // match is the last line, ReadLine returns null, Trim throws and the
                            // catch returns an empty string.
                            string x = sr.ReadLine().Trim();
                            // IndexOf gives the position of the opening quote of the first ","
                            // pair, so +1 starts the cut at its comma; if the pair is absent, -1 +
                            // 1 starts the cut at 0.
                            int firstQuote = x.IndexOf("\",\"") + 1;
                            // The end is 5 characters past the start of the last ,"tooltip; if
                            // that text is absent the end is 4, and an end before the start makes
                            // Substring throw, which lands in the catch.
                            int lastQuote = x.LastIndexOf(",\"tooltip") + 5;
                            var sub = x.Substring(firstQuote, lastQuote - firstQuote);
                            return sub;
                            }
                        }
                    return "";
                    }
                }
            catch
                {
                // This will probably crash due to a read conflict between multiple addins - so don't write to log,
                // because the addin is probably ok and the journal didn't get interpreted right.
                return "";
                }
            }

        #region Get Command Hash Code
        /// <summary>
        /// Finds the first "Jrn.Command" line whose extracted identifier equals addInIdentifier,
        /// then reads forward to the next line containing ", NoAdmin" and converts the size text at
        /// its end to an integer. Returns 0 when no command matches, when another Jrn.Command line
        /// appears first, or on any exception, including running out of lines, where ReadLine
        /// yields null.
        /// </summary>
        public static int GetCommandHashCode(string file, string addInIdentifier)
            {
            int result = 0;
            string appInformation = string.Empty;
            try
                {
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader sr = new StreamReader(fs))
                    {
                    while (!sr.EndOfStream)
                        {
                        string line = sr.ReadLine();
                        if (line.Contains("Jrn.Command"))
                            {
                            // The key is cut from the last Jrn.Command up to ",\"tooltip", so it
                            // ends with the identifier's closing quote; GetActualHashKey drops the
                            // final character and keeps what follows the last quote.
                            int firstQuote = line.LastIndexOf("Jrn.Command");
                            int lastQuote = line.LastIndexOf(",\"tooltip");
                            // Substring throws if ,"tooltip is missing (lastQuote is -1) or comes
                            // before the last Jrn.Command; the catch then returns 0 for the whole
                            // scan instead of skipping just this line.
                            string hashKey = line.Substring(firstQuote, lastQuote - firstQuote);
                            if (GetActualHashKey(hashKey) == addInIdentifier)
                                {
                                appInformation = "";
                                // Starting from an empty string makes the loop run at least once;
                                // stopping at a new Jrn.Command keeps the size from being read out
                                // of another command's block.
                                while (!appInformation.Contains(", NoAdmin") )
                                    {
                                    appInformation = sr.ReadLine().Trim();
                                    if (appInformation.Contains("Jrn.Command"))
                                        {
                                        return 0;
                                        }
                                    }
                                firstQuote = appInformation.LastIndexOf("\",\"");
                                // The +3 skips the "," separator itself; for a line ending in
                                // ","12KB" the text is 12KB, which GetIntegerFromString turns into
                                // 12288.
                                string sizeText = appInformation.Substring(firstQuote+3).Trim().TrimEnd('"');
                                result = GetIntegerFromString(sizeText);
                                return result;
                                }
                            }
                        }
                    return 0;
                    }
                }
            catch
                {
                // This will probably crash due to a read conflict between multiple addins - so don't write to log,
                // because the addin is probably ok and the journal didn't get interpreted right.
                return 0;
                }
            }
        #endregion


        #region Check Journal For WorkshareControl
        /// <summary>
        /// Reports whether the TempWSControl add-in was last seen enabled for addInIdentifier. Each
        /// load block for that identifier records whether it mentions "WSCtrlEnableDiffusion", each
        /// unload records false, and the last such event in the journal wins. Returns false when no
        /// event names the identifier or when reading throws.
        /// </summary>
        public static bool CheckJournalForWorkshareControlD(string file, string addInIdentifier)
            {
            // Only ever keyed by addInIdentifier, so it holds at most one entry, overwritten by
            // each later event.
            Dictionary<string, bool> myDict = new Dictionary<string, bool>();
            bool isWorkshared = false;
            string controlName = "";
            string x = "";
            try
                {
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader sr = new StreamReader(fs))
                    {
                    while (!sr.EndOfStream)
                        {
                        string line = sr.ReadLine();
                        // Markers are compared after trimming, so surrounding whitespace on the
                        // journal line is ignored, but the rest must match exactly.
                        if (line.Trim() == "' Loading TempWSControl.addin ...")
                            {
                            x = sr.ReadLine().Trim();
                            // Joins the following trimmed lines onto x until the text contains
                            // "<CommandId>", so the diffusion check covers the whole block; if the
                            // file ends first, ReadLine returns null and Trim throws into the
                            // catch.
                            while (!x.Contains("<CommandId>"))
                                {
                                x = x + sr.ReadLine().Trim();
                                }
                            if (x.Contains("WSCtrlEnableDiffusion"))
                                {
                                isWorkshared = true;
                                }
                            else
                                {
                                isWorkshared = false;
                                }
                            // The name comes from the line after the one that closed the block:
                            // its first 11 characters are dropped, then trailing quotes and
                            // whitespace; a line shorter than 11 characters throws into the catch.
                            controlName = sr.ReadLine().Trim().Substring(11);

                            controlName = controlName.TrimEnd(new char[] { '"' });
                            controlName = controlName.Trim();
                            // EndsWith lets a longer name still match, and the name is then
                            // replaced by addInIdentifier so that every event uses the same key.
                            if (controlName.EndsWith(addInIdentifier))
                                {
                                controlName = addInIdentifier;
                                if (myDict.ContainsKey(controlName))
                                    {
                                    myDict[controlName] = isWorkshared;
                                    }
                                else
                                    {
                                    myDict.Add(controlName, isWorkshared);
                                    }
                                }
                            }

                        // Check for disabled
                        else if (line.Trim() == "' Unloading TempWSControl.addin ...")
                            {
                            // Same name extraction as in the load case, but only the first 3
                            // characters are dropped.
                            controlName = sr.ReadLine().Trim().Substring(3);
                            controlName = controlName.TrimEnd(new char[] { '"' });
                            controlName = controlName.Trim();
                            if (controlName.EndsWith(addInIdentifier))
                                {
                                controlName = addInIdentifier;
                                if (myDict.ContainsKey(controlName))
                                    {
                                    myDict.Remove(controlName);
                                    }
                                // A later unload overrides any earlier load, so the result becomes
                                // false even after an enabled load.
                                myDict.Add(controlName, false);
                                }
                            }
                        }
                    }
                // The only key ever added is addInIdentifier, so a non-empty dictionary always
                // contains it and this lookup cannot miss.
                if (myDict.Count > 0)
                    {
                    return myDict[addInIdentifier];
                    }
                else
                    {
                    return false;
                    }
                }
            catch (System.Exception )
                {
                // we can get exceptions if reading when open...  ignore it, but return false.
                return false;
                }
            }

        /// <summary>
        /// Returns the text between the last double quote and the final character of raw; for raw
        /// ending in "MyId" it yields MyId. Gives an empty string when no quote remains, when the
        /// only quote is the first character, or when raw is empty and Substring throws.
        /// </summary>
        static string GetActualHashKey(string raw)
            {
            try
                {
                // Trim off the closing quote
                raw = raw.Substring(0, raw.Length - 1);
                int lastQuote = raw.LastIndexOf("\"");
                string result = string.Empty;
                if (lastQuote > 0)
                    {
                    result = raw.Substring(lastQuote + 1);
                    }
                return result;
                }
            catch
                {
                return "";
                }
            }

        /// <summary>
        /// Treats the last two characters as a unit suffix and the rest as a base-10 integer:
        /// "12KB" gives 12288 and "3MB" gives 3145728. With any other suffix the number is returned
        /// unscaled, with those two characters still removed. Strings shorter than two characters,
        /// or with a non-numeric prefix, end in the catch and return 0.
        /// </summary>
        static int GetIntegerFromString(string value)
            {
            try
                {
                string mult = value.Substring(value.Length - 2);
                int firstpart = Convert.ToInt32(value.Substring(0, value.Length - 2));
                switch (mult)
                    {
                    case "KB":
                        firstpart = firstpart * 1024;
                        break;
                    case "MB":
                        firstpart = firstpart * 1024 * 1024;
                        break;
                    case "GB":
                        firstpart = firstpart* 1024*1024*1024;
                        break;
                    }

                return firstpart;
                }
            catch
                {
                return 0;
                }
            }
        #endregion
        }
    }
