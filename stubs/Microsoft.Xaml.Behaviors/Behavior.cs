// Stand-in for Microsoft.Xaml.Behaviors.Behavior<T> of the package Microsoft.Xaml.Behaviors.Wpf (not served):
// the code only derives from it and works through its own attached properties.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Base of a behaviour for elements of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
    }
}
