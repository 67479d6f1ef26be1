/*
 * Tests the lookup base class through a derived view model over three fixed products. One test
 * creates it by reflection with no arguments and calls CarregarAsync directly. The other passes
 * field names and searches through FiltrarAsync, using the selected field and the typed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SOLLATRA.LibCore.MVVM;

namespace SOLLATRA.LibCore.Toolkit.Tests
{
    /// <summary>View model de Lookup sobre uma lista em memória, como o chamador escreve.</summary>
    public class ProdutoLookupViewModel : BaseLookupViewModel<LookupResult>
    {
        /// <summary>
        /// Tuples stand in for entities. Each one ends up in Selecionado, so the test can cast it
        /// back and compare its code with the ID.
        /// </summary>
        private static readonly (int Codigo, string Nome)[] Produtos =
        {
            (1, "Café"), (2, "Café descafeinado"), (3, "Açúcar")
        };

        public ProdutoLookupViewModel() { }

        public ProdutoLookupViewModel(params string[] campos) : base(campos) { }

        /// <summary>
        /// "Codigo" matches the code exactly as text, and any other field searches Nome
        /// case-insensitively. So "café" finds 1 and 2, and "Leite" finds nothing.
        /// </summary>
        protected override Task<IEnumerable<LookupResult>> ConsultarAsync(string campo, string valor) =>
            Task.FromResult(Produtos
                .Where(p => campo == "Codigo" ? p.Codigo.ToString() == valor : p.Nome.Contains(valor, StringComparison.OrdinalIgnoreCase))
                .Select(p => new LookupResult { ID = p.Codigo, Descricao = p.Nome, Selecionado = p }));
    }

    public class LookupViewModelTests
    {
        // Como o Lookup.BuscarEPreencherAsync: construtor sem argumentos e CarregarAsync
        [Theory]
        [InlineData("Codigo", "2", new[] { 2 })]
        [InlineData("Nome", "café", new[] { 1, 2 })]
        [InlineData("Nome", "Leite", new int[0])]
        public async Task CarregarAsync_SubstituiItensPeloResultadoDaConsulta(string campo, string valor, int[] ids)
        {
            // With no arguments, Activator picks the parameterless constructor.
            var vm = (BaseLookupViewModel<LookupResult>)Activator.CreateInstance(typeof(ProdutoLookupViewModel))!;
            var anteriores = vm.Itens;
            var alteradas = new List<string?>();
            vm.PropertyChanged += (_, e) => alteradas.Add(e.PropertyName);

            await vm.CarregarAsync(campo, valor);

            Assert.Equal(ids, vm.Itens.Select(i => i.ID!.Value));
            Assert.All(vm.Itens, i => Assert.Equal(i.ID, (((int Codigo, string Nome))i.Selecionado!).Codigo));
            // CarregarAsync replaces the collection instead of filling it. The reference changes
            // and PropertyChanged names Itens, even when there are no matches and the new
            // collection is empty.
            Assert.NotSame(anteriores, vm.Itens);
            Assert.Contains(nameof(vm.Itens), alteradas);
        }

        // Como o Lookup.ExecutarBuscaCompleta: Campos como argumentos e o LookupWin pesquisando
        [Fact]
        public async Task FiltrarAsync_UsaCampoEscolhidoETextoPesquisado()
        {
            string[] campos = { "Nome", "Codigo" };
            // The field names reach the params constructor, and CampoSelecionado starts at the
            // first of them, "Nome".
            var vm = (BaseLookupViewModel<LookupResult>)Activator.CreateInstance(typeof(ProdutoLookupViewModel), campos)!;
            Assert.Equal(campos, vm.Campos);
            Assert.Equal("Nome", vm.CampoSelecionado);

            // Switching to Codigo turns "3" into an exact code match, so only Açúcar comes back.
            vm.CampoSelecionado = "Codigo";
            vm.TextoPesquisa = "3";
            await vm.FiltrarAsync();

            var item = Assert.Single(vm.Itens);
            Assert.Equal("Açúcar", item.Descricao);
        }
    }
}
