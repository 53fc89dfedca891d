/*
 * Turns a query string of key=value pairs into five aluminium profile properties and renders them
 * as readable text. The constructor parses the string once into a case-insensitive dictionary and
 * reads a fixed key for each property. It stores null where a key is missing or empty, and
 * Description then lists only the properties that hold a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MaterialManager
{
    public class Aluminium
    {
        /// <summary>
        /// Each property is null when its key was absent or had an empty value, and only the
        /// constructor sets it.
        /// </summary>
        public string Alloy { get; private set; }
        public string AlloyTemper { get; private set; }
        public string ProfileThickness { get; private set; }
        public string SurfaceTreatment { get; private set; }
        public string SurfaceColor { get; private set; }

        // Constructor that takes the entire query string as a single parameter
        public Aluminium(string queryString)
        {
            // Dictionary to store parameters
            var parameters = ParseQueryString(queryString);

            // Keys are looked up case-insensitively, so "aa=6063" also fills Alloy; keys other
            // than these five are ignored.
            Alloy = GetValidParameter(parameters, "AA");
            AlloyTemper = GetValidParameter(parameters, "AT");
            ProfileThickness = GetValidParameter(parameters, "tAP");
            SurfaceTreatment = GetValidParameter(parameters, "PST");
            SurfaceColor = GetValidParameter(parameters, "PSC");
        }

        private Dictionary<string, string> ParseQueryString(string queryString)
        {
            // A leading '?' is dropped so the first key matches. Pairs without exactly one '=' are
            // skipped, so a value containing '=' is lost. For a repeated key, even differing only
            // in case, the last value wins.
            return queryString.TrimStart('?')
                              .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                              .Select(part => part.Split('='))
                              .Where(parts => parts.Length == 2)
                              .GroupBy(parts => parts[0], StringComparer.OrdinalIgnoreCase)
                              .ToDictionary(group => group.Key, group => group.Last()[1], StringComparer.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Returns the value for key, or null when the key is missing or its value is empty, so an
        /// input like "AA=" leaves Alloy null.
        /// </summary>
        private string GetValidParameter(Dictionary<string, string> parameters, string key)
        {
            return parameters.ContainsKey(key) && !string.IsNullOrEmpty(parameters[key]) ? parameters[key] : null;
        }
        public string Description()
        {
            List<string> details = new List<string>();

            string header = "Aluminum properties\n";

            if (!string.IsNullOrEmpty(Alloy)) details.Add($"Aluminum Alloy: {Alloy}");
            if (!string.IsNullOrEmpty(AlloyTemper)) details.Add($"Alloy Temper: {AlloyTemper}");
            if (!string.IsNullOrEmpty(ProfileThickness)) details.Add($"Profile thickness: {ProfileThickness}");
            if (!string.IsNullOrEmpty(SurfaceTreatment)) details.Add($"Profile surface treatment: {SurfaceTreatment}");
            if (!string.IsNullOrEmpty(SurfaceColor)) details.Add($"Profile surface color: {SurfaceColor}");

            // With only Alloy 6063 and AlloyTemper T6 set, this yields the header line followed by
            // "Aluminum Alloy: 6063, Alloy Temper: T6"; with nothing set, only the header is
            // returned.
            return header + string.Join(", ", details);
        }
    }
}
