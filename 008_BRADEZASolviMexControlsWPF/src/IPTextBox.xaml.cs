/*
 * Edits an IPv4-style address as four separate text boxes and keeps them in step with the two-way
 * bindable Address string. Setting Address splits it on dots and fills each box whose part parses
 * as a byte. Typing or pasting in a box rebuilds Address by joining the four box texts with dots.
 * Preview key handlers move focus between neighbouring boxes on arrows, Backspace, space and
 * period, and text-input handlers admit only digits, at most three per box. The
 * _suppressAddressUpdate flag is raised while SetText writes the boxes, so their TextChanged
 * handlers do not write Address back in the middle of the update.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;

namespace BRADEZA.SolviMex.Controls.WPF
{
    /// <summary>
    ///     Interaktionslogik für IPTextBox.xaml
    /// </summary>
    public partial class IPTextBox : UserControl
    {
        private readonly List<TextBox> _segments = new List<TextBox>();
        private static readonly List<Key> DigitKeys = new List<Key>(new[]
            {Key.D0, Key.D1, Key.D2, Key.D3, Key.D4, Key.D5, Key.D6, Key.D7, Key.D8, Key.D9});

        private static readonly List<Key> MoveForwardKeys = new List<Key>(new[] {Key.Right});
        private static readonly List<Key> MoveBackwardKeys = new List<Key>(new[] {Key.Left});
        private static readonly List<Key> OtherAllowedKeys = new List<Key>(new[] {Key.Tab, Key.Delete});

        /// <summary>
        /// Two-way by default, so a binding that gives no Mode still pushes box edits back to the
        /// source; AddressChanged runs on every change of the value.
        /// </summary>
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            "Address", typeof(string), typeof(IPTextBox), new FrameworkPropertyMetadata(null, AddressChanged)
            {
                BindsTwoWayByDefault = true
            });

        public IPTextBox()
        {
            InitializeComponent();
            // One shared paste binding is attached to all four boxes, so Ctrl+V in any box reads
            // the clipboard text as a whole address through SetText.
            firstBox.CommandBindings.Add(PasteCommand);
            secondBox.CommandBindings.Add(PasteCommand);
            thirdBox.CommandBindings.Add(PasteCommand);
            fourthBox.CommandBindings.Add(PasteCommand);
        }

        private CommandBinding pasteCommand;
        private bool _suppressAddressUpdate;

        private CommandBinding PasteCommand
        {
            get
            {
                if (pasteCommand == null)
                    pasteCommand = new CommandBinding(ApplicationCommands.Paste, (sender, args) =>
                    {
                        if (Clipboard.ContainsText())
                        {
                            var clipboardText = Clipboard.GetText();
                            SetText(clipboardText);
                            Address =
                                $"{firstBox.Text}.{secondBox.Text}.{thirdBox.Text}.{fourthBox.Text}";
                        }
                    });
                return pasteCommand;
            }
        }

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("ReadOnly", typeof(bool), typeof(IPTextBox), new PropertyMetadata(false));

        public bool ReadOnly
        {
            get => (bool) GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// A null new value is ignored, so clearing Address leaves the boxes showing their previous
        /// text.
        /// </summary>
        private static void AddressChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var control = dependencyObject as IPTextBox;
            var newValue = e.NewValue as string;
            if (newValue != null && control != null)
                control.SetText(newValue);
        }

        public string Address
        {
            get => (string) GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        private void SetText(string ip)
        {
            _suppressAddressUpdate = true;
            var segs = ip.Split('.');
            for (var i = 0; i < segs.Length; i++)
                if (byte.TryParse(segs[i], out _))
                    switch (i)
                    {
                        case 0:
                            firstBox.Text = segs[i];
                            break;
                        case 1:
                            secondBox.Text = segs[i];
                            break;
                        case 2:
                            thirdBox.Text = segs[i];
                            break;
                        case 3:
                            fourthBox.Text = segs[i];
                            break;
                    }

            _suppressAddressUpdate = false;
        }

        /// <summary>
        /// Convert.ToByte throws FormatException on empty or non-numeric text and OverflowException
        /// above 255, so call this only when all four boxes hold valid byte values.
        /// </summary>
        public byte[] GetByteArray()
        {
            return new[]
            {
                Convert.ToByte(firstBox.Text),
                Convert.ToByte(secondBox.Text),
                Convert.ToByte(thirdBox.Text),
                Convert.ToByte(fourthBox.Text)
            };
        }


        /// <summary>
        /// Marking the key handled stops it from also moving the caret in the box that focus just
        /// left.
        /// </summary>
        private void jumpRight(TextBox rightNeighborBox, KeyEventArgs e)
        {
            rightNeighborBox.Focus();
            rightNeighborBox.CaretIndex = 0;
            e.Handled = true;
        }

        /// <summary>
        /// Puts the caret after the last character, so a following Backspace deletes from the end
        /// of the left box.
        /// </summary>
        private void jumpLeft(TextBox leftNeighborBox, KeyEventArgs e)
        {
            leftNeighborBox.Focus();
            if (!string.IsNullOrEmpty(leftNeighborBox.Text))
                leftNeighborBox.CaretIndex = leftNeighborBox.Text.Length;
            e.Handled = true;
        }

        /// <summary>
        /// Right returns true even when the caret is not at the end, so the caller skips the
        /// left-jump check. The jump happens only at the end of the text or in an empty box. Space
        /// and period always jump and select the neighbour's text, so the next digits overwrite it.
        /// Any other key returns false.
        /// </summary>
        private bool CheckJumpRight(TextBox currentBox, TextBox rightNeighborBox, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Right:
                    if (currentBox.CaretIndex == currentBox.Text.Length || currentBox.Text == "")
                        jumpRight(rightNeighborBox, e);
                    return true;

                case Key.Space:
                case Key.Decimal:
                case Key.OemPeriod:
                {
                    jumpRight(rightNeighborBox, e);
                    rightNeighborBox.SelectAll();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Backspace jumps left only at caret 0 or in an empty box, and only with no selection;
        /// with a selection it deletes that selection normally. The key is left unhandled when
        /// there is no jump, so it still edits the current box.
        /// </summary>
        private bool CheckJumpLeft(TextBox currentBox, TextBox leftNeighborBox, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Back:
                {
                    if (currentBox.CaretIndex == 0 || currentBox.Text == "")
                        if (currentBox.SelectionLength == 0) jumpLeft(leftNeighborBox, e);
                    return true;
                }
                case Key.Left:
                    if (currentBox.CaretIndex == 0 || currentBox.Text == "")
                        jumpLeft(leftNeighborBox, e);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Non-digits are swallowed with a beep. A box that already holds three characters with
        /// nothing selected blocks the input, and focus moves to the next box with its text
        /// selected; the typed digit is not carried over. The fourth box passes itself as
        /// neighbour, and the currentBox check keeps focus where it is.
        /// </summary>
        private void HandleTextInput(TextBox currentBox, TextBox rightNeighborBox, TextCompositionEventArgs e)
        {
            if (!char.IsDigit(Convert.ToChar(e.Text)))
            {
                e.Handled = true;
                SystemSounds.Beep.Play();
                return;
            }

            if (currentBox.Text.Length == 3 && currentBox.SelectionLength == 0)
            {
                e.Handled = true;
                SystemSounds.Beep.Play();
                if (currentBox != fourthBox)
                {
                    rightNeighborBox.Focus();
                    rightNeighborBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Rebuilds Address from all four boxes. When a box reaches three characters it must parse
        /// as a byte: "300" overflows, so the box is cleared, a beep plays and a message box
        /// appears. Clearing raises TextChanged again with length 0, so no second check follows.
        /// The finally block returns focus to the box even on that early return. A valid full box
        /// advances focus to its neighbour, unless the caret sits at index 2 or the box is the last
        /// one.
        /// </summary>
        private void HandleTextChange(TextBox currentBox, TextBox rightNeighborBox)
        {
            if (!_suppressAddressUpdate)
                Address =
                    $"{firstBox.Text}.{secondBox.Text}.{thirdBox.Text}.{fourthBox.Text}";

            if (currentBox.Text.Length == 3)
            {
                try
                {
                    // Einfügen ist erlaubt, aber währen sich im Text eine Zahl befindet trotzdem zu hoch, wird der Text gelöscht
                    Convert.ToByte(currentBox.Text);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    currentBox.Clear();
                    SystemSounds.Beep.Play();
                    CustomMessageBox.Show("Kein gültiger Wert.", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation, null);
                    return;
                }
                finally
                {
                    currentBox.Focus();
                }

                if (currentBox.CaretIndex != 2 && currentBox != fourthBox)
                {
                    rightNeighborBox.CaretIndex = rightNeighborBox.Text.Length;
                    rightNeighborBox.SelectAll();
                    rightNeighborBox.Focus();
                }
            }
        }

        /// <summary>
        /// The first box has no left neighbour, so only rightward jumps are checked.
        /// </summary>
        private void FirstByte_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            CheckJumpRight(firstBox, secondBox, e);
        }

        private void secondByte_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (CheckJumpRight(secondBox, thirdBox, e))
                return;
            CheckJumpLeft(secondBox, firstBox, e);
        }

        private void thirdByte_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (CheckJumpRight(thirdBox, fourthBox, e))
                return;
            CheckJumpLeft(thirdBox, secondBox, e);
        }

        /// <summary>
        /// The last box has no right neighbour, so Space is swallowed with a beep instead of
        /// jumping.
        /// </summary>
        private void FourthByte_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            CheckJumpLeft(fourthBox, thirdBox, e);
            if (e.Key == Key.Space)
            {
                SystemSounds.Beep.Play();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each box is paired with its right neighbour; the fourth names itself.
        /// </summary>
        private void FirstByte_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            HandleTextInput(firstBox, secondBox, e);
        }


        private void secondByte_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            HandleTextInput(secondBox, thirdBox, e);
        }

        private void thirdByte_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            HandleTextInput(thirdBox, fourthBox, e);
        }

        private void FourthByte_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            HandleTextInput(fourthBox, fourthBox, e);
        }

        /// <summary>
        /// Skipped while SetText fills the boxes, so Address is not rewritten from a half-filled
        /// set of boxes.
        /// </summary>
        private void FirstByte_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_suppressAddressUpdate)
            {
                HandleTextChange(firstBox, secondBox);
            }
        }

        private void secondByte_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_suppressAddressUpdate)
            {

                HandleTextChange(secondBox, thirdBox);
            }
        }

        private void thirdByte_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_suppressAddressUpdate)
            {
                HandleTextChange(thirdBox, fourthBox);
            }

        }

        private void FourthByte_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_suppressAddressUpdate)
            {
                HandleTextChange(fourthBox, fourthBox);
            }

        }

        /// <summary>
        /// Cancels any paste without Unicode text (converted formats count). Otherwise all four
        /// boxes are emptied first, so parts missing from the pasted text leave their boxes blank;
        /// each clear runs TextChanged and rewrites Address.
        /// </summary>
        private void DataObject_OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                e.CancelCommand();
                return;
            }

            firstBox.Text = string.Empty;
            secondBox.Text = string.Empty;
            thirdBox.Text = string.Empty;
            fourthBox.Text = string.Empty;

            var clipboardText = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
            SetText(clipboardText);
        }
    }
}
