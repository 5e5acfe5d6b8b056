/*
 * Keys for report inputs (IReport.Inputs), with explicit and sparse values. Every value this enum
 * shares with OutputName (0, 10, 24 and 58) has the same name in both.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum InputName
    {
        None = 0,
        StartDate = 1,
        EndDate = 2,
        VendorID =3,
        KeyIdentifier=10,
        CustomerID=24,
        LastReoccurrence = 26,
        TillReoccurrence=27,
        Caller=28,
        FileFormat=29,
        ChannelID=58

    }
}
