/*
 * Holds one free parameter of a product feature and turns it into the key=>value text kept in
 * Parameter. The constructor maps the type name to FreeParameterType and marks the parameter
 * FILLED or EMPTY from its value; ValidateAndPrepareParameter then range-checks and normalizes it,
 * updating Status and Parameter. Regular types go through ValidateValue alone. LICENSE_PROPERTIES
 * instead takes a LicenseProperties object set through License, checks it against rules that
 * depend on the product lock type, and serializes it as a comma-separated list of terms. Setters
 * re-run none of this, so Status and Parameter reflect only the constructor or the last
 * validation.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Aladdin.HaspBss;

namespace Aladdin.HaspBss
{
    public class FreeParameter
    {
        #region Private fields

        private readonly int _baseProductID;
        private readonly string _baseProductName;
        private readonly string _featureName;
        private int _featureID;
        private LicenseProperties _licenseProperties;
        private int _productID;
        private string _value;
        /// <summary>
        /// EMPTY or FILLED; set by the constructor from whether the value text is empty, then
        /// rewritten by each validation and by SetStatus.
        /// </summary>
        private FreeParameterStatus _freeParamStatus;
        /// <summary>
        /// Serialized form: "Key=&gt;Value" for regular types, a comma-separated list of such terms
        /// for license properties, or empty after a regular validation of an empty value.
        /// </summary>
        private string _parameter;
        private FreeParameterType _parameterType;
        private ProductLockType _productLockType;

        #endregion

        #region Constructors

        public FreeParameter()
        {
        }

        /// <summary>
        /// Takes the type as its text name and the lock type as a plain int; the cast accepts any
        /// int, even one matching no ProductLockType member. Example: type "Executions" with value
        /// "10" gives Type EXECUTIONS, Parameter "MaxActivations=&gt;10" and Status FILLED, because
        /// the key is written under its canonical name.
        /// </summary>
        internal FreeParameter(int inProductID, int inFeatureID, string inFeatureName, string inParamType,
                               string inParamValue, int baseProductID, string baseProductName, int productLockType)
        {
            _productID = inProductID;
            _featureID = inFeatureID;
            _featureName = inFeatureName;
            _parameterType = TranslateFreeParameterType(inParamType);
            _value = inParamValue;
            // For LICENSE_PROPERTIES or an unknown type the key text is empty, so Parameter begins
            // with "=>" until validation rewrites it.
            _parameter = TranslateFreeParameterType(_parameterType) + "=>" + _value;
            _freeParamStatus = (String.IsNullOrEmpty(_value)) ? FreeParameterStatus.EMPTY : FreeParameterStatus.FILLED;
            _baseProductID = baseProductID;
            _baseProductName = baseProductName;
            _productLockType = (ProductLockType) productLockType;
            _licenseProperties = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Used only when Type is LICENSE_PROPERTIES; validation writes the normalized value back
        /// into this object's Value, so the caller's instance is changed.
        /// </summary>
        public LicenseProperties License
        {
            get
            {
                return _licenseProperties;
            }
            set
            {
                _licenseProperties = value;
            }
        }

        public FreeParameterType Type
        {
            get
            {
                return _parameterType;
            }
            set
            {
                _parameterType = value;
            }
        }

        /// <summary>
        /// Setting Value does not update Status or Parameter; only ValidateAndPrepareParameter
        /// recomputes them.
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public FreeParameterStatus Status
        {
            get
            {
                return _freeParamStatus;
            }
            set
            {
            }
        }

        public int ProductID
        {
            get
            {
                return _productID;
            }
            set
            {
                _productID = value;
            }
        }

        public int FeatureID
        {
            get
            {
                return _featureID;
            }
            set
            {
                _featureID = value;
            }
        }

        public string FeatureName
        {
            get
            {
                return _featureName;
            }
            set
            {
            }
        }

        public int BaseProductID
        {
            get
            {
                return _baseProductID;
            }
            set
            {
            }
        }

        public string BaseProductName
        {
            get
            {
                return _baseProductName;
            }
            set
            {
            }
        }

        public ProductLockType LockType
        {
            get
            {
                return _productLockType;
            }
            set
            {
                _productLockType = value;
            }
        }

        /// <summary>
        /// Read-only internal view of the string built by the constructor or by the last successful
        /// validation.
        /// </summary>
        internal string Parameter
        {
            get
            {
                return _parameter;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Lets internal callers set the status without running any validation.
        /// </summary>
        internal void SetStatus(FreeParameterStatus status)
        {
            _freeParamStatus = status;
        }

        /// <summary>
        /// Chooses the path by Type: LICENSE_PROPERTIES goes through the license checks, and every
        /// other type, NONE included, goes through the single-value checks, where NONE always
        /// fails.
        /// </summary>
        internal HaspBssStatus ValidateAndPrepareParameter()
        {
            HaspBssStatus result = _parameterType != FreeParameterType.LICENSE_PROPERTIES
                                       ? ValidateRegularParameter()
                                       : ValidateLicenseParameter();

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Validates the attached LicenseProperties and, on success, replaces Parameter with the
        /// full license term list. A missing license or a failed value check sets Status to EMPTY;
        /// a FULL_FREE_PARAMS license or a broken license rule returns an error and leaves Status,
        /// Value and Parameter as they were.
        /// </summary>
        private HaspBssStatus ValidateLicenseParameter()
        {
            if (_licenseProperties == null)
            {
                _freeParamStatus = FreeParameterStatus.EMPTY;
                return HaspBssStatus.HASP_BA_DEFINED_LICENSE_PARAMETERS_MISSING;
            }

            if (_licenseProperties.Type == LicenseType.FULL_FREE_PARAMS)
            {
                return HaspBssStatus.HASP_BA_DEFINED_LICENSE_DOES_NOT_ALLOW_FREE_PARAMETERS;
            }

            HaspBssStatus result;
            string outValueString = null;
            var isValid = true;

            // Perpetual licenses carry no value, so the check is skipped and outValueString stays
            // null; on success License.Value is then set to null. Other types map to the matching
            // single-value type, and a type with no mapping becomes NONE and fails.
            if (_licenseProperties.Type != LicenseType.PERPETUAL)
            {
                FreeParameterType paramType = TranslateLicenseTypeToFreeParameterType(_licenseProperties.Type);
                isValid = ValidateValue(paramType, _licenseProperties.Value, _productLockType, out outValueString);
            }

            if (isValid)
            {
                result = ValidateLicenseRules();
                if (result == HaspBssStatus.HASP_BA_OK)
                {
                    _freeParamStatus = FreeParameterStatus.FILLED;
                    // Stores the normalized value, such as a date rewritten as yyyy-MM-dd, before
                    // the term list is built from it.
                    _licenseProperties.Value = outValueString;
                    _parameter = ConvertLicensePropertiesToString(_licenseProperties, _productLockType);
                }
            }
            else
            {
                _freeParamStatus = FreeParameterStatus.EMPTY;
                result = HaspBssStatus.HASP_BA_INVALID_FREE_PARAMETER_VALUE;
            }

            return result;
        }

        /// <summary>
        /// Checks the license's concurrency, detaching and access flags against each other and
        /// against the product lock type. Returns the first broken rule in the order written, or
        /// HASP_BA_OK.
        /// </summary>
        private HaspBssStatus ValidateLicenseRules()
        {
            int licenseConcurrencyCount;

            // The word "unlimited" in any letter case stands for an unlimited count
            // (Int32.MaxValue). Text that does not parse becomes Int32.MinValue, so it fails every
            // positive-count check while concurrency is on.
            if (_licenseProperties.ConcurrencyCount.ToLower() == "unlimited")
            {
                licenseConcurrencyCount = Int32.MaxValue;
            }
            else if (!Int32.TryParse(_licenseProperties.ConcurrencyCount, out licenseConcurrencyCount))
            {
                licenseConcurrencyCount = Int32.MinValue;
            }
            // A numeric count equal to Int32.MaxValue is moved one below it, so only the word
            // "unlimited" can reach the unlimited value, and "2147483647" then fails the upper
            // limits below.
            if (licenseConcurrencyCount == Int32.MaxValue &&
                _licenseProperties.ConcurrencyCount.ToLower() != "unlimited")
            {
                licenseConcurrencyCount--;
            }

            if (_licenseProperties.IsConcurrencyEnabled &&
                _licenseProperties.ConcurrencyType == ConcurrencyInstanceType.NONE)
            {
                return HaspBssStatus.HASP_BA_DEFINED_LICENSE_CONTAINS_INVALID_CONCURRENCY_TYPE;
            }

            if (_licenseProperties.IsConcurrencyEnabled && licenseConcurrencyCount <= 0)
            {
                return HaspBssStatus.HASP_BA_DEFINED_LICENSE_CONTAINS_INVALID_CONCURRENCY_COUNT;
            }

            // Detaching needs all three: a lock type of HASP_SL_ONLY or HASP_HL_OR_HASP_SL, a
            // PERPETUAL or DATE license, and concurrency turned on. Each missing one returns the
            // same not-detachable status.
            if (_licenseProperties.IsDetachingAllowed &&
                (_productLockType != ProductLockType.HASP_SL_ONLY &&
                 _productLockType != ProductLockType.HASP_HL_OR_HASP_SL))
            {
                return HaspBssStatus.HASP_BA_DEFINED_LICENSE_NOT_DETACHABLE;
            }

            if (_licenseProperties.IsDetachingAllowed && _licenseProperties.Type != LicenseType.PERPETUAL &&
                _licenseProperties.Type != LicenseType.DATE)
            {
                return HaspBssStatus.HASP_BA_DEFINED_LICENSE_NOT_DETACHABLE;
            }

            if (_licenseProperties.IsDetachingAllowed && !_licenseProperties.IsConcurrencyEnabled)
            {
                return HaspBssStatus.HASP_BA_DEFINED_LICENSE_NOT_DETACHABLE;
            }

            // Virtual machine access has the same lock type requirement as detaching.
            if (_licenseProperties.IsAccessibilityVirtualMachine &&
                (_productLockType != ProductLockType.HASP_SL_ONLY &&
                 _productLockType != ProductLockType.HASP_HL_OR_HASP_SL))
            {
                return
                    HaspBssStatus.HASP_BA_DEFINED_LICENSE_CANNOT_ACCESS_VIRTUAL_MACHINE;
            }

            if (_licenseProperties.IsAccessibilityNetwork && !_licenseProperties.IsConcurrencyEnabled)
            {
                return HaspBssStatus.HASP_BA_DEFINED_LICENSE_CANNOT_ACCESS_NETWORK;
            }

            // && binds tighter than ||, so the count fails when it is below 1, or above 4080
            // without being unlimited. HASP_HL_OR_HASP_SL gets this 4080 limit rather than the
            // SL-only limit of 32752. Example: "5000" on HASP_HL_ONLY fails, while "unlimited"
            // passes.
            if (_licenseProperties.IsConcurrencyEnabled &&
                (_productLockType == ProductLockType.HASP_HL_ONLY ||
                 _productLockType == ProductLockType.HASP_HL_OR_HASP_SL) &&
                (licenseConcurrencyCount < 1 || licenseConcurrencyCount > 4080 &&
                 licenseConcurrencyCount != Int32.MaxValue))
            {
                return HaspBssStatus.HASP_BA_DEFINED_LICENSE_CONTAINS_INVALID_CONCURRENCY_COUNT;
            }

            // SL-only products allow counts from 1 to 32752, or unlimited; lock types matched by
            // neither check get no upper limit here.
            if (_licenseProperties.IsConcurrencyEnabled &&
                _productLockType == ProductLockType.HASP_SL_ONLY &&
                (licenseConcurrencyCount < 1 ||
                 licenseConcurrencyCount > 32752 && licenseConcurrencyCount != Int32.MaxValue))
            {
                return HaspBssStatus.HASP_BA_DEFINED_LICENSE_CONTAINS_INVALID_CONCURRENCY_COUNT;
            }

            return HaspBssStatus.HASP_BA_OK;
        }

        /// <summary>
        /// Validates a single value for the EXECUTIONS, DAYS, DATE or CONCURRENT_INSTANCES types.
        /// An empty or null value clears Parameter and marks the parameter EMPTY. A value that
        /// fails ValidateValue marks it EMPTY but leaves Parameter as it was. A valid value is
        /// stored in normalized form, and Parameter is rebuilt as "Key=&gt;Value".
        /// </summary>
        private HaspBssStatus ValidateRegularParameter()
        {
            if (String.IsNullOrEmpty(_value))
            {
                _freeParamStatus = FreeParameterStatus.EMPTY;
                _parameter = String.Empty;
                return HaspBssStatus.HASP_BA_INVALID_FREE_PARAMETER_VALUE;
            }

            HaspBssStatus result;
            string outValueString;
            bool isValid = ValidateValue(_parameterType, _value, _productLockType, out outValueString);

            if (isValid)
            {
                _freeParamStatus = FreeParameterStatus.FILLED;
                _value = outValueString;
                _parameter = TranslateFreeParameterType(_parameterType) + "=>" + _value;
                result = HaspBssStatus.HASP_BA_OK;
            }
            else
            {
                _freeParamStatus = FreeParameterStatus.EMPTY;
                result = HaspBssStatus.HASP_BA_INVALID_FREE_PARAMETER_VALUE;
            }

            return result;
        }

        /// <summary>
        /// PERPETUAL and any license type not listed here become NONE, which ValidateValue always
        /// rejects.
        /// </summary>
        private static FreeParameterType TranslateLicenseTypeToFreeParameterType(LicenseType licenseType)
        {
            FreeParameterType result = FreeParameterType.NONE;
            switch (licenseType)
            {
                case LicenseType.PERPETUAL:
                    result = FreeParameterType.NONE;
                    break;
                case LicenseType.EXECUTIONS:
                    result = FreeParameterType.EXECUTIONS;
                    break;
                case LicenseType.DAYS:
                    result = FreeParameterType.DAYS;
                    break;
                case LicenseType.DATE:
                    result = FreeParameterType.DATE;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Checks one value against the range for its type and returns true when it is acceptable.
        /// outValueString is the input unchanged, except for DATE, where it becomes the parsed date
        /// as yyyy-MM-dd. NONE and LICENSE_PROPERTIES fall through the switch and are never valid.
        /// </summary>
        private static bool ValidateValue(FreeParameterType parameterType, string inValueString,
                                          ProductLockType productLockType, out string outValueString)
        {
            bool isValid = false;
            outValueString = inValueString;
            int intResult;
            DateTime dateResult;
            switch (parameterType)
            {
                // Execution counts are accepted from -16777215 to 16777215 inclusive.
                case FreeParameterType.EXECUTIONS:
                    Int32.TryParse(inValueString, out intResult);
                    if (intResult >= -16777215 && intResult <= 16777215)
                    {
                        isValid = true;
                    }
                    break;
                // Day counts are accepted from -3650 to 3650 inclusive.
                case FreeParameterType.DAYS:
                    Int32.TryParse(inValueString, out intResult);
                    if (intResult >= -3650 && intResult <= 3650)
                    {
                        isValid = true;
                    }
                    break;
                case FreeParameterType.CONCURRENT_INSTANCES:
                    // Only the exact text "Unlimited" is accepted here; other letter cases go on
                    // to the numeric path.
                    if (inValueString == "Unlimited")
                    {
                        isValid = true;
                    }
                    else
                    {
                        Int32.TryParse(inValueString, out intResult);
                        // HASP_HL_ONLY and HASP_HL_OR_HASP_SL allow -4080 to 4080, HASP_SL_ONLY
                        // allows -32752 to 32752, and any other lock type rejects every number.
                        if (productLockType == ProductLockType.HASP_HL_ONLY ||
                            productLockType == ProductLockType.HASP_HL_OR_HASP_SL)
                        {
                            if (intResult >= -4080 && intResult <= 4080)
                            {
                                isValid = true;
                            }
                        }
                        else if (productLockType == ProductLockType.HASP_SL_ONLY
                                 && intResult >= -32752 && intResult <= 32752)
                        {
                            isValid = true;
                        }
                    }
                    break;
                case FreeParameterType.DATE:
                    if (ParseDate(inValueString, out dateResult))
                    {
                        // The bounds are written month/day/year, so they are parsed with an en-US
                        // culture that has user overrides turned off, which keeps their meaning
                        // fixed whatever the current culture is; both bounds are inclusive.
                        var culture = new CultureInfo("en-US", false);
                        DateTime lowDate = Convert.ToDateTime("01/01/1980", culture);
                        DateTime highDate = Convert.ToDateTime("01/19/2038", culture);
                        if (dateResult >= lowDate && dateResult <= highDate)
                        {
                            // The "u" format is universal sortable, yyyy-MM-dd HH:mm:ssZ, so its
                            // first 10 characters are the date part.
                            outValueString = dateResult.ToString("u").Substring(0, 10);
                            isValid = true;
                        }
                    }
                    break;
            }

            return isValid;
        }

        /// <summary>
        /// Accepts only yyyy-MM-dd with no surrounding text and returns the date through outDate,
        /// which stays DateTime.MinValue on failure.
        /// </summary>
        private static bool ParseDate(string dateStr, out DateTime outDate)
        {
            bool retVal = false;
            outDate = DateTime.MinValue;

            // The pattern limits days per month: up to 31 for months 01, 03, 05, 07, 08, 10 and
            // 12, up to 30 for 04, 06, 09 and 11, and up to 29 for February in every year.
            var dateRegex = new Regex("^[0-9]{4}-" +
                                      "(((0[13578]|(10|12))-(0[1-9]|[1-2][0-9]|3[0-1]))|" +
                                      "(02-(0[1-9]|[1-2][0-9]))|" +
                                      "((0[469]|11)-(0[1-9]|[1-2][0-9]|30)))$");

            if (!String.IsNullOrEmpty(dateStr) && dateRegex.IsMatch(dateStr))
            {
                string[] dateParts = dateStr.Split('-');
                int year = Int32.Parse(dateParts[0]);
                int month = Int32.Parse(dateParts[1]);
                int day = Int32.Parse(dateParts[2]);

                // The pattern cannot tell leap years, so February 29 of a non-leap year, or year
                // 0000, gets this far and the DateTime constructor throws; the exception is caught
                // and false is returned.
                try
                {
                    outDate = new DateTime(year, month, day);
                    retVal = true;
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gives the key name for a regular type; NONE and LICENSE_PROPERTIES give an empty string.
        /// EXECUTIONS is written as "MaxActivations" even when it was read from "Executions".
        /// </summary>
        internal static string TranslateFreeParameterType(FreeParameterType type)
        {
            switch (type)
            {
                case FreeParameterType.EXECUTIONS:
                    return "MaxActivations";
                case FreeParameterType.DAYS:
                    return "Days";
                case FreeParameterType.DATE:
                    return "Date";
                case FreeParameterType.CONCURRENT_INSTANCES:
                    return "Seats";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Reverse of the overload above, with "Executions" also accepted as an alias; any other
        /// text, null included, becomes NONE.
        /// </summary>
        private static FreeParameterType TranslateFreeParameterType(string type)
        {
            switch (type)
            {
                case "Executions":
                case "MaxActivations":
                    return FreeParameterType.EXECUTIONS;
                case "Days":
                    return FreeParameterType.DAYS;
                case "Date":
                    return FreeParameterType.DATE;
                case "Seats":
                    return FreeParameterType.CONCURRENT_INSTANCES;
                case "LICENSE_PROPERTIES":
                    return FreeParameterType.LICENSE_PROPERTIES;
                default:
                    return FreeParameterType.NONE;
            }
        }

        /// <summary>
        /// Serializes the license into key=&gt;value terms joined by commas, in a fixed order:
        /// Type, the type's value key, CurrentActivations for execution licenses, Ctype, Seats and
        /// Count, one Export term per access grant starting with Local, and then Action and
        /// CAction. Example: a DATE license on HASP_HL_ONLY with concurrency off and no access
        /// flags gives
        /// Type=&gt;SecureTimer,Date=&gt;(value),Ctype=&gt;Concurrency,Seats=&gt;Unlimited,Count=&gt;Station,Export=&gt;Local,Action=&gt;Set,CAction=&gt;Set.
        /// </summary>
        private string ConvertLicensePropertiesToString(LicenseProperties license, ProductLockType lockType)
        {
            var sb = new StringBuilder();

            string licTypeStr = TranslateLicenseTypeToStr(license, lockType);
            FormatLicenseTerm(sb, "Type", licTypeStr);

            string licTypeKeyStr = TranslateLicenseTypeToKeyStr(license);
            if (license.Type != LicenseType.PERPETUAL)
            {
                FormatLicenseTerm(sb, licTypeKeyStr, license.Value);
            }

            if (license.Type == LicenseType.EXECUTIONS)
            {
                FormatLicenseTerm(sb, "CurrentActivations", "0");
            }

            string concurrencyTypeStr = TranslateConcurrencyTypeToStr(license, lockType);
            FormatLicenseTerm(sb, "Ctype", concurrencyTypeStr);

            // Reads the field rather than the license argument; the only call passes
            // _licenseProperties, so the two agree.
            if (_licenseProperties.IsConcurrencyEnabled)
            {
                string concurrencyValue = TranslateConcurrencyCountToStr(license);
                FormatLicenseTerm(sb, "Seats", concurrencyValue);
                string sub = TranslateConcurrencyTypeToStr(license);
                // No Count term is written when the concurrency type is NONE, because the type
                // lookup then returns null.
                if (!string.IsNullOrEmpty(sub))
                {
                    FormatLicenseTerm(sb, "Count", sub);
                }
            }
            else
            {
                FormatLicenseTerm(sb, "Seats", "Unlimited");
                // With concurrency off, Count=>Station is written only for the plain "Concurrency"
                // Ctype and not for "SimpleConcurrency".
                if (concurrencyTypeStr == "Concurrency")
                {
                    FormatLicenseTerm(sb, "Count", "Station");
                }
            }

            // Export can appear several times; Local is always present, and the others are added
            // after it.
            FormatLicenseTerm(sb, "Export", "Local");
            // These flag checks repeat the license rule conditions, so a grant that the lock type
            // or license does not allow is left out of the list.
            if (license.IsAccessibilityNetwork && license.IsConcurrencyEnabled)
            {
                FormatLicenseTerm(sb, "Export", "Network");
            }

            if (license.IsAccessibilityRemoteDesktop)
            {
                FormatLicenseTerm(sb, "Export", "RemoteDesktop");
            }

            if (license.IsAccessibilityVirtualMachine)
            {
                if (lockType == ProductLockType.HASP_SL_ONLY || lockType == ProductLockType.HASP_HL_OR_HASP_SL)
                {
                    FormatLicenseTerm(sb, "Export", "VirtualMachine");
                }
            }

            if (license.IsDetachingAllowed)
            {
                if (lockType == ProductLockType.HASP_SL_ONLY || lockType == ProductLockType.HASP_HL_OR_HASP_SL)
                {
                    if (license.IsConcurrencyEnabled)
                    {
                        if (license.Type == LicenseType.PERPETUAL ||
                            license.Type == LicenseType.DATE)
                        {
                            FormatLicenseTerm(sb, "Export", "Detachable");
                        }
                    }
                }
            }

            FormatLicenseTerm(sb, "Action", "Set");
            FormatLicenseTerm(sb, "CAction", "Set");

            // Drops the comma left after the last term; the list is never empty because Type and
            // Action are always written.
            sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }

        /// <summary>
        /// Appends one term as key=&gt;value followed by a comma; a null value appends nothing
        /// after the arrow.
        /// </summary>
        private static void FormatLicenseTerm(StringBuilder sb, string key, string value)
        {
            sb.Append(key);
            sb.Append("=>");
            sb.Append(value);
            sb.Append(",");
        }

        /// <summary>
        /// Maps the license type to its type name. The lock type matters only for a HASP_HL_ONLY
        /// PERPETUAL license that meets CheckSimpleCondition, which becomes SecureSimplePerpetual.
        /// Types not listed default to SecurePerpetual.
        /// </summary>
        private static string TranslateLicenseTypeToStr(LicenseProperties license, ProductLockType lockType)
        {
            string result = "SecurePerpetual";

            if (lockType == ProductLockType.HASP_HL_ONLY)
            {
                switch (license.Type)
                {
                    case LicenseType.PERPETUAL:
                        result = CheckSimpleCondition(license) ? "SecureSimplePerpetual" : "SecurePerpetual";
                        break;
                    case LicenseType.EXECUTIONS:
                        result = "SecureCounter";
                        break;
                    case LicenseType.DAYS:
                        result = "SecureTrial";
                        break;
                    case LicenseType.DATE:
                        result = "SecureTimer";
                        break;
                }

                return result;
            }

            switch (license.Type)
            {
                case LicenseType.PERPETUAL:
                    result = "SecurePerpetual";
                    break;
                case LicenseType.EXECUTIONS:
                    result = "SecureCounter";
                    break;
                case LicenseType.DAYS:
                    result = "SecureTrial";
                    break;
                case LicenseType.DATE:
                    result = "SecureTimer";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns "SimpleConcurrency" only for a HASP_HL_ONLY PERPETUAL license that meets
        /// CheckSimpleCondition, and "Concurrency" in every other case.
        /// </summary>
        private static string TranslateConcurrencyTypeToStr(LicenseProperties license,
                                                            ProductLockType lockType)
        {
            string result = "Concurrency";

            if (lockType == ProductLockType.HASP_HL_ONLY)
            {
                switch (license.Type)
                {
                    case LicenseType.PERPETUAL:
                        result = CheckSimpleCondition(license) ? "SimpleConcurrency" : "Concurrency";
                        break;
                    case LicenseType.EXECUTIONS:
                    case LicenseType.DAYS:
                    case LicenseType.DATE:
                        result = "Concurrency";
                        break;
                }

                return result;
            }

            result = "Concurrency";

            return result;
        }

        /// <summary>
        /// True when no virtual machine, network or remote desktop access is granted and
        /// concurrency is either off or limited to STATION with a count of at most 250 or
        /// unlimited. Example: STATION with "100" qualifies, STATION with "300" does not, and LOGIN
        /// never does while concurrency is on.
        /// </summary>
        private static bool CheckSimpleCondition(LicenseProperties license)
        {
            int licenseConcurrencyCount;
            if (license.ConcurrencyCount.ToLower() == "unlimited")
            {
                licenseConcurrencyCount = Int32.MaxValue;
            }
            else
            {
                // A count that does not parse leaves 0, which meets the 250 limit; with
                // concurrency on, ValidateLicenseRules has already rejected such counts before
                // serialization.
                Int32.TryParse(license.ConcurrencyCount, out licenseConcurrencyCount);
            }

            bool cond1 = !license.IsAccessibilityVirtualMachine;
            bool cond2 = !license.IsAccessibilityNetwork;
            bool cond3 = !license.IsAccessibilityRemoteDesktop;
            bool cond4 = !license.IsConcurrencyEnabled;
            bool cond5 = license.IsConcurrencyEnabled;
            bool cond6 = license.ConcurrencyType == ConcurrencyInstanceType.STATION;
            bool cond7 = licenseConcurrencyCount <= 250;
            bool cond8 = licenseConcurrencyCount == Int32.MaxValue;
            bool cond7Or8 = cond7 || cond8;
            bool cond6AndCond7Or8 = cond6 && cond7Or8;
            bool cond5AndCond6AndCond7Or8 = cond5 && cond6AndCond7Or8;
            bool cond4OrTheFollowing = cond4 || cond5AndCond6AndCond7Or8;

            if (cond1)
            {
                if (cond2)
                {
                    if (cond3)
                    {
                        return cond4OrTheFollowing;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the key written before the license value; it is null for PERPETUAL, whose value
        /// term is skipped.
        /// </summary>
        private static string TranslateLicenseTypeToKeyStr(LicenseProperties license)
        {
            string result = null;

            switch (license.Type)
            {
                case LicenseType.EXECUTIONS:
                    result = "MaxActivations";
                    break;
                case LicenseType.DAYS:
                    result = "Days";
                    break;
                case LicenseType.DATE:
                    result = "Date";
                    break;
                case LicenseType.PERPETUAL:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gives the Seats text: "Unlimited" when concurrency is off or the count parses to
        /// Int32.MaxValue, otherwise the count text exactly as stored. Unlike ValidateLicenseRules,
        /// no decrement happens here, so a numeric "2147483647" would also print as Unlimited.
        /// </summary>
        private static string TranslateConcurrencyCountToStr(LicenseProperties license)
        {
            string result;
            int licenseConcurrencyCount;
            if (license.ConcurrencyCount.ToLower() == "unlimited")
            {
                licenseConcurrencyCount = Int32.MaxValue;
            }
            else
            {
                Int32.TryParse(license.ConcurrencyCount, out licenseConcurrencyCount);
            }

            // && binds tighter than ||, so this reads as (enabled and unlimited) or not enabled.
            if (license.IsConcurrencyEnabled &&
                licenseConcurrencyCount == Int32.MaxValue || !license.IsConcurrencyEnabled)
            {
                result = "Unlimited";
            }
            else
            {
                result = license.ConcurrencyCount;
            }

            return result;
        }

        /// <summary>
        /// Maps the concurrency type to the Count value; null when concurrency is off or the type
        /// is NONE.
        /// </summary>
        private static string TranslateConcurrencyTypeToStr(LicenseProperties license)
        {
            string result = null;

            if (license.IsConcurrencyEnabled)
            {
                switch (license.ConcurrencyType)
                {
                    case ConcurrencyInstanceType.LOGIN:
                        result = "Login";
                        break;
                    case ConcurrencyInstanceType.PROCESS:
                        result = "Process";
                        break;
                    case ConcurrencyInstanceType.STATION:
                        result = "Station";
                        break;
                }
            }
            return result;
        }

        #endregion
    }
}
