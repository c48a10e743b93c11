using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;

/// <summary>
/// Loads and saves the user's settings in the settings file of the user folder, and the lists
/// read beside them: the prohibited words of the current language and the administrator's fact
/// finder sites.
/// </summary>
public class Storage
{
    public const string RWCurrentSettingsFileName = "Settings.ini";

    private const string FactFinderSitesFileName = "FactFinder.xml";
    private const string ProhibitedWordsFileName = "ProhibitedWords.txt";

    /// <summary>
    /// Loads the settings from the user folder (defaults where there is no file yet), takes the
    /// two folders the application was started with, and loads the network settings.
    /// </summary>
    public Storage(string userPath, string adminPath)
    {
        LoadSettings(userPath);
        ApplicationSettings settings = ApplicationSettings.Instance;
        settings.CurrentPath.UserPath = userPath;
        settings.CurrentPath.AdminPath = adminPath;

        // A new settings file names the speller's files in the user folder.
        SpellingSettings spelling = settings.Spelling;
        if (spelling.mainCustomDicFileName == string.Empty)
        {
            spelling.mainAdminCustomDicFileName = userPath + "\\custom2.dic";
            spelling.mainAutoCorrectFileName = userPath + "\\auto.dic";
            spelling.mainCacheFileName = userPath + "\\cache.dic";
            spelling.mainCustomDicFileName = userPath + "\\custom.dic";
            spelling.mainMapFileName = userPath + "\\map.dic";
            spelling.optSpellLogFileName = userPath + "\\spellLog.txt";
            spelling.optCustomDicFileName = userPath + "\\custom.dic";
        }

        new NetworkStorage().LoadSettings();
    }

    /// <summary>
    /// The words the speller never suggests, in the current language.
    /// </summary>
    public List<string> ProhibitedWords { get; } = new List<string>();

    /// <summary>
    /// The folder of the current language's data, under the application's Locale folder.
    /// </summary>
    public string sLocaleFolderPath
    {
        get { return AppDomain.CurrentDomain.BaseDirectory + "Locale\\" + ApplicationSettings.Instance.AppBar.Language; }
    }

    /// <summary>
    /// Makes the settings file of the given folder the application's settings. Without a file
    /// the settings are the defaults.
    /// </summary>
    public void LoadSettings(string path)
    {
        ApplicationSettings settings = new ApplicationSettings();
        string filePath = path + "\\" + RWCurrentSettingsFileName;
        if (File.Exists(filePath))
        {
            SettingsFile.Read(filePath, settings);
        }
        ApplicationSettings.Instance = settings;
    }

    /// <summary>
    /// Writes the settings to the settings file of their user folder. A failure is only traced.
    /// </summary>
    public void SaveSettings()
    {
        try
        {
            ApplicationSettings settings = ApplicationSettings.Instance;
            SettingsFile.Write(settings.CurrentPath.UserPath + "\\" + RWCurrentSettingsFileName, settings);
        }
        catch (Exception ex)
        {
            Trace.WriteLine("Error in method: " + ex);
        }
    }

    /// <summary>
    /// Reads the current language's prohibited words, one a line; none when the file is missing.
    /// </summary>
    public void LoadProhibitedWords()
    {
        ProhibitedWords.Clear();
        string filePath = sLocaleFolderPath + "\\" + ProhibitedWordsFileName;
        if (File.Exists(filePath))
        {
            ProhibitedWords.AddRange(File.ReadAllLines(filePath).Select(word => word.Trim()).Where(word => word.Length > 0));
        }
    }

    /// <summary>
    /// Reads the administrator's fact finder sites from the admin folder. Without a readable file
    /// the sites loaded before are kept.
    /// </summary>
    public void LoadFactFinderSites()
    {
        string filePath = ApplicationSettings.Instance.CurrentPath.AdminPath + "\\" + FactFinderSitesFileName;
        try
        {
            if (File.Exists(filePath))
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    AdminFactFinderSettings.Instance = (AdminFactFinderSettings)new XmlSerializer(typeof(AdminFactFinderSettings)).Deserialize(reader);
                }
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine("Error in method: " + ex);
        }
    }
}

