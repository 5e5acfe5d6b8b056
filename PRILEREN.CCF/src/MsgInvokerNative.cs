/*
 * This is the native half of MsgInvoker. The constructor copies the server URL and name into
 * unmanaged ANSI strings and creates the native invoker with them and the optional options hash.
 * It frees both copies once the call returns. The finalizer releases the native invoker through
 * Free. The login, session, logout and method-call imports are declared here for the class's other
 * members.
 */
using System;
using System.Runtime.InteropServices;

namespace PRILEREN.CCF
{
    public partial class MsgInvoker
    {
        [DllImport(Hash.NativeLibrary)] private static extern unsafe void* PrilerenMsgInvoker_new(sbyte* inUrl, sbyte* inName, void* inOptions);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe void PrilerenMsgInvoker_free(void* inInvoker);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe Int32 PrilerenMsgInvoker_login(void* inInvoker, char* inUser, char* inPassword, sbyte* inAppName, sbyte* inAppVersion);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe char* PrilerenMsgInvoker_get_session_id(void* inInvoker);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe Int32 PrilerenMsgInvoker_logout(void* inInvoker);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe Int32 PrilerenMsgInvoker_call_method_ex(void* inInvoker, sbyte* inMethod, void* inRequest, void* inResponse);
        [DllImport(Hash.NativeLibrary)] private static extern unsafe Int32 PrilerenMsgInvoker_call_service_method(void* inInvoker, sbyte* inService, sbyte* inMethod, void* inRequest, void* inResponse);

        /// <summary>
        /// The native invoker keeps the server URL and a copy of the options (ConnectTimeout,
        /// SendTimeout and ReceiveTimeout in milliseconds, SessionIdentifier); nothing is sent yet.
        /// </summary>
        public unsafe MsgInvoker(string inServerURL, string inName, Hash inOptions)
        {
            sbyte* pm_url = (sbyte*)Marshal.StringToHGlobalAnsi(inServerURL).ToPointer();
            sbyte* pm_name = (sbyte*)Marshal.StringToHGlobalAnsi(inName).ToPointer();

            // Null options are passed as a null pointer rather than as an empty hash.
            m_handle = PrilerenMsgInvoker_new(pm_url, pm_name, (inOptions == null) ? null : inOptions.GetHandle());

            // The allocating IntPtr values were not kept, so each pointer is rebuilt from its
            // sbyte* to free it.
            Marshal.FreeHGlobal(new IntPtr(pm_url));
            Marshal.FreeHGlobal(new IntPtr(pm_name));
        }

        ~MsgInvoker()
        {
            Free();
        }

        /// <summary>
        /// Uses the same pattern as Hash.Free: clearing the handle after the native free stops a
        /// second call from freeing it again.
        /// </summary>
        private unsafe void Free()
        {
            if (m_handle != null)
            {
                PrilerenMsgInvoker_free(m_handle);
                m_handle = null;
            }
        }
    }
}
