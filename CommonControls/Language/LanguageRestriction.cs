using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonControls
{
    /// <summary>
    /// The features that an interface language does not offer. English and Welsh offer them all.
    /// Features are named by their lower-case toolbar icon names (the settings menu also uses
    /// "vocabulary list" and "screenshotreader_").
    /// </summary>
    public class LanguageRestriction
    {
        private static readonly LanguageRestriction instance = new LanguageRestriction();

        private static readonly string[] EnglishToolsOnly =
        {
            "homophones", "showhidehomophones", "vocablist", "vocabulary list", "researchfolder", "factfinder"
        };

        private static readonly string[] NordicRestrictions =
        {
            "checkit", "dictionary", "imagedictionary", "vocablist", "vocabulary list", "researchfolder", "factfinder", "wordcloud"
        };

        /// <summary>
        /// Restricted features by language; a culture not listed by its full name is looked up by
        /// its language part ("es-ES" by "es").
        /// </summary>
        private static readonly Dictionary<string, string[]> Restrictions = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "es", EnglishToolsOnly },
            { "fr", EnglishToolsOnly },
            { "ar", EnglishToolsOnly.Concat(new[] { "spell", "checkit", "prediction", "dictionary", "imagedictionary", "talkandtype", "talkandtypedictation", "wordcloud" }).ToArray() },
            { "da-DK", NordicRestrictions },
            { "nb-NO", NordicRestrictions },
            { "nn-NO", NordicRestrictions },
            { "sv-SE", NordicRestrictions }
        };

        /// <summary>
        /// The languages whose spelling and dictionary come through the service bridge.
        /// </summary>
        private static readonly string[] ServiceBridgeLanguages = { "es", "fr", "da-DK", "nb-NO", "nn-NO", "sv-SE" };

        public static LanguageRestriction GetInstance()
        {
            return instance;
        }

        public bool IsFeatureLanguageRestricted(string feature, string language)
        {
            string[] restricted = RestrictionsFor(language);
            return restricted != null && restricted.Contains(feature, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A hotkey is allowed unless the feature it runs is restricted in the language.
        /// </summary>
        public bool IsHkFeatureAllowed(string function, string language)
        {
            return !IsFeatureLanguageRestricted(function, language);
        }

        public bool IsServiceBridgeLanguage(string language)
        {
            return !string.IsNullOrEmpty(language)
                && (ServiceBridgeLanguages.Contains(language, StringComparer.OrdinalIgnoreCase) || ServiceBridgeLanguages.Contains(language.Split('-')[0], StringComparer.OrdinalIgnoreCase));
        }

        private static string[] RestrictionsFor(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                return null;
            }
            string[] restricted;
            return Restrictions.TryGetValue(language, out restricted) || Restrictions.TryGetValue(language.Split('-')[0], out restricted) ? restricted : null;
        }
    }
}
