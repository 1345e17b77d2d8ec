using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using TELBEZO.Revit.Configuration;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    /// <summary>
    /// This class has extension methods for the Document class.
    /// </summary>
    static partial class DocumentExtensions
    {
        #region Private methods
        /// <summary>
        /// Wire material management
        /// </summary>
        /// <param name="standardsDoc"></param>
        /// <param name="projectDoc"></param>
        /// <param name="standardsWire"></param>
        /// <param name="strWireMaterialType"></param>
        private static void ManageWireMaterial(Document standardsDoc, Document projectDoc, WireType standardsWire, String strWireMaterialType)
        {
            Log("Wire Material");
            // A SubTransaction has to run inside a transaction that is already open on projectDoc,
            // so Start() on the next lines fails if the caller has not opened one.
            using (SubTransaction st = new SubTransaction(projectDoc))
            {
                try
                {
                    st.Start();

                    // Get wire material type
                    WireMaterialType standardsWireMaterial = GetWireMaterialType(standardsDoc, strWireMaterialType);
                    WireMaterialType projectWireMaterialType = GetWireMaterialType(projectDoc, strWireMaterialType);

                    // Go through Revit standards
                    if (projectWireMaterialType != null && standardsWireMaterial != null)
                    {
                        // Go through all temperature ratings
                        foreach (TemperatureRatingType standardsTemperature in standardsWireMaterial.TemperatureRatings)
                        {
                            // Errors for a single temperature rating are swallowed here. One bad
                            // rating skips only its own wire sizes and does not roll back the
                            // ratings already processed.
                            try
                            {
                                // Get project temperature rating
                                TemperatureRatingType projectTemperature = (TemperatureRatingType)GetTemperatureRatingTypeByName(projectWireMaterialType, standardsTemperature);

                                // Go through all wire ampacities
                                if (projectTemperature != null)
                                {
                                    foreach (WireSize ampacity in standardsTemperature.WireSizes)
                                    {
                                        // The catch below isolates each wire size. If one
                                        // AddWireSize call throws, the loop moves on to the next
                                        // size instead of unwinding to the rollback.
                                        try
                                        {
                                            // See whether ampacity exists
                                            if (!DoesWiresizeExist(projectWireMaterialType, standardsTemperature.Name, ampacity.Size))
                                            {
                                                Log(string.Format("Adding ampacity: {0}", ampacity.Ampacity));
                                                // The size, ampacity and diameter are copied
                                                // unchanged from the standards entry. A standards
                                                // rating "60" with size "12" becomes size "12" under
                                                // project rating "60".
                                                projectTemperature.AddWireSize(ampacity.Size, ampacity.Ampacity, (ampacity.Diameter));
                                            }
                                        }
                                        catch
                                        {
                                            Log(string.Format("Not adding wire size: {0}", ampacity.Ampacity));
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                continue;
                            }

                        }
                    }
                    // Commit is reached even when one of the two material lookups returned null,
                    // so nothing was copied. An empty sub-transaction is committed in that case.
                    st.Commit();
                }
                catch (Exception exception)
                {
                    Log("Error committing transaction in ManageWireMaterial()");
                    Log(exception.Message);
                    // Rollback undoes only this sub-transaction. The outer transaction and earlier
                    // steps stay intact, so one failed step does not cancel the whole copy.
                    st.RollBack();
                }
            }
            Log("Wire Material Finished");
            Log(string.Empty);
        }

        /// <summary>
        /// Find wire size with size in standards
        /// </summary>
        /// <param name="projectDoc"></param>
        /// <param name="strWireMaterialType"></param>
        /// <param name="standardsTemperature"></param>
        /// <param name="standardsWireSize"></param>
        /// <returns></returns>
        private static WireSize GetProjectWireSize(Document projectDoc, string strWireMaterialType, TemperatureRatingType standardsTemperature, WireSize standardsWireSize)
        {
            Log("Getting project wire size");
            WireSize retVal = null;
            // Get temperature ratings
            WireMaterialType projectWireMaterial = GetWireMaterialType(projectDoc, strWireMaterialType);
            if (projectWireMaterial != null)
            {
                // Ratings are matched by Name only, because the project and standards documents
                // hold separate objects. Errors while reading a rating skip that rating.
                foreach (TemperatureRatingType projectTemperature in projectWireMaterial.TemperatureRatings)
                {
                    try
                    {
                        // Make sure temperature is what we're looking for
                        if (projectTemperature.Name == standardsTemperature.Name)
                        {
                            // The scan stops at the first project size whose Size string equals
                            // the standards size.
                            foreach (WireSize projectWireSize in projectTemperature.WireSizes)
                            {
                                if (projectWireSize.Size == standardsWireSize.Size)
                                {
                                    retVal = projectWireSize;
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            Log("Project wire size found");
            Log(string.Empty);

            return retVal;
        }

        /// <summary>
        /// Manager method for ground conductor size management for the Wire Material Type
        /// (#2718)
        /// </summary>
        /// <param name="standardsDoc">The standards file</param>
        /// <param name="projectDoc">The project file</param>
        /// <param name="groundConductorSize">The name of the Wire Material Type under examination</param>
        private static void ManageGroundConductorSize(Document standardsDoc, Document projectDoc, string groundConductorSize)
        {
            // The parameter is used as the wire material type name for both lookups, the same way
            // strWireMaterialType is used in ManageWireMaterial.
            Log("Ground Conductor Size");
            WireMaterialType standardsWireMaterial = GetWireMaterialType(standardsDoc, groundConductorSize);
            WireMaterialType projectWireMaterialType = GetWireMaterialType(projectDoc, groundConductorSize);

            // The sub-transaction is opened only when the material exists in both documents.
            // Otherwise the step just logs start and finish.
            if (standardsWireMaterial != null && projectWireMaterialType != null)
            {
                using (SubTransaction st = new SubTransaction(projectDoc))
                {
                    try
                    {
                        st.Start();

                        List<GroundConductorSize> counter = new List<GroundConductorSize>();

                        // Go through all GC sizes
                        GroundConductorSizeSetIterator gc = standardsWireMaterial.GroundConductorSizes.ForwardIterator();
                        // Every ground conductor size from the standards material is added, unless
                        // a size with the same conductor size is already in the project.
                        while (gc.MoveNext())
                        {
                            GroundConductorSize conductor = (GroundConductorSize)gc.Current;
                            Log(string.Format("Adding GC Size: {0}\t\t{1}", conductor.Ampacity, conductor.ConductorSize));
                            // If any add throws, control jumps to the catch below. The rollback
                            // there removes every ground size added earlier in this same loop.
                            if (!DoesGroundConductorSizeExist(projectWireMaterialType, conductor.ConductorSize))
                            {
                                projectWireMaterialType.AddGroundConductorSize(conductor.Ampacity, conductor.ConductorSize);
                            }
                        }

                        st.Commit();
                    }
                    catch (Exception exception)
                    {
                        Log("Error committing transaction in ManageGroundConductorSize()");
                        Log(exception.Message);
                        // Rollback discards all ground sizes from this call, so this step either
                        // adds the full set or adds none.
                        st.RollBack();
                    }
                }
            }
            Log("Ground Conductor Size Finished");
            Log(string.Empty);
        }

        /// <summary>
        /// Determines if a ground conductor size exists in a given wire material type
        /// </summary>
        private static bool DoesGroundConductorSizeExist(WireMaterialType wireMaterialType, string conductorSize)
        {
            GroundConductorSizeSetIterator it = wireMaterialType.GroundConductorSizes.ForwardIterator();
            while (it.MoveNext())
            {
                GroundConductorSize size = (GroundConductorSize)it.Current;
                if (size != null && size.ConductorSize == conductorSize)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the insulation type for the specified temp rating
        /// </summary>
        /// <param name="tempRating"></param>
        /// <param name="insulationType"></param>
        /// <returns></returns>
        private static bool FindInsulationType(TemperatureRatingType tempRating, string insulationType)
        {
            InsulationTypeSetIterator it = tempRating.InsulationTypes.ForwardIterator();
            while (it.MoveNext())
            {
                InsulationType type = (InsulationType)it.Current;
                // A null entry ends the search with false, even if a later entry would have
                // matched.
                if (type == null)
                {
                    return false;
                }
                if (type.Name == insulationType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get temperature rating from Wire Material Type
        /// </summary>
        private static TemperatureRatingType GetTemperatureRatingTypeByName(WireMaterialType wireMaterialType, TemperatureRatingType tempType)
        {
            TemperatureRatingType returnValue = null;

            // Go through all temperatures
            foreach (TemperatureRatingType projectTemp in wireMaterialType.TemperatureRatings)
            {
                // Make sure project temperature rating matches the requested temperature rating
                if (projectTemp.Name == tempType.Name)
                {
                    // Returns the first rating with a matching Name. When names repeat, later
                    // ratings are never returned.
                    return projectTemp;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Determines if wiresize exists in a given wiree mateiral type
        /// </summary>
        /// <param name="wireMaterialType"></param>
        /// <param name="tempRatingTypeName"></param>
        /// <param name="wireSize"></param>
        /// <returns></returns>
        private static bool DoesWiresizeExist(WireMaterialType wireMaterialType, string tempRatingTypeName, string wireSize)
        {
            // Wire sizes are compared by their Size string alone, and only within ratings whose
            // Name equals tempRatingTypeName. A size under another rating does not count.
            bool returnValue = false;

            // Go through all temperatures
            foreach (TemperatureRatingType projectTemp in wireMaterialType.TemperatureRatings)
            {
                // Make sure project temperature rating matches the requested temperature rating
                if (projectTemp.Name == tempRatingTypeName)
                {
                    // Go through all wiresizes
                    foreach (WireSize ws in projectTemp.WireSizes)
                    {
                        if (ws.Size == wireSize)
                        {
                            returnValue = true;
                            // The break leaves only the inner loop. Later ratings with the same
                            // name are still scanned, but returnValue stays true once set.
                            break;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// A log method that currently discards the message
        /// </summary>
        /// <param name="message">The message to be logged</param>
        public static void Log(string message)
        {
        }

        /// <summary>
        /// Gets the WireConduitType for the given WireType
        /// </summary>
        /// <returns>The WireConductType that contains the specified WireType</returns>
        private static WireConduitType GetWireConduitTypeForWire(Document doc, WireType wireType)
        {
            WireConduitType conduitFound = null;

            // Conduit types live in the document's electrical settings, so a result from one
            // document cannot be used in another.
            WireConduitTypeSet wireConduitTypes = doc.Settings.ElectricalSetting.WireConduitTypes;
            foreach (WireConduitType conduitType in wireConduitTypes)
            {
                // Matching is by Name, and there is no break after a match. When several conduit
                // types share the name, the last one wins.
                if (conduitType.Name == wireType.Conduit.Name)
                {
                    conduitFound = conduitType;
                }
            }

            return conduitFound;
        }
        #endregion
    }
}
