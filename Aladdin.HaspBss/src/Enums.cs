/*
 * Declares the enumerations exchanged by the HaspBss web service for customers, free memory and
 * parameters, concurrency, orders, products, keys and licenses. Every enum except OrderType uses
 * implicit numbering, so each member's value is its position counted from zero. The enums
 * documented as numbered like FactoryDB keep that match only while their members stay in the same
 * order. Where a type starts with NONE or UNDEFINED, that member is 0, which is also the value of
 * a field that was never set.
 */
namespace Aladdin.HaspBss {
    public enum CustomerStatus {
        
        /// <summary>
        /// NONE is 0, so a customer status that was never assigned reads as NONE, not as ACTIVE.
        /// </summary>
        NONE,
        
        ACTIVE,
        
        OBSOLETE,
    }
}
namespace Aladdin.HaspBss {
    public enum FreeMemoryType {
        
        NONE,
        
        /// <summary>
        /// By position READ_WRITE is 1 and READ_ONLY is 2, with NONE as 0.
        /// </summary>
        READ_WRITE,
        
        READ_ONLY,
    }
}
namespace Aladdin.HaspBss {
    public enum ConcurrencyInstanceType {
        
        /// <summary>
        /// NONE is 0, LOGIN 1, PROCESS 2 and STATION 3; adding a member before STATION would change
        /// the numbers of the members after it.
        /// </summary>
        NONE,
        
        LOGIN,
        
        PROCESS,
        
        STATION,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// The names overlap with LicenseType but the numbers do not. EXECUTIONS is 1 here and 2 in
    /// LicenseType, and DATE is 3 here and 4 there. Converting between the two types through their
    /// integers would therefore pick the wrong member.
    /// </summary>
    public enum FreeParameterType {
        
        NONE,
        
        EXECUTIONS,
        
        DAYS,
        
        DATE,
        
        CONCURRENT_INSTANCES,
        
        LICENSE_PROPERTIES,
    }
}
namespace Aladdin.HaspBss {
    public enum FreeParameterStatus {
        
        NONE,
        
        /// <summary>
        /// EMPTY is 1 and FILLED is 2; the default of 0 is NONE, which is neither.
        /// </summary>
        EMPTY,
        
        FILLED,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// Result of every web method. SOAP carries it by name, so the names are the contract;
    /// HASP_BA_OK is success.
    /// </summary>
    public enum HaspBssStatus {
        
        /// <summary>
        /// Because HASP_BA_OK is first, it is 0, so an unassigned status reads as success.
        /// Inserting a code shifts the integer values of every code after it while their names stay
        /// the same.
        /// </summary>
        HASP_BA_OK,
        
        HASP_BA_CANNOT_CREATE_UPDATE_WITH_PRODUCT_KEYS_ORDER,
        
        HASP_BA_CANNOT_GENERATE_PRODUCT_KEYS_FOR_NON_PRODUCT_KEYS_ORDER,
        
        HASP_BA_CANNOT_GET_PRODUCT_KEYS_FOR_NON_PRODUCT_KEYS_ORDER,
        
        HASP_BA_CANNOT_RUN_ON_64BIT_OPERATING_SYSTEM,
        
        HASP_BA_COLLISION_BETWEEN_ORDER_AND_PRODUCTS_LOCK_TYPES,
        
        HASP_BA_COLLISION_BETWEEN_ORDER_AND_PRODUCTS_TYPES,
        
        HASP_BA_CUSTOMER_DOES_NOT_EXIST,
        
        HASP_BA_DEFINED_LICENSE_CANNOT_ACCESS_NETWORK,
        
        HASP_BA_DEFINED_LICENSE_CANNOT_ACCESS_VIRTUAL_MACHINE,
        
        HASP_BA_DEFINED_LICENSE_CONTAINS_INVALID_CONCURRENCY_COUNT,
        
        HASP_BA_DEFINED_LICENSE_CONTAINS_INVALID_CONCURRENCY_TYPE,
        
        HASP_BA_DEFINED_LICENSE_DOES_NOT_ALLOW_FREE_PARAMETERS,
        
        HASP_BA_DEFINED_LICENSE_NOT_DETACHABLE,
        
        HASP_BA_DEFINED_LICENSE_PARAMETERS_MISSING,
        
        HASP_BA_FREE_MEMORY_NO_SUBSEGMENTS_DEFINED,
        
        HASP_BA_FREE_MEMORY_SUBSEGMENT_DATA_DOESNT_EXIST,
        
        HASP_BA_FREE_MEMORY_SUBSEGMENT_DATA_ISNT_CORRECT,
        
        HASP_BA_FREE_MEMORY_SUBSEGMENT_DATA_SIZE_ISNT_EQUAL_TO_SIZE,
        
        HASP_BA_FREE_MEMORY_SUBSEGMENT_OFFSET_IS_LESS_THAN_SEGMENT_OFFSET,
        
        HASP_BA_FREE_MEMORY_SUBSEGMENT_OFFSET_IS_NEGATIVE,
        
        HASP_BA_FREE_MEMORY_SUBSEGMENT_OUT_OF_SEGMENT_BOUNDARIES,
        
        HASP_BA_FREE_MEMORY_SUBSEGMENT_SIZE_IS_GREATER_THAN_SEGMENT_SIZE,
        
