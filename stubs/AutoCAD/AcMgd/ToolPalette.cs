// Stand-in for AutoCAD's tool palettes (AcMgd.dll), written for this project: catalogs, palettes and their tools are
// read from the stand-in's palette file, the XML the add-in's palette model describes:
//   <Palette>                                  an item with children (also <Catalog>, <Category>)
//     <ItemID idValue="{guid}" />
//     <Properties><ItemName>name</ItemName><Description>text</Description></Properties>
//     <Tools>                                  any element holding items (<Tools>, <Palettes>, ...)
//       <Tool>
//         <ItemID idValue="{guid}" />
//         <Properties>
//           <ItemName>name</ItemName><Description>text</Description>
//           <Images><Image src="image.png" /></Images>
//           <Help>help file</Help>
//         </Properties>
//         <ToolType>Stock</ToolType>          Normal, Stock or Command (name or number)
//         <StockToolRef idValue="{guid}" />    the id of one of the stock tools (StockTool)
//         <Flyout />                           present when the tool's flyout is enabled
//         <Data>...</Data>                     the tool's data; a command tool's command is its <Macro>
//       </Tool>
// File names (images, help) are relative to the palette file's folder unless they are full paths.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.AutoCAD.Windows.ToolPalette
{
    /// <summary>
    /// How much of a catalog file is loaded: its items' own children (Shallow) or all the levels (Deep).
    /// </summary>
    [Flags]
    public enum LoadFlags
    {
        Shallow = 0,
        Deep = 1
    }

    public enum ToolType
    {
        Normal,
        Stock,
        Command
    }

    /// <summary>
    /// An item of a tool catalog: a catalog, a category, a palette or a tool, with the items it holds.
    /// </summary>
    public class CatalogItem
    {
        private static readonly string[] ItemElements = { "Catalog", "Category", "Palette", "Tool" };
        private readonly List<CatalogItem> _children = new List<CatalogItem>();
        private string _fileName;
        private LoadFlags _flags;
        private bool _refresh;

        internal CatalogItem()
        {
        }

        public Guid ID { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public int ChildCount => _children.Count;

        /// <summary>
        /// Setting it reads the item's file again (for an item loaded with FromFile), so its children are as on disk.
        /// </summary>
        public bool Refresh
        {
            get { return _refresh; }
            set
            {
                _refresh = value;
                if (value && _fileName != null) { Load(XElement.Load(_fileName), Path.GetDirectoryName(_fileName), true, _flags.HasFlag(LoadFlags.Deep)); }
            }
        }

        /// <summary>
        /// Loads the item a catalog or palette file holds, with its children (and theirs, with Deep).
        /// </summary>
        public static CatalogItem FromFile(string fileName, bool readOnly, LoadFlags flags)
        {
            if (string.IsNullOrEmpty(fileName)) { throw new ArgumentNullException(nameof(fileName)); }
            string path = Path.GetFullPath(fileName);
            if (!File.Exists(path)) { throw new FileNotFoundException("The catalog file does not exist.", path); }
            var item = Create(XElement.Load(path), Path.GetDirectoryName(path), true, flags.HasFlag(LoadFlags.Deep));
            item._fileName = path;
            item._flags = flags;
            return item;
        }

        public CatalogItem GetChild(int index) => _children[index];

        internal static CatalogItem Create(XElement element, string folder, bool withChildren, bool deep)
        {
            var item = element.Name.LocalName == "Tool" ? new Tool() : new CatalogItem();
            item.Load(element, folder, withChildren, deep);
            return item;
        }

        internal virtual void Load(XElement element, string folder, bool withChildren, bool deep)
        {
            ID = Guid.TryParse((string)element.Element("ItemID")?.Attribute("idValue"), out var id) ? id : Guid.Empty;
            Name = (string)element.Element("Properties")?.Element("ItemName");
            Description = (string)element.Element("Properties")?.Element("Description");
            _children.Clear();
            if (!withChildren) { return; }
            foreach (var child in element.Elements().SelectMany(e => e.Elements()).Where(e => ItemElements.Contains(e.Name.LocalName)))
            {
                _children.Add(Create(child, folder, deep, deep));
            }
        }

        internal static string FullPath(string folder, string fileName) =>
            string.IsNullOrWhiteSpace(fileName) || Path.IsPathRooted(fileName) ? fileName : Path.GetFullPath(Path.Combine(folder, fileName));
    }

    /// <summary>
    /// A tool of a palette: a stock tool (block, assembly, ...) or a command, with its data.
    /// </summary>
    public class Tool : CatalogItem
    {
        internal Tool()
        {
        }

        public ToolType ToolType { get; private set; }

        public Guid StockToolId { get; private set; }

        /// <summary>
        /// The stock tool the tool is made from (null when its id is none of StockTool's).
        /// </summary>
        public StockTool StockTool => StockTool.Find(StockToolId);

        public bool IsFlyoutEnabled { get; private set; }

        /// <summary>
        /// The tool's data (null when it has none).
        /// </summary>
        public ToolDataInfo ToolData { get; private set; }

        /// <summary>
        /// The tool's help file.
        /// </summary>
        public string HelpInfoCommand { get; private set; }

        /// <summary>
        /// The files of the tool's images.
        /// </summary>
        public IList<string> ImageList { get; private set; }

        public string GetImageFilePath(int index) => ImageList[index];

        internal override void Load(XElement element, string folder, bool withChildren, bool deep)
        {
            base.Load(element, folder, withChildren, deep);
            string type = ((string)element.Element("ToolType"))?.Trim();
            ToolType = Enum.TryParse(type, true, out ToolType toolType) ? toolType : ToolType.Normal;
            StockToolId = Guid.TryParse((string)element.Element("StockToolRef")?.Attribute("idValue"), out var stockToolId) ? stockToolId : Guid.Empty;
            IsFlyoutEnabled = element.Element("Flyout") != null;
            var data = element.Element("Data");
            ToolData = data == null ? null : new ToolDataInfo(data.ToString(), (string)data.Descendants("Macro").FirstOrDefault());
            var properties = element.Element("Properties");
            HelpInfoCommand = FullPath(folder, (string)properties?.Element("Help"));
            ImageList = new ReadOnlyCollection<string>((properties?.Element("Images")?.Elements("Image") ?? Enumerable.Empty<XElement>())
                .Select(image => FullPath(folder, (string)image.Attribute("src"))).ToList());
        }
    }

    /// <summary>
    /// A tool's data: its XML, and for a command tool the command it runs.
    /// </summary>
    public class ToolDataInfo
    {
        internal ToolDataInfo(string toolData, string commandToExecute)
        {
            ToolData = toolData;
            CommandToExecute = commandToExecute;
        }

        /// <summary>
        /// The tool's &lt;Data&gt; element.
        /// </summary>
        public string ToolData { get; }

        public string CommandToExecute { get; }
    }

    /// <summary>
    /// A kind of tool that palettes' tools are made from. The stand-in's stock tool catalog has these, by id:
    /// Block {C779FF32-9424-44BA-81D8-E7059A976096}, Dynamic Block {9750EA11-CB2B-4DE9-ACD3-C8840C9B30DE},
    /// Command {43E966AF-0064-4FF3-A97C-A230C819179D}, Assembly {7A3A8CC4-602E-4656-960E-0C6E6C7D8F58},
    /// Subassembly {6A8D4DA7-C33C-42C5-B27D-C4A0575EDCF2}.
    /// </summary>
    public sealed class StockTool
    {
        private static readonly StockTool[] Catalog =
        {
            new StockTool("C779FF32-9424-44BA-81D8-E7059A976096", "Block"),
            new StockTool("9750EA11-CB2B-4DE9-ACD3-C8840C9B30DE", "Dynamic Block"),
            new StockTool("43E966AF-0064-4FF3-A97C-A230C819179D", "Command"),
            new StockTool("7A3A8CC4-602E-4656-960E-0C6E6C7D8F58", "Assembly"),
            new StockTool("6A8D4DA7-C33C-42C5-B27D-C4A0575EDCF2", "Subassembly"),
        };

        private StockTool(string id, string name)
        {
            ID = new Guid(id);
            Name = name;
        }

        public Guid ID { get; }

        public string Name { get; }

        internal static StockTool Find(Guid id) => Catalog.FirstOrDefault(tool => tool.ID == id);
    }
}
