/*
 * Picks the UI language once, when the static class is first touched, and merges the matching XAML
 * string dictionary into the application resources. The culture comes from a registry override if
 * one is present, otherwise from the current culture. That culture sets the flow direction and is
 * then reduced to the key used in the file name. Other code reads localized strings through
 * PreLoadedResourceDictionary.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.Windows;

namespace DsjFwInstaller.Resources.Localization
{
    public static class ResourceLoader
    {
        /// <summary>
        /// Stays LeftToRight unless the chosen culture starts with "he" or "ar"; reading it
        /// triggers the static constructor, so the value already reflects that choice.
        /// </summary>
        public static FlowDirection FlowDirectionType = FlowDirection.LeftToRight;
        /// <summary>
        /// Runs SetLocalization, which adds to Application.Current.Resources, so an Application
        /// must exist before this class is first used.
        /// </summary>
        static ResourceLoader()
        {
            SetLocalization();
        }

        private static ResourceDictionary _resourceDictionary = null;
        public static ResourceDictionary PreLoadedResourceDictionary
        {
            get
            {
                return _resourceDictionary;
            }
        }

        private static string LanguageResourceUriFormat = @"..\Resources\Localization\Language_{0}.xaml";
        private static void SetLocalization()
        {
            string cultureString = CultureInfo.CurrentCulture.IetfLanguageTag;

            // if value is found in Registry then use this value rather than system culture detection
            string cultureFromRegistryValue = GetCultureFromRegistry();
            if (!string.IsNullOrEmpty(cultureFromRegistryValue))
            {
                cultureString = cultureFromRegistryValue.Trim();
            }

            if (cultureString.StartsWith("he") || cultureString.StartsWith("ar"))
            {
                FlowDirectionType = FlowDirection.RightToLeft;
            }

            // Chinese and Portuguese keep their full tag, while every other culture is cut to two
            // letters: "fr-FR" loads Language_fr.xaml, but "pt-BR" loads Language_pt-BR.xaml.
            if (!cultureString.StartsWith("zh") && !cultureString.StartsWith("pt"))
            {
                cultureString = cultureString.Trim().Substring(0, 2);
            }

            _resourceDictionary = new ResourceDictionary();
            try
            {
                _resourceDictionary.Source = new Uri(string.Format(LanguageResourceUriFormat, cultureString), UriKind.Relative);
                // A dictionary that loads but holds no keys falls back to English; a load that
                // throws, including the English retry, falls back to the Default file.
                if (_resourceDictionary.Count == 0)//could not find any key
                {
                    _resourceDictionary.Source = new Uri(string.Format(LanguageResourceUriFormat, "en"), UriKind.Relative);
                }
            }
            catch (Exception)
            {
                _resourceDictionary.Source = new Uri(string.Format(LanguageResourceUriFormat, "Default"), UriKind.Relative);
            }

            Application.Current.Resources.MergedDictionaries.Add(_resourceDictionary);
        }

        private static string GetCultureFromRegistry()
        {
            string cultureFromRegistryValue = null;
            // On a 64-bit OS the WOW6432Node path is read, the registry view where 32-bit software
            // keeps its HKLM keys.
            string registryPath = @"SOFTWARE\MellaDor\HPActiveSupport\HPHC";
            if (Environment.Is64BitOperatingSystem)
            {
                registryPath = @"SOFTWARE\WOW6432Node\MellaDor\HPActiveSupport\HPHC";
            }
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registryPath))
                {
                    if (key != null)
                    {
                        // A missing value yields null, which the caller treats as no override; a
                        // non-string value makes the cast throw, and the catch turns that into
                        // null.
                        cultureFromRegistryValue = (string)key.GetValue("test_lang");
                        key.Close();
                    }
                    return cultureFromRegistryValue;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
