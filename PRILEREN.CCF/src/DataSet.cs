using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace PRILEREN.CCF
{
    /// <summary>
    /// Rows and named columns of text cells, read with a cursor that starts on the first row.
    /// </summary>
    public class DataSet
    {
        [DllImport(Hash.NativeLibrary)] private static extern unsafe void* PrilerenDataSet_new(void* inColumns);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe void PrilerenDataSet_addw(void* inDataSet, char* inCell);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe void PrilerenDataSet_free(void* inDataSet);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe UInt32 PrilerenDataSet_rows(void* inDataSet);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe UInt32 PrilerenDataSet_cols(void* inDataSet);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe Int32 PrilerenDataSet_eof(void* inDataSet);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe Int32 PrilerenDataSet_move_next(void* inDataSet);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe Int32 PrilerenDataSet_get_int(void* inDataSet, sbyte* inColumn);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe UInt32 PrilerenDataSet_get_uint(void* inDataSet, sbyte* inColumn);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe char* PrilerenDataSet_getw(void* inDataSet, char* inColumn);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe void* PrilerenDataSet_fetch_cols(void* inDataSet);

        private unsafe void* m_handle;

        /// <summary>
        /// Takes over one reference to a native dataset, such as the one Hash.GetValueDataSet hands out.
        /// </summary>
        public unsafe DataSet(void* inDataSetHandle)
        {
            m_handle = inDataSetHandle;
        }

        /// <summary>
        /// inColumns maps each column name to its 0-based index; inValues holds the cells as
        /// strings, row after row. Both are copied.
        /// </summary>
        public unsafe DataSet(Hash inColumns, ArrayList inValues)
        {
            m_handle = PrilerenDataSet_new(inColumns.GetHandle());

            foreach (object value in inValues)
            {
                IntPtr cell = Marshal.StringToHGlobalUni((value == null) ? null : value.ToString());
                PrilerenDataSet_addw(m_handle, (char*)cell.ToPointer());
                Marshal.FreeHGlobal(cell);
            }
        }

        ~DataSet()
        {
            Free();
        }

        public unsafe void* GetHandle()
        {
            return m_handle;
        }

        public unsafe UInt32 Rows()
        {
            return PrilerenDataSet_rows(m_handle);
        }

        public unsafe UInt32 Cols()
        {
            return PrilerenDataSet_cols(m_handle);
        }

        /// <summary>
        /// 0 while the cursor is on a row; an empty dataset is at its end at once.
        /// </summary>
        public unsafe Int32 Eof()
        {
            return PrilerenDataSet_eof(m_handle);
        }

        public unsafe void MoveNext()
        {
            PrilerenDataSet_move_next(m_handle);
        }

        /// <summary>
        /// The current row's value in the column; Hash.HASH_INT_ERROR when there is none.
        /// </summary>
        public unsafe Int32 GetValueInt(string inColumn)
        {
            IntPtr column = Marshal.StringToHGlobalAnsi(inColumn);
            Int32 ret = PrilerenDataSet_get_int(m_handle, (sbyte*)column.ToPointer());
            Marshal.FreeHGlobal(column);
            return ret;
        }

        public unsafe UInt32 GetValueUnsignedInt(string inColumn)
        {
            IntPtr column = Marshal.StringToHGlobalAnsi(inColumn);
            UInt32 ret = PrilerenDataSet_get_uint(m_handle, (sbyte*)column.ToPointer());
            Marshal.FreeHGlobal(column);
            return ret;
        }

        /// <summary>
        /// The current row's value in the column, or null when there is none.
        /// </summary>
        public unsafe string GetValueString(string inColumn)
        {
            IntPtr column = Marshal.StringToHGlobalUni(inColumn);
            char* pValue = PrilerenDataSet_getw(m_handle, (char*)column.ToPointer());
            Marshal.FreeHGlobal(column);
            return (pValue == null) ? null : new string(pValue);
        }

        /// <summary>
        /// A hash of column name -> 0-based position, in column order.
        /// </summary>
        public unsafe Hash FetchCols()
        {
            return new Hash(PrilerenDataSet_fetch_cols(m_handle));
        }

        private unsafe void Free()
        {
            if (m_handle != null)
            {
                PrilerenDataSet_free(m_handle);
                m_handle = null;
            }
        }
    }
}
