namespace Aladdin.HaspBss {
    /// <summary>
    /// NONE comes first, so it is the default value 0 for an unassigned field of this type.
    /// </summary>
    public enum CustomerStatus {
        
        NONE,
        
        ACTIVE,
        
        OBSOLETE,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// The XML serializer writes enum member names, so renaming a member changes what is sent to
    /// the applets.
    /// </summary>
    public enum FreeMemoryType {
        
        NONE,
        
        READ_WRITE,
        
        READ_ONLY,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// NONE is value 0 and acts as the default when no instance type is set.
    /// </summary>
    public enum ConcurrencyInstanceType {
        
        NONE,
        
        LOGIN,
        
        PROCESS,
        
        STATION,
    }
}
namespace Aladdin.HaspBss {
    /// <summary>
    /// The order of members fixes their numeric values, so inserting a member shifts every value
    /// after it.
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
    /// <summary>
    /// NONE, which comes first, is the default and is separate from EMPTY.
    /// </summary>
    public enum FreeParameterStatus {
        
        NONE,
        
        EMPTY,
        
        FILLED,
    }
}
