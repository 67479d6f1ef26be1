using System.Windows.Controls;

namespace SOLLATRA.LibCore.Toolkit.Views
{
    /// <summary>
    /// Interação lógica para ToolbarMasterView.xaml
    /// </summary>
    public partial class ToolbarMasterView : UserControl
    {
        /// <summary>
        /// Layout only; no button gets a handler in this class.
        /// </summary>
        public ToolbarMasterView()
        {
            InitializeComponent();
        }
    }
}
