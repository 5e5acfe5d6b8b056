/*
 * Collects the alert settings for one vendor's mail notifications: three numeric thresholds, a
 * list of user recipients and a list of external name-and-address recipients. The vendor id is
 * public to read but set only through the internal SetVendorId, and the internal add and clear
 * methods change the lists in place. Both list setters turn null into a new empty list, so the
 * getters never return null.
 */
using System.Collections.Generic;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class MailInfo : IMailInfo
    {
        List<UserMailData> _externalRecipients = new List<UserMailData>();

        List<IUser> _recipients = new List<IUser>();
        int _activationsAlert = 0;
        int _daysAlert = 0;
        int _seatsAlert = 0;

        int _vendorId = 0;

        public int VendorId
        {
            get { return _vendorId; }
        }

        public List<UserMailData> ExternalRecipients
        {
            get { return _externalRecipients; }
            set
            {
                if (value != null)
                {
                    // The caller's list itself is kept, not a copy, so later changes through
                    // either reference, including ClearRecipients, show up in both.
                    this._externalRecipients = value;
                }
                else
                {
                    this._externalRecipients = new List<UserMailData>();
                }
            }
        }
        
        public List<IUser> Recipients
        {
            get { return _recipients; }
            set
            {
                if (value != null)
                {
                    this._recipients = value;
                }
                else
                {
                    this._recipients = new List<IUser>();
                }
            }
        }

        public int ActivationsAlert
        {
            get { return this._activationsAlert; }
            set { this._activationsAlert = value; }
        }

        public int DaysAlert
        {
            get { return this._daysAlert; }
            set { this._daysAlert = value; }
        }

        public int SeatsAlert
        {
            get { return this._seatsAlert; }
            set { this._seatsAlert = value; }
        }

        internal void SetVendorId(int vendorId)
        { 
            this._vendorId = vendorId;
        }

        internal void AddExternalRecipient(string recipientMail, string recipientName)
        {
            // The parameters arrive as mail then name, but UserMailData is built with the name
            // first.
            _externalRecipients.Add(new UserMailData(recipientName, recipientMail));
        }


        internal void AddRecipient(IUser inUser)
        {
            _recipients.Add(inUser);
        }

        internal void ClearRecipients()
        {
            _recipients.Clear();
            _externalRecipients.Clear();
        }   

    }
}
