/*
 * Hosts a view model and a UserControl in a dialog: LoadContent sets both and sizes the window,
 * and on Loaded a BaseViewModel data context gets a RequestClose handler that sets DialogResult
 * and closes, so LoadContent must run before the window loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace SOLLATRA.LibCore.Toolkit.Views
{
    /// <summary>
    /// Interação lógica para CadWin.xaml
    /// </summary>
    public partial class CadWin : Window
    {
        public CadWin()
        {
            InitializeComponent();
            this.Loaded += (_, __) =>
            {
                if (this.DataContext is MVVM.BaseViewModel vm)
                    vm.RequestClose += (result) => { this.DialogResult = result; this.Close(); };
            };
        }

        public void LoadContent(object viewModel, UserControl content)
        {
            this.DataContext = viewModel;
            ContentArea.Content = content;

            // Content height is added to the current window height, e.g. 300 + 100 gives 400 for
            // both the limit and the size.
            this.MaxHeight = content.Height + this.Height;
            this.MaxWidth = content.Width;
            this.Height = content.Height + this.Height;
            this.Width = content.Width;

        }

    }
}
