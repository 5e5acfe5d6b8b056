/*
 * Wraps an unmanaged key-value store held through an opaque pointer. Each method copies its C#
 * arguments into unmanaged memory, calls a PrilerenHash_ function with the stored handle, then
 * frees those temporary buffers before returning. Keys cross as ANSI strings, except in the
 * string-valued Add, which sends both key and value as UTF-16. Nested Hash and DataSet values go
 * in by handle and come back as new wrappers around the returned handle.
 */
using System;
using System.Runtime.InteropServices;

namespace PRILEREN.CCF
{
    public partial class Hash
    {
        /// <summary>
        /// Names for the integers returned by PrilerenHash_get_value_type, which GetValueType casts
        /// to this enum.
        /// </summary>
        public enum ValueType
        {
            Unknown = 0,
            @string = 1,
            hash = 2,
            dataSet = 3
        }

        /// <summary>
        /// Set by one of the two constructors and passed to every PrilerenHash_ call.
        /// </summary>
        private unsafe void* m_handle;

        /// <summary>
        /// The error value is the largest Int32, 2147483647, so a stored value of 2147483647 looks
        /// the same as the error.
        /// </summary>
        public const Int32 HASH_INT_ERROR = Int32.MaxValue;
        
        public const UInt32 HASH_UINT_ERROR = UInt32.MaxValue;

        /// <summary>
        /// Wraps an existing handle without allocating one; GetValueHash uses this for nested
        /// hashes.
        /// </summary>
        public unsafe Hash(void* inHashHandle)
        {
            m_handle = inHashHandle;
        }

        public unsafe Hash()
        {
            m_handle = PrilerenHash_new();
        }

       public unsafe void * GetHandle()
        {
            return m_handle;
        }

        public unsafe void Add(string inKey, byte[] inData, int inSize)
        {
            void*   lpValue;

            // The key buffer is freed right after the call, so the pointer is only valid while the
            // call runs.
            sbyte* pKey = (sbyte*)Marshal.StringToHGlobalAnsi(inKey).ToPointer();
            
            
            //allocate memory
            lpValue = Marshal.AllocHGlobal(inSize).ToPointer();

            IntPtr value = new IntPtr(lpValue);

            //no DEN - > unmanaged koods, tapeec manageds neko nepaliidz, tapeec parvaram uz unmanaged
            Marshal.Copy(inData, 0, value, inSize);

            PrilerenHash_add_binary(m_handle, pKey, lpValue, (UInt32)inSize);

            Marshal.FreeHGlobal(new IntPtr(pKey));
            Marshal.FreeHGlobal(value);
        }

        public unsafe void Add(string inKey, Hash inData)
        {

            sbyte* pKey = (sbyte*)Marshal.StringToHGlobalAnsi(inKey).ToPointer();

            PrilerenHash_add_hash(m_handle, pKey, inData.GetHandle());

            Marshal.FreeHGlobal(new IntPtr(pKey));
        }

        public unsafe void Add(string inKey, DataSet inData)
        {

            sbyte* pKey = (sbyte*)Marshal.StringToHGlobalAnsi(inKey).ToPointer();

            PrilerenHash_add_dataset(m_handle, pKey, inData.GetHandle());

            Marshal.FreeHGlobal(new IntPtr(pKey));
        }

        public unsafe void Add(string inKey, Int32 inData)
        {

            sbyte* pKey = (sbyte*)Marshal.StringToHGlobalAnsi(inKey).ToPointer();

            PrilerenHash_add_int(m_handle, pKey, inData);

            Marshal.FreeHGlobal(new IntPtr(pKey));
        }

        public unsafe void Add(string inKey, UInt32 inData)
        {

            sbyte* pKey = (sbyte*)Marshal.StringToHGlobalAnsi(inKey).ToPointer();

            // The bits are reinterpreted in the default unchecked context, so 3000000000 is sent
            // as -1294967296.
            PrilerenHash_add_int(m_handle, pKey, (Int32)inData);

            Marshal.FreeHGlobal(new IntPtr(pKey));
        }

        public unsafe void Add(string inKey, string inData)
        {

            // Key and value both go as UTF-16 here, unlike the ANSI keys used everywhere else in
            // this class.
            char*   pKey = (char*)Marshal.StringToHGlobalUni(inKey).ToPointer();
            char*   pData = (char*)Marshal.StringToHGlobalUni(inData).ToPointer();

            PrilerenHash_addw(m_handle, pKey, pData);

            Marshal.FreeHGlobal(new IntPtr(pKey));
            Marshal.FreeHGlobal(new IntPtr(pData));
        }

        public unsafe void Clear()
        {
            PrilerenHash_clear(m_handle);
        }

        public unsafe UInt32 Count()
        {
            return PrilerenHash_count(m_handle);
        }

        public unsafe UInt32 Exists(string inKey)
        {
            sbyte* pKey = (sbyte*)Marshal.StringToHGlobalAnsi(inKey).ToPointer();

            // The native result is cast straight to UInt32 without any mapping.
            UInt32 ret = (UInt32)PrilerenHash_exists(m_handle, pKey);

            Marshal.FreeHGlobal(new IntPtr(pKey));
            return ret;
        }

        public unsafe ValueType GetValueType(string inKey)
        {
            sbyte* pKey = (sbyte*)Marshal.StringToHGlobalAnsi(inKey).ToPointer();

            // Enum casts are not validated, so a result outside 0 to 3 becomes an unnamed
            // ValueType value.
            ValueType ret = (ValueType)PrilerenHash_get_value_type(m_handle, pKey);

            Marshal.FreeHGlobal(new IntPtr(pKey));
            return ret;
        }

        public unsafe Hash GetValueHash(string inKey)
        {
            void* lpHandle;

            sbyte* pKey = (sbyte*)Marshal.StringToHGlobalAnsi(inKey).ToPointer();

            lpHandle = PrilerenHash_get_hash(m_handle, pKey);
            Marshal.FreeHGlobal(new IntPtr(pKey));

            // A null handle maps to null, so callers must check the result before using it.
            return (lpHandle == null) ? null : new Hash(lpHandle);
        }

        public unsafe DataSet GetValueDataSet(string inKey)
        {
            void* lpHandle;

            sbyte* pKey = (sbyte*)Marshal.StringToHGlobalAnsi(inKey).ToPointer();

            lpHandle = PrilerenHash_get_dataset(m_handle, pKey);
            Marshal.FreeHGlobal(new IntPtr(pKey));

            return (lpHandle == null) ? null : new DataSet(lpHandle);
        }

        /// <summary>
        /// SuppressFinalize comes first, so this explicit Free is the release path rather than
        /// collection.
        /// </summary>
        public void Destroy()
        {
            GC.SuppressFinalize(this);
            Free();
        }        
    }
}
