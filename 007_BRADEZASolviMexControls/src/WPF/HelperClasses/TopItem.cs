// ReSharper disable CheckNamespace

namespace BRADEZA.SolviMex.Controls.WPF.HelperClasses
{
    /// <summary>
    /// Five values with default underlying integers 0 to 4, in declaration order.
    /// </summary>
    public enum TopItem
    {
        File,
        Edit,
        View,
        Special,
        About
    }
}
