/*
 * Strips and restores the contents of a wire material's temperature ratings in a Revit document:
 * correction factors, insulation types and wire sizes. Each helper finds the material by name
 * through GetWireMaterialType, walks its TemperatureRatings, and does its work inside a
 * SubTransaction, so a Transaction must already be open on the document. The removal helpers take
 * entries out, in some cases keeping those listed in an options dictionary keyed by rating name.
 * The add helpers put listed insulation types back, or copy temperature ratings and correction
 * factors from a source document into a destination one. Errors are written to Debug output and
 * swallowed rather than thrown.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    internal static partial class DocumentExtensions
    {
        /// <summary>
        /// Temporarily remove Correction Factors from the specified Wire Type
        /// </summary>
        /// <param name="doc">the family document</param>
        /// <param name="wireType">the wire type name</param>
        private static void RemoveCorrectionFactors(Document doc, string wireType)
        {
            Debug.WriteLine("  --(start)[RemoveCorrectionFactors]--");
            // The sub-transaction groups every removal made for this material, so the outer catch
            // can undo them all as one step.
            using (SubTransaction subTrans = new SubTransaction(doc))
            {
                try
                {
                    subTrans.Start();

                    // If the lookup yields null, reading TemperatureRatings throws. The outer
                    // catch then logs the error and rolls back, so nothing is removed.
                    WireMaterialType wireMaterialType = GetWireMaterialType(doc, wireType);
                    foreach (TemperatureRatingType temp in wireMaterialType.TemperatureRatings)
                    {
                        // There are two nested guards. An error while reading a rating's factor
                        // set is logged with the rating name, and an error inside the factor loop
                        // is logged generically. Either way the loop moves on to the next rating.
                        try
                        {
                            CorrectionFactorSet cfs = temp.CorrectionFactors;
                            try
                            {
                                foreach (CorrectionFactor cf in cfs)
                                {
                                    //remove the correction factor
                                    if (cf.Factor != 0)
                                    {
                                        // Only factors with a nonzero Factor are removed; an entry
                                        // whose Factor is exactly 0 stays in the set. For example,
                                        // factors 0.94, 0 and 0.88 would leave just the 0 entry.
                                        Debug.WriteLine(string.Format("  Removing Correction Factor of {0} ({1})", temp.Name, cf.Factor));
                                        temp.RemoveCorrectionFactor(cf);
                                    }
                                }
                            }
                            catch
                            {
                                Debug.WriteLine("  Error removing Correction Factor");
                            }
                        }
                        catch
                        {
                            Debug.WriteLine("  Error removing Correction Factor from temp rating " + temp.Name);
                        }

                    }

                    // Commit runs even when individual ratings failed, because the per-rating
                    // catches absorb those errors. Only an exception raised outside them reaches
                    // the rollback below.
                    subTrans.Commit();

                }
                catch (Exception ex)
                {
                    Debug.WriteLine("  Error removing Correction Factor");
                    Debug.WriteLine(ex.Message ?? "");
                    // RollBack undoes every change made since Start, so a failure at this level
                    // leaves the material's ratings as they were.
                    subTrans.RollBack();
                }
            }

            Debug.WriteLine("");
            Debug.WriteLine("  --(end)[RemoveCorrectionFactors]--");
        }

        /// <summary>
        /// Temporarily remove Insulation Types from the specified Wire Type
        /// </summary>
        /// <param name="doc">the family document</param>
        /// <param name="wireType">the wire type name</param>
        private static void RemoveInsulationTypes(Document doc, string wireType, Dictionary<string, string> dicWireOptions)
        {
            Debug.WriteLine("  --(start)[RemoveInsulationTypes]--");
            using (SubTransaction subTrans = new SubTransaction(doc))
            {
                try
                {
                    // Remove InsulationTypes of current wiretype.
                    subTrans.Start();

                    // A missing material is tolerated here: the block is skipped and the empty
                    // sub-transaction is still committed.
                    WireMaterialType wireMaterialType = GetWireMaterialType(doc, wireType);
                    if (wireMaterialType != null)
                    {
                        foreach (TemperatureRatingType temp in wireMaterialType.TemperatureRatings)
                        {
                            string tempValues = string.Empty;
                            // dicWireOptions maps a rating name to a string of insulation names,
                            // each wrapped in semicolons. hasTemp records whether this rating has
                            // an entry at all, which decides which branch below removes a type.
                            bool hasTemp = dicWireOptions.ContainsKey(temp.Name);
                            if (hasTemp)
                            {
                                tempValues = dicWireOptions[temp.Name];
                            }

                            foreach (InsulationType ins in temp.InsulationTypes)
                            {
                                try
                                {
                                    // CanBeDeleted gates every removal in this loop; a type that
                                    // reports false is only logged.
                                    if (ins.CanBeDeleted)
                                    {
                                        // When the rating has an entry, a type is kept only if ';'
                                        // + its name + ';' occurs in the value. For a value of
                                        // ';A;B;', type A is kept and type C is removed if not in
                                        // use. The surrounding semicolons stop a name like A from
                                        // matching inside AB.
                                        if (hasTemp && !tempValues.Contains(@";" + ins.Name + @";"))
                                        {
                                            Debug.WriteLine("  Removing Insulation Type that is not part of document [" + temp.Name + "][" + ins.Name);

                                            // Double check we can still remove - Type
                                            if (!ins.IsInUse)
                                            {
                                                temp.RemoveInsulationType(ins);
                                            }
                                            else
                                            {
                                                Debug.WriteLine("  Type is in use so cannot remove: [" + temp.Name + "][" + ins.Name);
                                            }
                                        }
                                        else
                                        {
                                            // This branch runs when the rating has no dictionary
                                            // entry, and also when its entry lists the type. In
                                            // both cases the type is removed without the IsInUse
                                            // check made in the branch above.
                                            Debug.WriteLine("  Removing Insulation Type: [" + temp.Name + "][" + ins.Name);
                                            temp.RemoveInsulationType(ins);
                                        }
                                    }
                                    else
                                    {
                                        Debug.WriteLine("  Type cannot be deleted: [" + temp.Name + "][" + ins.Name);
                                    }
                                }
                                catch
                                {
                                    // A failure on one insulation type is logged and the loop
                                    // continues with the next, so the sub-transaction still
                                    // commits the other removals.
                                    Debug.WriteLine("  Error removing Insulation Type: [" + temp.Name + "][" + ins.Name);
                                }

                            }
                        }

                    }
                    subTrans.Commit();

                }
                catch (Exception ex)
                {
                    Debug.WriteLine("  Error removing Insulation Type");
                    Debug.WriteLine(ex.Message ?? "");
                    // Only exceptions outside the per-type catches land here, and the rollback
                    // discards every removal made for this material.
                    subTrans.RollBack();
                }
            }

            Debug.WriteLine("");
            Debug.WriteLine("  --(end)[RemoveInsulationTypes]--");
        }

        /// <summary>
        /// Temporarily remove Wire Sizes from the specified Wire Type
        /// </summary>
        /// <param name="doc">the family document</param>
        /// <param name="wireType">the wire type name</param>
        private static void RemoveWireSizes(Document doc, string wireType)
        {
            Debug.WriteLine("  --(start)[RemoveWireSizes]--");
            using (SubTransaction subTrans = new SubTransaction(doc))
            {
                try
                {
                    subTrans.Start();

                    // As with insulation types, a missing material just skips the loop and commits
                    // an empty sub-transaction.
                    WireMaterialType wireMaterialType = GetWireMaterialType(doc, wireType);
                    if (wireMaterialType != null)
                    {
                        foreach (TemperatureRatingType temp in wireMaterialType.TemperatureRatings)
                        {
                            foreach (WireSize size in temp.WireSizes)
                            {
                                try
                                {
                                    //remove the size
                                    if (size.Ampacity != 0)
                                    {
                                        // Without an options dictionary, every size with a nonzero
                                        // Ampacity is removed from every rating. Sizes with
                                        // Ampacity 0 stay in place.
                                        Debug.WriteLine(string.Format("  Removing Wire Size that is not part of document {0}({1})({2})", temp.Name, size.Size, size.Ampacity));
                                        temp.RemoveWireSize(size);
                                    }
                                }
                                catch
                                {
                                    // A size that cannot be removed is logged and skipped; the
                                    // remaining sizes and ratings are still processed.
                                    Debug.WriteLine(string.Format("  Error removing Wire Size {0}({1})({2})", temp.Name, size.Size, size.Ampacity));
                                }

                            }
                        }

                    }
                    subTrans.Commit();

                }
                catch (Exception ex)
                {
                    Debug.WriteLine(@"  Error removing Wire Sizes");
                    Debug.WriteLine(ex.Message ?? "");
                    subTrans.RollBack();
                }
            }

            Debug.WriteLine("");
            Debug.WriteLine("  --(end)[RemoveWireSizes]--");
        }

        /// <summary>
        /// Temporarily remove Wire Sizes from the specified Wire Type
        /// </summary>
        /// <param name="doc">the family document</param>
        /// <param name="wireType">the wire type name</param>
        private static void RemoveWireSizes(Document doc, string wireType, Dictionary<string, string> dicWireOptions)
        {
            Debug.WriteLine("  --(start)[RemoveWireSizes]--");
            using (SubTransaction subTrans = new SubTransaction(doc))
            {
                try
                {
                    subTrans.Start();

                    WireMaterialType wireMaterialType = GetWireMaterialType(doc, wireType);
                    if (wireMaterialType != null)
                    {
                        foreach (TemperatureRatingType temp in wireMaterialType.TemperatureRatings)
                        {
                            string tempValues = string.Empty;
                            // Here the dictionary value holds wire size strings wrapped in
                            // semicolons, keyed by rating name. A rating with no entry keeps all
                            // its sizes, unlike in the two-argument overload.
                            bool hasTemp = dicWireOptions.ContainsKey(temp.Name);
                            if (hasTemp)
                            {
                                tempValues = dicWireOptions[temp.Name];
                            }

                            foreach (WireSize size in temp.WireSizes)
                            {
                                try
                                {
                                    //remove the size
                                    if (size.Ampacity != 0)
                                    {
                                        // Size is trimmed before matching, so ' 10 ' is looked up
                                        // as ';10;'. With a value of ';8;10;' that size is kept,
                                        // while a size of 12 with nonzero ampacity is removed.
                                        // Sizes with Ampacity 0 are never removed here.
                                        if (hasTemp && !tempValues.Contains(@";" + size.Size.Trim() + @";"))
                                        {
                                            Debug.WriteLine(string.Format("  Removing Wire Size that is not part of document: [{0}][{1}][{2}]", temp.Name, size.Size, size.Ampacity));
                                            temp.RemoveWireSize(size);
                                        }
                                    }
                                }
                                catch
                                {
                                    Debug.WriteLine(string.Format("  Error removing Wire Size {0}({1})({2})", temp.Name, size.Size, size.Ampacity));
                                }

                            }
                        }

                    }
                    subTrans.Commit();

                }
                catch (Exception ex)
                {
                    Debug.WriteLine(@"  Error removing Wire Sizes");
                    Debug.WriteLine(ex.Message ?? "");
                    // The rollback undoes every size removed in this call, not only the one that
                    // was being handled when the error occurred.
                    subTrans.RollBack();
                }
            }

            Debug.WriteLine("");
            Debug.WriteLine("  --(end)[RemoveWireSizes]--");
        }

        /// <summary>
        /// Find out if a temperature rating of the given name exists, otherwise add a new one.
        /// </summary>
        /// <param name="srcDoc">The source document</param>
        /// <param name="destDoc">The document for which we want to add a new temperature rating type.</param>
        /// <param name="wireType">The wire type to which we want to add the temperature rating</param>
        /// <param name="curWireType">The name of the current wire type</param>
        /// <param name="rating">New temperature rating to be added onto doc, if it doesn't already exist.</param>
        private static TemperatureRatingType SafeAddTempType(Document srcDoc, Document destDoc, WireType wireType, string curWireType, TemperatureRatingType rating)
        {
            Debug.WriteLine("  --(start)[SafeAddTempType]--");

            // temp is overwritten on each pass, so the method returns the rating handled last:
            // either the existing destination match or the one just added. It stays null when no
            // pass sets it, for example when the source material is not found.
            TemperatureRatingType temp = null;
            WireMaterialType wireMaterial = GetWireMaterialType(srcDoc, curWireType);
            // Both materials are looked up by the same name, each in its own document.
            // TemperatureExists below matches source ratings against the destination material.
            WireMaterialType wireMaterialDst = GetWireMaterialType(destDoc, curWireType);

            // Make sure we found the source material
            if (wireMaterial != null)
            {
                using (SubTransaction subTrans = new SubTransaction(destDoc))
                {
                    try
                    {
                        subTrans.Start();

                        // Every source rating is matched in the destination, and missing ones are
                        // created. After the loop, the destination holds a counterpart for each
                        // source rating whose add succeeded.
                        foreach (TemperatureRatingType curTemp in wireMaterial.TemperatureRatings)
                        {
                            // Any error for one rating is swallowed without logging, so the
                            // remaining ratings are still processed.
                            try
                            {
                                //see if temprating is already there
                                TemperatureRatingType retTemp = wireMaterialDst.TemperatureExists(curTemp);
                                if (retTemp == null)
                                {
                                    // Each add gets its own nested sub-transaction. A failed
                                    // AddTemperatureRatingType rolls back only that add, while the
                                    // outer sub-transaction carries on with the other ratings.
                                    using (SubTransaction subWTTrans = new SubTransaction(destDoc))
                                    {
                                        try
                                        {
                                            Debug.WriteLine("  Need to Add Temperature rating to doc [" + ((Element)curTemp).Name);

                                            subWTTrans.Start();
                                            // The new rating takes the source rating's name and is
                                            // given the rating argument, which is the same object
                                            // for every add made in this call.
                                            temp = wireMaterialDst.AddTemperatureRatingType(((Element)curTemp).Name, rating);
                                            subWTTrans.Commit();
                                        }
                                        catch
                                        {
                                            subWTTrans.RollBack();
                                        }

                                    }

                                }
                                else
                                {
                                    Debug.WriteLine("  Found Matching Temp [" + ((Element)retTemp).Name);
                                    temp = retTemp;
                                }
                            }
                            catch
                            {
                            }

                        }

                        subTrans.Commit();

                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine("[DocExt][SafeAddTempType] ");
                        Debug.WriteLine(ex.Message ?? "");
                        subTrans.RollBack();
                    }
                }
            }

            Debug.WriteLine("");
            Debug.WriteLine("  --(end)[SafeAddTempType]--");

            return temp;
        }

        /// <summary>
        /// Re-add the listed Insulation Types to the specified Wire Type
        /// </summary>
        /// <param name="doc">the family document</param>
        /// <param name="wireType">the wire type name</param>
        private static void AddInsulationTypes(Document doc, string wireType, Dictionary<string, string> dicWireOptions)
        {
            Debug.WriteLine("  --(start)[RemoveWireTypes]--");
            // The material is looked up before any sub-transaction is created, so a missing
            // material skips the sub-transaction entirely.
            WireMaterialType wireMaterialType = GetWireMaterialType(doc, wireType);
            if (wireMaterialType != null)
            {
                using (SubTransaction subTrans = new SubTransaction(doc))
                {
                    try
                    {
                        subTrans.Start();

                        foreach (TemperatureRatingType temp in wireMaterialType.TemperatureRatings)
                        {
                            try
                            {
                                // Only ratings with an entry in dicWireOptions are touched. The
                                // entry is split into separate names by ConvertToList.
                                if (dicWireOptions.ContainsKey(temp.Name))
                                {
                                    foreach (string type in dicWireOptions[temp.Name].ConvertToList())
                                    {
                                        Debug.WriteLine("  Removing Insulation Type that is not part of document [" + temp.Name + "][" + type);

                                        try
                                        {
                                            // in case it can't be added
                                            if (!temp.IsInsulationInValidTypes(type))
                                            {
                                                // A name is added only when IsInsulationInValidTypes
                                                // returns false for it. A failed add is logged and
                                                // the next name is tried.
                                                temp.AddInsulationType(type);
                                            }
                                        }
                                        catch
                                        {
                                            Debug.WriteLine("  Error re-adding Insulation Type [" + temp.Name + "][" + type);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }

                        // Commit keeps every insulation type that was added, including those added
                        // before a later name failed.
                        subTrans.Commit();

                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine("  Error re-adding Insulation Type");
                        Debug.WriteLine(ex.Message ?? "");
                        subTrans.RollBack();
                    }
                }
            }

            Debug.WriteLine("");
            Debug.WriteLine("  --(end)[RemoveWireTypes]--");
        }       

        /// <summary>
        /// Convert the supplied "Dictionary String Value" from Insulation Types into a list
        /// </summary>
        /// <param name="val">the string value to convert</param>
        /// <returns>a list of insulation types</returns>
        private static List<string> ConvertToList(this string val)
        {
            // Drops the first and last characters, whatever they are, then splits on '|'. For
            // example, the 7-character '(A|B|C)' gives Substring(1, 5) = 'A|B|C' and the list A,
            // B, C. A 2-character value yields a list holding one empty string. A shorter value
            // makes Substring throw ArgumentOutOfRangeException, and a null value throws
            // NullReferenceException.
            return val.Substring(1, val.Length - 2).Split('|').ToList();
        }

        /// <summary>
        /// Return the Insulation Type for the specified wire data
        /// </summary>
        /// <param name="doc">the family document</param>
        /// <param name="wireType">the wire type name</param>
        /// <param name="tempRating">the temperature rating name</param>
        /// <param name="insulationType">the insulation type name</param>
        /// <returns></returns>
        private static InsulationType GetInsulationType(Document doc, string wireType, string tempRating, string insulationType)
        {
            Debug.WriteLine("  --(start)[GetInsulationType]--");
            // retVal stays null unless a rating named tempRating holds an insulation type named
            // insulationType.
            InsulationType retVal = null;

            WireMaterialType wireMaterialType = GetWireMaterialType(doc, wireType);
            if (wireMaterialType != null)
            {
                // The outer loop visits every rating even after a match, because the break below
                // leaves only the inner loop. If two ratings share the name, the match from the
                // later one is returned.
                foreach (TemperatureRatingType temp in wireMaterialType.TemperatureRatings)
                {
                    try
                    {
                        if (((Element)temp).Name == tempRating)
                        {
                            foreach (InsulationType insType in temp.InsulationTypes)
                            {
                                // Null entries in the insulation collection are skipped rather
                                // than compared by name.
                                if (insType != null)
                                {
                                    if (((Element)insType).Name == insulationType)
                                    {
                                        retVal = insType;
                                        break;
                                    }
                                }
                            }
                        }

                        // This line is logged for every rating visited, whether or not it matched.
                        // An exception while examining a rating is caught below, and the search
                        // moves on to the next rating.
                        Debug.WriteLine("  Getting Insulation Type  Retrieving Wire Type [" + ((Element)temp).Name);
                    }
                    catch
                    {
                        Debug.WriteLine("  Error Getting Insulation Type [" + ((Element)temp).Name);
                    }
                }
            }

            Debug.WriteLine("");
            Debug.WriteLine("  --(end)[GetInsulationType]--");

            return retVal;
        }

        /// <summary>
        /// Copy Correction Factors from the specified document to the other
        /// </summary>
        /// <param name="srcDoc">the orignal family document</param>
        /// <param name="destDoc">the new family document</param>
        /// <param name="wireType">the wire type name to use for replace</param>
        private static void AddCorrectionFactors(Document srcDoc, Document destDoc, string wireType)
        {
            Debug.WriteLine("  --(start)[AddCorrectionFactors]--");

            using (SubTransaction subTrans = new SubTransaction(destDoc))
            {
                try
                {
                    subTrans.Start();

                    // Source and destination materials share the name wireType. If either one is
                    // missing, nothing is copied, but the empty sub-transaction still commits.
                    WireMaterialType wireMaterialType = GetWireMaterialType(srcDoc, wireType);
                    WireMaterialType wireMaterialTypeDst = GetWireMaterialType(destDoc, wireType);

                    if (wireMaterialTypeDst != null && wireMaterialType != null)
                    {
                        foreach (TemperatureRatingType temp in wireMaterialType.TemperatureRatings)
                        {
                            try
                            {
                                // A source rating's factors are copied only if TemperatureExists
                                // finds a matching rating in the destination. SafeAddTempType is
                                // the helper here that creates missing ratings.
                                TemperatureRatingType tempFind = wireMaterialTypeDst.TemperatureExists(temp);
                                if (tempFind != null)
                                {
                                    foreach (CorrectionFactor cf in temp.CorrectionFactors)
                                    {
                                        try
                                        {
                                            //add the correction factor
                                            Debug.WriteLine(string.Format("  Adding Correction Factor [{0}] Temp: {1} Factor: {2}", ((Element)tempFind).Name, cf.Temperature, cf.Factor));
                                            // A new factor is built in the destination from the
                                            // source factor's Temperature and Factor, including
                                            // factors of 0. One failing add is logged and the rest
                                            // continue.
                                            tempFind.AddCorrectionFactor(cf.Temperature, cf.Factor);
                                        }
                                        catch
                                        {
                                            Debug.WriteLine(string.Format("  Error adding Correction Factor {0}", cf.Factor));
                                        }
                                    }
                                }
                            }
                            catch
                            {

                            }


                        }
                    }

                    // Commit keeps whatever factors were added, even if some ratings or factors
                    // failed inside their own catches.
                    subTrans.Commit();

                }
                catch (Exception ex)
                {
                    Debug.WriteLine("  Error adding Correction Factor");
                    Debug.WriteLine(ex.Message ?? "");
                    subTrans.RollBack();
                }
            }

            Debug.WriteLine("");
            Debug.WriteLine("  --(end)[AddCorrectionFactors]--");
        }

    }
}
