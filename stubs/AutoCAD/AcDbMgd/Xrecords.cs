// Stand-in for AutoCAD's xrecords and result buffers (AcDbMgd.dll), written for this project: an xrecord keeps its
// data as one value, a result buffer, whose text form is what the drawing file holds, so the data is saved with the
// drawing and restored when a transaction is aborted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// DXF group codes (the one the add-ins write).
    /// </summary>
    public enum DxfCode
    {
        Text = 1
    }

    /// <summary>
    /// A value with its DXF group code.
    /// </summary>
    public struct TypedValue : IEquatable<TypedValue>
    {
        public TypedValue(int typeCode)
            : this(typeCode, null)
        {
        }

        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public short TypeCode { get; }

        public object Value { get; }

        public bool Equals(TypedValue other) => TypeCode == other.TypeCode && Equals(Value, other.Value);

        public override bool Equals(object obj) => obj is TypedValue other && Equals(other);

        public override int GetHashCode() => TypeCode.GetHashCode() ^ (Value?.GetHashCode() ?? 0);

        public override string ToString() => "(" + TypeCode + "," + Value + ")";
    }

    /// <summary>
    /// Typed values in order. The stand-in keeps texts and numbers (strings and the primitive types). Its text form
    /// (the stand-in file's) is one "code:type:text" item a value, the items joined by ";", where type is the value's
    /// System type name (empty for no value) and "%", ";" and control characters of the text are written %XX.
    /// </summary>
    public sealed class ResultBuffer : IEnumerable, IFormattable, IDisposable
    {
        private readonly List<TypedValue> _values = new List<TypedValue>();

        public ResultBuffer()
        {
        }

        public ResultBuffer(params TypedValue[] values)
        {
            _values.AddRange(values ?? throw new ArgumentNullException(nameof(values)));
        }

        public void Add(TypedValue value) => _values.Add(value);

        public TypedValue[] AsArray() => _values.ToArray();

        public IEnumerator GetEnumerator() => AsArray().GetEnumerator();

        public void Dispose()
        {
        }

        public static ResultBuffer Parse(string text)
        {
            var buffer = new ResultBuffer();
            if (string.IsNullOrEmpty(text)) { return buffer; }
            foreach (var item in text.Split(';'))
            {
                var parts = item.Split(new[] { ':' }, 3);
                if (parts.Length != 3) { throw new FormatException("Not a typed value: " + item); }
                short code = short.Parse(parts[0], CultureInfo.InvariantCulture);
                if (parts[1].Length == 0) { buffer.Add(new TypedValue(code)); continue; }
                var type = Type.GetType(nameof(System) + "." + parts[1], false);
                if (type == null || !(type.IsPrimitive || type == typeof(string))) { throw new FormatException("Not a value type of a result buffer: " + parts[1]); }
                buffer.Add(new TypedValue(code, Convert.ChangeType(TextForm.Unescape(parts[2]), type, CultureInfo.InvariantCulture)));
            }
            return buffer;
        }

        public string ToString(string format, IFormatProvider formatProvider) => string.Join(";", _values.Select(Format));

        public override string ToString() => ToString(null, null);

        private static string Format(TypedValue value)
        {
            string code = value.TypeCode.ToString(CultureInfo.InvariantCulture);
            if (value.Value == null) { return code + "::"; }
            var type = value.Value.GetType();
            if (!(type.IsPrimitive || type == typeof(string)))
            {
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The stand-in keeps no " + type.Name + " in a result buffer.");
            }
            string text = value.Value is double number ? number.ToString("R", CultureInfo.InvariantCulture)
                : value.Value is float single ? single.ToString("R", CultureInfo.InvariantCulture)
                : Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            return code + ":" + type.Name + ":" + TextForm.Escape(text, ";");
        }
    }

    /// <summary>
    /// An object that holds data: a result buffer, copied in when it is set and out when it is read, as AutoCAD does.
    /// </summary>
    public class Xrecord : DBObject
    {
        /// <summary>
        /// The data (null when none is set); the buffer set is kept through its text form, so what the drawing file
        /// cannot hold is refused when it is set.
        /// </summary>
        public ResultBuffer Data
        {
            get
            {
                var data = Get<ResultBuffer>(nameof(Data));
                return data == null ? null : new ResultBuffer(data.AsArray());
            }
            set { Set(nameof(Data), value == null ? null : ResultBuffer.Parse(value.ToString())); }
        }
    }

    /// <summary>
    /// Texts written into the text forms of values: "%" and the given separators and control characters as %XX.
    /// </summary>
    internal static class TextForm
    {
        internal static string Escape(string text, string separators)
        {
            var escaped = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c == '%' || c < ' ' || separators.IndexOf(c) >= 0) { escaped.Append('%').Append(((int)c).ToString("X2", CultureInfo.InvariantCulture)); }
                else { escaped.Append(c); }
            }
            return escaped.ToString();
        }

        internal static string Unescape(string text)
        {
            var unescaped = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '%' && i + 2 < text.Length && int.TryParse(text.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
                {
                    unescaped.Append((char)code);
                    i += 2;
                }
                else { unescaped.Append(text[i]); }
            }
            return unescaped.ToString();
        }
    }
}
