using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The fact finder sites the administrator set up, under their menu headings; read from the admin
/// folder by Storage.LoadFactFinderSites.
/// </summary>
public class AdminFactFinderSettings
{
    public static AdminFactFinderSettings Instance { get; set; } = new AdminFactFinderSettings();

    public List<AdminFactFinderHeading> AdminFactFinderHeadings { get; set; } = new List<AdminFactFinderHeading>();
}

public class AdminFactFinderHeading
{
    public List<AdminFactFinderSite> AdminFactFinderSites { get; set; } = new List<AdminFactFinderSite>();
}

/// <summary>
/// A site the fact finder can search: a GET site builds its address from the parts around the
/// search text, a POST site fills in a template page.
/// </summary>
public class AdminFactFinderSite
{
    public string MenuText { get; set; } = string.Empty;

    public string ParentText { get; set; } = string.Empty;

    public string Icon { get; set; } = string.Empty;

    public int Position { get; set; }

    public bool Get { get; set; }

    public bool Post { get; set; }

    public string UrlPre { get; set; } = string.Empty;

    public string UrlMiddle { get; set; } = string.Empty;

    public string UrlPost { get; set; } = string.Empty;

    public string PlusChar { get; set; } = string.Empty;

    public string SpaceChar { get; set; } = string.Empty;

    public string QuoteChar { get; set; } = string.Empty;

    public string TemplateName { get; set; } = string.Empty;
}

/// <summary>
/// The translation languages listed in the admin folder's FromTranslationLanguages.xml and
/// ToTranslationLanguages.xml.
/// </summary>
public class AdminTranslationLanguages
{
    public static AdminTranslationLanguages Instance { get; set; } = new AdminTranslationLanguages();

    public List<AdminTranslationLanguage> TranslationLanguages { get; set; } = new List<AdminTranslationLanguage>();
}

public class AdminTranslationLanguage
{
    public string ShortCode { get; set; }

    public string Description { get; set; }
}

/// <summary>
/// Settings shared by every user of a network or group installation; kept in the admin folder by
/// NetworkStorage.
/// </summary>
public class NetworkApplicationSettings
{
    public static NetworkApplicationSettings Instance { get; set; } = new NetworkApplicationSettings();

    /// <summary>
    /// How the administrator manages users: "Single", "Group" or "SharedID".
    /// </summary>
    public string Mode { get; set; } = "Single";

    /// <summary>
    /// The market number of the ESL help pages; empty for none.
    /// </summary>
    public string ESLMarket { get; set; } = string.Empty;

    public UserSet UserSet { get; set; } = new UserSet();

    public SayLikeSettings SayLikeSettings { get; set; } = new SayLikeSettings();
}

public class UserSet
{
    /// <summary>
    /// The administrator's password for the settings window, encrypted.
    /// </summary>
    public string AdminSettingsWindow { get; set; } = string.Empty;
}

/// <summary>
/// The pronunciations the administrator set for everyone; they win over the user's own.
/// </summary>
public class SayLikeSettings
{
    public List<PronunciationItem> SayLikeItems { get; set; } = new List<PronunciationItem>();

    public ArrayList SayLikeOriginals()
    {
        ArrayList words = new ArrayList();
        foreach (PronunciationItem item in SayLikeItems)
        {
            words.Add(item.OriginalWord);
        }
        return words;
    }

    public ArrayList SayLikeReplacements()
    {
        ArrayList words = new ArrayList();
        foreach (PronunciationItem item in SayLikeItems)
        {
            words.Add(item.Pronunciation);
        }
        return words;
    }
}
