namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// R&D Activity.
    /// </summary>
    public interface IRnDActivity
    {
        /// <summary>
        /// Research and development activity entry logged by an account.
        /// </summary>
        int ID { get; }
        int VendorID { get; }
        int AccountID { get; }
        /// <summary>
        /// Gets and sets the type identifier.
        /// </summary>
        int ActivityTypeID { get; set;}
        string Description { get; set; }
        /// <summary>
        /// Get the creation date.
        /// </summary>
        string CreationDate { get; }
    }
}
