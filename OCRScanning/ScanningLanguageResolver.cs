/*
 * Chooses the engine language names for a scan. A non-empty admin path is used when
 * ScanEngineSelector.IsNordicLanguage rejects the feature language, and the names then come from
 * the first line of ScanningLanguages.ini there. Otherwise the locale string maps to a fixed pair
 * or to English alone. Every path returns at least one entry, with English as the fallback for a
 * missing file, a read error, an empty value or an unlisted locale.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Scanning.Ocr.Abstractions;

namespace OCRScanning
{
    /// <summary>
    /// Resolves which quickscan language keys to pass to the OCR engine.
    /// Nordic languages come from reader's application locale (AppBar.Language);
    /// all other languages still come from ScanningLanguages.ini in the admin bundle folder.
    /// </summary>
    internal static class ScanningLanguageResolver
    {
        /// <summary>
        /// Returned alone whenever nothing usable is found, and placed second after each Nordic
        /// language.
        /// </summary>
        private const string DefaultLanguage = "English";
        private const string IniFileName = "ScanningLanguages.ini";

        public static IReadOnlyList<string> GetLanguages(string adminPath = null)
        {
            // The source out value is discarded here.
            return GetLanguages(adminPath, GetFeatureLanguage(), out _);
        }

        internal static IReadOnlyList<string> GetLanguages(
            string adminPath,
            string featureLanguage,
            out ScanningLanguageSource source)
        {
            // A non-Nordic feature language with no admin path also takes the locale branch, where
            // an unlisted locale yields English only.
            if (!ScanEngineSelector.IsNordicLanguage(featureLanguage) && !string.IsNullOrEmpty(adminPath))
            {
                source = ScanningLanguageSource.AdminIniFile;
                return GetLanguagesFromAdminPath(adminPath);
            }

            source = ScanningLanguageSource.AppLocale;
            return GetLanguageFromAppLocale(featureLanguage);
        }

        internal static string GetFeatureLanguage()
        {
            try
            {
                // A missing settings object or AppBar gives null, as does any exception while
                // reading them; GetLanguageFromAppLocale maps null to English.
                return ApplicationSettings.Instance?.AppBar?.Language;
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static IReadOnlyList<string> GetLanguagesFromAdminPath(string adminPath)
        {
            string languagesValue = DefaultLanguage;

            try
            {
                if (!string.IsNullOrWhiteSpace(adminPath))
                {
                    // Adds a backslash unless the path already ends in one; a path ending in '/'
                    // still gets a backslash appended.
                    string filePath = adminPath.EndsWith("\\", StringComparison.Ordinal)
                        ? adminPath + IniFileName
                        : adminPath + "\\" + IniFileName;

                    if (File.Exists(filePath))
                    {
                        using (StreamReader sr = new StreamReader(filePath))
                        {
                            // Peek returns -1 for an empty file, so only a file with content
                            // reaches ReadLine, and only the first line is ever read.
                            if (sr.Peek() > 0)
                            {
                                string line = sr.ReadLine();
                                if (!string.IsNullOrWhiteSpace(line))
                                {
                                    int equalsIndex = line.IndexOf('=');
                                    // "Languages=German;French" yields "German;French". A line
                                    // with no '=' is used whole; "Languages=" gives an empty
                                    // value, which leaves the default.
                                    languagesValue = equalsIndex >= 0
                                        ? line.Substring(equalsIndex + 1).Trim()
                                        : line.Trim();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Ignore and fall back to defaults
            }

            // Errors while opening or reading leave the default, so the result is then English
            // alone.
            return ParseLanguageList(languagesValue);
        }

        internal static IReadOnlyList<string> ParseLanguageList(string languagesValue)
        {
            if (string.IsNullOrWhiteSpace(languagesValue))
            {
                return new[] { DefaultLanguage };
            }

            // Commas and semicolons both separate names. Example: " German; French,,Italian "
            // gives German, French, Italian; " ; " gives two blank parts that trimming drops, so
            // English is returned. Duplicates and casing are kept as written.
            var parts = languagesValue.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return new[] { DefaultLanguage };
            }

            var languages = new List<string>(parts.Length);
            foreach (string part in parts)
            {
                string trimmed = part.Trim();
                if (trimmed.Length > 0)
                {
                    languages.Add(trimmed);
                }
            }

            return languages.Count > 0 ? languages : new List<string> { DefaultLanguage };
        }

        internal static IReadOnlyList<string> GetLanguageFromAppLocale(string locale)
        {
            // Only these four locale tags, compared ignoring case, add a Nordic name; "sv" or
            // "sv-FI" fall through to English alone.
            if (IsLocale(locale, "sv-SE"))
            {
                return new[] { "Swedish", DefaultLanguage };
            }

            if (IsLocale(locale, "da-DK"))
            {
                return new[] { "Danish", DefaultLanguage };
            }

            if (IsLocale(locale, "nb-NO"))
            {
                return new[] { "NorwegianBokmal", DefaultLanguage };
            }

            if (IsLocale(locale, "nn-NO"))
            {
                return new[] { "NorwegianNynorsk", DefaultLanguage };
            }

            return new[] { DefaultLanguage };
        }

        private static bool IsLocale(string locale, string expected)
        {
            return string.Equals(locale, expected, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Tells which branch GetLanguages took; AdminIniFile is reported even when the file is missing
    /// and English comes from the fallback.
    /// </summary>
    internal enum ScanningLanguageSource
    {
        AdminIniFile,
        AppLocale
    }
}
