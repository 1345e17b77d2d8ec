/*
 * Describes one file in the CMS lists: name, path, extension, size in KB, and optional Revit or
 * AutoCAD details. Name, PreviewImageBytes, AcadTypeName, Tags and IsUpdate raise PropertyChanged
 * through OnPropertyChanged; the other properties don't notify. Extension, SizeInKb, RevitVersion
 * and RevitElementId are get-only and set only by the constructors, so DeepCopy is how a renamed
 * item keeps them.
 */
namespace TELBEZO.Hive.Cms.Models
{
    using TELBEZO.Hive.Cms.Shared.Models;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class FileItem : ISelectableItem, INotifyPropertyChanged
    {
        #region Fields

        private string _name;
        private string _acadTypeName;
        private List<Guid> _tags;
        private byte[] _previewImageBytes;
        private bool _isUpdate;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Every instance gets a fresh Guid, so a DeepCopy has its own Id, not the source's.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// The file's content data as the design application read it (Revit family, AutoCAD file...).
        /// </summary>
        public TELBEZO.Hive.Cms.UI.Shared.Models.ContentData Content { get; set; }

        /// <summary>
        /// The content's file path, else the item's own path.
        /// </summary>
        public string FilePath => Content?.FilePath ?? Path;

        /// <summary>
        /// New items start selected.
        /// </summary>
        public bool IsSelected { get; set; } = true;

        /// <summary>
        /// CallerMemberName passes "Name" as the changed property.
        /// </summary>
        public string Name { get { return _name; } set { _name = value; OnPropertyChanged(); } }

        public ContentType Type { get; set; }

        public string Path { get; set; }

        public string Extension { get; }

        public long SizeInKb { get; }

        public byte[] PreviewImageBytes { get { return _previewImageBytes; } set { _previewImageBytes = value; OnPropertyChanged(); } }

        public int? RevitVersion { get; }

        public string RevitCategory { get; set; }

        public int? RevitElementId { get; }

        public object Instructions { get; set; }

        public string AcadTypeName { get { return _acadTypeName; } set { _acadTypeName = value; OnPropertyChanged(); } }

        public List<Guid> Tags { get { return _tags; } set { _tags = value; OnPropertyChanged(); } }

        public bool IsUpdate { get { return _isUpdate; } set { _isUpdate = value; OnPropertyChanged(); } }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Only this constructor sets Instructions and IsUpdate; the property setters run here
        /// before any handler can subscribe, so no change event reaches anyone.
        /// </summary>
        public FileItem(string name,
                        ContentType type,
                        string path,
                        string extension,
                        long sizeInKb,
                        object instructions,
                        byte[] previewImageBytes = null,
                        int? revitVersion = null,
                        string revitCategory = null,
                        int? revitElementId = null,
                        bool isUpdate = false)
        {
            Name = name;
            Type = type;
            Path = path;
            Extension = extension;
            SizeInKb = sizeInKb;
            Instructions = instructions;
            PreviewImageBytes = previewImageBytes;
            RevitVersion = revitVersion;
            RevitCategory = revitCategory;
            RevitElementId = revitElementId;
            IsUpdate = isUpdate;
        }

        /// <summary>
        /// Leaves Instructions null and IsUpdate false.
        /// </summary>
        public FileItem(string name,
                        ContentType type,
                        string path,
                        string extension,
                        long sizeInKb,
                        byte[] previewImageBytes = null,
                        int? revitVersion = null,
                        string revitCategory = null,
                        int? revitElementId = null)
        {
            Name = name;
            Type = type;
            Path = path;
            Extension = extension;
            SizeInKb = sizeInKb;
            PreviewImageBytes = previewImageBytes;
            RevitVersion = revitVersion;
            RevitCategory = revitCategory;
            RevitElementId = revitElementId;
        }

        /// <summary>
        /// Only the property initializers apply: a new Id, IsSelected true and an empty
        /// RevitAcadElements list.
        /// </summary>
        public FileItem()
        {
        }

        #endregion Constructor

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The copy shares the same PreviewImageBytes array and Instructions object. Tags, Content,
        /// Remove and RevitAcadElements are not carried over, and IsSelected goes back to true.
        /// </summary>
        public FileItem DeepCopy(string newName)
        {
            return new FileItem(
                newName,
                Type,
                Path,
                Extension,
                SizeInKb,
                Instructions,
                PreviewImageBytes,
                RevitVersion,
                RevitCategory,
                RevitElementId,
                IsUpdate);
        }

        /// <summary>
        /// The item's full path (the feedback attachments are told apart by it).
        /// </summary>
        public string FullName => FilePath;

        /// <summary>
        /// Takes the item out of the list that holds it (set by that list's owner, e.g. the feedback attachments).
        /// </summary>
        public Action<FileItem> Remove { get; set; }

        /// <summary>
        /// The elements (blocks, assemblies, styles) of the drawing file to choose from for upload.
        /// </summary>
        public List<AcadContainerDrawingItem> RevitAcadElements { get; set; } = new List<AcadContainerDrawingItem>();
    }
}
