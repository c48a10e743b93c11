using System;
using System.Globalization;

namespace Jalnetro.ReadAndWrite.UI.Settings.CultureExtension
{
    /// <summary>
    /// A simple extended class to reverse the Cultureinfo shortfall of not
    /// capitalising the cultureinfo name.
    /// </summary>
    public class CultureInfoExtended : CultureInfo
    {
        public CultureInfoExtended(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Only the first character is upper-cased and the rest is kept as the base culture gives
        /// it. For example, "español" becomes "Español".
        /// </summary>
        public override string NativeName
        {
            get
            {
                string nativeName = base.NativeName;

                // A null or empty native name is returned unchanged.
                if (String.IsNullOrEmpty(nativeName))
                {
                    return base.NativeName;
                }

                char[] letters = nativeName.ToCharArray();

                letters[0] = Char.ToUpper(letters[0]);

                return new string(letters);
            }
        }
    }
}
