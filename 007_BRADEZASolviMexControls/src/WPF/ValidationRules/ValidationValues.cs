/*
 * Four validation kinds, numbered 0 to 3 in declaration order.
 */
using System.Windows.Controls;

namespace BRADEZA.SolviMex.Controls.WPF.ValidationRules
{
    public enum ValidationValues
    {
        IP,
        URL,
        EMAIL,
        IPURL
    }
}
