/*
 * Demo window whose button handlers show each kind of FormErro notification and open the product
 * form and the product list. One Pedido instance is both the window's DataContext and the source
 * of the context values sent with the error dialog, so the dialog shows the order's current
 * values.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SOLLATRA.LibCore.Toolkit.Views;

namespace SOLLATRA.LibCore.Toolkit.Exemplo
{
    public partial class MainWindow : Window
    {
        private readonly Pedido _pedido = new();

        public MainWindow()
        {
            InitializeComponent();
            DataContext = _pedido;
        }

        private void Erro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                try { throw new TimeoutException("O servidor não respondeu."); }
                catch (Exception inner) { throw new InvalidOperationException("Não foi possível salvar o pedido.", inner); }
            }
            catch (Exception ex)
            {
                // The outer exception carries the TimeoutException as its InnerException, so the
                // dialog has a nested exception to list. The context adds the order's client and
                // product id, and ProdutoId may still be null.
                FormErro.ShowError(ex, errorCode: "PED-001", owner: this,
                    context: new Dictionary<string, object?> { ["Cliente"] = _pedido.Cliente, ["Produto"] = _pedido.ProdutoId });
            }
        }

        private void Aviso_Click(object sender, RoutedEventArgs e) =>
            FormErro.ShowWarning("Revise o pedido.", items: new[] { "Informe o produto.", "Confira a empresa." }, owner: this);

        private void Sucesso_Click(object sender, RoutedEventArgs e) =>
            FormErro.ShowSuccess("Pedido salvo. Esta janela fecha em 3 segundos.", autoCloseAfter: TimeSpan.FromSeconds(3), owner: this);

        private void Cadastro_Click(object sender, RoutedEventArgs e)
        {
            // Abrir returns the ShowDialog result. After Confirmar the title reads "Exemplo
            // (cadastro: True)", and a null result leaves the parentheses with nothing after the
            // colon.
            var resultado = CadastroProdutoViewModel.Abrir(Dados.NovoProduto(), this);
            Title = $"Exemplo (cadastro: {resultado})";
        }

        /// <summary>
        /// Show is modeless. Each list gets a new view model, but its Itens is the shared
        /// Dados.Produtos, so additions and removals made elsewhere appear in it.
        /// </summary>
        private void Produtos_Click(object sender, RoutedEventArgs e) =>
            new MasterView { Owner = this, Title = "Produtos", DataContext = new MasterProdutosViewModel() }.Show();
    }
}
