/*
 * Describes a licensed feature. Its number, name and description are stored in the inherited ID,
 * Name and Description, while the unsigned identifier, license text, scope, scope name and the two
 * clone flags live in fields of this class.
 */
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class KeyFeature : BaseClass, IKeyFeature
    {

        public int FeatureID
        {
            get { return this.ID; }
            set { this.ID = value; }
        }

        /// <summary>
        /// A separate unsigned value that no code here ties to FeatureID; it starts at 0.
        /// </summary>
        public UInt32 FeatureIdentifier
        {
            get { return this._identifier; }
            set { this._identifier = value; }
        }

        public string FeatureName
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        public string FeatureDescription
        {
            get { return this.Description; }
            set { this.Description = value; }
        }

        public string LicenseData
        {
            get { return this._license; }
            set { this._license = value; }
        }

        public string ScopeName
        {
            get { return this._scopeName; }
            set { this._scopeName = value; }
        }

        public int Scope
        {
            get { return this._scope; }
            set { this._scope = value; }
        }


        public bool CloneProtection
        {
            get { return this._cloneProtection; }
            set { this._cloneProtection = value; }
        }


        public bool CloneDetected
        {
            get { return this._cloneDetected; }
            set { this._cloneDetected = value; }
        }

        private string _license = string.Empty;

        private UInt32 _identifier = 0;
        private string _scopeName = string.Empty;
        private int _scope = 0;

        /// <summary>
        /// Both clone flags start false and are independent; setting one does not change the other.
        /// </summary>
        private bool _cloneProtection = false;
        private bool _cloneDetected = false;
    }
}
