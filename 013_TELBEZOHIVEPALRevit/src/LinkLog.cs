/*
 * Collects a Revit document's links through the supplied data service and posts them, skipping the
 * post when the list hashes the same as the last one sent for that document. SendLinks resolves
 * the document path, fetches the links and asks CheckIfSendLinks whether the list changed. If it
 * did, SendLinks publishes the list to App.Instance.ExternalLinks and awaits the post.
 * App.myHashKeys keeps one hash per document Guid across calls.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;
using TELBEZO.PAL.Shared;
using TELBEZO.PAL.CommonSettings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Management;
using System.Windows;

namespace TELBEZO.HIVE.PAL.Revit
    {
    internal static partial class LinkLog
        {
        /// <summary>
        /// Declared async void, so callers cannot await it; an exception from the service calls or
        /// the awaited post is caught here and logged instead.
        /// </summary>
        public static async void SendLinks(Document doc, string centralFileName, Guid docGuid, bool isWorkshared, IRevitDataService svc)
            {
            List<TELBEZO.PAL.Shared.LogLinkObj> myLinksList = new List<TELBEZO.PAL.Shared.LogLinkObj>();
            try
                {
                string path = doc.PathName;
                // Paths containing .c4r are resolved through the service first; other paths go to
                // GetLinks unchanged.
                if (path.Contains(".c4r"))
                    {
                    path = svc.GetC4rPath(doc,path);
                    }

                myLinksList = svc.GetLinks(doc, centralFileName, docGuid, path);

                if (myLinksList.Count > 0)
                    {

                    // This will stop links from being sent multiple times if there is no change in the list
                    if (CheckIfSendLinks(myLinksList, docGuid))
                        {
                        ObservableCollection<LogLinkObj> infoList = new ObservableCollection<LogLinkObj>();
                        foreach (LogLinkObj l in myLinksList)
                            {
                            infoList.Add(l);
                            }
                        App.Instance.ExternalLinks = infoList;
                        // The session id comes from the first link, which the Count check above
                        // guarantees exists.
                        await PostingUtils.SendLinks(myLinksList, PostingUtils.myPALAddInGUID, myLinksList[0].DocSessionId, isWorkshared, Common.PostingURL);
                        }
                    }
                }
            catch (Exception ex)
                {
                MyLogger.PALLogger.AddToLog("Error getting links: " + ex.Message,true,false);
                }
            }

        /// <summary>
        /// Stores the new hash and returns true when the document Guid is new or its hash differs.
        /// Returns false only when the stored hash matches, so an unchanged list is not resent. The
        /// empty-cache branch behaves the same as the missing-key branch.
        /// </summary>
        static bool CheckIfSendLinks(List<LogLinkObj> links, Guid docGuid)
            {
            bool bsend = false;
            string md5Hash = HashUtils.ComputeLinksHash(links);

            if (App.myHashKeys.Count == 0)
                {
                App.myHashKeys.Add(docGuid, md5Hash);
                bsend = true;
                }
            else
                {
                if (!App.myHashKeys.ContainsKey(docGuid))
                    {
                    App.myHashKeys.Add(docGuid, md5Hash);
                    bsend = true;
                    }
                else
                    {
                    if (App.myHashKeys[docGuid] == md5Hash)
                        {
                        // key is equal - do not send
                        bsend = false;
                        }
                    else
                        {
                        App.myHashKeys[docGuid] = md5Hash;
                        bsend = true;
                        }
                    }
                }
            return bsend;
            }
        }
    }
