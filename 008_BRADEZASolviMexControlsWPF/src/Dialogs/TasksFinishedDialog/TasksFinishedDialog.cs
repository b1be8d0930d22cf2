/*
 * Shows a modal TasksFinishedDialogWindow listing worker tasks, always on the application's UI
 * dispatcher so callers on any thread can use it. Each public Show overload hands its arguments to
 * ShowCore through a blocking Dispatcher.Invoke. ShowCore builds the window, lists the tasks and
 * waits until the window closes. The newest window is kept in a static field so Close can dismiss
 * it from elsewhere.
 */
using System.Collections.Generic;
using System.Windows;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Controls.WPF.Dialogs.TasksFinishedDialog;

public static class TasksFinishedDialog {
    /// <summary>
    /// Only the most recently shown window is tracked; ShowCore replaces it and Close clears it.
    /// </summary>
    private static TasksFinishedDialogWindow msg;

    public static MessageBoxResult Show(string            text, ICollection<BasicWorkerContext> tasks) {
        MessageBoxResult res = MessageBoxResult.Cancel;
        // Invoke runs ShowCore synchronously on the UI thread, so res holds the dialog's result by
        // the time it is returned.
        Application.Current.Dispatcher.Invoke(delegate      { res = ShowCore(null, text, tasks); });
        return res;
    }

    public static MessageBoxResult Show(string            text, string title, ICollection<BasicWorkerContext> tasks) {
        MessageBoxResult res = MessageBoxResult.Cancel;
        Application.Current.Dispatcher.Invoke(delegate      { res = ShowCore(null, text, tasks, title); });
        return res;
    }

    public static MessageBoxResult Show(Window owner, string text, ICollection<BasicWorkerContext> tasks) {
        MessageBoxResult res = MessageBoxResult.Cancel;
        Application.Current.Dispatcher.Invoke(delegate      { res = ShowCore(owner, text, tasks); });
        return res;
    }

    public static MessageBoxResult Show(Window owner, string text, string title, ICollection<BasicWorkerContext> tasks) {
        MessageBoxResult res = MessageBoxResult.Cancel;
        Application.Current.Dispatcher.Invoke(delegate      { res = ShowCore(owner, text, tasks, title); });
        return res;
    }

    public static MessageBoxResult Show(string            text, string title, ICollection<BasicWorkerContext> tasks, MessageBoxButton button,
                                        MessageBoxImage   icon, bool    autoClose = false) {
        MessageBoxResult res = MessageBoxResult.Cancel;
        Application.Current.Dispatcher.Invoke(delegate { res = ShowCore(null, text, tasks, title, button, icon, MessageBoxResult.None, MessageBoxOptions.None, "", autoClose); });
        return res;
    }

    private static MessageBoxResult ShowCore(Window owner, string text, ICollection<BasicWorkerContext> tasks, string title = "",
                                             MessageBoxButton       button = MessageBoxButton.OK,MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None,
                                             MessageBoxOptions      options = MessageBoxOptions.None,                      string okText = "",            bool          autoClose     = false) {
        // Show message box
        msg = new TasksFinishedDialogWindow(delegate(Window messageBoxWindow) { messageBoxWindow.Owner = owner; }, text, title, button, icon, defaultResult, options, autoClose);
        // okText is appended to the button's existing text, so the default empty string leaves it
        // unchanged.
        msg.OkButtonText += okText;

        foreach (var task in tasks) {
            // Commands flagged SilentMode are removed from each task's WorkerCommands before it is
            // listed.
            task.WorkerCommands.RemoveAll(x => x.SilentMode);
            msg.Tasks.Add(task);
        }

        // ShowDialog blocks until the window closes. Close can set msg to null meanwhile, hence
        // the fallback to defaultResult below.
        msg.ShowDialog();

        // Process message box results
        return msg != null ? msg.Result : defaultResult;
    }

    public static void Close() {
        // Only a window that is still open gets closed; closing it and clearing the field happen
        // on the UI thread.
        if (msg is { IsClosed: false })
            Application.Current.Dispatcher.Invoke(delegate {
                msg.Close();
                msg = null;
            });
    }
}