/// <summary>
/// Loads and saves the settings shared by all users, in the admin folder.
/// </summary>
public class NetworkStorage
{
    public const string NetworkSettingsFileName = "NetworkSettings.ini";

    private static string FilePath
    {
        get { return ApplicationSettings.Instance.CurrentPath.AdminPath + "\\" + NetworkSettingsFileName; }
    }

    public static string GetESLMarket()
    {
        return NetworkApplicationSettings.Instance.ESLMarket;
    }

    public void LoadSettings()
    {
        NetworkApplicationSettings settings = new NetworkApplicationSettings();
        if (File.Exists(FilePath))
        {
            SettingsFile.Read(FilePath, settings);
        }
        NetworkApplicationSettings.Instance = settings;
    }

    public void SaveSettings()
    {
        try
        {
            SettingsFile.Write(FilePath, NetworkApplicationSettings.Instance);
        }
        catch (Exception ex)
        {
            Trace.WriteLine("Error in method: " + ex);
        }
    }
}

/// <summary>
/// The settings file: an ini file with a [General] section for the settings' own values and one
/// section for each settings part. Text, numbers, switches and choices are written as they are;
/// lists and other values as one line of JSON.
/// </summary>
internal static class SettingsFile
{
    private const string GeneralSection = "General";

    public static void Write(string filePath, object settings)
    {
        StringBuilder text = new StringBuilder();
        WriteSection(text, GeneralSection, settings);
        foreach (PropertyInfo part in Parts(settings.GetType()))
        {
            WriteSection(text, part.Name, part.GetValue(settings));
        }
        File.WriteAllText(filePath, text.ToString());
    }

    /// <summary>
    /// Sets the values the file holds; unknown names and unreadable values are skipped, so they
    /// keep their defaults.
    /// </summary>
    public static void Read(string filePath, object settings)
    {
        object part = null;
        foreach (string line in File.ReadAllLines(filePath))
        {
            if (line.StartsWith("["))
            {
                string name = line.Trim().Trim('[', ']');
                part = name == GeneralSection ? settings : Parts(settings.GetType()).FirstOrDefault(p => p.Name == name)?.GetValue(settings);
                continue;
            }
            int equals = line.IndexOf('=');
            if (part == null || equals < 0)
            {
                continue;
            }
            PropertyInfo property = Values(part.GetType()).FirstOrDefault(p => p.Name == line.Substring(0, equals));
            try
            {
                property?.SetValue(part, FromText(line.Substring(equals + 1), property.PropertyType));
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unreadable setting " + line + ": " + ex.Message);
            }
        }
    }

    private static void WriteSection(StringBuilder text, string name, object part)
    {
        text.AppendLine("[" + name + "]");
        foreach (PropertyInfo property in Values(part.GetType()))
        {
            text.AppendLine(property.Name + "=" + ToText(property.GetValue(part)));
        }
        text.AppendLine();
    }

    /// <summary>
    /// The settings parts: read-only properties holding a SettingsPart.
    /// </summary>
    private static IEnumerable<PropertyInfo> Parts(Type type)
    {
        return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => !p.CanWrite && typeof(SettingsPart).IsAssignableFrom(p.PropertyType));
    }

    /// <summary>
    /// The saved values: public properties with a getter and a setter.
    /// </summary>
    private static IEnumerable<PropertyInfo> Values(Type type)
    {
        return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0);
    }

    private static bool IsPlain(Type type)
    {
        return type == typeof(string) || type.IsEnum || type.IsPrimitive || type == typeof(decimal);
    }

    private static string ToText(object value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        return IsPlain(value.GetType()) ? Convert.ToString(value, CultureInfo.InvariantCulture) : JsonConvert.SerializeObject(value);
    }

    private static object FromText(string text, Type type)
    {
        Type underlying = Nullable.GetUnderlyingType(type);
        if (underlying != null)
        {
            if (text == string.Empty)
            {
                return null;
            }
            type = underlying;
        }
        if (type == typeof(string))
        {
            return text;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }
        return IsPlain(type) ? Convert.ChangeType(text, type, CultureInfo.InvariantCulture) : JsonConvert.DeserializeObject(text, type);
    }
}
