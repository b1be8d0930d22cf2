using System.Windows;

namespace BRADEZA.SolviMex.Controls.WPF.Dialogs;

/// <summary>
///     Interaction logic for InputDialog.xaml
/// </summary>
public partial class InputDialog {
    /// <summary>
    /// Shows a question with an editable answer; the caller reads Answer after ShowDialog returns
    /// true.
    /// </summary>
    public InputDialog(string question, string defaultAnswer = "") {
        InitializeComponent();
        lblQuestion.Content = question;
        txtAnswer.Text      = defaultAnswer;
    }

    private void btnDialogOk_Click(object sender, RoutedEventArgs e) {
        // Setting DialogResult closes the modal window and makes ShowDialog return true.
        DialogResult = true;
    }

    private void Window_ContentRendered(object sender, System.EventArgs e) {
        // select the whole text in the edit field and set the focus to it
        txtAnswer.SelectAll();
        txtAnswer.Focus();
    }

    /// <summary>
    /// Holds the answer text even after the dialog closes.
    /// </summary>
    public string Answer => txtAnswer.Text;
}
