/*
 * Tests ErrorDialogViewModel.From with and without an exception, and the default type used by
 * ValidationResult.AddMensagem. A helper actually throws a two-level exception so that stack
 * traces are filled in. The tests then check how the summary, the details, the inner exception
 * list and the context are derived from the inputs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SOLLATRA.LibCore.Toolkit.Views;
using SOLLATRA.LibCore.Diagnostics;
using SOLLATRA.LibCore.Validate;

namespace SOLLATRA.LibCore.Toolkit.Tests
{
    public class ErrorDialogViewModelTests
    {
        /// <summary>
        /// Throwing and catching, instead of only constructing, fills StackTrace on both
        /// exceptions. The outer ApplicationException wraps the InvalidOperationException as its
        /// only inner exception.
        /// </summary>
        private static Exception Lancar()
        {
            try
            {
                try { throw new InvalidOperationException("Falha no banco"); }
                catch (Exception inner) { throw new ApplicationException("Não foi possível salvar", inner); }
            }
            catch (Exception ex) { return ex; }
        }

        [Fact]
        public void From_MontaResumoMensagensExcecoesInternasEContexto()
        {
            var validacao = new ValidationResult();
            validacao.AddMensagem("CNPJ inválido", informacao: ValidationMessageType.Aviso);
            // The null value must become an empty string in Context, and 42 becomes "42" through
            // ToString.
            IDictionary contexto = new Dictionary<string, object?> { ["Pedido"] = 42, ["Cliente"] = null };

            var vm = ErrorDialogViewModel.From(Lancar(), validacao, "Ocorreu um erro", "abc-123", "E042", contexto);

            Assert.Equal("Ocorreu um erro", vm.Title);
            Assert.Equal("abc-123", vm.CorrelationId);
            Assert.Equal("E042", vm.ErrorCode);
            // Summary comes from the outer exception's message even though a validation message is
            // also present.
            Assert.Equal("Não foi possível salvar", vm.Summary);
            Assert.Equal("Não foi possível salvar", vm.ExceptionMessage);
            Assert.False(string.IsNullOrWhiteSpace(vm.StackTrace));
            Assert.Equal(new[] { "Aviso: CNPJ inválido" }, vm.ValidationMessages.Select(m => m.ToString()));
            // The chain walk starts at the InnerException, so only the inner exception is listed.
            // The outer one is reported through ExceptionMessage and StackTrace.
            var inner = Assert.Single(vm.InnerExceptions);
            Assert.Equal("InvalidOperationException: Falha no banco", inner.Item1);
            Assert.False(string.IsNullOrWhiteSpace(inner.Item2));
            Assert.Equal(new[] { KeyValuePair.Create("Pedido", "42"), KeyValuePair.Create("Cliente", "") }, vm.Context);
            Assert.Equal(NotificationKind.Error, vm.Kind);
            Assert.True(vm.ExpandDetails);
            Assert.NotEmpty(vm.Suggestions);
            // Timestamp is local time, so the check compares it with DateTime.Now and allows a
            // margin of one minute.
            Assert.True(DateTime.Now - vm.Timestamp < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void From_SemExcecao_ResumoVemDaPrimeiraMensagemESemDetalhes()
        {
            var validacao = new ValidationResult();
            validacao.AddMensagem("Verifique o pedido", informacao: ValidationMessageType.Aviso);
            validacao.AddMensagem("Falta o CEP", informacao: ValidationMessageType.Aviso);

            // With no exception, Summary falls back to the first validation message, the exception
            // fields stay null and the details start collapsed.
            var vm = ErrorDialogViewModel.From(null, validacao, "Atenção", null, null, null);

            Assert.Equal("Verifique o pedido", vm.Summary);
            Assert.Equal(2, vm.ValidationMessages.Count);
            Assert.Null(vm.ExceptionMessage);
            Assert.Null(vm.StackTrace);
            Assert.Empty(vm.InnerExceptions);
            Assert.Empty(vm.Context);
            Assert.False(vm.ExpandDetails);
        }

        [Fact]
        public void AddMensagem_GuardaTipoETexto_PadraoErro()
        {
            var validacao = new ValidationResult();
            // The second call omits the type, so it defaults to Erro and ToString gives "Erro:
            // Nome obrigatório".
            validacao.AddMensagem("Salvo", informacao: ValidationMessageType.Info);
            validacao.AddMensagem("Nome obrigatório");

            Assert.Collection(validacao.Mensagens,
                m => { Assert.Equal(ValidationMessageType.Info, m.Tipo); Assert.Equal("Salvo", m.Mensagem); },
                m => { Assert.Equal(ValidationMessageType.Erro, m.Tipo); Assert.Equal("Erro: Nome obrigatório", m.ToString()); });
        }
    }
}
