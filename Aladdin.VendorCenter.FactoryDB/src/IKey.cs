/*
 * Editable key record in which ID, CustomerID and CustomerName are read-only and the rest can be
 * set. IKeyInfo exposes the same batch, color, order, key type, identifier and date fields, all
 * read-only.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// An interface that represent a key modifiable data.
    /// </summary>
    public interface IKey
    {
        int ID { get; }
        int CustomerID { get; }
        string CustomerName { get; }
        string CreationDate { get; set; }
        string BatchCode { get; set; }
        string Color { get; set; }
        string OrderDescription { get; set; }
        int OrderID { get; set; }
        int KeyType { get; set; }
        /// <summary>
        /// A 64-bit unsigned value, unlike the int IDs around it.
        /// </summary>
        ulong KeyIdentifier { get; set; }
        string ProductionComment { get; set; }
    }
}
