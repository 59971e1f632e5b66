using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Application.Core.Desktop.Controls;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Utils;

namespace Application.Core.Desktop.Behaviors
{
    /// <summary>
    /// Restricts typed and pasted text by the flag properties. With none of the restricting flags
    /// and no SpecialText set, input is instead limited by its UTF-8 byte count against MaxLength.
    /// </summary>
    public class CharacterValidatorBehavior : Behavior<Control>
    {
        public static readonly DependencyProperty HexOnlyProperty = DependencyProperty.Register(
            nameof(HexOnly),
            typeof(bool),
            typeof(CharacterValidatorBehavior),
            new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty PhoneOnlyProperty = DependencyProperty.Register(
            nameof(PhoneOnly),
            typeof(bool),
            typeof(CharacterValidatorBehavior),
            new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty CidOnlyProperty = DependencyProperty.Register(
            nameof(CidOnly),
            typeof(bool),
            typeof(CharacterValidatorBehavior),
            new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty SerialOnlyProperty = DependencyProperty.Register(
            nameof(SerialOnly),
            typeof(bool),
            typeof(CharacterValidatorBehavior),
            new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty DigitsOnlyProperty = DependencyProperty.Register(
            nameof(DigitsOnly),
            typeof(bool),
            typeof(CharacterValidatorBehavior),
            new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty FloatingOnlyProperty = DependencyProperty.Register(
            nameof(FloatingOnly),
            typeof(bool),
            typeof(CharacterValidatorBehavior),
            new PropertyMetadata(default(bool)));

        /// <summary>
        /// Defaults to 1 and is cast to int before it reaches Functions.IsFloatingNumber.
        /// </summary>
        public static readonly DependencyProperty FloatingDecimalsProperty = DependencyProperty.Register(
            nameof(FloatingDecimals),
            typeof(long),
            typeof(CharacterValidatorBehavior),
            new PropertyMetadata((long)1));

        public static readonly DependencyProperty SpecialTextProperty = DependencyProperty.Register(
            nameof(SpecialText),
            typeof(bool),
            typeof(CharacterValidatorBehavior),
            new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty IsListViewItemProperty = DependencyProperty.Register(
            nameof(IsListViewItem),
            typeof(bool),
            typeof(CharacterValidatorBehavior),
            new PropertyMetadata(default(bool)));

        public bool HexOnly
        {
            get { return (bool)GetValue(HexOnlyProperty); }
            set { SetValue(HexOnlyProperty, value); }
        }

        public bool PhoneOnly
        {
            get { return (bool)GetValue(PhoneOnlyProperty); }
            set { SetValue(PhoneOnlyProperty, value); }
        }

        public bool CidOnly
        {
            get { return (bool)GetValue(CidOnlyProperty); }
            set { SetValue(CidOnlyProperty, value); }
        }

        public bool SerialOnly
        {
            get { return (bool)GetValue(SerialOnlyProperty); }
            set { SetValue(SerialOnlyProperty, value); }
        }

        public bool DigitsOnly
        {
            get { return (bool) GetValue(DigitsOnlyProperty); }
            set { SetValue(DigitsOnlyProperty, value); }
        }

        public bool FloatingOnly 
        {
            get { return (bool) GetValue(FloatingOnlyProperty); }
            set { SetValue(FloatingOnlyProperty, value); }
        }

        public long FloatingDecimals
        {
            get { return (long) GetValue(FloatingDecimalsProperty); }
            set { SetValue(FloatingDecimalsProperty, value); }
        }

        public bool SpecialText 
        {
            get { return (bool)GetValue(SpecialTextProperty); }
            set { SetValue(SpecialTextProperty, value); }
        }

        public bool IsListViewItem
        {
            get { return (bool) GetValue(IsListViewItemProperty); }
            set { SetValue(IsListViewItemProperty, value); }
        }

        /// <summary>
        /// These are the controls whose input events are hooked. It holds either the inner editors
        /// of a list item or the associated control itself. A count of 2 is read later as a
        /// password item.
        /// </summary>
        private List<Control> AssociatedControls { get; set; }

        /// <summary>
        /// Shallow copy of the ListItemModel context, taken on load. It is used once the control's
        /// DataContext has become the disconnected placeholder.
        /// </summary>
        private object Context { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedControls = new List<Control>();

            // The inner editors are found by searching the visual tree, so hooking waits for
            // Loaded.
            AssociatedObject.Loaded += OnInitialized;
        }

        /// <summary>
        /// Retry for the case where Loaded found no inner editor. The handler unhooks itself before
        /// initializing again, so it only retries once.
        /// </summary>
        private void OnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (AssociatedControls.Count == 0)
            {
                System.Threading.Thread.Sleep(100);
                AssociatedObject.IsVisibleChanged -= OnVisibilityChanged;
                OnInitialized(sender, new System.EventArgs());
            }
        }

        private void OnInitialized(object sender, System.EventArgs e)
        {
            if (AssociatedObject.DataContext is ListItemModel model1)
            {
                Context = model1.ShallowCopy();
            }

            // A control loaded again (a tab switch, a recycled container) is hooked already.
            if (AssociatedControls.Count > 0)
            {
                return;
            }

            // In list-view mode the inner editors are hooked. A password item contributes both its
            // PasswordBox and a TextBox, which gives the count of 2 used by IsTextByteLengthValid.
            if (IsListViewItem)
            {
                if (sender is TextItemPassword)
                {
                    PasswordBox passwordBox = BehaviorHelper.VisualDownwardSearch<PasswordBox>(AssociatedObject);

                    if (passwordBox != null)
                    {
                        AssociatedControls.Add(passwordBox);
                    }
                }
                TextBox textBox = BehaviorHelper.VisualDownwardSearch<TextBox>(AssociatedObject);

                if (textBox != null)
                {
                    AssociatedControls.Add(textBox);
                }
            }
            else
            {
                if (AssociatedObject.DataContext is HexTextListItemModel)
                {
                    HexOnly = true;
                }
                // Serial items are restricted with HexOnly, not SerialOnly.
                if (AssociatedObject.DataContext is SerialTextListItemModel)
                {
                    HexOnly = true;
                }
                if (AssociatedObject.DataContext is TextNumericListItemModel)
                {
                    DigitsOnly = true;
                }

                AssociatedControls.Add(AssociatedObject);
            }

            // Nothing found yet, so try again once the visibility changes.
            if (AssociatedControls.Count == 0)
            {
                AssociatedObject.IsVisibleChanged += OnVisibilityChanged;
            }
            else
            {
                foreach (Control control in AssociatedControls)
                {
                    control.KeyUp += OnKeyUp;
                    control.PreviewKeyDown += OnPreviewKeyDown;
                    control.PreviewTextInput += OnPreviewTextInput;
                    control.LostKeyboardFocus += OnLostKeyboardFocus;
                    // Clipboard pastes are checked here, separately from typed text input.
                    DataObject.AddPastingHandler(control, OnPaste);
                }
            }
        }

        /// <summary>
        /// On leaving a field, out-of-range port values are clamped and event keys are validated.
        /// </summary>
        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            object context = (sender as Control).DataContext;
            string value = string.Empty;

            // A container that has been detached from its item reports WPF's "{DisconnectedItem}"
            // sentinel as DataContext, so fall back to the copy taken on load.
            if (string.Equals($"{context}", "{DisconnectedItem}"))
            {
                context = Context;
            }

            if (sender is PasswordBox || context is PasswordTextListItemModel)
            {
                var newElement = e.NewFocus as FrameworkElement;
                var oldElement = e.OldFocus as FrameworkElement;

                // Focus moving between the PasswordBox and TextBox of the same item keeps the same
                // DataContext, so it does not count as leaving the field.
                if (newElement?.DataContext == oldElement?.DataContext)
                    return;
            }

            if (sender is PasswordBox passwordBox)
            {
                value = passwordBox.Password;
            }
            else if (sender is TextBox textBox)
            {
                value = textBox.Text;
            }

            if (context is TextNumericPortListItemModel portModel)
            {
                if (string.IsNullOrEmpty(portModel.Value))
                {
                    return;
                }

                // A value failing the regex is clamped by direction. With Min 1 and Max 65535,
                // "70000" becomes "65535" and "0" becomes "1".
                if (!portModel.ValueRegexAction(portModel.Value))
                {
                    portModel.Value = int.Parse(portModel.Value) > portModel.MaxValue
                        ? $"{portModel.MaxValue}"
                        : $"{portModel.MinValue}";

                    portModel.ValueRestored?.Invoke();
                }
            }
            if (context is SiaDc09EventKeyListItemModel eventModel)
            {
                // An invalid key only triggers the restore notification; ValueChanged is skipped.
                if (!eventModel.ValueRegexAction(eventModel.Value))
                {
                    eventModel.ValueRestored?.Invoke();
                    return;
                }

                eventModel.ValueChanged();
            }
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // The hint stays visible only while the field is empty.
            if ((sender as Control).DataContext is IHintItem hintItem)
            {
                if (sender is TextBox textBox)
                {
                    hintItem.HintObservable = string.IsNullOrEmpty(textBox.Text) ? hintItem.Hint : string.Empty;
                }
                if (sender is PasswordBox passwordBox)
                {
                    hintItem.HintObservable = string.IsNullOrEmpty(passwordBox.Password) ? hintItem.Hint : string.Empty;
                }
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is rejected at key level in every restricted mode, before any text input is
            // seen.
            if (HexOnly || DigitsOnly || PhoneOnly || SerialOnly || CidOnly || FloatingOnly)
            {
                e.Handled = e.Key == Key.Space;
            }
        }

        /// <summary>
        /// Each enabled check overwrites e.Handled. When several flags are set, the last enabled
        /// check decides.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (HexOnly)
            {
                e.Handled = !IsValidHex(e.Text);
            }

            if (PhoneOnly)
            {
                e.Handled = !IsValidPhone(e.Text);
            }

            if (CidOnly)
            {
                e.Handled = !IsValidCidCode(e.Text);
            }

            if (SerialOnly)
            {
                e.Handled = !IsValidSerial(e.Text);
            }

            if (DigitsOnly)
            {
                e.Handled = !IsValidDigits(e.Text);
            }

            if (FloatingOnly)
            {
                if (sender is TextBox tb)
                {
                    var result = IsValidFloatingElement(tb.Text, e.Text, tb.SelectionStart, tb.SelectionLength, out var newText);
                    // Input is accepted only when valid and when the validator produced no
                    // replacement text.
                    e.Handled = !result || newText != null;
                }
                else
                {
                    var result = IsValidFloating(e.Text, out var newText);
                    e.Handled = !result;
                }
            }
            // Only in default mode. This call may rewrite the box itself and then block the
            // original input.
            if (IsDefaultTextBox())
            {
                e.Handled = !IsTextByteLengthValid(e.Text);
            }
        }

        /// <summary>
        /// Every failing check cancels the paste, and non-text clipboard content is always
        /// rejected. The hint is cleared only when the paste goes through.
        /// </summary>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                string valueToPaste = Convert.ToString(e.DataObject.GetData(DataFormats.Text));

                if (HexOnly && !IsValidHex(valueToPaste))
                {
                    e.CancelCommand();
                }

                if (PhoneOnly && !IsValidPhone(valueToPaste))
                {
                    e.CancelCommand();
                }

                if (CidOnly && !IsValidCidCode(valueToPaste))
                {
                    e.CancelCommand();
                }

                if (SerialOnly && !IsValidSerial(valueToPaste))
                {
                    e.CancelCommand();
                }

                if (DigitsOnly && !IsValidDigits(valueToPaste))
                {
                    e.CancelCommand();
                }

                if (FloatingOnly)
                {
                    if (sender is TextBox tb)
                    {
                        if (!IsValidFloatingElement(tb.Text, valueToPaste, tb.SelectionStart, tb.SelectionLength, out var newText))
                        {
                            e.CancelCommand();
                        }

                        // The validator produced normalized text, so the raw paste is cancelled
                        // and the normalized text is written directly.
                        if (newText != null)
                        {
                            e.CancelCommand();
                            tb.Text = newText;
                        }
                    }
                    else
                    {
                        if (!IsValidFloating(valueToPaste, out _))
                        {
                            e.CancelCommand();
                        }
                    }
                }

                if (IsDefaultTextBox() && !IsTextByteLengthValid(valueToPaste))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }

            if (!e.CommandCancelled && (sender as Control).DataContext is IHintItem hintItem)
            {
                hintItem.HintObservable = string.Empty;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            foreach (Control control in AssociatedControls)
            {
                control.KeyUp -= OnKeyUp;
                control.PreviewKeyDown -= OnPreviewKeyDown;
                control.PreviewTextInput -= OnPreviewTextInput;
                DataObject.RemovePastingHandler(control, OnPaste);
            }
        }


        /// <summary>
        /// Returns true only when the input may be inserted unchanged. When trimming is needed it
        /// writes the result itself and returns false, so WPF drops the original input. Text that
        /// is empty after removing line breaks is rejected. Example: MaxLength 10 with 9 bytes
        /// present and typing "é" (2 bytes) gives 11, which is rejected.
        /// </summary>
        private bool IsTextByteLengthValid(string addedText)
        {
            addedText = addedText.Replace("\r", string.Empty).Replace("\n", string.Empty);

            if (string.IsNullOrEmpty(addedText))
            {
                return false;
            }

            int addedTextLength = System.Text.Encoding.UTF8.GetBytes(addedText).Length;

            TextBox txt = AssociatedControls.OfType<TextBox>().FirstOrDefault();

            if (txt != null)
            {
                if (txt.IsKeyboardFocusWithin)
                {
                    if (AssociatedControls.Count == 2) // The associated TextItemPassword, except the two controls from the TextItem itself(contains textblock for hint text), return true always
                        return true;

                    string currentText = txt.Text;

                    // MaxLength 0 means no limit.
                    int maxLength = txt.MaxLength == 0 ? int.MaxValue : txt.MaxLength;

                    int length = System.Text.Encoding.UTF8.GetBytes(currentText).Length;

                    int selectionStart = txt.SelectionStart;

                    int selectionLength = txt.SelectionLength;

                    if (selectionStart == maxLength) // All character space is occupied and there is no selection
                    {
                        return false;
                    }

                    if (addedText.Length == 1 && selectionLength == 0) // The shortcut to input one character is not blocked within bytes length limit
                    {
                        return length + addedTextLength <= maxLength;
                    }

                    // The caret goes to start + selection length + added length, capped at the new
                    // length. For example, 3 + 2 + 2 = 7, or less if the text is shorter.
                    string newText = Functions.AddedTextToFixedByteLength(currentText, addedText, selectionStart, selectionLength, maxLength);

                    txt.Text = newText;

                    txt.SelectAll();

                    txt.SelectedText = newText;

                    int cursorPosition1 = selectionStart + selectionLength + addedText.Length;

                    txt.Select(cursorPosition1 > newText.Length ? newText.Length : cursorPosition1, 0);
                }
            }

            PasswordBox pb = AssociatedControls.OfType<PasswordBox>().FirstOrDefault();

            if (pb != null)
            {
                if (pb.IsKeyboardFocusWithin)
                {
                    if (AssociatedControls.Count < 2) // No TextItemPassword controls on a regular password box
                        return true;

                    string currentText = pb.Password;

                    int maxLength = pb.MaxLength == 0 ? int.MaxValue : pb.MaxLength;

                    int length = System.Text.Encoding.UTF8.GetBytes(currentText).Length;

                    // PasswordBox has no public selection, so the caret offsets are read by
                    // reflection through its non-public Selection and ITextRange members. These
                    // member names must exist in the framework in use.
                    TextSelection selection = (TextSelection)typeof(PasswordBox).GetProperty("Selection", BindingFlags.NonPublic | BindingFlags.Instance).GetMethod.Invoke(pb, null);

                    Type textRange = selection.GetType().GetInterfaces().Where(x => x.Name == "ITextRange").FirstOrDefault();
                    object startProperty = textRange.GetProperty("Start").GetMethod.Invoke(selection, null);
                    object endProperty = textRange.GetProperty("End").GetMethod.Invoke(selection, null);
                    MethodInfo offsetInfo = startProperty.GetType().GetProperty("Offset", BindingFlags.NonPublic | BindingFlags.Instance).GetMethod;

                    int selectionStart = (int)offsetInfo.Invoke(startProperty, null);

                    int endOffSet = (int)offsetInfo.Invoke(endProperty, null);
                    int selectionLength = endOffSet - selectionStart;

                    if (selectionStart == maxLength) // All character space is occupied and there is no selection
                    {
                        return false;
                    }

                    if (addedText.Length == 1 && selectionLength == 0 && length + addedTextLength <= maxLength) // The shortcut to input one character is not blocked within bytes length limit
                    {
                        return true;
                    }

                    string newText1 = Functions.AddedTextToFixedByteLength(currentText, addedText, selectionStart, selectionLength, maxLength);
                    pb.Password = newText1;

                    // To move the password box cursor, changing the PasswordBox.Password will move cursor to the end
                    int cursorPosition2 = currentText.Length < newText1.Length ? currentText.Length + 1 : selectionStart == 0 ? 1 : selectionStart; // Always +1 if the old length is less than the new length because the new character is added into the box.
                    // Example: going from "abc" to "abcd" puts the caret at 4. If the text did not
                    // grow, the caret stays at the selection start, or at 1 when that start is 0.
                    pb.GetType().GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pb, new object[] { cursorPosition2, 0 });
                }
            }

            // Reached when the text was already written here or no hooked box has focus. In both
            // cases the original input is blocked.
            return false;
        }

        private bool IsDefaultTextBox()
        {
            // SpecialText only opts out of the byte-length mode; it applies no rule of its own.
            return !HexOnly && !DigitsOnly && !PhoneOnly && !CidOnly && !SerialOnly && !FloatingOnly && !SpecialText;
        }

        private bool IsValidSerial(string newText)
        {
            return newText.IsWirelessDeviceSerialNumberCharacter();
        }

        private bool IsValidPhone(string newText)
        {
            return newText.IsOnlyPhoneCharacters();
        }

        private bool IsValidHex(string newText)
        {
            return newText.IsOnlyHexCharacters();
        }

        private bool IsValidDigits(string newText)
        {
            return newText.IsOnlyDigits();
        }

        private bool IsValidCidCode(string newText)
        {
            return newText.IsOnlyDcCidCharacters();
        }

        private bool IsValidFloating(string newText, out string result)
        {
            return Functions.IsFloatingNumber(newText, out result, (int) FloatingDecimals);
        }

        /// <summary>
        /// Builds the text as it would be after replacing the selection; caretEnd is the selection
        /// length passed to Remove. A lone "." only requires exactly one dot in the result. For
        /// example, typing "." at the end of "1.5" gives two dots and is rejected.
        /// </summary>
        private bool IsValidFloatingElement(string oldText, string newText, int caretStart, int caretEnd, out string result)
        {
            result = null;
            var data = oldText.Remove(caretStart, caretEnd).Insert(caretStart, newText);
            if (newText.Length == 1 && newText[0] == '.')
            {
                return data.Count(c => c == '.') == 1;
            }

            return IsValidFloating(data, out result);
        }
    }
}
