/*
 * Adds a ribbon built from the request's command macro data and removes it again before returning,
 * reporting the outcome as a Response.
 */
using Autodesk.AutoCAD.ApplicationServices;
using TELBEZO.Hive.Cms.Acad.Classes.Ribbon;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using TELBEZO.Hive.Cms.UI.Shared.Acad;
using System;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.Acad.Classes
{
    public class AcadCommandMacroLoader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Response LoadAcadCommandMacro(LoadAcadCommandMacroRequest request)
        {
            try
            {
                // The macro data is handed over through a static property on MyRibbon, so it must
                // be set before AddMyRibbon runs.
                MyRibbon.CommandMacroData = request.CommandMacroInsertData;
                MyRibbon.AddMyRibbon();
            }
            catch (Exception ex)
            {
                return new Response
                {
                    Type = ResponseType.Error,
                    Message = ex.Message,
                };
            }
            finally
            {
                // Runs after both success and failure, so the ribbon added above does not outlast
                // the call.
                MyRibbon.RemoveMyRibbon();
            }
            return new Response
            {
                Type = ResponseType.Success,
                Message = UIStrings.SUCCESS,
            };
        }
    }
}
