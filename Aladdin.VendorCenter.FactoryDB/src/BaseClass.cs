using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class BaseClass
    {
        protected string _description = string.Empty;
        /// <summary>
        /// -1 marks an object that has no database identifier yet.
        /// </summary>
        protected int _id = -1;
        private string _name = string.Empty;
        private bool _test;
        /// <summary>
        /// Gets or sets the database identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Gets or sets the Test flag.
        /// </summary>
        public bool Test
        {
            get { return _test; }
            set { _test = value; }
        }
        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Trimming happens on assignment, so the getter always returns the trimmed value
                // and UserName in derived types shares this rule.
                _name = value;
                if (!string.IsNullOrEmpty(_name))
                {
                    //strip off trailing spaces
                    while (_name.Length > 0)
                    {
                        // Only trailing whitespace is removed; leading whitespace stays. A value
                        // made only of whitespace ends as an empty string, and null is stored as
                        // null.
                        if (char.IsWhiteSpace(_name, _name.Length - 1) == false)
                            break;
                        _name = _name.Remove(_name.Length - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>     The description.</value>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }
}
