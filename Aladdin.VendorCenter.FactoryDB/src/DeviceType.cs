/*
 * Builds device types from an id and names; with only an id, e.g. 7, both Name and the display
 * name become the text "7".
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public class DeviceType : DomainObject
    {
        public DeviceType(int inId, string inName, string inDisplayName)
        {
            this._id = inId;
            this.Name = inName;
            this.DisplayName = inDisplayName;
        }

        public DeviceType(int inId)
        {
            this._id = inId;
            this.Name = inId.ToString();
            this._displayName = inId.ToString();
        }

        public DeviceType() { } 
    }
}
