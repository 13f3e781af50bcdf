/*
 * Looks up strings in the assembly's CheckDbUpdate.Properties.Resources by adding a language
 * suffix to each key, then puts the OEM name in place of the {OEM} placeholder. Arguments, when
 * given, are then formatted in, and GetSizeString picks a KB or MB template based on the size.
 */
using System;
using System.Text;
using System.Resources;

namespace CheckDbUpdate
{
    class MultiLanguageResourceManager : System.Resources.ResourceManager
    {
        private string langExt;
        private string oemName;

        public MultiLanguageResourceManager(string language, string oemName)
            : base("CheckDbUpdate.Properties.Resources", typeof(MultiLanguageResourceManager).Assembly)
        {
            // Language "de" turns key "Title" into "Title_de"; a null or empty language leaves the
            // bare key.
            this.langExt = string.IsNullOrEmpty(language) ? "" : "_" + language;
            this.oemName = oemName;
        }

        private string GetStringBase(string name)
        {
            string result = base.GetString(name + langExt);
            result = result.Replace("{OEM}", oemName);
            return result;
        }

        public override string GetString(string name)
        {
            return GetStringBase(name);
        }

        public string GetString(string name, params object[] arg)
        {
            string result = GetStringBase(name);
            // {OEM} has already been replaced by this point, so it never reaches string.Format as
            // a format item.
            if (arg != null && !string.IsNullOrEmpty(result))
            {
                return string.Format(result, arg);
            }
            else 
            {
                return result;
            }
        }

        public string GetSizeString(long sizeInKB)
        {
            if (sizeInKB < 1024)
            {
                return GetString("SizeKB", sizeInKB);                
            }
            else
            {
                // Divides as a float, so 1536 KB passes 1.5 to the SizeMB template instead of a
                // truncated 1.
                return GetString("SizeMB", sizeInKB / 1024f);
            }
        }
    }
}
