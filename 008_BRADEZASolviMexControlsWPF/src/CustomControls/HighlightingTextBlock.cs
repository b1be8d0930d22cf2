/*
 * Builds the block's Inlines from FullText, putting the parts that match HighlightText on yellow.
 * Both dependency properties share one change callback, which rebuilds every Run from scratch
 * whenever either property changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace BRADEZA.SolviMex.Controls.WPF.CustomControls
{
    /// <summary>
    /// A text block that shows <see cref="FullText"/> with each occurrence of <see cref="HighlightText"/> (case
    /// ignored) on yellow.
    /// </summary>
    public class HighlightingTextBlock : TextBlock
    {
        public static readonly DependencyProperty FullTextProperty =
            DependencyProperty.Register("FullText", typeof(string), typeof(HighlightingTextBlock), new PropertyMetadata(string.Empty, OnTextChanged));

        public static readonly DependencyProperty HighlightTextProperty =
            DependencyProperty.Register("HighlightText", typeof(string), typeof(HighlightingTextBlock), new PropertyMetadata(string.Empty, OnTextChanged));

        public string FullText
        {
            get => (string)GetValue(FullTextProperty);
            set => SetValue(FullTextProperty, value);
        }

        public string HighlightText
        {
            get => (string)GetValue(HighlightTextProperty);
            set => SetValue(HighlightTextProperty, value);
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var block = (HighlightingTextBlock)d;
            // A null FullText is treated as empty, so the single final Run still gets a string.
            string text = block.FullText ?? string.Empty;
            string part = block.HighlightText;
            // Clearing first stops old runs from piling up, since each change rebuilds the whole
            // text.
            block.Inlines.Clear();
            int start = 0;
            // A null or empty HighlightText starts the loop at -1, so the whole text lands in the
            // final Run.
            for (int found = string.IsNullOrEmpty(part) ? -1 : text.IndexOf(part, StringComparison.OrdinalIgnoreCase);
                 found >= 0;
                 found = text.IndexOf(part, start, StringComparison.OrdinalIgnoreCase))
            {
                // For FullText "abcab" and HighlightText "AB", the runs are "", yellow "ab", "c",
                // yellow "ab", and then a final "" once start reaches 5.
                block.Inlines.Add(new Run(text.Substring(start, found - start)));
                // The highlighted Run is cut from FullText, so it keeps FullText's own case.
                block.Inlines.Add(new Run(text.Substring(found, part.Length)) { Background = Brushes.Yellow });
                // Jumping past the match keeps matches from overlapping: "aaa" with "aa"
                // highlights only the first two characters.
                start = found + part.Length;
            }
            block.Inlines.Add(new Run(text.Substring(start)));
        }
    }
}
