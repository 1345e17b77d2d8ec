/*
 * Fills in missing settings in an XML document. For each direct child of the root named Mode3d,
 * Mode2d3d or Mode2d, absent child elements are appended with a default value in the Taskset
 * namespace. Lookups match a child whether it carries that namespace or none, so existing values
 * are never overwritten. The input string is returned untouched unless something was added; in
 * that case the whole document is serialized again.
 */
using System.Runtime.CompilerServices;
using System.Xml;
namespace TELBEZO.Hive.Cms.UI.Shared
{
    public static class PreviewGeneratorSchemaHelper
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this method into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FixSchema( string settings )
        {

            // Null, empty or whitespace input returns null; text that is not well-formed XML makes
            // LoadXml throw.
            if ( string.IsNullOrWhiteSpace( settings ) )
            {
                return null;
            }
            var fixedSchema = string.Copy( settings );

            
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // while loading.
            doc.XmlResolver = null;
            doc.LoadXml( settings );
            XmlElement documentElement = doc.DocumentElement;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager( doc.NameTable );
            // The sub prefix lets each XPath below find a child in the Taskset namespace, and the
            // unprefixed half of each union finds one with no namespace.
            nsmgr.AddNamespace( "sub", "http://www.taskset-schema.example/Taskset" );

            XmlNodeList childNodes = documentElement.ChildNodes;
            bool changeDone = false;
            foreach ( XmlNode node in childNodes )
            {

                // node.Name is the qualified name, so a prefixed element such as x:Mode3d matches
                // no branch and is left as it is.
                if ( node.Name == "Mode3d" )
                {
                    // Mode3d receives, in this order, CoordinateOrientation NorthEast,
                    // RoomColorFillScheme Occupancy, SketchMode None and ShadingMode Shaded, each
                    // appended after the existing children.
                    var viewOrientationNode = node.SelectSingleNode( "sub:CoordinateOrientation | CoordinateOrientation" , nsmgr );

                    if ( viewOrientationNode == null )
                    {
                        var ViewOrientationEle = doc.CreateElement( "CoordinateOrientation" , "http://www.taskset-schema.example/Taskset" );
                        ViewOrientationEle.InnerText = "NorthEast";
                        node.AppendChild( ViewOrientationEle );
                        changeDone = true;
                    }
                    if ( node.SelectSingleNode( "sub:RoomColorFillScheme | RoomColorFillScheme" , nsmgr ) == null )
                    {
                        var roomColorEle = doc.CreateElement( "RoomColorFillScheme" , "http://www.taskset-schema.example/Taskset" );
                        roomColorEle.InnerText = "Occupancy";
                        node.AppendChild( roomColorEle );
                        changeDone = true;
                    }
                    var sketchModeNode = node.SelectSingleNode( "sub:SketchMode | SketchMode" , nsmgr );
                    var shadingModeNode = node.SelectSingleNode( "sub:ShadingMode | ShadingMode" , nsmgr );

                    if ( sketchModeNode == null )
                    {
                        var sketchEle = doc.CreateElement( "SketchMode" , "http://www.taskset-schema.example/Taskset" );
                        sketchEle.InnerText = "None";
                        node.AppendChild( sketchEle );
                        changeDone = true;
                    }
                    if ( shadingModeNode == null )
                    {
                        var shadingElement = doc.CreateElement( "ShadingMode" , "http://www.taskset-schema.example/Taskset" );
                        shadingElement.InnerText = "Shaded";
                        node.AppendChild( shadingElement );
                        changeDone = true;
                    }


                }
                else if ( node.Name == "Mode2d3d" )
                {
                    // Mode2d3d gets the same three display defaults as Mode3d, without
                    // CoordinateOrientation, appended in the order SketchMode, ShadingMode,
                    // RoomColorFillScheme.
                    var sketchModeNode = node.SelectSingleNode( "sub:SketchMode | SketchMode" , nsmgr );
                    var shadingModeNode = node.SelectSingleNode( "sub:ShadingMode | ShadingMode" , nsmgr );

                    if ( sketchModeNode == null )
                    {
                        var sketchEle = doc.CreateElement( "SketchMode" , "http://www.taskset-schema.example/Taskset" );
                        sketchEle.InnerText = "None";
                        node.AppendChild( sketchEle );
                        changeDone = true;
                    }
                    if ( shadingModeNode == null )
                    {
                        var shadingElement = doc.CreateElement( "ShadingMode" , "http://www.taskset-schema.example/Taskset" );
                        shadingElement.InnerText = "Shaded";
                        node.AppendChild( shadingElement );
                        changeDone = true;
                    }
                    if ( node.SelectSingleNode( "sub:RoomColorFillScheme | RoomColorFillScheme" , nsmgr ) == null )
                    {
                        var roomColorEle = doc.CreateElement( "RoomColorFillScheme" , "http://www.taskset-schema.example/Taskset" );
                        roomColorEle.InnerText = "Occupancy";
                        node.AppendChild( roomColorEle );
                        changeDone = true;
                    }

                }
                else if ( node.Name == "Mode2d" )
                {
                    // Example: <Root><Mode2d/></Root> gains ResolveXrefs true and
                    // RoomColorFillScheme Occupancy, and the method returns the reserialized
                    // document.
                    if ( node.SelectSingleNode( "sub:ResolveXrefs | ResolveXrefs" , nsmgr ) == null )
                    {
                        var resolveXrafEle = doc.CreateElement( "ResolveXrefs" , "http://www.taskset-schema.example/Taskset" );
                        resolveXrafEle.InnerText = "true";
                        node.AppendChild( resolveXrafEle );
                        changeDone = true;
                    }
                    if ( node.SelectSingleNode( "sub:RoomColorFillScheme | RoomColorFillScheme" , nsmgr ) == null )
                    {
                        var roomColorEle = doc.CreateElement( "RoomColorFillScheme" , "http://www.taskset-schema.example/Taskset" );
                        roomColorEle.InnerText = "Occupancy";
                        node.AppendChild( roomColorEle );
                        changeDone = true;
                    }

                }
            }

            // doc.OuterXml is used only when an element was added, so an input that is already
            // complete comes back as exactly the same text.
            if ( changeDone  )
            {
                fixedSchema = doc.OuterXml;
            }

            return fixedSchema;

            
        }
    }
}
