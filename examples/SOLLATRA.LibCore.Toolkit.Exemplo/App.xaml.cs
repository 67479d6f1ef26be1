using System.Windows;

namespace SOLLATRA.LibCore.Toolkit.Exemplo
{
    public partial class App : Application
    {
    }
}
