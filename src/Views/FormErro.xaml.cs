/*
 * Shows a modal notification window for errors, warnings, information and successes, and lets the
 * user copy a plain-text report of it to the clipboard. Each public Show method folds its message
 * into a ValidationResult where needed and runs ShowCore on the UI thread through OnUi. ShowCore
 * builds an ErrorDialogViewModel, strips technical details for non-error kinds, picks an owner
 * window and blocks in ShowDialog. Copy_Click reads that same view model back from DataContext to
 * build the report.
 */
using SOLLATRA.LibCore.Diagnostics;
using SOLLATRA.LibCore.Validate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace SOLLATRA.LibCore.Toolkit.Views
{
    public partial class FormErro : Window
    {
        public FormErro(ErrorDialogViewModel vm)
        {
            InitializeComponent();
            // The view model becomes the DataContext, and Copy_Click depends on finding it there.
            DataContext = vm;
        }

        /// <summary>
        /// Assigning DialogResult closes the modal window. ShowCore ignores what ShowDialog
        /// returns.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e) => DialogResult = false;

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ErrorDialogViewModel;
            // If the DataContext is not an ErrorDialogViewModel, the button does nothing.
            if (vm == null) return;

            var sb = new StringBuilder();
            // The timestamp is written day first with a 24-hour clock. The code line follows only
            // when CorrelationId or ErrorCode is not blank.
            sb.AppendLine($"[{vm.Timestamp:dd/MM/yyyy HH:mm:ss}] {vm.Title}");
            if (!string.IsNullOrWhiteSpace(vm.CorrelationId))
                sb.AppendLine($"CorrelationId: {vm.CorrelationId}");
            if (!string.IsNullOrWhiteSpace(vm.ErrorCode))
                sb.AppendLine($"Código: {vm.ErrorCode}");
            sb.AppendLine();
            sb.AppendLine(vm.Summary);

            // The comparison with true skips this section both when the list is null and when it
            // is empty. The same pattern guards the inner exceptions and the context below.
            if (vm.ValidationMessages?.Any() == true)
            {
                sb.AppendLine();
                sb.AppendLine("Mensagens de validação:");
                foreach (var m in vm.ValidationMessages) sb.AppendLine(m.ToString());
            }

            if (!string.IsNullOrWhiteSpace(vm.ExceptionMessage))
            {
                sb.AppendLine();
                sb.AppendLine("Exceção:");
                sb.AppendLine(vm.ExceptionMessage);
            }

            if (!string.IsNullOrWhiteSpace(vm.StackTrace))
            {
                sb.AppendLine();
                sb.AppendLine("StackTrace:");
                sb.AppendLine(vm.StackTrace);
            }

            if (vm.InnerExceptions?.Any() == true)
            {
                sb.AppendLine();
                sb.AppendLine("Inner Exceptions:");
                foreach (var inner in vm.InnerExceptions)
                {
                    // Each tuple always prints its first item after "--". Its second item appears
                    // on its own line only when it is not blank.
                    sb.AppendLine($"-- {inner.Item1}");
                    if (!string.IsNullOrWhiteSpace(inner.Item2))
                        sb.AppendLine(inner.Item2);
                }
            }

            if (vm.Context?.Any() == true)
            {
                sb.AppendLine();
                sb.AppendLine("Contexto:");
                foreach (var kv in vm.Context) sb.AppendLine($" - {kv.Key}: {kv.Value}");
            }

            System.Windows.Clipboard.SetText(sb.ToString());
        }

        private static void ShowCore(
            Exception ex,
            ValidationResult? validation,
            string title,
            NotificationKind kind,
            string? correlationId,
            string? errorCode,
            IDictionary? context,
            Window? owner,
            TimeSpan? autoCloseAfter)
        {
            // With no explicit correlation id, the ambient Correlation.Current value is used.
            var vm = ErrorDialogViewModel.From(
                ex,
                validation,
                title,
                correlationId ?? Correlation.Current,
                errorCode,
                context);

            vm.Kind = kind;

            // Fora de Error, não mostrar “Detalhes técnicos”
            if (kind != NotificationKind.Error)
            {
                vm.ExpandDetails = false;
                // Warning, info and success pass a null exception through their Show methods, so
                // their exception text is always cleared here. A stack trace is cleared for every
                // non-error kind, even when an exception is given.
                if (ex == null)
                {
                    vm.ExceptionMessage = null;
                }
                vm.StackTrace = null;
                // Each non-error kind gets one fixed suggestion in place of whatever the view
                // model built. An unknown kind keeps the existing suggestions.
                vm.Suggestions = kind switch
                {
                    NotificationKind.Success => new List<string> { "Operação concluída com sucesso." },
                    NotificationKind.Warning => new List<string> { "Verifique os avisos antes de prosseguir." },
                    NotificationKind.Info => new List<string> { "Informação." },
                    _ => vm.Suggestions
                };
            }

            // Without an explicit owner, the application's main window is used. That can be null
            // when no Application exists.
            var dlg = new FormErro(vm) { Owner = owner ?? Application.Current?.MainWindow };

            // Zero or negative delays are ignored. Only ShowSuccess ever passes a delay.
            if (autoCloseAfter.HasValue && autoCloseAfter.Value > TimeSpan.Zero)
            {
                dlg.Loaded += async (_, __) =>
                {
                    await Task.Delay(autoCloseAfter.Value);
                    // Setting DialogResult is what closes a modal window, and WPF allows it only
                    // while the window is shown as a dialog, so the timer starts in Loaded and
                    // does nothing when the user has already closed it. The await resumes on the
                    // dispatcher, so this assignment runs on the UI thread.
                    if (dlg.IsVisible) dlg.DialogResult = true; // fecha automaticamente
                };
            }

            // This blocks until the window closes, either by the user or by the auto-close timer.
            dlg.ShowDialog();
        }

        /// <summary>Mostra um erro formatado com CorrelationId/ErrorCode/Detalhes.</summary>
        public static void ShowError(Exception? ex = null,
                                     ValidationResult? validation = null,
                                     string title = "Ocorreu um erro",
                                     string? correlationId = null,
                                     string? errorCode = null,
                                     IDictionary? context = null,
                                     Window? owner = null)
        {
            // Only this path uses the Error kind, so exception message, stack trace and details
            // survive. It never auto-closes.
            OnUi(() => ShowCore(ex, validation, title, NotificationKind.Error, correlationId, errorCode, context, owner, null));
        }

        /// <summary>Mostra um aviso (conteúdo resumido, sem detalhes técnicos).</summary>
        public static void ShowWarning(string message,
                                       ValidationResult? validation = null,
                                       IEnumerable<string>? items = null,
                                       string title = "Atenção",
                                       string? correlationId = null,
                                       string? errorCode = null,
                                       IDictionary? context = null,
                                       Window? owner = null)
        {
            // A caller-supplied ValidationResult is added to directly, not copied. A blank message
            // is skipped, but every item in items is added as a warning without a blank check.
            var vr = validation ?? new ValidationResult();
            if (!string.IsNullOrWhiteSpace(message))
                vr.AddMensagem(message, informacao: ValidationMessageType.Aviso);
            if (items != null)
                foreach (var i in items) vr.AddMensagem(i, informacao: ValidationMessageType.Aviso);

            OnUi(() => ShowCore(null, vr, title, NotificationKind.Warning, correlationId, errorCode, context, owner, null));
        }

        /// <summary>Mostra um informativo (conteúdo resumido, sem detalhes técnicos).</summary>
        public static void ShowInfo(string message,
                                    ValidationResult? validation = null,
                                    string title = "Informação",
                                    string? correlationId = null,
                                    string? errorCode = null,
                                    IDictionary? context = null,
                                    Window? owner = null)
        {
            // The message is added at Info level to the caller's result, or to a new one when none
            // is given.
            var vr = validation ?? new ValidationResult();
            if (!string.IsNullOrWhiteSpace(message))
                vr.AddMensagem(message, informacao: ValidationMessageType.Info);

            OnUi(() => ShowCore(null, vr, title, NotificationKind.Info, correlationId, errorCode, context, owner, null));
        }

        /// <summary>Mostra um Sucesso (opcionalmente auto-fecha após N segundos).</summary>
        public static void ShowSuccess(string message = "",
                                       string title = "Sucesso",
                                       ValidationResult? validation = null,
                                       TimeSpan? autoCloseAfter = null,
                                       string? correlationId = null,
                                       string? errorCode = null,
                                       IDictionary? context = null,
                                       Window? owner = null)
        {
            // An empty default message adds nothing, so the dialog then shows only what the given
            // validation result already holds.
            var vr = validation ?? new ValidationResult();
            if (!string.IsNullOrWhiteSpace(message))
                vr.AddMensagem(message, informacao: ValidationMessageType.Info);
            OnUi(() => ShowCore(null, vr, title, NotificationKind.Success, correlationId, errorCode, context, owner, autoCloseAfter));
        }


        // Garante execução na thread da UI
        private static void OnUi(Action a)
        {
            var app = System.Windows.Application.Current;
            // With no Application or dispatcher, for example in a non-WPF host, the action runs
            // inline on the calling thread.
            if (app?.Dispatcher == null) { a(); return; }
            // Invoke is synchronous, so a background caller waits until the dialog closes. Send
            // priority puts the call ahead of other queued dispatcher work.
            if (!app.Dispatcher.CheckAccess())
                app.Dispatcher.Invoke(a, DispatcherPriority.Send);
            else
                a();
        }
    }
}
