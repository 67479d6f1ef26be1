// Substituto da DevExpress (nenhum registro a serve aqui): mapeia o namespace XAML da grade
// para DevExpress.Xpf.Grid, como a biblioteca real faz, para que MasterView.xaml compile.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]
