/*
 * Sample domain classes, in-memory data and helpers for the demo windows. Pedido and Produto carry
 * InformacaoExibicao labels and required flags. Dados holds the company list and the observable
 * product collection that the form, the list and the lookup all read and change.
 * ProdutoLookupViewModel filters that collection by code or by name, and Comando wraps an Action
 * as an ICommand that can always run.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SOLLATRA.LibCore.Annotations;
using SOLLATRA.LibCore.MVVM;

namespace SOLLATRA.LibCore.Toolkit.Exemplo
{
    public class Pedido
    {
        /// <summary>
        /// Marked as required and starts with a fixed sample value.
        /// </summary>
        [InformacaoExibicao(Header = "Cliente", Obrigatorio = true)]
        public string Cliente { get; set; } = "Maria";

        /// <summary>
        /// Starts at 1, the Id of the first entry in Dados.Empresas.
        /// </summary>
        [InformacaoExibicao(Header = "Empresa")]
        public int? EmpresaId { get; set; } = 1;

        /// <summary>
        /// Stays null until a product is chosen; the error demo passes it into the dialog context
        /// as it is.
        /// </summary>
        [InformacaoExibicao(Header = "Produto")]
        public int? ProdutoId { get; set; }
    }

    public class Empresa
    {
        public int Id { get; set; }
        public string Descricao { get; set; } = string.Empty;
    }

    public class Produto
    {
        [InformacaoExibicao(Header = "Código")]
        public int Codigo { get; set; }

        [InformacaoExibicao(Header = "Nome", Obrigatorio = true)]
        public string Nome { get; set; } = string.Empty;

        [InformacaoExibicao(Header = "Preço")]
        public decimal Preco { get; set; }
    }

    // Os dados do exemplo, em memória
    public static class Dados
    {
        public static List<Empresa> Empresas { get; } = new()
        {
            new Empresa { Id = 1, Descricao = "Matriz" },
            new Empresa { Id = 2, Descricao = "Filial" }
        };

        /// <summary>
        /// An ObservableCollection, so bound lists see items added by Salvar and removed by
        /// ExcluirCommand, though not changes to a product's own properties. NovoProduto numbers
        /// from the highest Codigo here: with these three items the next code is 4, and on an empty
        /// list DefaultIfEmpty yields 0, so the next code is 1.
        /// </summary>
        public static ObservableCollection<Produto> Produtos { get; } = new()
        {
            new Produto { Codigo = 1, Nome = "Café", Preco = 18.9m },
            new Produto { Codigo = 2, Nome = "Café descafeinado", Preco = 22.5m },
            new Produto { Codigo = 3, Nome = "Açúcar", Preco = 5.49m }
        };

        // Um produto ainda não gravado, com o próximo código
        public static Produto NovoProduto() => new() { Codigo = Produtos.Select(p => p.Codigo).DefaultIfEmpty().Max() + 1 };
    }

    /// <summary>
    /// O Lookup o cria com as strings de Campos (botão "...") ou sem argumentos (busca digitada).
    /// </summary>
    public class ProdutoLookupViewModel : BaseLookupViewModel<LookupResult>
    {
        /// <summary>
        /// Used for a typed search. The base receives an empty Campos array, so CampoSelecionado
        /// starts as null.
        /// </summary>
        public ProdutoLookupViewModel() { }

        /// <summary>
        /// Receives the field names offered in the search window; the first one becomes the
        /// selected field.
        /// </summary>
        public ProdutoLookupViewModel(params string[] campos) : base(campos) { }

        /// <summary>
        /// Only the field name "Codigo" compares the code as text for an exact match. Any other
        /// field, including an empty one, does a case-insensitive substring search on Nome: "café"
        /// matches codes 1 and 2, and empty text matches every product. The whole Produto goes into
        /// Selecionado.
        /// </summary>
        protected override Task<IEnumerable<LookupResult>> ConsultarAsync(string campo, string valor) =>
            Task.FromResult(Dados.Produtos
                .Where(p => campo == "Codigo"
                    ? p.Codigo.ToString() == valor
                    : p.Nome.Contains(valor, System.StringComparison.OrdinalIgnoreCase))
                .Select(p => new LookupResult { ID = p.Codigo, Descricao = p.Nome, Selecionado = p }));
    }

    public class Comando : ICommand
    {
        private readonly System.Action _acao;

        public Comando(System.Action acao) => _acao = acao;

        /// <summary>
        /// CanExecute is always true, so there is no change to announce, and subscribers are
        /// ignored.
        /// </summary>
        public event System.EventHandler? CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object? parameter) => true;

        /// <summary>
        /// The command parameter is ignored.
        /// </summary>
        public void Execute(object? parameter) => _acao();
    }
}
