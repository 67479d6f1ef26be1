using SOLLATRA.LibCore.Diagnostics;
using SOLLATRA.LibCore.Validate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SOLLATRA.LibCore.Toolkit.Views
{
    /// <summary>
    /// Conteúdo do FormErro, calculado por From a partir da exceção, da validação e do contexto.
    /// Sem tipos WPF. From monta um erro; o ShowCore do FormErro sobrescreve Kind, ExpandDetails e
    /// Suggestions nos outros tipos.
    /// </summary>
    public class ErrorDialogViewModel
    {
        public DateTime Timestamp { get; set; }
        public string Title { get; set; } = string.Empty;
        public string? CorrelationId { get; set; }
        public string? ErrorCode { get; set; }
        public string Summary { get; set; } = string.Empty;
        public List<ValidationMessage> ValidationMessages { get; set; } = new();
        public string? ExceptionMessage { get; set; }
        public string? StackTrace { get; set; }

        // (cabeçalho "Tipo: mensagem", StackTrace) de cada exceção aninhada
        public List<Tuple<string, string?>> InnerExceptions { get; set; } = new();
        public List<KeyValuePair<string, string>> Context { get; set; } = new();
        public NotificationKind Kind { get; set; }
        public bool ExpandDetails { get; set; }
        public List<string> Suggestions { get; set; } = new();

        public static ErrorDialogViewModel From(
            Exception? ex,
            ValidationResult? validation,
            string title,
            string? correlationId,
            string? errorCode,
            IDictionary? context)
        {
            var mensagens = validation?.Mensagens.ToList() ?? new List<ValidationMessage>();

            var vm = new ErrorDialogViewModel
            {
                Timestamp = DateTime.Now,
                Title = title,
                CorrelationId = correlationId,
                ErrorCode = errorCode,
                // Resumo: a mensagem da exceção; sem exceção, a primeira mensagem de validação
                Summary = ex?.Message ?? mensagens.FirstOrDefault()?.Mensagem ?? string.Empty,
                ValidationMessages = mensagens,
                ExceptionMessage = ex?.Message,
                StackTrace = ex?.StackTrace,
                Kind = NotificationKind.Error,
                ExpandDetails = ex != null,
                Suggestions = new List<string>
                {
                    "Tente novamente.",
                    "Se o erro persistir, copie os detalhes e envie ao suporte."
                }
            };

            for (var inner = ex?.InnerException; inner != null; inner = inner.InnerException)
                vm.InnerExceptions.Add(Tuple.Create($"{inner.GetType().Name}: {inner.Message}", inner.StackTrace));

            if (context != null)
                foreach (DictionaryEntry kv in context)
                    vm.Context.Add(new KeyValuePair<string, string>(kv.Key.ToString() ?? string.Empty, kv.Value?.ToString() ?? string.Empty));

            return vm;
        }
    }
}
