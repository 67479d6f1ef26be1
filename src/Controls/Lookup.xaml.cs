/*
 * Implements a WPF lookup field that lets the user pick a record by key or by description, shows
 * it in ID and Descricao, and exposes the picked object as SelectedEntity. Text typed in either
 * box is resolved on lost focus through a view model created from ViewModelType: a single match
 * fills the fields, several matches open LookupWin for a choice, and no match clears them. The
 * search button opens LookupWin directly. A header label sits above or beside the edit area
 * according to LabelPosition, and its text and weight come from Label or from the
 * InformacaoExibicao attribute of PropertyName on Source. On Loaded the layout is built,
 * PropertyName is inferred from the ID or Descricao binding if it is empty, and then the label is
 * refreshed.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using SOLLATRA.LibCore.Annotations;
using SOLLATRA.LibCore.MVVM;
using SOLLATRA.LibCore.Toolkit.Enums;
using SOLLATRA.LibCore.Toolkit.Views;

namespace SOLLATRA.LibCore.Toolkit.Controls
{
    [ToolboxItem(true)]
    [Description("Controle Lookup para seleção de registros por chave e descrição, com label automático compatível com LabeledComboBox.")]
    public partial class Lookup : UserControl
    {
        /// <summary>
        /// Holds the view model of the latest search. Each search replaces it with a new instance
        /// created from ViewModelType.
        /// </summary>
        private BaseLookupViewModel<LookupResult>? _lookupVm;

        // === Dependency Properties ===

        public static readonly DependencyProperty IDProperty =
            DependencyProperty.Register(
                nameof(ID),
                typeof(int?),
                typeof(Lookup),
                new PropertyMetadata(null));

        public static readonly DependencyProperty DescricaoProperty =
            DependencyProperty.Register(
                nameof(Descricao),
                typeof(string),
                typeof(Lookup),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty CamposProperty =
            DependencyProperty.Register(
                nameof(Campos),
                typeof(string[]),
                typeof(Lookup),
                new PropertyMetadata(null));

        /// <summary>
        /// Source, PropertyName and Label all recompute the header text and weight whenever they
        /// change, so the label follows runtime changes, not just the state at Loaded.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(
                nameof(Source),
                typeof(object),
                typeof(Lookup),
                new PropertyMetadata(null, OnLabelRelatedChanged));

        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register(
                nameof(PropertyName),
                typeof(string),
                typeof(Lookup),
                new PropertyMetadata(null, OnLabelRelatedChanged));

        /// <summary>
        /// Registered under the name Label, which is the CLR property that wraps it. When it is
        /// set, it takes priority over any header taken from Source metadata.
        /// </summary>
        public static readonly DependencyProperty LabelOverrideProperty =
            DependencyProperty.Register(
                nameof(Label),
                typeof(string),
                typeof(Lookup),
                new PropertyMetadata(null, OnLabelRelatedChanged));

        /// <summary>
        /// Changing the position rebuilds the whole grid layout instead of only moving the label.
        /// </summary>
        public static readonly DependencyProperty LabelPositionProperty =
            DependencyProperty.Register(
                nameof(LabelPosition),
                typeof(LabelPosition),
                typeof(Lookup),
                new PropertyMetadata(LabelPosition.Top, OnLabelPositionChanged));

        public static readonly DependencyProperty SelectedEntityProperty =
             DependencyProperty.Register(
                 nameof(SelectedEntity),
                 typeof(object),
                 typeof(Lookup),
                 new PropertyMetadata(null));

        // === Propriedades ===

        public string CampoChave { get; set; }

        /// <summary>
        /// CampoChave and CampoDescricao are the field names passed to CarregarAsync when the key
        /// or description box loses focus. They must be set for those searches to make sense.
        /// </summary>
        public string CampoDescricao { get; set; }

        /// <summary>
        /// Must be a type that can be cast to BaseLookupViewModel&lt;LookupResult&gt; and
        /// constructed by Activator. While it is null, every search returns without doing anything.
        /// </summary>
        public Type ViewModelType { get; set; }

        public int? ID { get => (int?)GetValue(IDProperty); set => SetValue(IDProperty, value); }
        public string Descricao { get => (string)GetValue(DescricaoProperty); set => SetValue(DescricaoProperty, value); }
        public string[]? Campos { get => (string[]?)GetValue(CamposProperty); set => SetValue(CamposProperty, value); }
        public object? Source { get => GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public string? PropertyName { get => (string?)GetValue(PropertyNameProperty); set => SetValue(PropertyNameProperty, value); }
        public string? Label { get => (string?)GetValue(LabelOverrideProperty); set => SetValue(LabelOverrideProperty, value); }
        public LabelPosition LabelPosition { get => (LabelPosition)GetValue(LabelPositionProperty); set => SetValue(LabelPositionProperty, value); }
        public object? SelectedEntity { get => GetValue(SelectedEntityProperty); set => SetValue(SelectedEntityProperty, value); }

        /// <summary>
        /// Raised after a record is chosen through the search button dialog. The lost-focus search
        /// path does not raise it.
        /// </summary>
        public event EventHandler? LookupRequested;

        // === Construtor ===

        public Lookup()
        {
            InitializeComponent();
            // The layout and label work waits for Loaded, so bindings set in XAML are in place
            // when PropertyName is inferred from them.
            Loaded += OnLoaded;
        }

        // === Eventos de UI ===

        private void btSearch_Click(object sender, RoutedEventArgs e)
        {
            ExecutarBuscaCompleta();
        }

        /// <summary>
        /// async void is required by the event handler signature. Blank text skips the search, so
        /// tabbing through an empty box leaves the current selection unchanged.
        /// </summary>
        private async void tbIdValue_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(tbIdValue.Text))
                await BuscarEPreencherAsync(CampoChave!, tbIdValue.Text);
        }

        private async void tbDescValue_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(tbDescValue.Text))
                await BuscarEPreencherAsync(CampoDescricao!, tbDescValue.Text);
        }


        // === Métodos de Label ===

        private static void OnLabelPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Lookup ctrl)
                ctrl.RenderizarLayout();
        }

        private static void OnLabelRelatedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Lookup ctrl)
                ctrl.AtualizarInformacaoExibicao();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            RenderizarLayout();
            // Inference runs before the label refresh so the header can use an inferred name.
            // Setting PropertyName also fires OnLabelRelatedChanged, and the explicit call that
            // follows covers the case where nothing was inferred.
            DeduzirPropertyNameSeNecessario();
            AtualizarInformacaoExibicao();
        }

        // === Layout ===

        private void RenderizarLayout()
        {
            // Clearing the children and the row and column definitions first lets this method run
            // again, on a position change, without stacking duplicate rows or children.
            mainGrid.Children.Clear();
            mainGrid.RowDefinitions.Clear();
            mainGrid.ColumnDefinitions.Clear();

            if (LabelPosition == LabelPosition.Top)
            {
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Grid.SetRow(label, 0);
                Grid.SetRow(editGrid, 1);
                mainGrid.Children.Add(label);
                mainGrid.Children.Add(editGrid);
                Height = 49;
            }
            else // LabelPosition.Left
            {
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // The label column sizes to its content, and the star column gives all the
                // remaining width to the edit area.
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                label.VerticalAlignment = VerticalAlignment.Center;
                label.Margin = new Thickness(0, 0, 5, 0);
                Grid.SetColumn(label, 0);
                Grid.SetColumn(editGrid, 1);
                mainGrid.Children.Add(label);
                mainGrid.Children.Add(editGrid);
                Height = 25;
            }

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                label.Margin = LabelPosition == LabelPosition.Top ? new Thickness(0, 0, 0, 0) : new Thickness(0, 0, 5, 0);
            }
        }

        private void DeduzirPropertyNameSeNecessario()
        {
            if (!string.IsNullOrWhiteSpace(PropertyName))
                return;

            // The ID binding takes precedence. Descricao is checked only when ID has no binding
            // with a path.
            if (TryGetBindingPath(this, IDProperty, out var idPath))
            {
                PropertyName = idPath;
                return;
            }

            if (TryGetBindingPath(this, DescricaoProperty, out var descPath))
            {
                PropertyName = descPath;
            }
        }

        private static bool TryGetBindingPath(DependencyObject target, DependencyProperty dp, out string path)
        {
            path = "";
            Binding? binding = BindingOperations.GetBinding(target, dp);
            string? rawPath = binding?.Path?.Path;

            if (rawPath != null)
            {
                // Only the last segment is kept, because it is looked up as a property name on
                // Source. For example, a path of Cliente.ID yields ID.
                var segments = rawPath.Split('.');
                if (segments.Length > 0)
                {
                    path = segments[^1];
                    return true;
                }
            }

            return false;
        }

        private void AtualizarInformacaoExibicao()
        {
            string headerText;
            FontWeight fontWeight = FontWeights.Normal;

            // Header priority is the explicit Label, then the property metadata on Source, then
            // the bare PropertyName, then the text Lookup. Only the metadata case can make the
            // label bold.
            if (!string.IsNullOrWhiteSpace(Label))
            {
                headerText = Label;
            }
            else if (Source != null && !string.IsNullOrWhiteSpace(PropertyName))
            {
                // Example: PropertyName ClienteId whose attribute has Header Cliente and
                // Obrigatorio true gives the label text Cliente: in bold. Without the attribute it
                // gives ClienteId: in normal weight.
                PropertyInfo? prop = Source.GetType().GetProperty(PropertyName);
                if (prop != null)
                {
                    var attr = prop.GetCustomAttribute<InformacaoExibicao>();
                    headerText = attr?.Header ?? PropertyName;
                    if (attr?.Obrigatorio == true)
                        fontWeight = FontWeights.Bold;
                }
                else
                {
                    headerText = PropertyName;
                }
            }
            else
            {
                headerText = !string.IsNullOrWhiteSpace(PropertyName)
                    ? PropertyName
                    : "Lookup";
            }

            // A colon is appended to any non-blank header. A blank header leaves the label empty,
            // with no stray colon.
            label.Content = string.IsNullOrWhiteSpace(headerText) ? "" : $"{headerText}:";
            label.FontWeight = fontWeight;
        }

        private void ExecutarBuscaCompleta()
        {
            if (ViewModelType == null)
                return;

            // Campos is passed to the constructor here, unlike the lost-focus search, so the
            // dialog view model can be configured with the fields to show.
            _lookupVm = (BaseLookupViewModel<LookupResult>)Activator.CreateInstance(ViewModelType, this.Campos);

            var formLookup = new LookupWin
            {
                DataContext = _lookupVm
            };

            // ShowDialog blocks until the window closes. The fields change only when it returns
            // true and ResultadoSelecionado is a LookupResult, so a cancelled dialog keeps the
            // previous values.
            var resultado = formLookup.ShowDialog();
            if (resultado == true && formLookup.ResultadoSelecionado is LookupResult selecionado)
            {
                ID = selecionado.ID;
                Descricao = selecionado.Descricao;
                SelectedEntity = selecionado.Selecionado;

                LookupRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        private async Task BuscarEPreencherAsync(string campo, string valor)
        {
            if (ViewModelType == null)
                return;

            _lookupVm = (BaseLookupViewModel<LookupResult>)Activator.CreateInstance(ViewModelType);

            // CarregarAsync fills Itens by filtering on the given field and value. The number of
            // items then decides between direct fill, dialog and clearing.
            await _lookupVm.CarregarAsync(campo, valor);

            // Exactly one match is applied without asking the user. For example, typing 15 in the
            // key box when only record 15 matches fills ID, Descricao and SelectedEntity at once.
            if (_lookupVm.Itens.Count == 1)
            {
                ID = _lookupVm.Itens[0].ID;
                Descricao = _lookupVm.Itens[0].Descricao;
                SelectedEntity = _lookupVm.Itens[0].Selecionado;
            }
            else if (_lookupVm.Itens.Count > 1)
            {
                // The dialog reuses the view model that already holds the loaded items, so the
                // user chooses among the matches found for the typed value.
                var formLookup = new LookupWin
                {
                    DataContext = _lookupVm
                };

                var resultado = formLookup.ShowDialog();
                if (resultado == true && formLookup.ResultadoSelecionado is LookupResult selecionado)
                {
                    ID = selecionado.ID;
                    Descricao = selecionado.Descricao;
                    SelectedEntity = selecionado.Selecionado;
                }
            }
            else
            {
                // No match resets all three values, so stale data from an earlier selection does
                // not remain next to text that was not found.
                ID = null;
                Descricao = string.Empty;
                SelectedEntity = null;
            }
        }
    }
}
