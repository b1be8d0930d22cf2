using System.Windows;

namespace BRADEZA.SolviMex.Controls.WPF.Dialogs;

/// <summary>
///     Interaction logic for PasswordInputDialog.xaml
/// </summary>
public partial class PasswordInputDialog {
    /// <summary>
    /// Same as the plain input prompt, but the answer goes into an AdvancedPasswordBox.
    /// </summary>
    public PasswordInputDialog(string question, string defaultAnswer = "") {
        InitializeComponent();
        lblQuestion.Content    = question;
        txtAnswer.PasswordText = defaultAnswer;
    }

    private void btnDialogOk_Click(object sender, RoutedEventArgs e) {
        DialogResult = true;
    }

    /// <summary>
    /// Focus is given before selecting here, unlike the plain prompt.
    /// </summary>
    private void Window_ContentRendered(object sender, System.EventArgs e) {
        // select the whole text in the edit field and set the focus to it
        txtAnswer.Focus();
        txtAnswer.SelectAll();
    }

    /// <summary>
    /// Reads the password box's text rather than a TextBox's.
    /// </summary>
    public string Answer => txtAnswer.PasswordText;
}
