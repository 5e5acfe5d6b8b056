/*
 * Mail settings for one vendor: internal recipients as IUser, external ones as UserMailData, and
 * three integer alert settings for activations, days and seats.
 */
using System.Collections.Generic;

namespace Aladdin.VendorCenter.FactoryDB
{
    public interface IMailInfo
    {
        int VendorId { get; }
        List<UserMailData> ExternalRecipients { get; set; }
        List<IUser> Recipients { get; set; }

        int ActivationsAlert { get; set; }
        int DaysAlert { get; set; }
        int SeatsAlert { get; set; }


    }
}
