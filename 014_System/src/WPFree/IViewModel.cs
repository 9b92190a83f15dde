/*
 * Declares a view model contract that is handed its hosting WPF window.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFree
{
    public interface IViewModel
    {
        void SetWindow(Window window);
    }
}
