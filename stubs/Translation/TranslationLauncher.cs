// Stand-in for the product's paragraph translation launcher (ParagraphTranslationLauncher), which
// opens the selected text at the translation web site. This one writes a page showing the text in
// the chosen colours and font size, with a button that sends it and the languages to the site, and
// opens that page in the default browser.
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;

namespace ParagraphTranslationLauncher
{
    public class TranslationLauncher
    {
        public Color Background { get; set; } = Color.White;

        public Color Foreground { get; set; } = Color.Black;

        public int FontSize { get; set; } = 12;

        public string BaseURL { get; set; } = string.Empty;

        /// <summary>The text to translate, already HTML-encoded.</summary>
        public string Text { get; set; } = string.Empty;

        public string Translate_From_Shortcode { get; set; } = string.Empty;

        public string Translate_To_Shortcode { get; set; } = string.Empty;

        public string EBA_Voice_Speeds_String { get; set; } = string.Empty;

        public void LaunchTranslationSite()
        {
            string page = "<html><body style=\"background:" + ColorTranslator.ToHtml(Background) + ";color:" + ColorTranslator.ToHtml(Foreground) + ";font-size:" + FontSize + "pt\">"
                + "<form method=\"post\" action=\"" + WebUtility.HtmlEncode(BaseURL) + "\">"
                + "<p>" + Text + "</p>"
                + "<input type=\"hidden\" name=\"text\" value=\"" + Text + "\"/>"
                + "<input type=\"hidden\" name=\"from\" value=\"" + WebUtility.HtmlEncode(Translate_From_Shortcode) + "\"/>"
                + "<input type=\"hidden\" name=\"to\" value=\"" + WebUtility.HtmlEncode(Translate_To_Shortcode) + "\"/>"
                + "<input type=\"hidden\" name=\"speed\" value=\"" + WebUtility.HtmlEncode(EBA_Voice_Speeds_String) + "\"/>"
                + "<input type=\"submit\" value=\"Translate\"/></form></body></html>";
            string path = Path.Combine(Path.GetTempPath(), "Translation.htm");
            File.WriteAllText(path, page);
            Process.Start(path);
        }
    }
}
