// Stand-in for SpreadsheetGear (a commercial library that no registry serves here), written for this project from its
// callers: the synchronizer's bulk import sheet (003 TELBEZOAccountsLink: open the embedded template, write cells,
// save to a file and to memory) and a new workbook to fill (a log saved as a sheet). Only those members are here; the
// ClosedXML package reads and writes the xlsx files. Rows and columns are counted from 0, as the callers do (row 0 is
// a sheet's header row): Cells[0, 0] is A1.
using System;
using System.IO;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    /// <summary>
    /// The file formats a workbook is saved in: only the xlsx format is written here.
    /// </summary>
    public enum FileFormat
    {
        OpenXMLWorkbook
    }

    public static class Factory
    {
        /// <summary>
        /// A new set of workbooks, to open workbooks into.
        /// </summary>
        public static IWorkbookSet GetWorkbookSet()
        {
            return new WorkbookSet();
        }

        /// <summary>
        /// A new workbook of one empty worksheet.
        /// </summary>
        public static IWorkbook GetWorkbook()
        {
            var workbook = new XLWorkbook();
            workbook.AddWorksheet("Sheet1");
            return new Workbook(workbook);
        }
    }

    public interface IWorkbookSet
    {
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        /// <summary>
        /// Opens the workbook (xlsx) that the stream holds, from its current position.
        /// </summary>
        IWorkbook OpenFromStream(Stream stream);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }

        void SaveAs(string fileName, FileFormat fileFormat);

        byte[] SaveToMemory(FileFormat fileFormat);
    }

    public interface IWorksheets
    {
        int Count { get; }

        /// <summary>
        /// The worksheet at this index, from 0.
        /// </summary>
        IWorksheet this[int index] { get; }
    }

    public interface IWorksheet
    {
        string Name { get; set; }

        /// <summary>
        /// All the cells of the worksheet: [row, column] from 0 is a cell.
        /// </summary>
        IRange Cells { get; }

        /// <summary>
        /// The same as Cells.
        /// </summary>
        IRange Range { get; }
    }

    public interface IRange
    {
        /// <summary>
        /// The cell at this row and column, from 0, counted from the range's top left cell.
        /// </summary>
        IRange this[int row, int column] { get; }

        /// <summary>
        /// The value of the range's top left cell: null (empty), a string, a double, a bool or a DateTime. A value of
        /// another type is written as its text.
        /// </summary>
        object Value { get; set; }
    }

    internal class WorkbookSet : IWorkbookSet, IWorkbooks
    {
        public IWorkbooks Workbooks
        {
            get { return this; }
        }

        public IWorkbook OpenFromStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            var copy = new OpenStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            return new Workbook(new XLWorkbook(copy));
        }
    }

    /// <summary>
    /// Mono's packaging closes the streams that ClosedXML reads a workbook from and saves it to, and ClosedXML goes on
    /// using them (to save the workbook again, to rewind): these stay open.
    /// </summary>
    internal class OpenStream : MemoryStream
    {
        protected override void Dispose(bool disposing)
        {
        }
    }

    internal class Workbook : IWorkbook, IWorksheets
    {
        private readonly XLWorkbook _workbook;

        internal Workbook(XLWorkbook workbook)
        {
            _workbook = workbook;
        }

        public IWorksheets Worksheets
        {
            get { return this; }
        }

        public int Count
        {
            get { return _workbook.Worksheets.Count; }
        }

        public IWorksheet this[int index]
        {
            get
            {
                if (index < 0 || index >= _workbook.Worksheets.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }

                // ClosedXML counts its worksheets from 1.
                return new Worksheet(_workbook.Worksheet(index + 1));
            }
        }

        public void SaveAs(string fileName, FileFormat fileFormat)
        {
            File.WriteAllBytes(fileName, SaveToMemory(fileFormat));
        }

        public byte[] SaveToMemory(FileFormat fileFormat)
        {
            using (var stream = new OpenStream())
            {
                _workbook.SaveAs(stream);
                return stream.ToArray();
            }
        }
    }

    internal class Worksheet : IWorksheet
    {
        private readonly IXLWorksheet _worksheet;

        internal Worksheet(IXLWorksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public string Name
        {
            get { return _worksheet.Name; }
            set { _worksheet.Name = value; }
        }

        public IRange Cells
        {
            get { return new Range(_worksheet, 0, 0); }
        }

        public IRange Range
        {
            get { return Cells; }
        }
    }

    internal class Range : IRange
    {
        private readonly IXLWorksheet _worksheet;
        private readonly int _row;
        private readonly int _column;

        internal Range(IXLWorksheet worksheet, int row, int column)
        {
            _worksheet = worksheet;
            _row = row;
            _column = column;
        }

        public IRange this[int row, int column]
        {
            get
            {
                if (_row + row < 0 || _column + column < 0)
                {
                    throw new ArgumentOutOfRangeException(row < 0 ? nameof(row) : nameof(column));
                }

                return new Range(_worksheet, _row + row, _column + column);
            }
        }

        private IXLCell Cell
        {
            // ClosedXML counts rows and columns from 1.
            get { return _worksheet.Cell(_row + 1, _column + 1); }
        }

        public object Value
        {
            get
            {
                var value = Cell.Value;
                switch (value.Type)
                {
                    case XLDataType.Blank:
                        return null;
                    case XLDataType.Boolean:
                        return value.GetBoolean();
                    case XLDataType.Number:
                        return value.GetNumber();
                    case XLDataType.DateTime:
                        return value.GetDateTime();
                    case XLDataType.TimeSpan:
                        return value.GetTimeSpan();
                    default:
                        return value.ToString();
                }
            }
            set
            {
                if (value == null || value is DBNull)
                {
                    Cell.Value = Blank.Value;
                }
                else if (value is bool)
                {
                    Cell.Value = (bool)value;
                }
                else if (value is string)
                {
                    Cell.Value = (string)value;
                }
                else if (value is DateTime)
                {
                    Cell.Value = (DateTime)value;
                }
                else if (value is TimeSpan)
                {
                    Cell.Value = (TimeSpan)value;
                }
                else if (value is IConvertible && !(value is char) && !(value is Enum))
                {
                    Cell.Value = Convert.ToDouble(value);
                }
                else
                {
                    Cell.Value = value.ToString();
                }
            }
        }
    }
}
