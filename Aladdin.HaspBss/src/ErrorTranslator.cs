/*
 * Maps FactoryDB return codes to HaspBssStatus in a single switch. HaspBss passes FactoryDB
 * results through TranslateFdbError and then often narrows a general status for the call at hand.
 * For example, it turns HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB into ORDER_DOES_NOT_EXIST or
 * CUSTOMER_DOES_NOT_EXIST.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.HaspBss
{
    /// <summary>
    /// Turns the results of FactoryDB's HaspSrmDB into the web service's HaspBssStatus. It stands
    /// in Aladdin.HaspBss, so inside this namespace the name hides FactoryDB's ErrorTranslator.
    /// </summary>
    public static class ErrorTranslator
    {
        /// <summary>
        /// Each code goes to the status of the same meaning; a code that has none is reported as
        /// HASP_BA_INVALID_INPUT, the service's general failure.
        /// </summary>
        public static HaspBssStatus TranslateFdbError(FdbReturnCode inFdbReturnCode)
        {
            // Codes without a case fall to the default, so a caller cannot tell them from a real
            // input error. Add a case here to report a distinct status.
            switch (inFdbReturnCode)
            {
                case FdbReturnCode.HASPSRMDB_OK:
                    return HaspBssStatus.HASP_BA_OK;

                case FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB:
                    return HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB;

                case FdbReturnCode.FDB_SERVER_PARAMETER_DIDNT_MATCH_MASK_OR_VALIDATION_SUBROUTINE:
                    return HaspBssStatus.HASP_BA_SERVER_PARAMETER_DIDNT_MATCH_MASK_OR_VALIDATION_SUBROUTINE;

                case FdbReturnCode.FDB_SERVER_PARAMETER_REQUIRED:
                    return HaspBssStatus.HASP_BA_SERVER_PARAMETER_REQUIRED;

                case FdbReturnCode.FDB_SERVER_ACTION_ON_DISABLED_C2V:
                    return HaspBssStatus.HASP_BA_SERVER_ACTION_ON_DISABLED_C2V;

                case FdbReturnCode.FDB_SERVER_INCONSISTENT_COUNTERS:
                    return HaspBssStatus.HASP_BA_SERVER_INCONSISTENT_COUNTERS;

                case FdbReturnCode.FDB_SERVER_ORDER_ALLREADY_DISTRIBUTED_CANT_DELETE:
                    return HaspBssStatus.HASP_BA_SERVER_ORDER_ALREADY_DISTRIBUTED_CANT_DELETE;

                case FdbReturnCode.FDB_SERVER_ORDER_MEMORY_SEGMENT_EXCEEDED_BOUNDARIES:
                    return HaspBssStatus.HASP_BA_SERVER_ORDER_MEMORY_SUBSEGMENT_OFFSET_EXCEEDED_SEGMENT_BOUNDARIES;

                case FdbReturnCode.FDB_SERVER_WRONG_USERNAME_OR_PASSWORD:
                    return HaspBssStatus.HASP_BA_SERVER_WRONG_USERNAME_OR_PASSWORD;

                // Only the lock-type collision from finalizing is mapped. HaspBss raises the same
                // status itself in CheckCollisionBetweenOrderAndProductLockTypes, so a client
                // cannot tell which check found it.
                case FdbReturnCode.FDB_SERVER_FINALIZE_ORDER_FAILED_COLLISION_BETWEEN_ORDER_AND_PRODUCTS_LOCK_TYPES:
                    return HaspBssStatus.HASP_BA_COLLISION_BETWEEN_ORDER_AND_PRODUCTS_LOCK_TYPES;

                // The public Initialize in HaspBss turns this into
                // HASP_BA_SERVER_WRONG_USERNAME_OR_PASSWORD at login.
                case FdbReturnCode.FDB_INVOKER_LOGIN_FAILED:
                    return HaspBssStatus.HASP_BA_INVOKER_LOGIN_FAILED;

                case FdbReturnCode.FDB_INVOKER_INVALID_HANDLE:
                    return HaspBssStatus.HASP_BA_INVALID_HANDLE;

                // The URL is built by FormatUrl from the server and port the client passed, so a
                // bad URL is reported as a bad server name.
                case FdbReturnCode.FDB_INVOKER_INET_ERROR_INVALID_URL:
                    return HaspBssStatus.HASP_BA_INVOKER_INET_ERROR_INVALID_SERVER_NAME;

                case FdbReturnCode.FDB_CUSTOMER_DOES_NOT_EXIST:
                    return HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST;

                case FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST:
                    return HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST;

                case FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST:
                    return HaspBssStatus.HASP_BA_PRODUCT_DOES_NOT_EXIST;

                // Three separate key-not-found codes collapse into one status.
                case FdbReturnCode.FDB_KEY_DONT_EXIST:
                case FdbReturnCode.FDB_SERVER_KEY_DOESNT_EXIST:
                case FdbReturnCode.FDB_SERVER_KEY_NOT_FOUND:
                    return HaspBssStatus.HASP_BA_KEY_DOES_NOT_EXIST;

                case FdbReturnCode.FDB_NO_KEYS:
                    return HaspBssStatus.HASP_BA_NO_KEYS;

                // This is the same status FinalizeOrder returns when an update order's KeyCount
                // differs from its produced key count.
                case FdbReturnCode.FDB_NO_KEYS_IN_ORDER:
                    return HaspBssStatus.HASP_BA_KEYS_MISSING_IN_UPDATE_ORDER;

                case FdbReturnCode.FDB_INVALID_MAX_ACTIVATION_KEYS:
                    return HaspBssStatus.HASP_BA_INVALID_MAX_ACTIVATIONS;

                // Vendor IDs are batch IDs in this API, since GetBatches builds each Batch from a
                // vendor's VendorID. Both vendor errors therefore become INVALID_BATCH_ID.
                case FdbReturnCode.FDB_INVALID_VENDOR_ID:
                case FdbReturnCode.FDB_VENDOR_DOES_NOT_EXIST:
                    return HaspBssStatus.HASP_BA_INVALID_BATCH_ID;

                // FinalizeOrder relies on this default: it remaps HASP_BA_INVALID_INPUT from its
                // order lookup to SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB.
                default:
                    return HaspBssStatus.HASP_BA_INVALID_INPUT;
            }
        }
    }
}
