/*
 * Converts two kinds of failure report into the single FdbReturnCode set: the numeric string that
 * the server returns, and the ReturnCode values of the PRILEREN.CCF message invoker.
 * TranslateServerError records the raw string, parses it to an int, and passes it through a switch
 * that lets listed codes through and leaves any other number as FDB_UNSPECIFIED. A process-wide
 * time-out flag can then override that result. TranslateInvokerError is a plain lookup with a
 * general-error fallback and reads or writes none of the shared state. Both methods are static,
 * and the two static fields are all that links one call to the next.
 */
using System;
using static PRILEREN.CCF.MsgInvoker;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// This class is responsible to translate server and invoker error codes to FdbReturnCode.
    /// It keeps the last server error code and the session time-out state.
    /// </summary>
    public class ErrorTranslator
    {
        /// <summary>
        /// These fields are static, so there is one copy per process, shared by every caller and
        /// every session. The flag and the last code therefore reflect the most recent call from
        /// any caller, not from a particular request.
        /// </summary>
        private static string _lastErrorCode = string.Empty;
        /// <summary>
        /// This starts as false, because that is the default for bool. It becomes true only through
        /// the time-out case or the setter, and it stays set until a success code or the setter
        /// clears it.
        /// </summary>
        private static bool _sessionTimeOut;

        /// <summary>
        /// This property has no setter, so only TranslateServerError changes the value. Before the
        /// first call it returns the field's initial value, and results from TranslateInvokerError
        /// never appear here. Reading it next to a translated result recovers the exact server
        /// number behind FDB_UNSPECIFIED or behind one of the grouped codes.
        /// </summary>
        public static string LastErrorCode   
        {
            // This returns the raw string from the most recent TranslateServerError call,
            // unparsed. It may be null or empty if that is what the server sent.
            get{ return _lastErrorCode; }    
        }

        /// <summary>
        /// After TranslateServerError returns FDB_SERVER_SESSION_TIME_RUN_OUT, this reads true.
        /// That result comes only from the time-out case, which sets the flag in the same call, or
        /// from the flag already being set. The reverse also holds: while the flag is true,
        /// TranslateServerError returns only that code or HASPSRMDB_OK.
        /// </summary>
        public static bool SessionTimeOut
        {
            get { return _sessionTimeOut; }
            // Through this setter, callers can clear the time-out state without a success reply,
            // or force it on. While it is true, TranslateServerError reports a session time-out
            // for every non-success code.
            set { _sessionTimeOut = value; }  
        }

        

        /// <summary>
        ///  Transforms the error string returns from the server to FdbReturnCode enum
        /// </summary>
        /// <param name="inServerErrorString"></param>
        /// <returns></returns>
        public static FdbReturnCode TranslateServerError(string inServerErrorString)
        {
            // This is stored before any parsing, so LastErrorCode holds exactly what the server
            // sent, even when it is null, empty, non-numeric or has no matching case. For any of
            // those, the translated result is less specific than this raw string, so this is the
            // only place the original value survives. Calling this method always overwrites it,
            // including for success codes.
            _lastErrorCode = inServerErrorString;
            // FDB_UNSPECIFIED is both the starting result and the value used for input that cannot
            // be read. It is returned whenever no case below matches.
            FdbReturnCode serverErrorCode = FdbReturnCode.FDB_UNSPECIFIED;
            // Using the number of FDB_UNSPECIFIED as the parse sentinel sends bad input through
            // the same switch and the same time-out check as good input, with no early return. A
            // null string during a time-out therefore still comes back as
            // FDB_SERVER_SESSION_TIME_RUN_OUT.
            int invalidIntValue = (int)serverErrorCode;
            // Not initialised here. The empty-input branch, the successful parse and the catch
            // each assign it, which meets C#'s definite-assignment rule before the switch reads
            // it.
            int tempErrorCode;
            // Null and empty strings skip parsing and take the FDB_UNSPECIFIED value. Unless that
            // value matches a case, the result stays FDB_UNSPECIFIED. A string of only whitespace
            // is not caught here; it reaches Convert.ToInt32, which throws, and the catch below
            // handles it.
            if (inServerErrorString == null || inServerErrorString == string.Empty)
            {
                tempErrorCode = invalidIntValue;
            }
            else
            {
                // Only the conversion is inside the try, so any exception caught below comes from
                // Convert.ToInt32. The catch has no type filter and takes every exception type,
                // not only FormatException and OverflowException.
                try
                {
                    // Convert.ToInt32 accepts leading and trailing whitespace and an optional
                    // sign, so " 42 " parses as 42. It throws FormatException for text such as
                    // "4a" and OverflowException for values beyond the Int32 range, such as
                    // "3000000000". The catch below turns both into the unspecified value.
                    tempErrorCode = Convert.ToInt32(inServerErrorString);
                }
                catch
                {
                    // Every parse failure is handled the same way as empty input, so the caller
                    // cannot tell bad text from a missing code except through LastErrorCode.
                    tempErrorCode = invalidIntValue;
                }
            }

            // Casting an int to an enum never fails, even when no member has that value. A number
            // with no matching case, including the unspecified value from a failed parse, leaves
            // serverErrorCode at FDB_UNSPECIFIED. A new server code therefore needs its own case
            // here, or it is reported as unspecified. C# rejects two case labels with the same
            // constant value, so every member listed below, including the _2 to _5 variants, must
            // have a distinct number.
            switch ((FdbReturnCode)tempErrorCode)
            {
                //*************PRILEREN Error codes****************
                case FdbReturnCode.HASPSRMDB_OK:
                        // Translating a success code is the only point inside this class that
                        // clears the time-out flag. Any successful server reply therefore ends the
                        // time-out state. Invoker success in TranslateInvokerError does not clear
                        // it.
                        _sessionTimeOut = false;
                        // For example, suppose an earlier time-out left the flag true. A success
                        // string then reaches this case, the flag is cleared on the line above,
                        // the check after the switch is skipped, and HASPSRMDB_OK is returned.
                        serverErrorCode = FdbReturnCode.HASPSRMDB_OK;
                        break;

                // ***************  Legacy Return Codes  ***************

                case FdbReturnCode.FDB_SERVER_DB_CONNECTION_STRING_NOT_DEFINED:
                        // From here on, almost every case assigns back the member it matched. A
                        // listed number comes out unchanged, an unlisted one stays
                        // FDB_UNSPECIFIED, and only the stacked-label groups further down change
                        // the value.
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_CONNECTION_STRING_NOT_DEFINED;
                        break;

                case FdbReturnCode.FDB_SERVER_DB_CONNECTION_STRING_UNDEFINED:
                        // NOT_DEFINED and UNDEFINED are separate labels, so the compiler
                        // guarantees they have different numbers, and each is returned as itself.
                        // A caller that matches only one of them will not see the other.
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_CONNECTION_STRING_UNDEFINED;
                        break;

                case FdbReturnCode.FDB_SERVER_DB_ERROR_CONNECTING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_ERROR_CONNECTING;
                        break;

                case FdbReturnCode.FDB_SERVER_DB_UNABLE_LOAD_DB_PROCEDURE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_UNABLE_LOAD_DB_PROCEDURE;                       
                        break;

                case FdbReturnCode.FDB_SERVER_DB_UNABLE_READ_SQL_SCRIPT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_UNABLE_READ_SQL_SCRIPT;
                        break;

                case FdbReturnCode.FDB_SERVER_DB_SQL_SCRIPT_NOT_FOUND:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_SQL_SCRIPT_NOT_FOUND;
                        break;

                case FdbReturnCode.FDB_SERVER_DB_ERROR_PREPARING_SQL:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_ERROR_PREPARING_SQL;
                        break;

                case FdbReturnCode.FDB_SERVER_DB_ERROR_EXECUTING_SQL:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_ERROR_EXECUTING_SQL;
                        break;

                // A deadlock is reported like any other database error. This method does not retry
                // or wait, and it does not touch the time-out flag for it.
                case FdbReturnCode.FDB_SERVER_DB_ERROR_SQL_DEADLOCK:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_ERROR_SQL_DEADLOCK;
                        break;

                case FdbReturnCode.FDB_SERVER_DB_CANT_CREATE_LOG_FILE_FOLDER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_CANT_CREATE_LOG_FILE_FOLDER;
                        break;

                // Three server numbers collapse into one application code here. The caller always
                // sees the first member, so it cannot tell which of the three the server sent
                // except through LastErrorCode.
                case FdbReturnCode.FDB_SERVER_DB_UNABLE_RECOVER_FROM_DBI_ERROR:
                // These labels are stacked with no statement between them, which is the only
                // fall-through C# allows. A statement placed after any of them would make that
                // label a section of its own, needing its own break.
                case FdbReturnCode.FDB_SERVER_DB_UNABLE_RECOVER_FROM_DBI_ERROR_2:
                case FdbReturnCode.FDB_SERVER_DB_UNABLE_RECOVER_FROM_DBI_ERROR_3:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_UNABLE_RECOVER_FROM_DBI_ERROR;
                        break;

                case FdbReturnCode.FDB_SERVER_DB_DB_PROCEDURE_NOT_SUPPORTED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DB_DB_PROCEDURE_NOT_SUPPORTED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PARAMETER_DONT_MATCH_ITS_TYPE_NOT_SUPPLIED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PARAMETER_DONT_MATCH_ITS_TYPE_NOT_SUPPLIED;
                        break;

                // This member and FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB further down have separate
                // cases, so they stay distinct results instead of being merged like the grouped
                // codes.
                case FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST;
                        break;

                // In the same way, FDB_SERVER_PARAMETER_IS_NOT_UNIQUE here and
                // FDB_SERVER_PARAMETER_NOT_UNIQUE further down are returned as different members.
                case FdbReturnCode.FDB_SERVER_PARAMETER_IS_NOT_UNIQUE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PARAMETER_IS_NOT_UNIQUE;
                        break;

                case FdbReturnCode.FDB_SERVER_CANNOT_HANDLE_DATE_LOCALTIME:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_HANDLE_DATE_LOCALTIME;
                        break;

                case FdbReturnCode.FDB_SERVER_SCOPE_IS_NOT_UNIQUE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_SCOPE_IS_NOT_UNIQUE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_INVALID_PRODUCT_SCOPE_ID:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_INVALID_PRODUCT_SCOPE_ID;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FILE_SIZE_DIFFERENT_THEN_SUPPLIED_DATA_LENGTH:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FILE_SIZE_DIFFERENT_THEN_SUPPLIED_DATA_LENGTH;
                        break;
                 
                case FdbReturnCode.FDB_SERVER_MORE_UP_TO_DATE_VENDORFILE_EXISTS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_MORE_UP_TO_DATE_VENDORFILE_EXISTS;
                        break;

                case FdbReturnCode.FDB_SERVER_VENDOR_IDENTIFIER_IN_C2V_AND_KEY_MISTMACH:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_VENDOR_IDENTIFIER_IN_C2V_AND_KEY_MISTMACH;
                        break;
                
                case FdbReturnCode.FDB_SERVER_VENDOR_MISSMATCH_IN_ORDER_AND_C2V:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_VENDOR_MISSMATCH_IN_ORDER_AND_C2V;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FORMAT_UPDATE_NOT_BURNED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FORMAT_UPDATE_NOT_BURNED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_SEATS_POOL_TO_SMALL:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_SEATS_POOL_TO_SMALL;
                        break;
                
                case FdbReturnCode.FDB_SERVER_MASTER_NOT_ACCESSIBLE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_MASTER_NOT_ACCESSIBLE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_SEATS_CHARGE_NOT_ENABLED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_SEATS_CHARGE_NOT_ENABLED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CANNOT_APPLY_A_NON_MASTER_V2C:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_APPLY_A_NON_MASTER_V2C;
                        break;
                
                // Update and delete refusals come back as separate members, here and in the
                // product and order pairs below, so the result alone shows which operation the
                // server rejected.
                case FdbReturnCode.FDB_SERVER_FEATURE_EMBEDDED_IN_PRODUCT_CANT_UPDATE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FEATURE_EMBEDDED_IN_PRODUCT_CANT_UPDATE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FEATURE_EMBEDDED_IN_PRODUCT_CANT_DELETE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FEATURE_EMBEDDED_IN_PRODUCT_CANT_DELETE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FEATURE_EMBEDDED_IN_FS_CANT_UPDATE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FEATURE_EMBEDDED_IN_FS_CANT_UPDATE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FEATURE_EMBEDDED_IN_FS_CANT_DELETE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FEATURE_EMBEDDED_IN_FS_CANT_DELETE;
                        break;

                case FdbReturnCode.FDB_SERVER_FEATURE_NOT_EMBEDDED_IN_PRODUCT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FEATURE_NOT_EMBEDDED_IN_PRODUCT;
                        break;

                case FdbReturnCode.FDB_SERVER_CANNOT_ADD_OBSOLETE_FEATURE_TO_PRODUCT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_ADD_OBSOLETE_FEATURE_TO_PRODUCT;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FEATURE_NAME_IS_NOT_UNIQUE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FEATURE_NAME_IS_NOT_UNIQUE;
                        break;

                case FdbReturnCode.FDB_SERVER_FEATURE_IDENTIFIER_IS_NOT_UNIQUE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FEATURE_IDENTIFIER_IS_NOT_UNIQUE;
                        break;

                // This code gets no special handling. It is passed through unchanged and leaves
                // the time-out flag as it was.
                case FdbReturnCode.FDB_SERVER_TAMPERING_DETECTED_IN_DB:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_TAMPERING_DETECTED_IN_DB;
                        break;

                case FdbReturnCode.FDB_SERVER_PRODUCT_EMBEDDED_IN_ORDER_CANT_UPDATE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PRODUCT_EMBEDDED_IN_ORDER_CANT_UPDATE;
                        break;
            
                case FdbReturnCode.FDB_SERVER_PRODUCT_EMBEDDED_IN_ORDER_CANT_DELETE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PRODUCT_EMBEDDED_IN_ORDER_CANT_DELETE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PRODUCT_SCOPE_IN_USE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PRODUCT_SCOPE_IN_USE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PRODUCT_NOT_EMBEDDED_IN_ORDER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PRODUCT_NOT_EMBEDDED_IN_ORDER;
                        break;
                
                case FdbReturnCode.FDB_SERVER_USED_PRODUCT_CANNOT_CHANGE_PRODUCT_SCOPE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_USED_PRODUCT_CANNOT_CHANGE_PRODUCT_SCOPE;
                        break;
                
                // These two key-matching failures are separate cases with separate results, so
                // neither hides the other.
                case FdbReturnCode.FDB_SERVER_NO_KEYS_MATCHING_LICENSE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_NO_KEYS_MATCHING_LICENSE;
                        break;

                case FdbReturnCode.FDB_SERVER_KEYS_NOT_MATCHING_ORDER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_KEYS_NOT_MATCHING_ORDER;
                        break;

                case FdbReturnCode.FDB_SERVER_CANNOT_GET_KEYS_ORDER_NOT_BURN:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_GET_KEYS_ORDER_NOT_BURN;
                        break;

                case FdbReturnCode.FDB_SERVER_CANNOT_GET_KEYS_ORDER_NOT_FAINALIZED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_GET_KEYS_ORDER_NOT_FAINALIZED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_KEY_TYPE_NOT_SUIT_PRODUCT_LOCK_TYPE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_KEY_TYPE_NOT_SUIT_PRODUCT_LOCK_TYPE;
                        break;

                case FdbReturnCode.FDB_SERVER_ORDER_WITH_NO_KEYS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_ORDER_WITH_NO_KEYS;
                        break;
                
                case FdbReturnCode.FDB_SERVER_MEMORY_SEGMENT_RELATED_TO_INVALID_MEMORY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_MEMORY_SEGMENT_RELATED_TO_INVALID_MEMORY;
                        break;

                case FdbReturnCode.FDB_SERVER_ORDER_ALLREADY_DISTRIBUTED_CANT_UPDATE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_ORDER_ALLREADY_DISTRIBUTED_CANT_UPDATE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_ORDER_ALLREADY_DISTRIBUTED_CANT_DELETE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_ORDER_ALLREADY_DISTRIBUTED_CANT_DELETE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_ORDER_NOT_DISTRIBUTED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_ORDER_NOT_DISTRIBUTED;
                        break;                
                
                case FdbReturnCode.FDB_SERVER_ORDER_MEMORY_SEGMENT_EXCEEDED_BOUNDARIES:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_ORDER_MEMORY_SEGMENT_EXCEEDED_BOUNDARIES;
                        break;
                
                case FdbReturnCode.FDB_SERVER_ORDER_CANNOT_BE_FINALIZED_PARAMETER_MISSING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_ORDER_CANNOT_BE_FINALIZED_PARAMETER_MISSING;
                        break;
                
                // Each finalize failure keeps its own member, unlike the grouped DBI and EXE
                // codes, so a caller can branch on the exact reason a finalize was refused.
                case FdbReturnCode.FDB_SERVER_COULD_NOT_FINALIZE_ORDER_COLLISION_ENCOUNTERED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_FINALIZE_ORDER_COLLISION_ENCOUNTERED;
                        break;

                case FdbReturnCode.FDB_SERVER_COULD_NOT_FINALIZE_ORDER_ALREADY_FINALIZED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_FINALIZE_ORDER_ALREADY_FINALIZED;
                        break;

                case FdbReturnCode.FDB_SERVER_FINALIZE_ORDER_FAILED_COLLISION_BETWEEN_ORDER_AND_PRODUCTS_LOCK_TYPES:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FINALIZE_ORDER_FAILED_COLLISION_BETWEEN_ORDER_AND_PRODUCTS_LOCK_TYPES;
                        break;

                case FdbReturnCode.FDB_SERVER_COULD_NOT_FINALIZE_ORDER_NO_PRODUCTS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_FINALIZE_ORDER_NO_PRODUCTS;
                        break;
                
                case FdbReturnCode.FDB_SERVER_COULD_NOT_FINALIZE_ORDER_NO_KEYS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_FINALIZE_ORDER_NO_KEYS;
                        break;

                case FdbReturnCode.FDB_SERVER_COULD_NOT_FINALIZE_ALL_FEATURES_ARE_EXCLUDED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_FINALIZE_ALL_FEATURES_ARE_EXCLUDED;
                        break;

                case FdbReturnCode.FDB_SERVER_CAN_NOT_UNFINALIZE_ORDER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CAN_NOT_UNFINALIZE_ORDER;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CANT_FORCE_COMPLETE_ORDER_NOTDISTRIBUTED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANT_FORCE_COMPLETE_ORDER_NOTDISTRIBUTED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_KEY_ACTIVATED_CANNOT_REMOVE_FROM_ORDER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_KEY_ACTIVATED_CANNOT_REMOVE_FROM_ORDER;
                        break;

                case FdbReturnCode.FDB_SERVER_CANNOT_FORCE_COMPLETE_ORDER_NOT_FINALIZED_NOR_SUPPLIED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_FORCE_COMPLETE_ORDER_NOT_FINALIZED_NOR_SUPPLIED;
                        break;

                case FdbReturnCode.FDB_SERVER_WRONG_KEY_STATUS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_WRONG_KEY_STATUS;
                        break;

                case FdbReturnCode.FDB_SERVER_KEY_IS_ALLREADY_ASSOCIATED_WITH_ORDER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_KEY_IS_ALLREADY_ASSOCIATED_WITH_ORDER;
                        break;
                
                case FdbReturnCode.FDB_SERVER_KEY_NOT_AUTHORIZED_FOR_THIS_ORDER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_KEY_NOT_AUTHORIZED_FOR_THIS_ORDER;
                        break;

                case FdbReturnCode.FDB_SERVER_CANT_CREATE_PRODUCT_KEYS_ORDER_NOT_FINALIZED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANT_CREATE_PRODUCT_KEYS_ORDER_NOT_FINALIZED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PRODUCTKEYS_IS_EQUAL_TO_KEYCOUNT_CANNOT_INSERT_PRODUCTKEYS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PRODUCTKEYS_IS_EQUAL_TO_KEYCOUNT_CANNOT_INSERT_PRODUCTKEYS;
                        break;
                
                case FdbReturnCode.FDB_SERVER_ORDER_IS_NOT_INITIAL:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_ORDER_IS_NOT_INITIAL;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FILE_OUT_OF_RANGE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FILE_OUT_OF_RANGE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CUSTOMER_ALLREADY_HAVE_ORDERS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CUSTOMER_ALLREADY_HAVE_ORDERS;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CUSTOMER_IS_NOT_ADDED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CUSTOMER_IS_NOT_ADDED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_DISTRIBUTIONPOINT_CAN_NOT_BE_DELETED_ALREADY_HAS_ORDERES:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DISTRIBUTIONPOINT_CAN_NOT_BE_DELETED_ALREADY_HAS_ORDERES;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CAN_NOT_GET_PRODUCTKEYS_FOR_DISTRIBUTIONPOINT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CAN_NOT_GET_PRODUCTKEYS_FOR_DISTRIBUTIONPOINT;
                        break;

                // Both server numbers are reported as the first member. The _2 value is never
                // returned by this method.
                case FdbReturnCode.FDB_SERVER_CAN_NOT_PRODUCE_NON_FINALIZED_ORDER:
                case FdbReturnCode.FDB_SERVER_CAN_NOT_PRODUCE_NON_FINALIZED_ORDER_2:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CAN_NOT_PRODUCE_NON_FINALIZED_ORDER;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CANNOT_CHECKIN_C2V:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_CHECKIN_C2V;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PRODUCT_ALREADY_ACTIVATED_WITH_ANOTHER_KEY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PRODUCT_ALREADY_ACTIVATED_WITH_ANOTHER_KEY;
                        break;
                
                case FdbReturnCode.FDB_SERVER_INCOMPATIBLE_VERSION:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_INCOMPATIBLE_VERSION;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_USE_C2V_NOT_UP_TO_DATE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_USE_C2V_NOT_UP_TO_DATE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_INCONSISTENT_COUNTERS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_INCONSISTENT_COUNTERS;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAIL_CREATE_V2C_NO_ORDER_AVAILABLE_FOR_KEY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAIL_CREATE_V2C_NO_ORDER_AVAILABLE_FOR_KEY;
                        break;
                
                case FdbReturnCode.FDB_SERVER_ORDER_AT_INITIAL_STATE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_ORDER_AT_INITIAL_STATE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_EXTRACT_C2V_UNKNOWN_KEY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_EXTRACT_C2V_UNKNOWN_KEY;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PRODUCTKEY_LOCKED_OR_NO_EXIST:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PRODUCTKEY_LOCKED_OR_NO_EXIST;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_V2C:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_V2C;
                        break;                
                
                case FdbReturnCode.FDB_SERVER_CREATE_V2C_DIFFERENT_THEN_EXPECTED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CREATE_V2C_DIFFERENT_THEN_EXPECTED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CANNOT_REGENERATE_REMOVED_PENDING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_REGENERATE_REMOVED_PENDING;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_LOCATING_CONTAINER_IDENTIFIER_IN_C2V:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_LOCATING_CONTAINER_IDENTIFIER_IN_C2V;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_LOCATING_VENDOR_IDENTIFIER_IN_C2V:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_LOCATING_VENDOR_IDENTIFIER_IN_C2V;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_GET_VENDOR_DETAILS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_GET_VENDOR_DETAILS;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CANT_CREATE_FACTORY_OBJECT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANT_CREATE_FACTORY_OBJECT;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CLIENT_CAN_NOT_BE_DELETED_ALREADY_HAS_KEYS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CLIENT_CAN_NOT_BE_DELETED_ALREADY_HAS_KEYS;
                        break;

                case FdbReturnCode.FDB_SERVER_ACTIVATION_EXPIRED_FOR_PRODUCT_KEY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_ACTIVATION_EXPIRED_FOR_PRODUCT_KEY;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_ACTIVATING_HL_KEY_PRODUCT_WITH_SL_KEY_ONLY_PRODUCT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_ACTIVATING_HL_KEY_PRODUCT_WITH_SL_KEY_ONLY_PRODUCT;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_ACTIVATING_SL_KEY_PRODUCT_WITH_HL_KEY_ONLY_PRODUCT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_ACTIVATING_SL_KEY_PRODUCT_WITH_HL_KEY_ONLY_PRODUCT;
                        break;
                
                case FdbReturnCode.FDB_SERVER_UNACKNOWLEDGED_ORDERS_EXIST_AND_MUST_BE_BURNED_FIRST:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_UNACKNOWLEDGED_ORDERS_EXIST_AND_MUST_BE_BURNED_FIRST;
                        break;
                
                case FdbReturnCode.FDB_SERVER_NO_INPUT_PARAMETERS_WAS_SUPPLIED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_NO_INPUT_PARAMETERS_WAS_SUPPLIED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_WRONG_INPUT_PARAMETER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_WRONG_INPUT_PARAMETER;
                        break;
                
                case FdbReturnCode.FDB_SERVER_ACTION_ON_DISABLED_C2V:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_ACTION_ON_DISABLED_C2V;
                        break;
                
                case FdbReturnCode.FDB_SERVER_KEY_AND_ORDER_MISMATCH:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_KEY_AND_ORDER_MISMATCH;
                        break;
                
                case FdbReturnCode.FDB_SERVER_UNLOCKED_SL_CONTAINER_CANNOT_BE_INTRODUCED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_UNLOCKED_SL_CONTAINER_CANNOT_BE_INTRODUCED;
                        break;

                case FdbReturnCode.FDB_SERVER_WRONG_DATA_FORMAT:
			            serverErrorCode = FdbReturnCode.FDB_SERVER_WRONG_DATA_FORMAT;
                        break;

                case FdbReturnCode.FDB_SERVER_KEY_DOESNT_EXIST:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_KEY_DOESNT_EXIST;
                        break;

                case FdbReturnCode.FDB_SERVER_KEY_NOT_CLONE_DETECTED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_KEY_NOT_CLONE_DETECTED;
                        break;

                // Members without the FDB_SERVER_ prefix, such as this one and the two FDB_HASP_
                // cases after it, are handled like the rest. The server number is matched against
                // the member's value and returned unchanged.
                case FdbReturnCode.FDB_CANNOT_EXTRACT_FINGERPRINT_FROM_HL_KEY:
                        serverErrorCode = FdbReturnCode.FDB_CANNOT_EXTRACT_FINGERPRINT_FROM_HL_KEY;
                        break;

                case FdbReturnCode.FDB_HASP_IS_A_PROTECTED_USER_IT_CANNOT_BE_UPDATED:
                        serverErrorCode = FdbReturnCode.FDB_HASP_IS_A_PROTECTED_USER_IT_CANNOT_BE_UPDATED;
                        break;

                case FdbReturnCode.FDB_HASP_USER_NOT_FOUND:
                        serverErrorCode = FdbReturnCode.FDB_HASP_USER_NOT_FOUND;
                        break;

                // A rejected server login comes back as this member. It is distinct from
                // FDB_INVOKER_LOGIN_FAILED in TranslateInvokerError, so a caller that checks for
                // one will not catch the other.
                case FdbReturnCode.FDB_SERVER_WRONG_USERNAME_OR_PASSWORD:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_WRONG_USERNAME_OR_PASSWORD;
                        break;

                case FdbReturnCode.FDB_SERVER_INSUFFICIENT_PRIVILEGES:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_INSUFFICIENT_PRIVILEGES;
                        break;

                // This is also separate from FDB_INVOKER_USER_IS_LOCKED on the invoker path. None
                // of the login, privilege or lock codes here sets or clears the time-out flag.
                case FdbReturnCode.FDB_SERVER_USER_LOCKED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_USER_LOCKED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_LOAD_AUTHORIZATION_FILE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_LOAD_AUTHORIZATION_FILE;
                        break;
                
                // This sets the time-out flag. It stays set across later calls until a success
                // code is translated or a caller resets SessionTimeOut. Until then, every other
                // server code returned by this method is reported as a session time-out.
                case FdbReturnCode.FDB_SERVER_SESSION_TIME_RUN_OUT:
                        // The result is FDB_SERVER_SESSION_TIME_RUN_OUT whether or not the flag
                        // was already true, so repeated time-out replies give the same result as
                        // the first one.
                        serverErrorCode = FdbReturnCode.FDB_SERVER_SESSION_TIME_RUN_OUT;
                        _sessionTimeOut = true;
                        break;
                case FdbReturnCode.FDB_SERVER_UNKNOWN_KEY_IN_LICENSE_PARAMETER_DATA_SET:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_UNKNOWN_KEY_IN_LICENSE_PARAMETER_DATA_SET;
                        break;
                
                case FdbReturnCode.FDB_SERVER_UNDEFINED_VALUE_IN_LICENSE_PARAMETER_DATA_SET:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_UNDEFINED_VALUE_IN_LICENSE_PARAMETER_DATA_SET;
                        break;
                
                // The license-building failures from here on pass through unchanged. Like every
                // other code, they are replaced by FDB_SERVER_SESSION_TIME_RUN_OUT while the
                // time-out flag is set.
                case FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_EXPORT_DEFINED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_EXPORT_DEFINED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_COUNT_DEFINED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_COUNT_DEFINED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_SEATS_IN_CONCURRENCY_DEFINED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_SEATS_IN_CONCURRENCY_DEFINED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_CONCURRENCY_ACTION_DEFINED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_CONCURRENCY_ACTION_DEFINED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_ACTION_DEFINED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_ACTION_DEFINED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_LICENSE_TYPE_DEFINED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_LICENSE_XML_NO_LICENSE_TYPE_DEFINED;
                        break;

                // These members are separate from the COULD_NOT_CREATE_LICENSE_XML codes above, so
                // the two sets stay distinguishable in the result.
                case FdbReturnCode.FDB_SERVER_LICENSE_XML_INCOMPLETE_NO_CONCURRENCY_ACTION_NODE_FOUND:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_LICENSE_XML_INCOMPLETE_NO_CONCURRENCY_ACTION_NODE_FOUND;
                        break;
                
                case FdbReturnCode.FDB_SERVER_LICENSE_XML_INCOMPLETE_NO_LICENSE_ACTION_NODE_FOUND:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_LICENSE_XML_INCOMPLETE_NO_LICENSE_ACTION_NODE_FOUND;
                        break;
                
                case FdbReturnCode.FDB_SERVER_LICENSE_XML_INCOMPLETE_NO_LICENSE_TYPE_NODE_FOUND:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_LICENSE_XML_INCOMPLETE_NO_LICENSE_TYPE_NODE_FOUND;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_CONTAINER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_CONTAINER;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_STREAM:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_STREAM;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_OPEN_READER_STREAM:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_OPEN_READER_STREAM;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_READ_C2V_INTO_STREAM:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_READ_C2V_INTO_STREAM;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_OPEN_WRITER_STREAM:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_OPEN_WRITER_STREAM;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_V2C_FROM_CONTAINER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_V2C_FROM_CONTAINER;
                        break;
                
                case FdbReturnCode.FDB_SERVER_VENDOR_ID_PARAMETER_IS_MISSING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_VENDOR_ID_PARAMETER_IS_MISSING;
                        break;
                
                case FdbReturnCode.FDB_SERVER_KEYTYPE_PARAMETER_IS_MISSING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_KEYTYPE_PARAMETER_IS_MISSING;
                        break;
                
                case FdbReturnCode.FDB_SERVER_COUNTER_PARAMETER_IS_MISSING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COUNTER_PARAMETER_IS_MISSING;
                        break;
                
                case FdbReturnCode.FDB_SERVER_HASP_SL_KEYCOLOR_OR_ID_PARAMETER_MISSING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_HASP_SL_KEYCOLOR_OR_ID_PARAMETER_MISSING;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_PARSING_LICENSE_DATASET_TO_LICENSE_XML:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_PARSING_LICENSE_DATASET_TO_LICENSE_XML;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_OBJECT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_OBJECT;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_ADD_LICENSE_TO_CONTAINER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_ADD_LICENSE_TO_CONTAINER;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_MEMORY_XML:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_MEMORY_XML;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_MEMORY_LICENSE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_MEMORY_LICENSE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_ADD_MEMORY_LICENSE_TO_CONTAINER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_ADD_MEMORY_LICENSE_TO_CONTAINER;
                        break;
                
                case FdbReturnCode.FDB_SERVER_C2V_PARAMETER_IS_MISSING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_C2V_PARAMETER_IS_MISSING;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_FACTORY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_FACTORY;
                        break;
                
                case FdbReturnCode.FDB_SERVER_LICENSE_CONTAINER_INVALID:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_LICENSE_CONTAINER_INVALID;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_PROPERTY_OBJECT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_PROPERTY_OBJECT;
                        break;
                
                // The three counter-parameter failures are three separate cases with three
                // separate results. They are not merged the way the stacked-label groups are.
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_COUNTER_CLASSIC_PARAMETER_MISSING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_COUNTER_CLASSIC_PARAMETER_MISSING;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_COUNTER_VENDOR_PARAMETER_MISSING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_COUNTER_VENDOR_PARAMETER_MISSING;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_COUNTER_ALADDIN_PARAMETER_MISSING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_COUNTER_ALADDIN_PARAMETER_MISSING;
                        break;
                
                // Invalid license and invalid memory license are separate members here, each
                // returned as itself.
                case FdbReturnCode.FDB_SERVER_INVALID_LICENSE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_INVALID_LICENSE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_INVALID_MEMORY_LICENSE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_INVALID_MEMORY_LICENSE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_REMOVE_LICENSE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_REMOVE_LICENSE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_CALCULATE_CURRENT_LICENSE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CALCULATE_CURRENT_LICENSE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CURRENT_LICENSE_NOT_FOUND:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CURRENT_LICENSE_NOT_FOUND;
                        break;
                
                case FdbReturnCode.FDB_SERVER_NON_SET_LICENSE_ON_CLEAN_KEY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_NON_SET_LICENSE_ON_CLEAN_KEY;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_EXTRACT_VENDOR_ID_FROM_C2V:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_EXTRACT_VENDOR_ID_FROM_C2V;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_EXTRACT_VENDORID:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_EXTRACT_VENDORID;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_TO_EXTRACT_HASPID:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_EXTRACT_HASPID;
                        break;
                
                case FdbReturnCode.FDB_SERVER_FAILED_APPLY_ADD_LICENSE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_APPLY_ADD_LICENSE;
                        break;

                case FdbReturnCode.FDB_SERVER_INVALID_KEY_MODEL_FOUND:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_INVALID_KEY_MODEL_FOUND;
                        break;

                case FdbReturnCode.FDB_SERVER_INCONSISTENT_FEATURE_HISTORY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_INCONSISTENT_FEATURE_HISTORY;
                        break;

                case FdbReturnCode.FDB_SERVER_UNKNOWN_CONCURRENCY_TYPE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_UNKNOWN_CONCURRENCY_TYPE;
                        break;

                case FdbReturnCode.FDB_SERVER_LICENSE_DATASET_PARAMETER_NOT_DEFINED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_LICENSE_DATASET_PARAMETER_NOT_DEFINED;
                        break;

                case FdbReturnCode.FDB_SERVER_COULD_NOT_GET_XML_ROOT_ELEMENT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_GET_XML_ROOT_ELEMENT;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_XML_DOCUMENT_OBJECT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_XML_DOCUMENT_OBJECT;
                        break;

                case FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_DOM_PARSER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_COULD_NOT_CREATE_DOM_PARSER;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_XML_ELEMENT:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_XML_ELEMENT;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_DATASET:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_DATASET;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_DATASET_OF_LICENSE_PARAMETERS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_DATASET_OF_LICENSE_PARAMETERS;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_EXTRACT_LICENSE_TYPE_FROM_DATASET:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_EXTRACT_LICENSE_TYPE_FROM_DATASET;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_XML:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_XML;
                        break;

                case FdbReturnCode.FDB_SERVER_CANNOT_TERMINATE_HL_KEY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_TERMINATE_HL_KEY;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_ADD_LICENSE_TO_COLLECTION_OBJ:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_ADD_LICENSE_TO_COLLECTION_OBJ;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_ADD_MEMORY_TO_COLLECTION_OBJ:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_ADD_MEMORY_TO_COLLECTION_OBJ;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_COLLECTION:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CREATE_LICENSE_COLLECTION;
                        break;

                case FdbReturnCode.FDB_SERVER_INVALID_LICENSE_PROPERTY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_INVALID_LICENSE_PROPERTY;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_REMOVE_LICENSE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_REMOVE_LICENSE;
                        break;

                case FdbReturnCode.FDB_SERVER_LICENSE_NOT_FOUND:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_LICENSE_NOT_FOUND;
                        break;

                case FdbReturnCode.FDB_SERVER_DIFFERENT_LICENSE_TYPE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_DIFFERENT_LICENSE_TYPE;
                        break;

                case FdbReturnCode.FDB_SERVER_LICENSE_ALREADY_EXISTS:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_LICENSE_ALREADY_EXISTS;
                        break;
                
                // The general consolidator code is not a catch-all. A consolidator number that is
                // not listed still ends up as FDB_UNSPECIFIED.
                case FdbReturnCode.FDB_SERVER_GENERAL_CONSOLIDATOR_ERROR:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_GENERAL_CONSOLIDATOR_ERROR;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CONSOLIDATOR_FAILED_TO_ADD_ZERO_VALUE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CONSOLIDATOR_FAILED_TO_ADD_ZERO_VALUE;
                        break;
            
                case FdbReturnCode.FDB_SERVER_CONSOLIDATOR_INVALID_LICENSE_PARAMETER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CONSOLIDATOR_INVALID_LICENSE_PARAMETER;
                        break;
                
                case FdbReturnCode.FDB_SERVER_IDL_FILE_NOT_FOUND:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_IDL_FILE_NOT_FOUND;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PARAMETER_REQUIRED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PARAMETER_REQUIRED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PARAMETER_LENGTH_EXCEEDED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PARAMETER_LENGTH_EXCEEDED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PARAMETER_DIDNT_MATCH_MASK_OR_VALIDATION_SUBROUTINE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PARAMETER_DIDNT_MATCH_MASK_OR_VALIDATION_SUBROUTINE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PARAMETER_CANT_BE_EMPTY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PARAMETER_CANT_BE_EMPTY;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB;
                        break;
                
                case FdbReturnCode.FDB_SERVER_PARAMETER_NOT_UNIQUE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_PARAMETER_NOT_UNIQUE;
                        break;
                
                // FDB_SERVER_NO_DATA_FOUND is passed through as its own member rather than turned
                // into HASPSRMDB_OK, so a test for success alone treats it as a failure.
                case FdbReturnCode.FDB_SERVER_NO_DATA_FOUND:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_NO_DATA_FOUND;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_CONNECT_ALADDIN_MASTER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CONNECT_ALADDIN_MASTER;
                        break;

                case FdbReturnCode.FDB_SERVER_FAILED_TO_CONNECT_MASTERS_FEATURE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FAILED_TO_CONNECT_MASTERS_FEATURE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_MASTER_UPDATE_FAILED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_MASTER_UPDATE_FAILED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_MASTER_BATTERY_EMPTY:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_MASTER_BATTERY_EMPTY;
                        break;
                
                // Both server numbers are reported as the first member. The _2 value is never
                // returned by this method.
                case FdbReturnCode.FDB_SERVER_KEY_NOT_AVAILABLE:
                case FdbReturnCode.FDB_SERVER_KEY_NOT_AVAILABLE_2:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_KEY_NOT_AVAILABLE;
                        break;

                case FdbReturnCode.FDB_SERVER_FILE_ID_NOT_RECOGNIZED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_FILE_ID_NOT_RECOGNIZED;
                        break;
                
                case FdbReturnCode.FDB_SERVER_CANNOT_GET_C2V_REMOTE_MASTER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_GET_C2V_REMOTE_MASTER;
                        break;
                
                case FdbReturnCode.FDB_SERVER_KEY_NOT_FOUND:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_KEY_NOT_FOUND;
                        break;
                
                case FdbReturnCode.FDB_SERVER_INVALID_UPDATE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_INVALID_UPDATE;
                        break;
                
                case FdbReturnCode.FDB_SERVER_LICENSE_MANAGER_NOT_RUNNING:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_LICENSE_MANAGER_NOT_RUNNING;
                        break;
                
                // This is an ordinary listed member, distinct from FDB_UNSPECIFIED. It means the
                // server sent this specific number, not something this method could not read or
                // match.
                case FdbReturnCode.FDB_SERVER_GENERAL_SYSTEM_FAILURE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_GENERAL_SYSTEM_FAILURE;
                        break;
                
                // This member is returned only by this method. It differs from the
                // FDB_INVOKER_CONNECTION_FAILED and FDB_INVOKER_INET_ERROR_CONNECT_FAILED results
                // of TranslateInvokerError.
                case FdbReturnCode.FDB_SERVER_NO_CONNECTION_TO_SERVER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_NO_CONNECTION_TO_SERVER;
                        break;

                case FdbReturnCode.FDB_SERVER_CRITICAL_FAULT_RESTART_SERVER:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CRITICAL_FAULT_RESTART_SERVER;
                        break;

                // This is passed through as an error member. The method does not wait or retry
                // while the server reports this state.
                case FdbReturnCode.FDB_SERVER_STARTUP_MODE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_STARTUP_MODE;
                        break;

                case FdbReturnCode.FDB_SERVER_INSTALLATION_CORRUPTED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_INSTALLATION_CORRUPTED;
                        break;

                // This member and FDB_SERVER_UPDATE_ALREADY_INSTALLED below are two members with
                // two cases, and each is returned separately.
                case FdbReturnCode.FDB_SERVER_MASTER_UPDATE_ALREADY_INSTALLED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_MASTER_UPDATE_ALREADY_INSTALLED;
                        break;

                case FdbReturnCode.FDB_SERVER_NO_FEATURE_MATCHING_SCOPE:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_NO_FEATURE_MATCHING_SCOPE;
                        break;

                case FdbReturnCode.FDB_SERVER_UPDATE_ALREADY_INSTALLED:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_UPDATE_ALREADY_INSTALLED;
                        break;

                case FdbReturnCode.FDB_SERVER_ANOTHER_UPDATE_MUST_BE_INSTALLED_FIRST:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_ANOTHER_UPDATE_MUST_BE_INSTALLED_FIRST;
                        break;

                // Five server numbers are reported as FDB_SERVER_CANNOT_CREATE_EXE_FROM_V2C. The
                // _2 to _5 values are never returned by this method.
                case FdbReturnCode.FDB_SERVER_CANNOT_CREATE_EXE_FROM_V2C:
                case FdbReturnCode.FDB_SERVER_CANNOT_CREATE_EXE_FROM_V2C_2:
                case FdbReturnCode.FDB_SERVER_CANNOT_CREATE_EXE_FROM_V2C_3:
                case FdbReturnCode.FDB_SERVER_CANNOT_CREATE_EXE_FROM_V2C_4:
                case FdbReturnCode.FDB_SERVER_CANNOT_CREATE_EXE_FROM_V2C_5:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_CREATE_EXE_FROM_V2C;
                        break;

                // The report and e-mail codes from here on are single cases, each returning its
                // own member. None of them is grouped with another.
                case FdbReturnCode.FDB_SERVER_NO_AUTHORIZED_REPORTS_FOR_USER:
                     serverErrorCode = FdbReturnCode.FDB_SERVER_NO_AUTHORIZED_REPORTS_FOR_USER;
                    break;

                case FdbReturnCode.FDB_SERVER_EMAIL_ERROR_CREATE_MULTIPART_CONTAINER:
                     serverErrorCode = FdbReturnCode.FDB_SERVER_EMAIL_ERROR_CREATE_MULTIPART_CONTAINER;
                    break;

                case FdbReturnCode.FDB_SERVER_EMAIL_ERROR_ADD_TEXT_MESSAGE_PART:
                        serverErrorCode = FdbReturnCode.FDB_SERVER_EMAIL_ERROR_ADD_TEXT_MESSAGE_PART;
                        break;

                case FdbReturnCode.FDB_SERVER_EMAIL_ERROR_ADD_ATTACHED_FILE:
                     serverErrorCode = FdbReturnCode.FDB_SERVER_EMAIL_ERROR_ADD_ATTACHED_FILE;
                    break;

                case FdbReturnCode.FDB_SERVER_EMAIL_UNABLE_RELAY:
                     serverErrorCode = FdbReturnCode.FDB_SERVER_EMAIL_UNABLE_RELAY;
                    break;

                case FdbReturnCode.FDB_SERVER_EMAIL_EMPTY_RECIPIENT_LIST:
                     serverErrorCode = FdbReturnCode.FDB_SERVER_EMAIL_EMPTY_RECIPIENT_LIST;
                    break;

                case FdbReturnCode.FDB_SERVER_REPORT_NOT_SUPPORTED_FORMAT:
                     serverErrorCode = FdbReturnCode.FDB_SERVER_REPORT_NOT_SUPPORTED_FORMAT;
                    break;

                case FdbReturnCode.FDB_SERVER_REPORT_MISSING_EXPORT_PARAMETERS:
                     serverErrorCode = FdbReturnCode.FDB_SERVER_REPORT_MISSING_EXPORT_PARAMETERS;
                    break;

                case FdbReturnCode.FDB_SERVER_REPORT_EXPORT_FAILED_CREATE_FILE:
                     serverErrorCode = FdbReturnCode.FDB_SERVER_REPORT_EXPORT_FAILED_CREATE_FILE;
                    break;

                case FdbReturnCode.FDB_SERVER_REPORT_EXPORT_FAILED_CREATE_OBJECT:
                     serverErrorCode = FdbReturnCode.FDB_SERVER_REPORT_EXPORT_FAILED_CREATE_OBJECT;
                    break;

                case FdbReturnCode.FDB_SERVER_REPORT_EXPORT_FAILED_CREATE_STREAM:
                     serverErrorCode = FdbReturnCode.FDB_SERVER_REPORT_EXPORT_FAILED_CREATE_STREAM;
                    break;

                case FdbReturnCode.FDB_SERVER_MASTER_KEY_DISCONNECTED:
                     serverErrorCode = FdbReturnCode.FDB_SERVER_MASTER_KEY_DISCONNECTED;
                    break;

                //Distributon Center Server Error Codes
                case FdbReturnCode.FDB_SERVER_NO_RECEPIENTS_DEFINED:
                    // The distribution channel codes are not grouped either. Each number listed
                    // below maps to its own member, and an unlisted channel code becomes
                    // FDB_UNSPECIFIED like any other.
                    serverErrorCode = FdbReturnCode.FDB_SERVER_NO_RECEPIENTS_DEFINED;
                    break;

                case FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_PRODUCT:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_PRODUCT;
                    break;

                case FdbReturnCode.FDB_SERVER_CANNOT_ADD_PRODUCT_TO_DC:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_ADD_PRODUCT_TO_DC;
                    break;

                case FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_USER:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_USER;
                    break;

                case FdbReturnCode.FDB_SERVER_CANNOT_DELETE_DC:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_DELETE_DC;
                    break;

                case FdbReturnCode.FDB_SERVER_DC_NOT_DEFINED:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_DC_NOT_DEFINED;
                    break;

                // The four reasons a channel cannot be added to a user are four separate results,
                // so a caller can report which condition failed.
                case FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_USER_ILLEGAL_ROLES:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_USER_ILLEGAL_ROLES;
                    break;

                case FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_USER_NO_VENDORS:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_USER_NO_VENDORS;
                    break;

                case FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_USER_NO_ROLES:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_USER_NO_ROLES;
                    break;

                // Obsolete and disabled channels give different members.
                case FdbReturnCode.FDB_SERVER_DC_OBSOLETE:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_DC_OBSOLETE;
                    break;

                case FdbReturnCode.FDB_SERVER_DC_NAME_ALREADY_DEFINED:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_DC_NAME_ALREADY_DEFINED;
                    break;

                case FdbReturnCode.FDB_SERVER_DC_DISABLED:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_DC_DISABLED;
                    break;

                case FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_USER_VENDORS_ABSENT:
                    serverErrorCode = FdbReturnCode.FDB_SERVER_CANNOT_ADD_DC_TO_USER_VENDORS_ABSENT;
                    break;
                
                //Warning Messages
                case (FdbReturnCode.FDB_SERVER_LICENSE_IS_EXPIRED):
                    // This is a warning rather than a failure, but it is returned in the same way
                    // as any error code and does not touch the time-out flag. Callers that treat
                    // everything other than HASPSRMDB_OK as failure will treat this as a failure
                    // too.
                    serverErrorCode = FdbReturnCode.FDB_SERVER_LICENSE_IS_EXPIRED;
                    break;
            }

            // This check runs after the switch, so while the time-out flag is set it replaces
            // every result with FDB_SERVER_SESSION_TIME_RUN_OUT. That includes database errors,
            // unknown numbers, null input and text that would not parse. The only way out is the
            // success case, which clears the flag before this point and so returns HASPSRMDB_OK.
            // Moving this check above the switch would stop a success code from ending the
            // time-out state.
            if (_sessionTimeOut)
            {
                // For example, a time-out reply sets the flag. A later deadlock reply matches its
                // own case and gets FDB_SERVER_DB_ERROR_SQL_DEADLOCK, and then this line replaces
                // it. After that, LastErrorCode is the only place the deadlock number is still
                // visible.
                serverErrorCode = FdbReturnCode.FDB_SERVER_SESSION_TIME_RUN_OUT;
            }

            // The result is HASPSRMDB_OK for success, FDB_SERVER_SESSION_TIME_RUN_OUT while the
            // time-out flag is set, a listed member for a matching code, and FDB_UNSPECIFIED
            // otherwise.
            return serverErrorCode;
        }

        /// <summary>
        /// Transforms the error code returns from the remote API.
        /// </summary>
        /// <param name="inPrilerenRc"></param>
        /// <returns></returns>
        public static FdbReturnCode TranslateInvokerError(PRILEREN.CCF.MsgInvoker.ReturnCode inPrilerenRc)
        {
            // Any invoker code without its own case, including values this switch does not list,
            // leaves FDB_GENERAL_ERROR as the result. This method reads and changes no static
            // state, so it neither sets nor clears the session time-out flag and does not update
            // LastErrorCode.
            FdbReturnCode returnCode = FdbReturnCode.FDB_GENERAL_ERROR;

            // ReturnCode resolves to PRILEREN.CCF.MsgInvoker.ReturnCode through the using static
            // directive at the top, which brings the nested enum into scope. The case labels
            // therefore need no qualification, even though the parameter type is written out in
            // full.
            switch (inPrilerenRc)
            {
                // This case maps invoker success to the same HASPSRMDB_OK that a server success
                // gives. Unlike the server path, it does not clear the session time-out flag.
                case ReturnCode.SRM_INVOKER_SUCCESS:
                    // A caller holding HASPSRMDB_OK cannot tell whether it came from this method
                    // or from TranslateServerError, because the two paths share one success value.
                    returnCode = FdbReturnCode.HASPSRMDB_OK;
                    break;

                // This maps only the invoker's own report of a server error. The server's numeric
                // code, if any, goes through TranslateServerError instead.
                case ReturnCode.SRM_INVOKER_SERVER_ERROR:
                    returnCode = FdbReturnCode.FDB_INVOKER_SERVER_ERROR;
                    break;

                // The invoker's own general error maps to FDB_INVOKER_GENERAL_ERROR, not to the
                // FDB_GENERAL_ERROR fallback. The two results separate a general error the invoker
                // reported from an invoker code that has no case.
                case ReturnCode.SRM_INVOKER_GENERAL_ERROR:
                    returnCode = FdbReturnCode.FDB_INVOKER_GENERAL_ERROR;
                    break;

                case ReturnCode.SRM_INVOKER_INVALID_HANDLE:
                    returnCode = FdbReturnCode.FDB_INVOKER_INVALID_HANDLE;
                    break;

                case ReturnCode.SRM_INVOKER_METHOD_NOT_DEFINED:
                    returnCode = FdbReturnCode.FDB_INVOKER_METHOD_NOT_DEFINED;
                    break;

                // The response and request null-hash codes are separate cases, each with its own
                // result.
                case ReturnCode.SRM_INVOKER_RESPONSE_HASH_IS_NULL:
                    returnCode = FdbReturnCode.FDB_INVOKER_RESPONSE_HASH_IS_NULL;
                    break;

                case ReturnCode.SRM_INVOKER_REQUEST_HASH_IS_NULL:
                    returnCode = FdbReturnCode.FDB_INVOKER_REQUEST_HASH_IS_NULL;
                    break;

                case ReturnCode.SRM_INVOKER_ALLOC_TAGLIST_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_ALLOC_TAGLIST_FAILED;
                    break;

                case ReturnCode.SRM_INVOKER_ENCODE_REQUEST_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_ENCODE_REQUEST_FAILED;
                    break;

                case ReturnCode.SRM_INVOKER_CONNECTION_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_CONNECTION_FAILED;
                    break;

                case ReturnCode.SRM_INVOKER_HTTP_ERROR:
                    returnCode = FdbReturnCode.FDB_INVOKER_HTTP_ERROR;
                    break;

                case ReturnCode.SRM_INVOKER_DECODE_RESPONSE_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_DECODE_RESPONSE_FAILED;
                    break;

                // A missing status and an invalid status stay separate results.
                case ReturnCode.SRM_INVOKER_NO_STATUS:
                    returnCode = FdbReturnCode.FDB_INVOKER_NO_STATUS;
                    break;

                case ReturnCode.SRM_INVOKER_INVALID_STATUS:
                    returnCode = FdbReturnCode.FDB_INVOKER_INVALID_STATUS;
                    break;

                // A not-logged-in status from the invoker is kept as its own code here. It is
                // separate from the server-side session time-out, and it does not set the time-out
                // flag.
                case ReturnCode.SRM_INVOKER_NOT_LOGGEDIN:
                    returnCode = FdbReturnCode.FDB_INVOKER_NOT_LOGGEDIN;
                    break;

                case ReturnCode.SRM_INVOKER_INVALID_SERVICE:
                    returnCode = FdbReturnCode.FDB_INVOKER_INVALID_SERVICE;
                    break;

                case ReturnCode.SRM_INVOKER_HASH_ALLOCATION_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_HASH_ALLOCATION_FAILED;
                    break;

                // A reply without a session id is its own result and does not touch the
                // server-side time-out flag.
                case ReturnCode.SRM_INVOKER_NO_SESSION_ID_RETURNED:
                    returnCode = FdbReturnCode.FDB_INVOKER_NO_SESSION_ID_RETURNED;
                    break;

                case ReturnCode.SRM_INVOKER_NO_SERVICES_RETURNED:
                    returnCode = FdbReturnCode.FDB_INVOKER_NO_SERVICES_RETURNED;
                    break;

                // From here on, the SRM_INET_ names map to members with an FDB_INVOKER_INET_
                // prefix. Searching for the shared suffix finds both sides of each pair.
                case ReturnCode.SRM_INET_ERROR_LOAD_LIBRARY_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_LOAD_LIBRARY_FAILED;
                    break;

                case ReturnCode.SRM_INET_ERROR_GET_PROC_ADRESS_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_GET_PROC_ADRESS_FAILED;
                    break;

                case ReturnCode.SRM_INET_ERROR_INITIALIZATION_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_INITIALIZATION_FAILED;
                    break;

                // These three cases concern the invoker's network time-out settings and are
                // unrelated to the session time-out flag. Like every case in this method, they
                // leave the flag unchanged.
                case ReturnCode.SRM_INET_ERROR_SET_CONNECT_TIMEOUT_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_SET_CONNECT_TIMEOUT_FAILED;
                    break;

                case ReturnCode.SRM_INET_ERROR_SET_SEND_TIMEOUT_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_SET_SEND_TIMEOUT_FAILED;
                    break;

                case ReturnCode.SRM_INET_ERROR_SET_RECEIVE_TIMEOUT_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_SET_RECEIVE_TIMEOUT_FAILED;
                    break;

                case ReturnCode.SRM_INET_ERROR_INVALID_URL:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_INVALID_URL;
                    break;

                // A failed network connect is its own result, separate from
                // SRM_INVOKER_CONNECTION_FAILED above and from the server's
                // FDB_SERVER_NO_CONNECTION_TO_SERVER.
                case ReturnCode.SRM_INET_ERROR_CONNECT_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_CONNECT_FAILED;
                    break;

                case ReturnCode.SRM_INET_ERROR_OPEN_REQUEST_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_OPEN_REQUEST_FAILED;
                    break;

                case ReturnCode.SRM_INET_ERROR_SEND_REQUEST_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_SEND_REQUEST_FAILED;
                    break;

                case ReturnCode.SRM_INET_ERROR_BUFFER_REALOC_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_BUFFER_REALOC_FAILED;
                    break;

                case ReturnCode.SRM_INET_ERROR_INTERNET_READ_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_INTERNET_READ_FAILED;
                    break;

                case ReturnCode.SRM_INET_ERROR_HTTP_QUERY_INFO_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_INET_ERROR_HTTP_QUERY_INFO_FAILED;
                    break;

                // A failed invoker login and a locked user map to their own FDB_INVOKER_ members,
                // not to the server-side FDB_SERVER_WRONG_USERNAME_OR_PASSWORD or
                // FDB_SERVER_USER_LOCKED.
                case ReturnCode.SRM_INVOKER_LOGIN_FAILED:
                    returnCode = FdbReturnCode.FDB_INVOKER_LOGIN_FAILED;
                    break;

                case ReturnCode.SRM_INVOKER_USER_IS_LOCKED:
                    returnCode = FdbReturnCode.FDB_INVOKER_USER_IS_LOCKED;
                    break;

                // This case is listed but assigns nothing, so a bad request is reported as
                // FDB_GENERAL_ERROR, the same as an invoker code with no case.
                case ReturnCode.SRM_INVOKER_BAD_REQUEST:
                    break;
            }

            // Every invoker code produces exactly one application code, and unknown values never
            // throw. They end up as FDB_GENERAL_ERROR.
            return returnCode;
        }  
    }
}
