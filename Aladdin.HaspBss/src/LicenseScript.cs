/*
 * Parses a feature's license script into an ordered list of name/value terms and builds a short
 * readable description from them. The constructor does all the parsing once. GetLicenseDescription
 * reads the terms through Find, which returns the first value for a name, except for Export, where
 * every matching term is read.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Aladdin.HaspSrm.PrilerenLicenseScript
{
    /// <summary>
    /// A feature's license script as the server keeps it: comma-separated terms "Name=>Value",
    /// for example "Type=>SecureTrial,Days=>30,Count=>Station,Seats=>5,Export=>Network".
    /// </summary>
    public class LicenseScript
    {
        private readonly uint _featureIdentifier;
        /// <summary>
        /// A list rather than a dictionary, so input order and duplicate names are kept, and Find
        /// returns the first occurrence.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _terms = new List<KeyValuePair<string, string>>();

        public LicenseScript(string inLicenseData, uint inFeatureIdentifier)
        {
            _featureIdentifier = inFeatureIdentifier;
            if (!String.IsNullOrEmpty(inLicenseData))
            {
                foreach (string term in inLicenseData.Split(','))
                {
                    // A term with no "=>", or with two of them, does not split into exactly two
                    // parts and is dropped, as is one with a blank name. A value can never hold a
                    // comma, because the outer split has already cut there.
                    string[] pair = term.Split(new string[] { "=>" }, StringSplitOptions.None);
                    if (pair.Length == 2 && pair[0].Trim().Length > 0)
                    {
                        _terms.Add(new KeyValuePair<string, string>(pair[0].Trim(), pair[1].Trim()));
                    }
                }
            }
        }

        /// <summary>
        /// The license in words, e.g. "Trial, 30 days; 5 concurrent instances per station;
        /// network". With inWithFeatureID it starts with "Feature 7: ". No terms give "No license".
        /// </summary>
        public string GetLicenseDescription(bool inWithFeatureID)
        {
            List<string> parts = new List<string>();
            // Names compare case-sensitively, so "type=>SecureTrial" is not found and no type part
            // is added.
            string type = Find("Type");
            switch (type)
            {
                case "SecurePerpetual":
                case "SecureSimplePerpetual":
                    parts.Add("Perpetual");
                    break;
                case "ClassicCounter":
                case "ClassicNet":
                case "SecureCounter":
                case "SecureLocalCounter":
                    parts.Add("Executions, " + (Find("MaxActivations") ?? "0"));
                    break;
                case "ClassicTimer":
                case "SecureTimer":
                    parts.Add("Expiration date, " + (Find("Date") ?? "none"));
                    break;
                case "SecureTrial":
                    // Find returns the trimmed value, so "Days=>" gives "Trial,  days". The "0" is
                    // used only when Days is missing entirely.
                    parts.Add("Trial, " + (Find("Days") ?? "0") + " days");
                    break;
                default:
                    if (type != null)
                    {
                        parts.Add(type);
                    }
                    break;
            }
            string seats = Find("Seats");
            if (seats != null)
            {
                string count = Find("Count");
                // Seats=>5 with Count=>Station gives "5 concurrent instances per station"; without
                // Count the text ends after "instances".
                parts.Add(seats + " concurrent instances" + (count == null ? "" : " per " + count.ToLowerInvariant()));
            }
            // Every Export term is added, each one lowercased, not only the first.
            foreach (KeyValuePair<string, string> term in _terms)
            {
                if (term.Key == "Export")
                {
                    parts.Add(term.Value.ToLowerInvariant());
                }
            }

            StringBuilder description = new StringBuilder();
            if (inWithFeatureID)
            {
                description.Append("Feature ").Append(_featureIdentifier).Append(": ");
            }
            description.Append(parts.Count == 0 ? "No license" : String.Join("; ", parts.ToArray()));
            return description.ToString();
        }

        /// <summary>
        /// Linear scan in insertion order; a null result means the name is absent, and callers
        /// replace it with their fallbacks.
        /// </summary>
        private string Find(string inName)
        {
            foreach (KeyValuePair<string, string> term in _terms)
            {
                if (term.Key == inName)
                {
                    return term.Value;
                }
            }
            return null;
        }
    }
}
