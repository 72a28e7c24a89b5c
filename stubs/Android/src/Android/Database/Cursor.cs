// Stands in for Android.Database (Mono.Android): ICursor over in-memory rows (MatrixCursor) as content queries answer, and ContentObserver.
using Android.Runtime;

namespace Android.Database
{
    public enum FieldType { Null = 0, Integer = 1, Float = 2, String = 3, Blob = 4 }

    public interface ICursor : IJavaObject, IDisposable
    {
        int Count { get; }
        int Position { get; }
        int ColumnCount { get; }
        bool IsClosed { get; }
        bool IsAfterLast { get; }
        string[] GetColumnNames();
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetColumnName(int columnIndex);
        bool MoveToFirst();
        bool MoveToNext();
        bool MoveToPosition(int position);
        bool MoveToLast();
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        double GetDouble(int columnIndex);
        float GetFloat(int columnIndex);
        byte[] GetBlob(int columnIndex);
        bool IsNull(int columnIndex);
        FieldType GetType(int columnIndex);
        void Close();
    }

    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] _columns;
        readonly List<object[]> _rows = new List<object[]>();

        public MatrixCursor(string[] columnNames) { _columns = columnNames; }
        public MatrixCursor(string[] columnNames, IEnumerable<object[]> rows) : this(columnNames) { _rows.AddRange(rows); }

        /// <summary>
        /// Unlike Android's MatrixCursor, which throws IllegalArgumentException when a row's value
        /// count differs from the column count, this stub adds the row unchecked.
        /// </summary>
        public void AddRow(object[] columnValues) => _rows.Add(columnValues);

        public int Count => _rows.Count;
        public int Position { get; private set; } = -1;
        public int ColumnCount => _columns.Length;
        public bool IsClosed { get; private set; }
        public bool IsAfterLast => Position >= _rows.Count;
        public string[] GetColumnNames() => _columns;
        public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);
        public int GetColumnIndexOrThrow(string columnName) => GetColumnIndex(columnName) is int i && i >= 0 ? i : throw new Java.Lang.IllegalArgumentException($"column '{columnName}' does not exist");
        public string GetColumnName(int columnIndex) => _columns[columnIndex];
        public bool MoveToPosition(int position) { Position = System.Math.Clamp(position, -1, _rows.Count); return position >= 0 && position < _rows.Count; }
        public bool MoveToFirst() => MoveToPosition(0);
        public bool MoveToNext() => MoveToPosition(Position + 1);
        public bool MoveToLast() => MoveToPosition(_rows.Count - 1);
        /// <summary>
        /// Reading before the first row, after the last row or past the last column throws the
        /// list's ArgumentOutOfRangeException or the array's IndexOutOfRangeException here, where
        /// Android throws CursorIndexOutOfBoundsException.
        /// </summary>
        object Value(int columnIndex) => _rows[Position][columnIndex];
        public string GetString(int columnIndex) => Value(columnIndex) is object v ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : null;
        public int GetInt(int columnIndex) => Convert.ToInt32(Value(columnIndex) ?? 0);
        public long GetLong(int columnIndex) => Convert.ToInt64(Value(columnIndex) ?? 0L);
        public double GetDouble(int columnIndex) => Convert.ToDouble(Value(columnIndex) ?? 0d);
        public float GetFloat(int columnIndex) => Convert.ToSingle(Value(columnIndex) ?? 0f);
        public byte[] GetBlob(int columnIndex) => Value(columnIndex) as byte[];
        public bool IsNull(int columnIndex) => Value(columnIndex) == null;
        public FieldType GetType(int columnIndex) => Value(columnIndex) switch
        {
            null => FieldType.Null,
            int or long => FieldType.Integer,
            float or double => FieldType.Float,
            byte[] => FieldType.Blob,
            _ => FieldType.String,
        };
        public void Close() => IsClosed = true;
    }

    public abstract class ContentObserver : Java.Lang.Object
    {
        protected ContentObserver(Android.OS.Handler handler) { }
        public virtual void OnChange(bool selfChange) { }
    }
}
