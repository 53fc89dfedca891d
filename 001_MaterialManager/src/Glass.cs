/*
 * Parses a query string of key=value pairs into five glass pane properties and formats them as
 * text. The constructor builds a case-insensitive dictionary and takes the pane count and spacer
 * values as given. It passes the three pane-type values through TranslateGlassAbbreviations, which
 * expands dash-separated codes into words. Missing or empty keys leave a property null, and
 * Description skips those when it builds its comma-separated list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MaterialManager
{
    public class Glass
    {
        public string GlassPaneNumber { get; private set; }
        public string InterpaneSpacer { get; private set; }
        public string OuterPaneType { get; private set; }
        public string MidPaneType { get; private set; }
        public string InnerPaneType { get; private set; }

        // Constructor that takes the entire query string as a single parameter
        public Glass(string queryString)
        {
            // A null query string would throw here, since the parser calls TrimStart on it
            // directly.
            var parameters = ParseQueryString(queryString);
            GlassPaneNumber = GetValidParameter(parameters, "nmGP");
            InterpaneSpacer = GetValidParameter(parameters, "intGP");
            // Only the three pane types are translated; the nmGP and intGP values are stored
            // verbatim.
            OuterPaneType = GetValidParameter(parameters, "OPT", true);
            MidPaneType = GetValidParameter(parameters, "MPT", true);
            InnerPaneType = GetValidParameter(parameters, "IPT", true);
        }

        private Dictionary<string, string> ParseQueryString(string queryString)
        {
            // As in the aluminium parser, a leading '?' is dropped so the first key matches. Pairs
            // without exactly one '=' are skipped, and for a repeated key, case-insensitive, the
            // last value wins.
            return queryString.TrimStart('?')
                              .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                              .Select(part => part.Split('='))
                              .Where(parts => parts.Length == 2)
                              .GroupBy(parts => parts[0], StringComparer.OrdinalIgnoreCase)
                              .ToDictionary(group => group.Key, group => group.Last()[1], StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns null for a missing or empty value; otherwise it returns the raw value, or its
        /// expanded form when translate is true.
        /// </summary>
        private string GetValidParameter(Dictionary<string, string> parameters, string key, bool translate = false)
        {
            if (parameters.ContainsKey(key) && !string.IsNullOrEmpty(parameters[key]))
            {
                return translate ? TranslateGlassAbbreviations(parameters[key]) : parameters[key];
            }
            return null;
        }
        /// <summary>
        /// Splits on '-', replaces each known code with its full name and rejoins with spaces, so
        /// "Te-PVB-A" becomes "Tempered Polyvinyl Butyral (PVB) Annealed".
        /// </summary>
        private string TranslateGlassAbbreviations(string paneType)
        {
            var parts = paneType.Split('-');
            var translatedParts = parts.Select(part =>
            {
                // Matching is case-sensitive, so "te" is not translated, and an empty segment from
                // "Te--A" stays empty, which gives two spaces in the result.
                switch (part)
                {
                    case "Te": return "Tempered";
                    case "L": return "Laminated";
                    case "A": return "Annealed";
                    case "Ti": return "Tinted";
                    case "O": return "Obscured";
                    case "M": return "Mirrored";
                    case "C": return "Coated";
                    case "Pa": return "Patterned";
                    case "W": return "Wired";
                    case "PVB": return "Polyvinyl Butyral (PVB)";
                    case "SGP": return "SentryGlas Plus (SGP)";
                    case "CIP": return "Cast In Place (CIP)";
                    case "LED": return "Light Emitting Diode (LED)";
                    case "EVA": return "Ethylene Vinyl Acetate (EVA)";
                    case "TPU": return "Thermoplastic Polyurethane (TPU)";
                    default: return part;  // Return the part itself if no translation is found
                }
            });

            return string.Join(" ", translatedParts);
        }
        /// <summary>
        /// Unlike Description, this includes every label even when its value is null, leaving the
        /// text after the colon blank, and it has no header.
        /// </summary>
        public string Description_dev00()
        {
            // Concatenates all values into a sentence
            return $"Glass Pane Number: {GlassPaneNumber}, Interpane Spacer: {InterpaneSpacer}, Outer Pane Type: {OuterPaneType}, Mid Pane Type: {MidPaneType}, Inner Pane Type: {InnerPaneType}.";
        }

        public string Description()
        {
            List<string> details = new List<string>();

            string header = "Glass properties\n";

            if (!string.IsNullOrEmpty(GlassPaneNumber)) details.Add($"Glass Pane Number: {GlassPaneNumber}");
            if (!string.IsNullOrEmpty(InterpaneSpacer)) details.Add($"Interpane Spacer: {InterpaneSpacer}");
            if (!string.IsNullOrEmpty(OuterPaneType)) details.Add($"Outer Pane Type: {OuterPaneType}");
            if (!string.IsNullOrEmpty(MidPaneType)) details.Add($"Mid Pane Type: {MidPaneType}");
            if (!string.IsNullOrEmpty(InnerPaneType)) details.Add($"Inner Pane Type: {InnerPaneType}");

            // The header ends in a newline and the details follow on the next line; when every
            // property is null only the header is returned.
            return header + string.Join(", ", details);
        }
    }

}
