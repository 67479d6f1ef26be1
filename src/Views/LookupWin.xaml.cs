/*
 * Lookup dialog that returns whatever its data context exposes through a property named
 * ItemSelecionado: confirming reads it by reflection into ResultadoSelecionado and closes with
 * DialogResult true only when it is non-null, while finding awaits FiltrarAsync on a
 * BaseLookupViewModel<LookupResult> data context.
 */
using SOLLATRA.LibCore.MVVM;
using System.Reflection;
using System.Windows;

namespace SOLLATRA.LibCore.Toolkit.Views
{
    /// <summary>
    /// Interação lógica para LookupWin.xaml
    /// </summary>
    public partial class LookupWin : Window
    {
        public object ResultadoSelecionado { get; private set; }

        public LookupWin()
        {
            InitializeComponent();
            btConfirm.Click += BtConfirm_Click;
            btCancel.Click += (s, e) => { Close(); };
            cbColumns.SelectedIndex = 0;
        }

        private void BtConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Returns early if the dialog has already been accepted.
            if (DialogResult == true)
                return;

            if (DataContext is null)
                return;

            // Assumindo que o DataContext tem uma propriedade "ItemSelecionado"
            var prop = DataContext.GetType().GetProperty("ItemSelecionado");
            // A data context without that property leaves prop null, so the result stays null and
            // the dialog stays open.
            ResultadoSelecionado = prop?.GetValue(DataContext);

            if (ResultadoSelecionado is null)
                return;

            DialogResult = true;
            this.Close();
        }

        private async void btFind_Click(object sender, RoutedEventArgs e) =>
            await (this.DataContext as BaseLookupViewModel<LookupResult>).FiltrarAsync();


        private void btCancel_Click(object sender, RoutedEventArgs e) {
             // Sets DialogResult false before closing, unlike the constructor's cancel handler,
             // which only closes.
             DialogResult = false;
            this.Close();
        }
    }
}
