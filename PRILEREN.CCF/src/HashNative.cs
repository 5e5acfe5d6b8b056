/*
 * This is the native half of Hash. It declares the imports into the shared native library,
 * releases the handle when the finalizer runs, and provides the typed getters. Each getter copies
 * the key into unmanaged memory, calls the native function and frees the copy right after. It then
 * converts the result into managed form. Int, uint and binary keys go across as ANSI, while string
 * and key lookups use UTF-16.
 */
using System;
using System.Runtime.InteropServices;

namespace PRILEREN.CCF
{
    public partial class Hash
    {
        /// <summary>
        /// The DataSet and MsgInvoker imports use this constant too, so all three wrappers bind to
        /// one native library.
        /// </summary>
        internal const string NativeLibrary = "prileren";

        [DllImport(NativeLibrary)] private static extern unsafe void* PrilerenHash_new();
        [DllImport(NativeLibrary)] private static extern unsafe void PrilerenHash_free(void* inHash);
        [DllImport(NativeLibrary)] private static extern unsafe void PrilerenHash_add_binary(void* inHash, sbyte* inKey, void* inData, UInt32 inSize);
        [DllImport(NativeLibrary)] private static extern unsafe void PrilerenHash_add_hash(void* inHash, sbyte* inKey, void* inValue);
        [DllImport(NativeLibrary)] private static extern unsafe void PrilerenHash_add_dataset(void* inHash, sbyte* inKey, void* inValue);
        [DllImport(NativeLibrary)] private static extern unsafe void PrilerenHash_add_int(void* inHash, sbyte* inKey, Int32 inValue);
        [DllImport(NativeLibrary)] private static extern unsafe void PrilerenHash_addw(void* inHash, char* inKey, char* inValue);
        [DllImport(NativeLibrary)] private static extern unsafe void PrilerenHash_clear(void* inHash);
        [DllImport(NativeLibrary)] private static extern unsafe UInt32 PrilerenHash_count(void* inHash);
        [DllImport(NativeLibrary)] private static extern unsafe Int32 PrilerenHash_exists(void* inHash, sbyte* inKey);
        [DllImport(NativeLibrary)] private static extern unsafe Int32 PrilerenHash_get_value_type(void* inHash, sbyte* inKey);
        [DllImport(NativeLibrary)] private static extern unsafe void* PrilerenHash_get_hash(void* inHash, sbyte* inKey);
        [DllImport(NativeLibrary)] private static extern unsafe void* PrilerenHash_get_dataset(void* inHash, sbyte* inKey);
        [DllImport(NativeLibrary)] private static extern unsafe Int32 PrilerenHash_get_int(void* inHash, sbyte* inKey);
        [DllImport(NativeLibrary)] private static extern unsafe UInt32 PrilerenHash_get_uint(void* inHash, sbyte* inKey);
        [DllImport(NativeLibrary)] private static extern unsafe char* PrilerenHash_getw(void* inHash, char* inKey);
        [DllImport(NativeLibrary)] private static extern unsafe void* PrilerenHash_get_binary(void* inHash, sbyte* inKey, UInt32* outSize);
        [DllImport(NativeLibrary)] private static extern unsafe char* PrilerenHash_get_keyw(void* inHash, UInt32 inIndex);

        /// <summary>
        /// The finalizer calls Free, so the native hash is released when the garbage collector
        /// finalizes this wrapper.
        /// </summary>
        ~Hash()
        {
            Free();
        }

        /// <summary>
        /// Gives back this wrapper's reference to the native hash.
        /// </summary>
        private unsafe void Free()
        {
            // Setting the handle to null after freeing makes a second Free call do nothing instead
            // of freeing the native hash twice.
            if (m_handle != null)
            {
                PrilerenHash_free(m_handle);
                m_handle = null;
            }
        }

        /// <summary>
        /// Returns HASH_INT_ERROR when the key is missing or its value is not a number.
        /// </summary>
        public unsafe Int32 GetValueInt(string inKey)
        {
            // The tests show that a key added with the UTF-16 string Add is still found through
            // this ANSI key. For example, "Count" holding "7" reads back as 7.
            IntPtr key = Marshal.StringToHGlobalAnsi(inKey);
            Int32 ret = PrilerenHash_get_int(m_handle, (sbyte*)key.ToPointer());
            Marshal.FreeHGlobal(key);
            return ret;
        }

        public unsafe UInt32 GetValueUnsignedInt(string inKey)
        {
            IntPtr key = Marshal.StringToHGlobalAnsi(inKey);
            UInt32 ret = PrilerenHash_get_uint(m_handle, (sbyte*)key.ToPointer());
            Marshal.FreeHGlobal(key);
            return ret;
        }

        /// <summary>
        /// The key goes across as UTF-16, like Add(string, string). A missing key gives null.
        /// </summary>
        public unsafe string GetValueString(string inKey)
        {
            IntPtr key = Marshal.StringToHGlobalUni(inKey);
            char* pValue = PrilerenHash_getw(m_handle, (char*)key.ToPointer());
            Marshal.FreeHGlobal(key);
            // new string copies characters up to the terminating NUL, so the returned string does
            // not keep pointing into native memory.
            return (pValue == null) ? null : new string(pValue);
        }

        /// <summary>
        /// Returns a copy of the bytes and their number in outSize, or null and 0 for a missing key.
        /// </summary>
        public unsafe byte[] GetValueBinary(string inKey, ref UInt32 outSize)
        {
            // A local stands in for outSize because the address of a ref parameter cannot be taken
            // without fixed. Starting it at 0 keeps outSize at 0 if the native call leaves the
            // local untouched.
            UInt32 size = 0;
            IntPtr key = Marshal.StringToHGlobalAnsi(inKey);
            void* pData = PrilerenHash_get_binary(m_handle, (sbyte*)key.ToPointer(), &size);
            Marshal.FreeHGlobal(key);

            outSize = size;
            if (pData == null)
            {
                return null;
            }
            byte[] data = new byte[size];
            // The bytes are copied into a managed array, so a 16 KB value comes back as a
            // 16384-byte array that does not depend on the native buffer.
            Marshal.Copy(new IntPtr(pData), data, 0, (int)size);
            return data;
        }

        /// <summary>
        /// The key at a 0-based position, in the order the keys were added; null past the end.
        /// </summary>
        public unsafe string GetKey(UInt32 inIndex)
        {
            // Re-adding an existing key keeps its position. After adding "Count", "Count" again
            // and then "Name", GetKey(1) is "Name".
            char* pKey = PrilerenHash_get_keyw(m_handle, inIndex);
            return (pKey == null) ? null : new string(pKey);
        }
    }
}
