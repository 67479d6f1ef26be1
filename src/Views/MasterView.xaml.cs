/*
 * Main window that, on each activation, sets its BaseViewModel data context's owner to itself, so
 * the view model refers to this window.
 */
using SOLLATRA.LibCore.MVVM;
using System.Windows;

namespace SOLLATRA.LibCore.Toolkit.Views
{
    /// <summary>
    /// Interação lógica para MasterView.xaml
    /// </summary>
    public partial class MasterView : Window
    {
        public MasterView()
        {
            InitializeComponent();
        }

        private void Window_Activated(object sender, System.EventArgs e)
        {
            (DataContext as BaseViewModel).owner = this;
        }
    }
}
