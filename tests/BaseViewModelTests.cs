/*
 * Checks that a close request from a view model reaches a RequestClose subscriber along with its
 * result.
 */
using SOLLATRA.LibCore.MVVM;

namespace SOLLATRA.LibCore.Toolkit.Tests
{
    public class BaseViewModelTests
    {
        private class CadastroViewModel : BaseViewModel
        {
            public void Confirmar() => OnRequestClose(true);
        }

        // O CadWin assina RequestClose e transforma o resultado no seu DialogResult
        [Fact]
        public void RequestClose_EntregaOResultadoAoAssinante()
        {
            var vm = new CadastroViewModel();
            // Starting from null shows that the handler ran and that it received true rather than
            // a default.
            bool? resultado = null;
            vm.RequestClose += r => resultado = r;

            vm.Confirmar();

            Assert.True(resultado);
        }
    }
}
