using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using SOLLATRA.LibCore.MVVM;
using SOLLATRA.LibCore.MVVM.Griding;
using SOLLATRA.LibCore.Toolkit.Views;

namespace SOLLATRA.LibCore.Toolkit.Exemplo
{
    /// <summary>Os comandos do CadWin: Salvar grava, Confirmar grava e fecha, Cancelar fecha.</summary>
    public class CadastroProdutoViewModel : BaseViewModel
    {
        public CadastroProdutoViewModel(Produto produto)
        {
            Produto = produto;
            SalvarCommand = new Comando(Salvar);
            ConfirmarCommand = new Comando(() => { Salvar(); OnRequestClose(true); });
            CancelarCommand = new Comando(() => OnRequestClose(false));
        }

        public Produto Produto { get; }
        public Comando SalvarCommand { get; }
        public Comando ConfirmarCommand { get; }
        public Comando CancelarCommand { get; }

        private void Salvar()
        {
            if (!Dados.Produtos.Contains(Produto))
                Dados.Produtos.Add(Produto);
        }

        // Abre o CadWin com o formulário do produto e devolve o resultado de RequestClose
        public static bool? Abrir(Produto produto, Window? owner)
        {
            var janela = new CadWin { Owner = owner, Title = "Produto" };
            janela.LoadContent(new CadastroProdutoViewModel(produto), new CadastroProduto());
            return janela.ShowDialog();
        }
    }

    /// <summary>
    /// Lista de produtos do MasterView. O exemplo não liga a seleção da grade: Editar e Excluir
    /// agem sobre o último produto.
    /// </summary>
    public class MasterProdutosViewModel : BaseViewModel
    {
        private static readonly ColumnDescriptor ColunaPreco = new()
        {
            FieldName = nameof(Produto.Preco), Header = "Preço", Width = 100, StringFormat = "N2", TextAlignment = TextAlignment.Right
        };

        public MasterProdutosViewModel()
        {
            AdicionarCommand = new Comando(() => CadastroProdutoViewModel.Abrir(Dados.NovoProduto(), owner as Window));
            EditarCommand = new Comando(() =>
            {
                if (Itens.LastOrDefault() is Produto produto)
                    CadastroProdutoViewModel.Abrir(produto, owner as Window);
            });
            ExcluirCommand = new Comando(() =>
            {
                if (Itens.Count > 0)
                    Itens.RemoveAt(Itens.Count - 1);
            });
            // Produto não avisa mudanças: Atualizar relê as linhas depois de uma edição
            AtualizarCommand = new Comando(() => CollectionViewSource.GetDefaultView(Itens).Refresh());
            ImprimirCommand = new Comando(() => FormErro.ShowInfo($"{Itens.Count} produtos enviados para impressão."));
            // Tirar ou repor uma coluna refaz as colunas da grade
            FiltrarCommand = new Comando(() =>
            {
                if (!Colunas.Remove(ColunaPreco))
                    Colunas.Add(ColunaPreco);
            });
        }

        public ObservableCollection<Produto> Itens => Dados.Produtos;

        public ObservableCollection<ColumnDescriptor> Colunas { get; } = new()
        {
            new ColumnDescriptor { FieldName = nameof(Produto.Codigo), Header = "Código", Width = 80, SortOrder = SimpleSortOrder.Descending, SortIndex = 0 },
            new ColumnDescriptor { FieldName = nameof(Produto.Nome), Header = "Nome", Width = 250 },
            ColunaPreco
        };

        public Comando AdicionarCommand { get; }
        public Comando EditarCommand { get; }
        public Comando ExcluirCommand { get; }
        public Comando AtualizarCommand { get; }
        public Comando ImprimirCommand { get; }
        public Comando FiltrarCommand { get; }
    }
}
