/*
 * Helpers for searching the WPF visual tree and for formatting TextBlocks. The downward searches
 * go depth-first for the first element of a type, or for a Label, TextBlock or TextBox with a
 * given name. The upward walks find the nearest or the outermost ancestor of a type, and they
 * follow IBreakVisualParenting.Parent instead of the visual parent where a node offers it. Every
 * exception in these walks goes to StdError, which shows a message box and then kills the process.
 * The TextBlockFormater attached properties either subscribe an input handler or rebuild a
 * TextBlock's inlines from XAML markup.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Documents;
using System.Reflection;

namespace BRADEZA.SolviMex.Controls.WPF.Behavior
{
    public static class WPFDataGridConfigurationBehaviorFinder
    {
        /// <summary>
        /// Depth-first and pre-order: it returns depObj itself if it is a T, otherwise the first
        /// match in child order, searching each child's subtree fully before the next sibling. It
        /// returns null for null input or when nothing matches.
        /// </summary>
        static public T FindChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            try
            {
                if (depObj == null) return null;

                if (depObj is T)
                {
                    return (depObj as T);
                }

                int childrenCount = VisualTreeHelper.GetChildrenCount(depObj);
                for (int i = 0; i < childrenCount; i++)
                {
                    T obj = FindChild<T>(VisualTreeHelper.GetChild(depObj, i));
                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }
            catch (Exception _ex)
            {
                WPFDataGridConfigurationBehaviorStdErr.StdError(
                    _ex, MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// A T node matches only if it is also a Label, TextBlock or TextBox whose Name equals
        /// psNamed. A T of any other type is never returned, but its children are still searched,
        /// so FindChildNamed&lt;Label&gt;(grid, "x") passes over a Label named "y" and keeps
        /// looking beneath it.
        /// </summary>
        static public T FindChildNamed<T>(DependencyObject depObj, string psNamed)
            where T : DependencyObject
        {
            try
            {
                if (null == depObj)
                    return null;

                if (depObj is T)
                {
                    if (depObj is Label && ((Label)depObj).Name == psNamed)
                    {
                        return (depObj as T);
                    }
                    else if (depObj is TextBlock && ((TextBlock)depObj).Name == psNamed)
                    {
                        return (depObj as T);
                    }
                    else if (depObj is TextBox && ((TextBox)depObj).Name == psNamed)
                    {
                        return (depObj as T);
                    }
                }

                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    T obj = FindChildNamed<T>(VisualTreeHelper.GetChild(depObj, i), psNamed);
                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }
            catch (Exception _ex)
            {
                WPFDataGridConfigurationBehaviorStdErr.StdError(
                    _ex, MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// The walk starts at element's parent, so element itself never matches, and it returns the
        /// nearest ancestor of type T, or null.
        /// </summary>
        public static T _FirstVisualAncestorOfType<T>(this DependencyObject element)
            where T : DependencyObject
        {
            try
            {
                if (element == null) return null;
                DependencyObject parent = VisualTreeHelper.GetParent(element);

                while (parent != null)
                {
                    if (parent is T)
                    {
                        return (T)parent;
                    }

                    // For this step the node's own Parent replaces its visual parent; the node
                    // itself has already been tested against T above.
                    if (parent is IBreakVisualParenting)
                    {
                        parent = ((IBreakVisualParenting)parent).Parent;
                        continue;
                    }

                    parent = VisualTreeHelper.GetParent(parent);
                }
            }
            catch (Exception _ex)
            {
                WPFDataGridConfigurationBehaviorStdErr.StdError(
                    _ex, MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// The walk runs to the root and overwrites lastParent on each match, so the result is the
        /// outermost ancestor of type T. Unlike the nearest-ancestor version, a null element goes
        /// straight to GetParent.
        /// </summary>
        public static T LastVisualAncestorOfType<T>(this DependencyObject element)
            where T : DependencyObject
        {
            T lastParent = null;

            try
            {
                DependencyObject dependencyObject = VisualTreeHelper.GetParent(element);
                while (dependencyObject != null)
                {
                    if (dependencyObject is T)
                    {
                        lastParent = (T)dependencyObject;
                    }

                    if (dependencyObject is IBreakVisualParenting)
                    {
                        dependencyObject = ((IBreakVisualParenting)dependencyObject).Parent;
                        continue;
                    }

                    dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
                }
            }
            catch (Exception _ex)
            {
                WPFDataGridConfigurationBehaviorStdErr.StdError(
                    _ex, MethodBase.GetCurrentMethod().Name);
            }

            return lastParent;
        }

        /// <summary>
        /// A node implementing this supplies the parent that the ancestor walks follow in place of
        /// VisualTreeHelper.GetParent.
        /// </summary>
        public interface IBreakVisualParenting
        {
            DependencyObject Parent { get; }
        }
    }

    public static class WPFDataGridConfigurationBehaviorStdErr
    {
        /// <summary>
        /// Shows the exception type and message with the method name as the caption, then kills the
        /// current process, so it never returns to the caller.
        /// </summary>
        static public void StdError(Exception ex, string MethodName)
        {
            MessageBox.Show(ex.GetType().ToString() + ":\n\n" + ex.Message,
                MethodName, MessageBoxButton.OK, MessageBoxImage.Error);

            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }

    public static class TextBlockFormater
    {
        /// <summary>
        /// Defaults to false; changes go to FormatTextProperty_Changed, which ignores anything that
        /// is not a TextBlock.
        /// </summary>
        public static readonly DependencyProperty FormatTextProperty =
            DependencyProperty.RegisterAttached( "FormatText", typeof(bool)
                            , typeof(TextBlockFormater)
                            , new UIPropertyMetadata(false, FormatTextProperty_Changed)
                            );

        public static bool GetFormatText(TextBlock tb)
        {
            return (bool)tb.GetValue(FormatTextProperty);
        }

        public static void SetFormatText(TextBlock tb, bool value)
        {
            tb.SetValue(FormatTextProperty, value);
        }

        static void FormatTextProperty_Changed(DependencyObject doSource, DependencyPropertyChangedEventArgs e)
        {
            TextBlock cbo = doSource as TextBlock;
            if (cbo == null)
                return;

            if ((bool)e.NewValue)
            {
                cbo.PreviewTextInput += Cbo_PreviewTextInput;
            }
            else
            {
                cbo.PreviewTextInput -= Cbo_PreviewTextInput;
            }
        }
        
        static void Cbo_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
        }

        /// <summary>
        /// Defaults to null; each change rebuilds the target TextBlock's inlines from the new
        /// string.
        /// </summary>
        public static readonly DependencyProperty FormattedTextProperty =
            DependencyProperty.RegisterAttached("FormattedText", typeof(string), typeof(TextBlockFormater),
                new PropertyMetadata(null, FormattedTextPropertyChanged));

        public static void SetFormattedText(DependencyObject textBlock, string value)
        {
            textBlock.SetValue(FormattedTextProperty, value);
        }

        public static string GetFormattedText(DependencyObject textBlock)
        {
            return (string)textBlock.GetValue(FormattedTextProperty);
        }

        private static void FormattedTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBlock tb = d as TextBlock;
            // Clearing both Text and Inlines first makes the new content replace the old rather
            // than add to it.
            tb.ClearValue(TextBlock.TextProperty);
            tb.Inlines.Clear();
            // A null value becomes an empty string, which gives an empty Span.
            string inlineText = (string)e.NewValue ?? string.Empty;

            string id_pres = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
            // The wrapper makes the string the body of a Span in the WPF presentation namespace,
            // so inline markup parses into elements, and xml:space="preserve" keeps whitespace.
            // For example, "a <Bold>b</Bold>" becomes a Span that holds Run "a " and Bold "b".
            inlineText = "<Span xml:space=\"preserve\" xmlns=\"" + id_pres + "\">" + inlineText + "</Span>";


            try
            {
                Span span = (Span)XamlReader.Parse(inlineText);
                tb.Inlines.Add(span);
            }
            catch (XamlParseException)
            {
                // On malformed markup, such as an unclosed tag, the raw string is shown as one
                // plain Run with its tags intact. Other exception types are not caught here.
                tb.Inlines.Add(new Run((string)e.NewValue ?? string.Empty));
            }
        }
    }
}
