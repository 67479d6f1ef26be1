/*
 * Code-behind of the product form control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace SOLLATRA.LibCore.Toolkit.Exemplo
{
    public partial class CadastroProduto : UserControl
    {
        public CadastroProduto()
        {
            InitializeComponent();
        }
    }
}
