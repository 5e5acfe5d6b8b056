using System.Diagnostics.CodeAnalysis;
namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// This interface represents a Vendor license.
    /// </summary>
    /// <remarks>
    /// A vendor.
    /// </remarks>
    /// <remarks>
    /// All data represented by this interface are present on the key. No data related to vendor specific
    /// key content are saved on database.
    /// </remarks>
    public interface IMasterLicense
    {
        /// <summary>
        /// Every member is read-only except HaspID.
        /// </summary>
        string Ip { get; }
        string HaspID { get; set; }
        int VendorId { get; }
        int VendorIdentifier { get; }
        string BatchCode { get; }
        string VendorDesctiption { get; }
        /// <summary>
        /// Days, seats and activations are limits or remaining balances of the vendor licence.
        /// </summary>
        int ActivationDays { get; }
        int SeatsDays { get; }
        int SeatsLeft { get; }
        int SeatsLimit { get; }
        int ActivationsLeft { get; }
        int DaysLeft { get; }

        /// <summary>
        /// When true, DaysLeft is not meant to be treated as a limit.
        /// </summary>
        bool DaysUnlimited { get; }

        int ReportsDays { get; }
        /// <summary>
        /// Reports and provisional licences each have a day count and a matching unlimited flag.
        /// </summary>
        bool ReportsUnlimited { get; }
        int ProvisionalDays { get; }
        bool ProvisionalUnlimited { get; }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification=@"Aladdin F.D.B. (running on windows) is a
case insensitive database. string and long are the same in Sql Server.")]
        string ProductionDate { get; }
    }
}
