/*
 * Identifies report output columns used by IReport.TableColumns, ChartColumns and
 * MultiplicableColumn, in three ranges: data columns from 4, hardware types from 1000 and activity
 * types from 2000. The numbers 1 to 3 and 26 to 29 are left unused here; they are InputName's
 * StartDate, EndDate and VendorID, and LastReoccurrence through FileFormat.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum OutputName
    {
        None=0,
        /// <summary>
        /// Implicit numbering runs from here, so ProductKey is 5 and PercentOfBurntKeyTypesByDate
        /// is 25. A member inserted inside this run shifts every later value by one, and five more
        /// would reach 30, the value of OrderType.
        /// </summary>
        ProductName=4, 
        ProductKey,
        ActivationDate,
        OrderID,
        CustomerName,
        Activations,
        KeyIdentifier,
        ProductScope,
        FeatureName,
        DaysSinceExpiration,
        OutputDataFormat,
        DaysUntilExpiration,
        FeatureID,
        NumberBurned,
        Hardware,
        PercentOfBurntKeyTypesByDate,
        NumberOfKeys,
        CreationDate,
        ActivityName,
        ActivityDate,
        CustomerID,
        PercentOfActivityTypesByDate,
        /// <summary>
        /// Numbering restarts at 30, giving OrderRef 31 through NumberOfChannels 63.
        /// </summary>
        OrderType=30,
        OrderRef,
        NumberOfOrders,
        BaseProductName,
        Executions,
        ExpirationDate,
        TimePeriod,
        Perpetual,
        LicenseType,
        NumberOfLicenses,
        OrderStatus,
        ProductType,
        NumberOfProducts,
        HASPID,
        UsableKeyTypesDS,
        AnnualLicense,
        ActivationsLeft,
        ActivitiesDS,
        OrderComment,
        UserName,
        SeatsLeft,
        SeatsConsumed,
        PercentOfSeatConsumption,
        NumberOfSeats,
        NumberOfActivations,
        NumberOfActivities,
        Reports,
        ProvisionalLicense,
        ChannelID,
        ProductDescription,
        ChannelsNames,
        ProductStatus,
        ChannelName,
        NumberOfChannels,

        // ==============  only hardware types ==============
        HASP_HL_Pro=1000,
        HASP_HL_Max=1001,
        HASP_HL_Time=1002,
        HASP_HL_Net_10=1003,
        HASP_HL_Net_50=1004,
        HASP_HL_Net_250P=1005,
        HASP_HL_NetTime_10=1006,
        HASP_HL_NetTime_50=1007,
        HASP_HL_NetTime_250P=1008,
        HASP_SL=1009,
        
        // ==============  only activities types ==============
        Activities_Saved=2000, 
        Activities_Finalized=2001,
        Activities_Produced=2002
    }
}
