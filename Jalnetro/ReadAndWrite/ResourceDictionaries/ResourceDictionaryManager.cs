/*
 * Applies themes by swapping WPF merged resource dictionaries on the application's resources.
 * LoadXamlResourceDefaults removes every merged dictionary whose source is in either known list,
 * then appends the four dictionaries of the chosen education or workplace theme. SetToolbarIconSet
 * and ToggleWorkplaceThemeButtons each remove the first dictionary whose source contains a given
 * substring and append a replacement. All methods are static and act on Application.Current
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Jalnetro.ReadAndWrite.ResourceDictionaries
{
    class ResourceDictionaryManager
    {
        private const string Education_Primary_Colour_Xaml = "pack://application:,,,/ResourceDictionaries/MaterialDesign/Primary/JalnetroColor.Purple.xaml";
        private const string Education_Accent_Colour_Xaml = "pack://application:,,,/ResourceDictionaries/MaterialDesign/Accent/JalnetroColor.Teal.xaml";
        private const string Education_Resources_Xaml = "pack://application:,,,/ResourceDictionaries/Education/Resources_Education.xaml";
        private const string Education_Icons_Clear_Xaml = "pack://application:,,,/ResourceDictionaries/Education/Icons_Clear.xaml";
        private const string Education_Icons_Colour_Xaml = "pack://application:,,,/ResourceDictionaries/Education/Icons_Colour.xaml";
        private const string Workplace_Primary_Colour_Light_Xaml = "pack://application:,,,/ResourceDictionaries/MaterialDesign/Primary/JalnetroColor.Light.xaml";       
        private const string Workplace_Accent_Colour_Xaml = "pack://application:,,,/ResourceDictionaries/MaterialDesign/Accent/JalnetroColor.Teal.xaml";
        private const string Workplace_Resources_Xaml = "pack://application:,,,/ResourceDictionaries/Workplace/Resources_Workplace.xaml";
        private const string Workplace_Icons_Xaml = "pack://application:,,,/ResourceDictionaries/Workplace/Icons_Workplace.xaml";

        /// <summary>
        /// Known sources, matched by exact string against each merged dictionary's Source; the Teal
        /// accent appears in both lists.
        /// </summary>
        private static List<string> educationResources = new List<string>();
        private static List<string> workplaceResources = new List<string>();

        public static void LoadXamlResourceDefaults(bool isWorkplaceTheme)
        {
            // Fills the lists only while empty, so repeated loads add no duplicates; ToList below
            // copies the matches before removal so the collection is not changed while it is being
            // enumerated.
            InitialiseResourceLists();

            // Remove the default ReadAndWrite color dictionaries
            Application.Current.Resources.MergedDictionaries
                .Where(d => educationResources.Contains(d.Source.ToString()) || workplaceResources.Contains(d.Source.ToString()))
                .ToList()
                .ForEach(d => Application.Current.Resources.MergedDictionaries.Remove(d));

            // Order matters because a later merged dictionary wins for a duplicate key, so the
            // resources and icons added after the colours can override colour keys.
            if (isWorkplaceTheme)
            {
                AddMergedDictionary(Workplace_Primary_Colour_Light_Xaml);
                AddMergedDictionary(Workplace_Accent_Colour_Xaml); 
                AddMergedDictionary(Workplace_Resources_Xaml);
                AddMergedDictionary(Workplace_Icons_Xaml);
            }
            else
            {
                AddMergedDictionary(Education_Primary_Colour_Xaml);
                AddMergedDictionary(Education_Accent_Colour_Xaml);
                AddMergedDictionary(Education_Resources_Xaml);
                AddMergedDictionary(Education_Icons_Clear_Xaml);
            }
        }

        public static void SetToolbarIconSet(string toolbarIconSet)
        {
            // Removes only the first match, in any case, so in the workplace theme
            // Icons_Workplace.xaml is the one replaced; the break also ends enumeration right
            // after the collection changes.
            foreach (ResourceDictionary res in Application.Current.Resources.MergedDictionaries)
            {
                if (res.Source.ToString().ToLower().Contains("icons_"))
                {
                    Application.Current.Resources.MergedDictionaries.Remove(res);
                    break;
                }
            }

            ResourceDictionary iconRes = new ResourceDictionary();

            // Spaces are dropped and "color" in any case becomes "Colour", so "Color" and "Colour"
            // both give Icons_Colour.xaml, while "Clear" gives Icons_Clear.xaml.
            string TheIconSet = toolbarIconSet.Replace(" ", "");
            TheIconSet = TheIconSet.ToLower() == "color" ? "Colour" : TheIconSet;
            try
            {
                // Assigning Source loads the dictionary at once, so a missing file surfaces here.
                // The replacement is always taken from the Education folder, whichever theme is
                // active.
                iconRes.Source = new Uri($"pack://application:,,,/ResourceDictionaries/Education/Icons_{TheIconSet}.xaml");
            }
            catch(System.IO.IOException)
            {
                // This would suggest a file for the icon set does not exist
                iconRes.Source = new Uri(Education_Icons_Clear_Xaml);
            }
            Application.Current.Resources.MergedDictionaries.Add(iconRes);
        }

        public static void ToggleWorkplaceThemeButtons(string workplaceTheme)
        {
            foreach (ResourceDictionary res in Application.Current.Resources.MergedDictionaries)
            {
                // LoadXamlResourceDefaults adds one primary colour dictionary in either theme; the
                // first found is the one removed.
                if (res.Source.ToString().ToLower().Contains("materialdesign/primary"))
                {
                    Application.Current.Resources.MergedDictionaries.Remove(res);
                    break;
                }
            }
            // Only an exact, case-sensitive match of this string selects the dark primary; any
            // other value, including null, selects light.
            string appBarThemePrimary = workplaceTheme == "#3B4956" ? "JalnetroColor.Dark" : "JalnetroColor.Light";
            ResourceDictionary appBarThemeRes = new ResourceDictionary();
            appBarThemeRes.Source = new Uri($"pack://application:,,,/ResourceDictionaries/MaterialDesign/Primary/{appBarThemePrimary}.xaml");
            // Appended last, this primary now sits after the resources and icons dictionaries, so
            // its keys take precedence over theirs.
            Application.Current.Resources.MergedDictionaries.Add(appBarThemeRes);
        }

        private static void InitialiseResourceLists()
        {
            if (educationResources.Count == 0)
            {
                educationResources.Add(Education_Primary_Colour_Xaml);
                educationResources.Add(Education_Accent_Colour_Xaml);
                educationResources.Add(Education_Resources_Xaml);
                educationResources.Add(Education_Icons_Clear_Xaml);
                educationResources.Add(Education_Icons_Colour_Xaml);
            }
            if (workplaceResources.Count == 0)
            {
                workplaceResources.Add(Workplace_Primary_Colour_Light_Xaml);
                workplaceResources.Add(Workplace_Accent_Colour_Xaml);
                workplaceResources.Add(Workplace_Resources_Xaml);
                workplaceResources.Add(Workplace_Icons_Xaml);
            }
        }

        /// <summary>
        /// Appends rather than inserts, so each new dictionary overrides those already merged for
        /// any shared key.
        /// </summary>
        private static void AddMergedDictionary(string source)
        {
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri(source);

            Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
        }
    }
}
