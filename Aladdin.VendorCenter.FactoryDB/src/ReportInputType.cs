/*
 * Names one report input parameter through an InputName, and the static GetInputNameByID turns a
 * numeric input id into that name.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public class ReportInputType: DomainObject
    {

        InputName _inputName;

        public InputName InputName
        {
            get { return _inputName; }
            set { _inputName = value; }
        }

        /// <summary>
        /// Only ids 1, 2, 3, 10, 24, 26 to 29 and 58 are known; anything else, e.g. 0, 11 or a
        /// negative id, returns InputName.None.
        /// </summary>
        public static InputName GetInputNameByID(int id)
        {
            switch (id)
            {
                case 1:
                    return InputName.StartDate;
                case 2:
                    return InputName.EndDate;
                case 3:
                    return InputName.VendorID;
                case 10:
                    return InputName.KeyIdentifier;
                case 24:
                    return InputName.CustomerID;
                case 26:
                    return InputName.LastReoccurrence;
                case 27:
                    return InputName.TillReoccurrence;
                case 28:
                    return InputName.Caller;
                case 29:
                    return InputName.FileFormat;
                case 58:
                    return InputName.ChannelID;
            }
            return InputName.None;
        }
    }
}
