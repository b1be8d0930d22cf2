/*
 * Attached properties that keep a TextBox's Text and its InputMask attached property in step in
 * both directions. Setting BindPassword to true subscribes a TextChanged handler that copies Text
 * into InputMask. A change to InputMask on a box with BindPassword set writes the new value back
 * into Text. A private UpdatingPassword flag marks writes that start from TextChanged, so the
 * callback does not push the same value back into Text.
 */
using Microsoft.Xaml.Behaviors;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BRADEZA.SolviMex.Controls.WPF.Behavior
{
    public class MaskTextBoxAssistent : Microsoft.Xaml.Behaviors.Behavior<TextBox>
    {

        /// <summary>
        /// Its change callback is OnBoundPasswordChanged. The default value is an empty string.
        /// </summary>
        public static readonly DependencyProperty InputMaskProperty =
        DependencyProperty.RegisterAttached("InputMask", typeof(string), typeof(MaskTextBoxAssistent), new PropertyMetadata(string.Empty, OnBoundPasswordChanged));

        public static readonly DependencyProperty PromptCharProperty =
        DependencyProperty.RegisterAttached("PromptChar", typeof(char), typeof(MaskTextBoxAssistent), new PropertyMetadata('_'));

        public static readonly DependencyProperty BindPasswordProperty =
        DependencyProperty.RegisterAttached("BindPassword", typeof(bool), typeof(MaskTextBoxAssistent), new PropertyMetadata(false, OnBindPasswordChanged));

        /// <summary>
        /// Per-box flag that is true only while HandlePasswordChanged is copying Text into
        /// InputMask.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword =
            DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(MaskTextBoxAssistent), new PropertyMetadata(false));

        public MaskedTextProvider Provider { get; set; } = null;

        public char PromptChar
        {
            get { return (char)GetValue(PromptCharProperty); }
            set { SetValue(PromptCharProperty, value); }
        }

        public string InputMask
        {
            get { return (string)GetValue(InputMaskProperty); }
            set { SetValue(InputMaskProperty, value); }
        }

        /// <summary>
        /// Runs whenever InputMask changes on any object, but only acts on a TextBox whose
        /// BindPassword is true.
        /// </summary>
        private static void OnBoundPasswordChanged(
        DependencyObject d,
         DependencyPropertyChangedEventArgs e)
        {
            // コントロールを取得する。
            TextBox box = d as TextBox;

            // それがテキストボックスでないか、
            // または添付プロパティ[BindPassword]がseトされていない場合は、何もしない。
            if (box == null || !GetBindPassword(d))
            {
                // The handler is detached around the write so that setting Text here does not fire
                // TextChanged and copy the value straight back.
                return;
            }

            // そうでない場合は、ハンドラを一時的に解除する
            box.TextChanged -= HandlePasswordChanged;

            // 添付プロパティの値を取得する
            string newPassword = (string)e.NewValue;

            // When the change came from HandlePasswordChanged, Text already holds this value, so
            // writing it again is skipped.
            if (!GetUpdatingPassword(box))
            {
                box.Text = newPassword;
            }

            // ハンドラを追加しなおす
            box.TextChanged += HandlePasswordChanged;
        }

        /// <summary>
        /// The old and new values decide the subscription: false to true adds the handler and true
        /// to false removes it, so toggling does not stack handlers.
        /// </summary>
        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // 依存関係プロパティに添付されているのがテキストボックスであった場合にのみ処理を続行する
            var box = dp as TextBox;
            if (box == null) return;

            bool wasBound = (bool)e.OldValue;
            bool needToBind = (bool)e.NewValue;

            // 添付プロパティに対するハンドラを記述する。
            if (wasBound) box.TextChanged -= HandlePasswordChanged;
            if (needToBind) box.TextChanged += HandlePasswordChanged;
        }

        // テキストボックスのtextが変更された場合に実行するハンドラを記述する
        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            // sender（テキストボックス）のテキストを取得する
            TextBox box = sender as TextBox;

            // BoundPasswordプロパティを一時的なものとしてマーク
            SetUpdatingPassword(box, true);

            // BoundPassword添付プロパティにテキストボックスの値をセットする
            SetBoundPassword(box, box.Text);

            // BoundPasswordプロパティを解除する
            SetUpdatingPassword(box, false);
        }

        // Setter のアクセサメソッドの記述
        public static void SetBindPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(BindPasswordProperty, value);
        }

        // Getter のアクセサメソッドの記述
        public static bool GetBindPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(BindPasswordProperty);
        }

        // Passwordプロパティへのアクセスメソッドを記述する
        public static string GetBoundPassword(DependencyObject dp)
        {
            // Reads the InputMask attached property, the value HandlePasswordChanged fills from
            // Text.
            return (string)dp.GetValue(InputMaskProperty);
        }

        public static void SetBoundPassword(DependencyObject dp, string value)
        {
            // Writing a value different from the current one triggers OnBoundPasswordChanged.
            dp.SetValue(InputMaskProperty, value);
        }

        // UpdatingPasswordのプロパティアクセスメソッド
        private static bool GetUpdatingPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }
    }
}
