/*
 * Client for a message service over an unmanaged invoker handle. Login sends the credentials and
 * the application identity, and on success caches the session id the invoker reports. CallMethod
 * and CallServiceMethod then send a request Hash and fill a response Hash by handle. Logout and
 * Destroy end the session and the object. Each call returns the native integer cast to ReturnCode:
 * 0 is success, 3501 to 3521 carry the SRM_INVOKER prefix, and 3001 to 3013 carry the SRM_INET
 * prefix.
 */
using System;
using System.Runtime.InteropServices;

namespace PRILEREN.CCF
{
    public partial class MsgInvoker
    {
        public enum ReturnCode
        {
            SRM_INVOKER_SUCCESS = 0,
            SRM_INVOKER_GENERAL_ERROR = 3501,
            SRM_INVOKER_INVALID_HANDLE = 3502,
            SRM_INVOKER_METHOD_NOT_DEFINED = 3503,
            SRM_INVOKER_REQUEST_HASH_IS_NULL = 3504,
            SRM_INVOKER_RESPONSE_HASH_IS_NULL = 3505,
            SRM_INVOKER_ALLOC_TAGLIST_FAILED = 3506,
            SRM_INVOKER_ENCODE_REQUEST_FAILED = 3507,
            SRM_INVOKER_CONNECTION_FAILED = 3508,
            SRM_INVOKER_HTTP_ERROR = 3509,
            SRM_INVOKER_DECODE_RESPONSE_FAILED = 3510,
            SRM_INVOKER_NO_STATUS = 3511,
            SRM_INVOKER_INVALID_STATUS = 3512,
            SRM_INVOKER_SERVER_ERROR = 3513,
            SRM_INVOKER_NOT_LOGGEDIN = 3514,
            SRM_INVOKER_INVALID_SERVICE = 3515,
            SRM_INVOKER_HASH_ALLOCATION_FAILED = 3516,
            SRM_INVOKER_NO_SESSION_ID_RETURNED = 3517,
            SRM_INVOKER_NO_SERVICES_RETURNED = 3518,
            SRM_INVOKER_BAD_REQUEST = 3519,
            SRM_INVOKER_LOGIN_FAILED = 3520,
            SRM_INVOKER_USER_IS_LOCKED = 3521,
            SRM_INET_ERROR_LOAD_LIBRARY_FAILED = 3001,
            SRM_INET_ERROR_GET_PROC_ADRESS_FAILED = 3002,
            SRM_INET_ERROR_INITIALIZATION_FAILED = 3003,
            SRM_INET_ERROR_SET_CONNECT_TIMEOUT_FAILED = 3004,
            SRM_INET_ERROR_SET_SEND_TIMEOUT_FAILED = 3005,
            SRM_INET_ERROR_SET_RECEIVE_TIMEOUT_FAILED = 3006,
            SRM_INET_ERROR_INVALID_URL = 3007,
            SRM_INET_ERROR_CONNECT_FAILED = 3008,
            SRM_INET_ERROR_OPEN_REQUEST_FAILED = 3009,
            SRM_INET_ERROR_SEND_REQUEST_FAILED = 3010,
            SRM_INET_ERROR_BUFFER_REALOC_FAILED = 3011,
            SRM_INET_ERROR_INTERNET_READ_FAILED = 3012,
            SRM_INET_ERROR_HTTP_QUERY_INFO_FAILED = 3013
        }

        private unsafe void* m_handle;
        /// <summary>
        /// Stays null until a successful Login; Logout leaves it unchanged.
        /// </summary>
        private string m_sessionIdentifier;

        public unsafe ReturnCode Login(string inUser, string inPassword, string inAppName, string inAppVersion)
        {
            // The user and password go as UTF-16 and the application name and version as ANSI,
            // matching the pointer types the login call takes.
            char* pm_user = (char*)Marshal.StringToHGlobalUni(inUser).ToPointer();
            char* pm_password = (char*)Marshal.StringToHGlobalUni(inPassword).ToPointer();
            sbyte* pm_appName = (sbyte*)Marshal.StringToHGlobalAnsi(inAppName).ToPointer();
            sbyte* pm_appVersion = (sbyte*)Marshal.StringToHGlobalAnsi(inAppVersion).ToPointer();

            ReturnCode rc = (ReturnCode)PrilerenMsgInvoker_login(m_handle, pm_user, pm_password, pm_appName, pm_appVersion);

            if (rc == ReturnCode.SRM_INVOKER_SUCCESS)
            {
                // new string(char*) reads up to the terminating null and copies the characters
                // into a managed string, so the cache does not depend on the invoker's buffer.
                m_sessionIdentifier = new string(PrilerenMsgInvoker_get_session_id(m_handle));
            }

            // All four buffers are freed whatever rc is, after the session id has been read.
            Marshal.FreeHGlobal(new IntPtr(pm_user));
            Marshal.FreeHGlobal(new IntPtr(pm_password));
            Marshal.FreeHGlobal(new IntPtr(pm_appName));
            Marshal.FreeHGlobal(new IntPtr(pm_appVersion));

            return rc;
        }

        public unsafe ReturnCode Logout()
        {
            return (ReturnCode)PrilerenMsgInvoker_logout(m_handle);
        }

        public unsafe ReturnCode CallMethod(string inMethod, Hash inRequestHash, Hash inResponseHash)
        {
           sbyte* pm_method = (sbyte*)Marshal.StringToHGlobalAnsi(inMethod).ToPointer();

           // There is no null check here, so both hashes must be non-null; GetHandle would throw
           // on a null hash.
           int rc= PrilerenMsgInvoker_call_method_ex(m_handle, pm_method, inRequestHash.GetHandle(), inResponseHash.GetHandle()); 

           Marshal.FreeHGlobal(new IntPtr(pm_method));

           return (ReturnCode)rc;
        }

        public unsafe ReturnCode CallServiceMethod(string inService, string inMethod, Hash inRequestHash, Hash inResponseHash)
        {

            // These checks run before any unmanaged string is allocated, so the early returns have
            // nothing to free.
            if (inRequestHash == null)
            {
                return ReturnCode.SRM_INVOKER_REQUEST_HASH_IS_NULL;
            }
            else if (inResponseHash == null)
            {
                return ReturnCode.SRM_INVOKER_RESPONSE_HASH_IS_NULL;
            }

            sbyte* pm_method = (sbyte*)Marshal.StringToHGlobalAnsi(inMethod).ToPointer();
            sbyte* pm_service = (sbyte*)Marshal.StringToHGlobalAnsi(inService).ToPointer();


            // The service comes before the method in this call, the reverse of the order in which
            // they were allocated above.
            int rc = PrilerenMsgInvoker_call_service_method(m_handle, pm_service, pm_method, inRequestHash.GetHandle(), inResponseHash.GetHandle());


            Marshal.FreeHGlobal(new IntPtr(pm_method));
            Marshal.FreeHGlobal(new IntPtr(pm_service));

            return (ReturnCode)rc;
        }

        /// <summary>
        /// Returns null before the first successful Login.
        /// </summary>
        public string GetSessionIdentifier()
        {
            return m_sessionIdentifier;
        }

        /// <summary>
        /// Free is the release path after finalization has been suppressed.
        /// </summary>
        public void Destroy()
        {
            GC.SuppressFinalize(this);
            Free();
        }

    }
}
