using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace SOLLATRA.LibCore.MVVM
{
    /// <summary>
    /// Base do view model de Lookup do chamador. O Lookup o cria a partir de ViewModelType, com as
    /// strings de Campos como argumentos do construtor (botão "...") ou sem nenhum (busca
    /// digitada), então a classe derivada declara os dois construtores. A classe derivada fornece
    /// a consulta; o LookupWin mostra Campos, CampoSelecionado, TextoPesquisa e Itens.
    /// </summary>
    public abstract class BaseLookupViewModel<T> : BaseViewModel
    {
        private ObservableCollection<T> _itens = new();
        private T? _itemSelecionado;
        private string? _campoSelecionado;
        private string? _textoPesquisa;

        protected BaseLookupViewModel(params string[] campos)
        {
            Campos = campos;
            _campoSelecionado = campos.FirstOrDefault();
        }

        // Campos oferecidos no LookupWin para a pesquisa
        public IReadOnlyList<string> Campos { get; }

        public string? CampoSelecionado
        {
            get => _campoSelecionado;
            set => SetProperty(ref _campoSelecionado, value);
        }

        public string? TextoPesquisa
        {
            get => _textoPesquisa;
            set => SetProperty(ref _textoPesquisa, value);
        }

        public ObservableCollection<T> Itens
        {
            get => _itens;
            private set => SetProperty(ref _itens, value);
        }

        public T? ItemSelecionado
        {
            get => _itemSelecionado;
            set => SetProperty(ref _itemSelecionado, value);
        }

        // Os registros cujo campo corresponde ao valor
        protected abstract Task<IEnumerable<T>> ConsultarAsync(string campo, string valor);

        public async Task CarregarAsync(string campo, string valor) =>
            Itens = new ObservableCollection<T>(await ConsultarAsync(campo, valor));

        // Pesquisa do LookupWin: campo escolhido e texto digitado
        public Task FiltrarAsync() => CarregarAsync(CampoSelecionado ?? string.Empty, TextoPesquisa ?? string.Empty);
    }
}
