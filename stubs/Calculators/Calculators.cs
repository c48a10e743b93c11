// Stand-in for the product's calculators component (THCalculators2): the simple and scientific
// calculators and the in-document evaluator. The component is unlocked by the key handed to
// Secure; no key is held here, so it stays locked: the calculators report an error instead of
// opening and Evaluate returns nothing. The settings handed to it are kept and read back.
using System.Collections.Generic;

namespace THCalculators2
{
    public delegate void CalculatorTextEventHandler(ref string text);

    public delegate void CalculatorEventHandler();

    public class Calculators
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public event CalculatorTextEventHandler SpeakText;
        public event CalculatorTextEventHandler ReplaceText;
        public event CalculatorTextEventHandler Error;
        public event CalculatorEventHandler SaveSettings;

        /// <summary>Unlocks the component for a valid key; none is accepted here.</summary>
        public void Secure(ref string key)
        {
        }

        public void ShowSciCalc(ref string text)
        {
            ReportLocked();
        }

        public void ShowSimpCalc(ref string text)
        {
            ReportLocked();
        }

        /// <summary>Returns the result of the expression, or an empty string when it cannot be evaluated.</summary>
        public string Evaluate(ref string expression)
        {
            return string.Empty;
        }

        private void ReportLocked()
        {
            string message = "The calculator component is not licensed.";
            Error?.Invoke(ref message);
        }

        private void Set(string name, string value) { _values[name] = value; }

        private string Get(string name) { return _values.TryGetValue(name, out string value) ? value : string.Empty; }

        public void setIconSetPath(ref string value) { Set("IconSetPath", value); }
        public void setProductName(ref string value) { Set("ProductName", value); }
        public void setStartWavPath(ref string value) { Set("StartWavPath", value); }
        public void setUserDataPath(ref string value) { Set("UserDataPath", value); }
        public void setSciAudibleClick(ref string value) { Set("SciAudibleClick", value); }
        public void setSciBackColor(ref string value) { Set("SciBackColor", value); }
        public void setSciForeColor(ref string value) { Set("SciForeColor", value); }
        public void setSciFunctionColor(ref string value) { Set("SciFunctionColor", value); }
        public void setSciHeight(ref string value) { Set("SciHeight", value); }
        public void setSciNumberColor(ref string value) { Set("SciNumberColor", value); }
        public void setSciNumberSystem(ref string value) { Set("SciNumberSystem", value); }
        public void setSciOperatorColor(ref string value) { Set("SciOperatorColor", value); }
        public void setSciShowAudit(ref string value) { Set("SciShowAudit", value); }
        public void setSciSpeechClick(ref string value) { Set("SciSpeechClick", value); }
        public void setSciSpeechMouse(ref string value) { Set("SciSpeechMouse", value); }
        public void setSciTrigType(ref string value) { Set("SciTrigType", value); }
        public void setSciWidth(ref string value) { Set("SciWidth", value); }
        public void setSmpAudibleClick(ref string value) { Set("SmpAudibleClick", value); }
        public void setSmpBackColor(ref string value) { Set("SmpBackColor", value); }
        public void setSmpDecimalPlaces(ref string value) { Set("SmpDecimalPlaces", value); }
        public void setSmpFontBold(ref string value) { Set("SmpFontBold", value); }
        public void setSmpFontItalic(ref string value) { Set("SmpFontItalic", value); }
        public void setSmpFontName(ref string value) { Set("SmpFontName", value); }
        public void setSmpFontSize(ref string value) { Set("SmpFontSize", value); }
        public void setSmpForeColor(ref string value) { Set("SmpForeColor", value); }
        public void setSmpNumberColor(ref string value) { Set("SmpNumberColor", value); }
        public void setSmpOperatorColor(ref string value) { Set("SmpOperatorColor", value); }
        public void setSmpShowAudit(ref string value) { Set("SmpShowAudit", value); }
        public void setSmpSize(ref string value) { Set("SmpSize", value); }
        public void setSmpSpeechClick(ref string value) { Set("SmpSpeechClick", value); }
        public void setSmpSpeechConfirm(ref string value) { Set("SmpSpeechConfirm", value); }
        public void setSmpSpeechMouse(ref string value) { Set("SmpSpeechMouse", value); }
        public void setSmpWidth(ref string value) { Set("SmpWidth", value); }

        public string SciAudibleClick() { return Get("SciAudibleClick"); }
        public string SciBackColor() { return Get("SciBackColor"); }
        public string SciForeColor() { return Get("SciForeColor"); }
        public string SciFunctionColor() { return Get("SciFunctionColor"); }
        public string SciHeight() { return Get("SciHeight"); }
        public string SciNumberColor() { return Get("SciNumberColor"); }
        public string SciNumberSystem() { return Get("SciNumberSystem"); }
        public string SciOperatorColor() { return Get("SciOperatorColor"); }
        public string SciShowAudit() { return Get("SciShowAudit"); }
        public string SciSpeechClick() { return Get("SciSpeechClick"); }
        public string SciSpeechMouse() { return Get("SciSpeechMouse"); }
        public string SciTrigType() { return Get("SciTrigType"); }
        public string SciWidth() { return Get("SciWidth"); }
        public string SmpAudibleClick() { return Get("SmpAudibleClick"); }
        public string SmpBackColor() { return Get("SmpBackColor"); }
        public string SmpDecimalPlaces() { return Get("SmpDecimalPlaces"); }
        public string SmpFontBold() { return Get("SmpFontBold"); }
        public string SmpFontItalic() { return Get("SmpFontItalic"); }
        public string SmpFontName() { return Get("SmpFontName"); }
        public string SmpFontSize() { return Get("SmpFontSize"); }
        public string SmpForeColor() { return Get("SmpForeColor"); }
        public string SmpNumberColor() { return Get("SmpNumberColor"); }
        public string SmpOperatorColor() { return Get("SmpOperatorColor"); }
        public string SmpShowAudit() { return Get("SmpShowAudit"); }
        public string SmpSize() { return Get("SmpSize"); }
        public string SmpSpeechClick() { return Get("SmpSpeechClick"); }
        public string SmpSpeechConfirm() { return Get("SmpSpeechConfirm"); }
        public string SmpSpeechMouse() { return Get("SmpSpeechMouse"); }
        public string SmpWidth() { return Get("SmpWidth"); }
    }
}
