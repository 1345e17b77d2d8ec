/*
 * Turns an HTML string into XAML markup by first deleting comments and the script, style and head
 * blocks, then reading the rest as a flat stream of tag and text tokens. Text tokens become Run
 * elements in a paragraph buffer, styled by bold, italic and underline counters that opening and
 * closing tags raise and lower. Block tags flush that buffer into the output as a Paragraph.
 * AppendRun writes each Run, and EscapeXml escapes its text for XML.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace HtmlToXamlConverter
{
    /// <summary>
    /// A plain HTML to XAML conversion for showing HTML text in a FlowDocument: block elements
    /// (p, div, h1-h6, li, tr, blockquote, pre...) become Paragraphs, br a LineBreak, and the text
    /// runs carry bold (b, strong, h1-h6), italic (i, em) and underline (u). Other tags are dropped and
    /// their text kept; script, style and comments are removed. The document ends with an empty
    /// Paragraph tagged "last paragraph", which the displaying converter removes again.
    /// </summary>
    public static class HtmlFromXamlConverter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly Regex RemovedContent = new Regex(
            @"<!--.*?-->|<script\b.*?</script\s*>|<style\b.*?</style\s*>|<head\b.*?</head\s*>",
            RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);

        /// <summary>
        /// Three alternatives: a named tag with an optional leading slash (closing) and trailing
        /// slash (self-closing); any other bracketed token such as a doctype, which has no name
        /// group; and a run of text up to the next '&lt;'. For "&lt;br/&gt;" the lazy attribute
        /// part stops before the slash, so the self group matches.
        /// </summary>
        private static readonly Regex Token = new Regex(
            @"<(?<close>/)?(?<name>[a-zA-Z][a-zA-Z0-9]*)[^>]*?(?<self>/)?>|<[^>]*>|(?<text>[^<]+)",
            RegexOptions.Singleline | RegexOptions.Compiled);

        private static readonly HashSet<string> BlockTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "ul", "ol", "tr", "table",
            "blockquote", "pre", "section", "article", "header", "footer", "body", "html", "hr", "dl", "dt", "dd"
        };

        /// <summary>
        /// Converts the HTML text into XAML text: a FlowDocument when <paramref name="asFlowDocument"/>
        /// is set, otherwise a Section; null or empty HTML gives a document with only the tagged
        /// last paragraph.
        /// </summary>
        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            var rootName = asFlowDocument ? "FlowDocument" : "Section";
            var xaml = new StringBuilder();
            xaml.Append('<').Append(rootName).Append(" xmlns=\"").Append(XamlNamespace).Append("\">");

            var paragraph = new StringBuilder();
            // Counters rather than flags keep "<b><strong>x</strong>y</b>" bold for "y" until both
            // tags have closed.
            int bold = 0, italic = 0, underline = 0;
            bool preformatted = false;

            void CloseParagraph()
            {
                if (paragraph.Length > 0)
                {
                    xaml.Append("<Paragraph>").Append(paragraph).Append("</Paragraph>");
                    paragraph.Clear();
                }
            }

            var html = RemovedContent.Replace(htmlString ?? string.Empty, string.Empty);
            foreach (Match match in Token.Matches(html))
            {
                if (match.Groups["text"].Success)
                {
                    // Entities are decoded here and escaped again in AppendRun, so "&lt;" in the
                    // HTML comes out as "&lt;" in the XAML.
                    var text = WebUtility.HtmlDecode(match.Groups["text"].Value);
                    if (!preformatted)
                    {
                        // Whitespace runs collapse to one space, and only text that starts a
                        // paragraph is trimmed, so "a <b>b</b>" keeps the space between its two
                        // runs.
                        text = Regex.Replace(text, @"\s+", " ");
                        if (paragraph.Length == 0)
                        {
                            text = text.TrimStart();
                        }
                    }

                    if (text.Length > 0)
                    {
                        AppendRun(paragraph, text, bold > 0, italic > 0, underline > 0);
                    }

                    continue;
                }

                if (!match.Groups["name"].Success)
                {
                    // <!DOCTYPE ...> and the like.
                    continue;
                }

                var name = match.Groups["name"].Value.ToLowerInvariant();
                var isClose = match.Groups["close"].Success;
                var isSelfClosing = match.Groups["self"].Success;
                // A close tag gives -1, an open tag +1 and a self-closing tag 0, so "<b/>" leaves
                // the bold state as it was.
                var delta = isClose ? -1 : (isSelfClosing ? 0 : 1);

                switch (name)
                {
                    case "br":
                        // A LineBreak makes the buffer non-empty, so CloseParagraph emits a
                        // paragraph even when it holds only line breaks.
                        paragraph.Append("<LineBreak />");
                        continue;
                    case "b":
                    case "strong":
                        // Math.Max stops a stray closing tag from driving the counter below zero
                        // and cancelling a later opening tag.
                        bold = Math.Max(0, bold + delta);
                        continue;
                    case "i":
                    case "em":
                        italic = Math.Max(0, italic + delta);
                        continue;
                    case "u":
                        underline = Math.Max(0, underline + delta);
                        continue;
                }

                if (BlockTags.Contains(name))
                {
                    // Both opening and closing block tags flush, so "<p>a</p>b" gives two
                    // paragraphs, "a" and "b".
                    CloseParagraph();
                    // Headings h1 to h6 move the bold counter like a b tag does.
                    if (name.Length == 2 && name[0] == 'h' && char.IsDigit(name[1]))
                    {
                        bold = Math.Max(0, bold + delta);
                    }
                    else if (name == "pre")
                    {
                        // Whitespace is kept as written from an opening pre until the next pre tag
                        // of any kind.
                        preformatted = !isClose && !isSelfClosing;
                    }
                    else if (name == "li" && !isClose)
                    {
                        // The bullet is written unstyled, even inside bold or italic markup.
                        AppendRun(paragraph, "\u2022 ", false, false, false);
                    }
                }
            }

            // Text left after the last block tag would otherwise be lost.
            CloseParagraph();
            xaml.Append("<Paragraph Tag=\"last paragraph\" />");
            xaml.Append("</").Append(rootName).Append('>');
            return xaml.ToString();
        }

        private static void AppendRun(StringBuilder paragraph, string text, bool bold, bool italic, bool underline)
        {
            paragraph.Append("<Run");
            if (bold)
            {
                paragraph.Append(" FontWeight=\"Bold\"");
            }

            if (italic)
            {
                paragraph.Append(" FontStyle=\"Italic\"");
            }

            if (underline)
            {
                paragraph.Append(" TextDecorations=\"Underline\"");
            }

            // xml:space="preserve" keeps the spaces and pre text of the run as they are.
            paragraph.Append(" xml:space=\"preserve\">").Append(EscapeXml(text)).Append("</Run>");
        }

        private static string EscapeXml(string text)
        {
            // The ampersand is replaced first so that the entities added for the other characters
            // are not escaped a second time.
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }
    }
}
