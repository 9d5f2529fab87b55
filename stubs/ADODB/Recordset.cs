// Stand-in for ADODB Recordset, Fields and Field: rows of named columns read through a cursor that
// starts on the first row.
using System;
using System.Collections.Generic;

namespace ADODB
{
    public class Recordset
    {
        private readonly List<object[]> _rows;
        private int _position;

        /// <summary>A recordset over the given rows, each holding one value per column name.</summary>
        public Recordset(IList<string> columns, IEnumerable<object[]> rows)
        {
            _rows = new List<object[]>(rows);
            Fields = new Fields(this, columns);
        }

        /// <summary>True when the cursor stands after the last row (at once for no rows).</summary>
        public bool EOF
        {
            get { return _position >= _rows.Count; }
        }

        public Fields Fields { get; private set; }

        public void MoveFirst()
        {
            _position = 0;
        }

        internal object Value(int column)
        {
            if (EOF)
            {
                throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
            }

            return _rows[_position][column];
        }
    }

    public class Fields
    {
        private readonly Recordset _recordset;
        private readonly List<string> _columns;

        internal Fields(Recordset recordset, IList<string> columns)
        {
            _recordset = recordset;
            _columns = new List<string>(columns);
        }

        /// <summary>The field of the current row by column name (any case).</summary>
        public Field this[object index]
        {
            get
            {
                int column = _columns.FindIndex(name => string.Equals(name, Convert.ToString(index), StringComparison.OrdinalIgnoreCase));
                if (column < 0)
                {
                    throw new IndexOutOfRangeException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
                }

                return new Field(_recordset, column);
            }
        }
    }

    public class Field
    {
        private readonly Recordset _recordset;
        private readonly int _column;

        internal Field(Recordset recordset, int column)
        {
            _recordset = recordset;
            _column = column;
        }

        public object Value
        {
            get { return _recordset.Value(_column); }
        }
    }
}
