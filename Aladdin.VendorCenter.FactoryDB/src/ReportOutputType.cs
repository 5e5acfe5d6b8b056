/*
 * Names one report output column through an OutputName and provides three static tables that turn
 * numeric ids into those names: one for key types, one for activities and one for general columns.
 * The tables reuse the same numbers, so the caller must choose the right one; id 9, for instance,
 * gives HASP_SL, None and Activations respectively. Each lookup returns OutputName.None for an id
 * it does not list, rather than throwing, and none of them keeps any state.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public class ReportOutputType : DomainObject
    {
        OutputName _outputName;

        public OutputName OutputName
        {
            get { return _outputName; }
            set { _outputName = value; }
        }

        /// <summary>
        /// Key-type ids run from 0 to 9 without gaps: 0 to 8 are the hardware variants in the HASP
        /// region, and 9 is the single SL entry.
        /// </summary>
        public static OutputName GetKeyTypeColumnNameByID(int id)
        {
            switch (id)
            {
                #region HASP
                case 0:
                    return OutputName.HASP_HL_Pro;
                case 1:
                    return OutputName.HASP_HL_Max;
                case 2:
                    return OutputName.HASP_HL_Time;
                case 3:
                    return OutputName.HASP_HL_Net_10;
                case 4:
                    return OutputName.HASP_HL_Net_50;
                case 5:
                    return OutputName.HASP_HL_Net_250P;
                case 6:
                    return OutputName.HASP_HL_NetTime_10;
                case 7:
                    return OutputName.HASP_HL_NetTime_50;
                case 8:
                    return OutputName.HASP_HL_NetTime_250P;

                #endregion


                #region SL
                case 9:
                    return OutputName.HASP_SL;
                #endregion
            }

            // Ids above 9 and negative ids all land here.
            return OutputName.None;
        }

        /// <summary>
        /// Only 0, 1 and 2 are mapped, to saved, finalized and produced activities; any other id,
        /// e.g. 3, gives None.
        /// </summary>
        public static OutputName GetActivitiesColumnNameByID(int id)
        {
            switch (id)
            {
                #region HASP
                case 0:
                    return OutputName.Activities_Saved;
                case 1:
                    return OutputName.Activities_Finalized;
                case 2:
                    return OutputName.Activities_Produced;
                #endregion
            }

            return OutputName.None;
        }

        /// <summary>
        /// Mapped ids are 4 to 25 and 30 to 63; 0 to 3 and 26 to 29 have no case and come back as
        /// None.
        /// </summary>
        public static OutputName GetColumnNameByID(int id)
        {
            switch (id)
            {
                #region DS
                
                case 4:
                    return OutputName.ProductName;
                case 5:
                    return OutputName.ProductKey;
                case 6:
                    return OutputName.ActivationDate;
                case 7:
                    return OutputName.OrderID;
                case 8:
                    return OutputName.CustomerName;
                case 9:
                    return OutputName.Activations;
                // Ids 10, 24 and 58 give the same names that ReportInputType.GetInputNameByID
                // gives for those ids: KeyIdentifier, CustomerID and ChannelID.
                case 10:
                    return OutputName.KeyIdentifier;
                case 11:
                    return OutputName.ProductScope;
                case 12:
                    return OutputName.FeatureName;
                case 13:
                    return OutputName.DaysSinceExpiration;
                case 14:
                    return OutputName.OutputDataFormat;
                case 15:
                    return OutputName.DaysUntilExpiration;
                case 16:
                    return OutputName.FeatureID;
                case 17:
                    return OutputName.NumberBurned;
                case 18:
                    return OutputName.Hardware;
                case 19:
                    return OutputName.PercentOfBurntKeyTypesByDate;
                case 20:
                    return OutputName.NumberOfKeys;
                case 21:
                    return OutputName.CreationDate;
                case 22:
                    return OutputName.ActivityName;
                case 23:
                    return OutputName.ActivityDate;
                case 24:
                    return OutputName.CustomerID;
                case 25:
                    return OutputName.PercentOfActivityTypesByDate;
                
                // The numbering resumes at 30; ids 26 to 29, which GetInputNameByID uses for input
                // names, have no column here.
                case 30:
                    return OutputName.OrderType;
                case 31:
                    return OutputName.OrderRef;
                case 32:
                    return OutputName.NumberOfOrders;
                case 33:
                    return OutputName.BaseProductName;
                case 34:
                    return OutputName.Executions;

                case 35:
                    return OutputName.ExpirationDate;
                case 36:
                    return OutputName.TimePeriod;
                case 37:
                    return OutputName.Perpetual;

                case 38:
                    return OutputName.LicenseType;
                case 39:
                    return OutputName.NumberOfLicenses;

                case 40:
                    return OutputName.OrderStatus;
                case 41:
                    return OutputName.ProductType;
                case 42:
                    return OutputName.NumberOfProducts;
                case 43:
                    return OutputName.HASPID;

                case 44:
                    return OutputName.UsableKeyTypesDS;

                case 45:
                    return OutputName.AnnualLicense;

                case 46:
                    return OutputName.ActivationsLeft;
                case 47:
                    return OutputName.ActivitiesDS;

                case 48:
                    return OutputName.OrderComment;
                case 49:
                    return OutputName.UserName;
                case 50:
                    return OutputName.SeatsLeft;
                case 51: 
                    return OutputName.SeatsConsumed;
                case 52:
                    return OutputName.PercentOfSeatConsumption;

                case 53:
                    return OutputName.NumberOfSeats;

                case 54:
                    return OutputName.NumberOfActivations;
                case 55:
                    return OutputName.NumberOfActivities;
                case 56:
                    return OutputName.Reports;
                case 57:
                    return OutputName.ProvisionalLicense;
                case 58:
                    return OutputName.ChannelID;
                case 59:
                    return OutputName.ProductDescription;
                case 60:
                    return OutputName.ChannelsNames;
                case 61:
                    return OutputName.ProductStatus;
                case 62:
                    return OutputName.ChannelName;
                case 63:
                    return OutputName.NumberOfChannels;
                #endregion

            }

            // Reached for any unmapped id, including 64 and above and every negative id.
            return OutputName.None;
        }
    }
}