        HASP_BA_FREE_MEMORY_SUBSEGMENT_SIZE_IS_ZERO_OR_NEGATIVE,
        
        HASP_BA_INVALID_AMOUNT_OF_KEYS,
        
        HASP_BA_INVALID_BATCH_ID,
        
        HASP_BA_INVALID_FREE_PARAMETER_VALUE,
        
        HASP_BA_INVALID_HANDLE,
        
        HASP_BA_INVALID_INPUT,
        
        HASP_BA_INVALID_KEY_ID,
        
        HASP_BA_INVALID_MAX_ACTIVATIONS,
        
        HASP_BA_INVOKER_INET_ERROR_INVALID_PORT,
        
        HASP_BA_INVOKER_INET_ERROR_INVALID_SERVER_NAME,
        
        HASP_BA_INVOKER_LOGIN_FAILED,
        
        HASP_BA_KEYS_MISSING_IN_UPDATE_ORDER,
        
        HASP_BA_KEY_DOES_NOT_EXIST,
        
        HASP_BA_LOCAL_LOGIN_DOESNT_EXIST,
        
        HASP_BA_NOT_PROVISIONAL_ORDER,
        
        HASP_BA_NO_KEYS,
        
        HASP_BA_ORDER_DOES_NOT_EXIST,
        
        HASP_BA_PRODUCT_DOES_NOT_EXIST,
        
        HASP_BA_SERVER_ACTION_ON_DISABLED_C2V,
        
        HASP_BA_SERVER_INCONSISTENT_COUNTERS,
        
        HASP_BA_SERVER_ORDER_ALREADY_DISTRIBUTED_CANT_DELETE,
        
        HASP_BA_SERVER_ORDER_MEMORY_SUBSEGMENT_OFFSET_EXCEEDED_SEGMENT_BOUNDARIES,
        
        HASP_BA_SERVER_PARAMETER_DIDNT_MATCH_MASK_OR_VALIDATION_SUBROUTINE,
        
        HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB,
        
        HASP_BA_SERVER_PARAMETER_REQUIRED,
        
        HASP_BA_SERVER_WRONG_USERNAME_OR_PASSWORD,
        
        HASP_BA_WEBSERVICE_LOGIN_DOESNT_EXIST,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// Numbered as FactoryDB's OrderType: HASP_HL is its BURN and PRODUCT_KEYS its PRODUCT_KEY.
    /// </summary>
    public enum OrderType {
        
        /// <summary>
        /// OrderType is the only enum here with explicit numbers, and it starts at 1. The default
        /// value 0 names no member, so an unset OrderType prints as "0" and Enum.IsDefined reports
        /// it as undefined.
        /// </summary>
        HASP_HL = 1,
        
        PRODUCT_KEYS = 2,
        
        UPDATE = 3,
        
        PROVISIONAL = 4,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// Numbered as FactoryDB's ProductType.
    /// </summary>
    public enum ProductType {
        
        NONE,
        
        BASE,
        
        MODIFICATION,
        
        CANCELATION,
        
        /// <summary>
        /// PROVISIONAL is 4 by position, the same number OrderType gives its PROVISIONAL
        /// explicitly.
        /// </summary>
        PROVISIONAL,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// Numbered as FactoryDB's ProductLockType: HL only is 1, SL only 2, HL or SL 3.
    /// </summary>
    public enum ProductLockType {
        
        UNDEFINED,
        
        HASP_HL_ONLY,
        
        HASP_SL_ONLY,
        
        HASP_HL_OR_HASP_SL,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// Numbered as FactoryDB's KeyFormatType.
    /// </summary>
    public enum KeyFormatType {
        
        NONE,
        
        /// <summary>
        /// By position FORMAT is 1, CLEAN_ORDER 2 and FORCE_INTRODUCE 3.
        /// </summary>
        FORMAT,
        
        CLEAN_ORDER,
        
        FORCE_INTRODUCE,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// Numbered as FactoryDB's OrderStatusType.
    /// </summary>
    public enum OrderStatus {
        
        NONE,
        
        NEW,
        
        FINALIZE,
        
        SUPPLIED,
        
        COMPLETE,
        
        OBSOLETE,
        
        FORCED_COMPLETE,
        
        ACKNOWLEDGED,
        
        /// <summary>
        /// PK_GENERATED is the ninth member and so has the value 8. Inserting a status anywhere
        /// above it would move it off the FactoryDB number it is meant to match.
        /// </summary>
        PK_GENERATED,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// Numbered as FactoryDB's StatusType.
    /// </summary>
    public enum ProductStatus {
        
        NONE,
        
        /// <summary>
        /// READY is 1, USED 2 and OBSOLETE 3; NONE holds 0.
        /// </summary>
        READY,
        
        USED,
        
        OBSOLETE,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// The license type that the license terms name; NONE when they name none.
    /// </summary>
    public enum LicenseType {
        
        NONE,
        
        PERPETUAL,
        
        EXECUTIONS,
        
        DAYS,
        
        DATE,
        
        /// <summary>
        /// FULL_FREE_PARAMS is 5 and has no member of the same name in FreeParameterType.
        /// </summary>
        FULL_FREE_PARAMS,
    }
}
