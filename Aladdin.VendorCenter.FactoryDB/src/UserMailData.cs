/*
 * Pairs a user name with a mail address. The constructor takes the name first and the mail second,
 * and either value can be replaced later through its property.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public class UserMailData
    {
        string _mail = string.Empty;
        string _userName = string.Empty;

        public UserMailData(string inUserName, string inMail)
        {
            _mail = inMail;
            _userName = inUserName;

        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string Mail
        {
            get { return _mail; }
            set { _mail = value; }
        }

         
    }
}
