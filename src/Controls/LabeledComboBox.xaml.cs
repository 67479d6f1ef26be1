/*
 * Pairs a label with an inner ComboBox in a WPF user control, and exposes the label's final text
 * and font weight as read-only dependency properties. Most setup waits for Loaded. At that point
 * the grid is laid out, PropertyName is inferred from the path bound to SelectedValue, and the
 * inner combo's SelectedValue is bound either to Source.PropertyName or back to this control.
 * ItemsSource, SelectedItem and both paths are then handed to the inner combo, and the label is
 * computed. Before Loaded, the Source, PropertyName and label-input callbacks do nothing, so
 * OnLoaded does that work once. LabelPosition changes re-render at any time.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.ComponentModel;
using SOLLATRA.LibCore.Annotations;
using SOLLATRA.LibCore.Toolkit.Enums;

namespace SOLLATRA.LibCore.Toolkit.Controls
{
    public partial class LabeledComboBox : UserControl
    {
        // APIs públicas do ItemsSource & seleção
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(LabeledComboBox),
                new PropertyMetadata(null));

        /// <summary>
        /// Binds two-way by default, so a plain XAML binding here writes selections back. The path
        /// of that binding is also what DeduzirPropertyNameSePossivel reads to infer PropertyName.
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register(nameof(SelectedValue), typeof(object), typeof(LabeledComboBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)); // default two-way

        /// <summary>
        /// Two-way by default; HookBindingsFixos binds the inner combo's SelectedItem to this
        /// property two-way.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(LabeledComboBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));       // default two-way

        /// <summary>
        /// There is no change callback, so the value is copied to the inner combo only in
        /// HookBindingsFixos during Loaded.
        /// </summary>
        public static readonly DependencyProperty DisplayMemberPathProperty =
            DependencyProperty.Register(nameof(DisplayMemberPath), typeof(string), typeof(LabeledComboBox),
                new PropertyMetadata("Descricao")); // exibição padrão

        /// <summary>
        /// Like DisplayMemberPath, this is copied once on Loaded and not bound.
        /// </summary>
        public static readonly DependencyProperty SelectedValuePathProperty =
            DependencyProperty.Register(nameof(SelectedValuePath), typeof(string), typeof(LabeledComboBox),
                new PropertyMetadata("Id")); // chave padrão

        // ==== PROPRIEDADES REFLECTION / LABEL ====
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register(nameof(PropertyName), typeof(string), typeof(LabeledComboBox),
                new PropertyMetadata(null, OnSourceOrPropertyNameChanged));

        /// <summary>
        /// Source shares its callback with PropertyName, because the inner SelectedValue binding
        /// needs both values.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(object), typeof(LabeledComboBox),
                new PropertyMetadata(null, OnSourceOrPropertyNameChanged));

        /// <summary>
        /// Label, LabelWeightMode and LabelSuffix all feed RecomputeLabel through
        /// OnLabelInputChanged.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(string), typeof(LabeledComboBox),
                new PropertyMetadata(null, OnLabelInputChanged));

        // Override de peso (Auto por padrão) — afeta apenas a Label
        public static readonly DependencyProperty LabelWeightModeProperty =
            DependencyProperty.Register(nameof(LabelWeightMode), typeof(LabelWeightMode), typeof(LabeledComboBox),
                new PropertyMetadata(LabelWeightMode.Auto, OnLabelInputChanged));

        /// <summary>
        /// Defaults to Top. Unlike the other callbacks, its callback runs without an IsLoaded
        /// check.
        /// </summary>
        public static readonly DependencyProperty LabelPositionProperty =
            DependencyProperty.Register(nameof(LabelPosition), typeof(LabelPosition), typeof(LabeledComboBox),
                new PropertyMetadata(LabelPosition.Top, OnLabelPositionChanged));

        /// <summary>
        /// Defaults to ":" and is appended only when the base label text is not blank.
        /// </summary>
        public static readonly DependencyProperty LabelSuffixProperty =
            DependencyProperty.Register(nameof(LabelSuffix), typeof(string), typeof(LabeledComboBox),
                new PropertyMetadata(":", OnLabelInputChanged));

        // ==== COMPUTED (só leitura) ====
        private static readonly DependencyPropertyKey LabelTextComputedPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(LabelTextComputed), typeof(string), typeof(LabeledComboBox),
                new PropertyMetadata(string.Empty));
        /// <summary>
        /// Public identifier for bindings and reads; only this class holds the key needed to write
        /// it.
        /// </summary>
        public static readonly DependencyProperty LabelTextComputedProperty = LabelTextComputedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey LabelFontWeightComputedPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(LabelFontWeightComputed), typeof(FontWeight), typeof(LabeledComboBox),
                new PropertyMetadata(FontWeights.Normal));
        /// <summary>
        /// Stays Normal until RecomputeLabel runs on Loaded.
        /// </summary>
        public static readonly DependencyProperty LabelFontWeightComputedProperty = LabelFontWeightComputedPropertyKey.DependencyProperty;

        public string LabelTextComputed
        {
            get => (string)GetValue(LabelTextComputedProperty);
            // Writing through the private key keeps the property read-only to outside code.
            private set => SetValue(LabelTextComputedPropertyKey, value);
        }

        public FontWeight LabelFontWeightComputed
        {
            get => (FontWeight)GetValue(LabelFontWeightComputedProperty);
            private set => SetValue(LabelFontWeightComputedPropertyKey, value);
        }

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedValue
        {
            get => GetValue(SelectedValueProperty);
            set => SetValue(SelectedValueProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public string DisplayMemberPath
        {
            get => (string)GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }

        public string SelectedValuePath
        {
            get => (string)GetValue(SelectedValuePathProperty);
            set => SetValue(SelectedValuePathProperty, value);
        }

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);
            set => SetValue(PropertyNameProperty, value);
        }

        public object Source
        {
            get => GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public LabelWeightMode LabelWeightMode
        {
            get => (LabelWeightMode)GetValue(LabelWeightModeProperty);
            set => SetValue(LabelWeightModeProperty, value);
        }

        public LabelPosition LabelPosition
        {
            get => (LabelPosition)GetValue(LabelPositionProperty);
            set => SetValue(LabelPositionProperty, value);
        }

        public string LabelSuffix
        {
            get => (string)GetValue(LabelSuffixProperty);
            set => SetValue(LabelSuffixProperty, value);
        }

        // ==== CALLBACKS ====
        private static void OnLabelPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-renders even before Loaded, since RenderizarLayout only rearranges elements
            // created by InitializeComponent.
            if (d is LabeledComboBox c) c.RenderizarLayout();
        }

        private static void OnSourceOrPropertyNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Changes before Loaded are skipped here because OnLoaded performs the same rebinding
            // and label computation afterwards.
            if (d is LabeledComboBox c && c.IsLoaded)
            {
                c.ApplySelectedValueBinding();
                c.RecomputeLabel();
            }
        }

        private static void OnLabelInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabeledComboBox c && c.IsLoaded)
                c.RecomputeLabel();
        }

        public LabeledComboBox()
        {
            InitializeComponent();

            // All binding and label work is deferred to Loaded. By then the XAML-set values and
            // the outer SelectedValue binding are in place.
            Loaded += OnLoaded;

            // The label margin is zeroed only at runtime, so the designer keeps the XAML margin.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Sem margem nas labels no runtime
                label.Margin = new Thickness(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// The order matters. PropertyName must be inferred before ApplySelectedValueBinding and
        /// RecomputeLabel read it, and the outer SelectedValue binding must be read before
        /// ApplySelectedValueBinding may clear it.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Layout conforme posição
            RenderizarLayout();

            // 1) Se não tiver PropertyName, tenta deduzir do binding em SelectedValue (p.ex. "EmpresaId")
            DeduzirPropertyNameSePossivel();

            // 2) Ajusta o binding do SelectedValue do inner combo
            ApplySelectedValueBinding();

            // 3) Binds fixos para ItemsSource/SelectedItem e SelectedValuePath/DisplayMemberPath
            HookBindingsFixos();

            // 4) Calcula label final + peso
            RecomputeLabel();
        }

        // SelectedValue do inner combo vinculado a Source + PropertyName (quando existir)
        private void ApplySelectedValueBinding()
        {
            // Clearing first lets this method run repeatedly, from OnLoaded and from the
            // Source/PropertyName callback, without stacking bindings.
            BindingOperations.ClearBinding(comboBox, Selector.SelectedValueProperty);

            // The direct binding needs both a non-blank PropertyName and a non-null Source;
            // otherwise the inner combo mirrors this control.
            if (!string.IsNullOrWhiteSpace(PropertyName) && Source != null)
            {
                // For example, PropertyName "EmpresaId" binds to Source.EmpresaId. PropertyChanged
                // pushes each selection to Source immediately instead of on focus loss.
                var b = new Binding(PropertyName)
                {
                    Source = Source,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                comboBox.SetBinding(Selector.SelectedValueProperty, b);

                // Propaga pra fora
                BindingOperations.ClearBinding(this, SelectedValueProperty);
                // The caller's binding on this SelectedValue is removed and replaced by one to the
                // inner combo. From then on the control's SelectedValue mirrors the combo, which
                // mirrors Source.
                SetBinding(SelectedValueProperty, new Binding(nameof(SelectedValue))
                {
                    Source = comboBox,
                    Mode = BindingMode.TwoWay
                });
            }
            else
            {
                // SelectedValue segue o que foi ligado ao usercontrol
                var b = new Binding(nameof(SelectedValue))
                {
                    Source = this,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                // In this branch the outer binding on SelectedValue is kept, and the inner combo
                // writes through this control.
                comboBox.SetBinding(Selector.SelectedValueProperty, b);
            }
        }

        /// <summary>
        /// ItemsSource is bound without a mode, so it uses the ItemsSource default; SelectedItem is
        /// explicitly two-way.
        /// </summary>
        private void HookBindingsFixos()
        {
            // Propaga ItemsSource & SelectedItem / InnerPaths
            comboBox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ItemsSource)) { Source = this });
            comboBox.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(SelectedItem)) { Source = this, Mode = BindingMode.TwoWay });

            // These are plain assignments, not bindings, so later changes to the paths do not
            // reach the inner combo.
            comboBox.DisplayMemberPath = DisplayMemberPath;
            comboBox.SelectedValuePath = SelectedValuePath;
        }

        private void DeduzirPropertyNameSePossivel()
        {
            // An explicitly set PropertyName always wins over inference.
            if (!string.IsNullOrWhiteSpace(PropertyName)) return;

            // Returns null when SelectedValue has no binding, and also when its binding is not a
            // plain Binding, such as a MultiBinding.
            var svBinding = BindingOperations.GetBinding(this, SelectedValueProperty);
            var path = svBinding?.Path?.Path; // ex.: "EmpresaId"
            if (path != null)
            {
                // Only the last path segment is kept: "Pedido.EmpresaId" gives "EmpresaId", which
                // is then looked up directly on Source. Setting PropertyName here also raises its
                // change callback.
                var parts = path.Split('.');
                if (parts.Length > 0) PropertyName = parts[parts.Length - 1];
            }
        }

        // ==== LAYOUT ====
        private void RenderizarLayout()
        {
            // Clearing children and definitions first keeps repeated calls from duplicating rows,
            // columns or children.
            mainGrid.Children.Clear();
            mainGrid.RowDefinitions.Clear();
            mainGrid.ColumnDefinitions.Clear();

            if (LabelPosition == LabelPosition.Top)
            {
                // Top layout uses two auto-height rows, with the label above the combo and a fixed
                // total height of 49.
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                Grid.SetRow(label, 0);
                Grid.SetRow(comboBox, 1);

                mainGrid.Children.Add(label);
                mainGrid.Children.Add(comboBox);
                Height = 49;
            }
            else // Left
            {
                // Left layout uses an auto-width label column, with the combo taking the remaining
                // width and a fixed height of 25.
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // Harmoniza tamanhos com o TextBox
                label.VerticalAlignment = VerticalAlignment.Center;
                label.Margin = new Thickness(0, 0, 5, 0);
                comboBox.HorizontalAlignment = HorizontalAlignment.Stretch;

                Grid.SetColumn(label, 0);
                Grid.SetColumn(comboBox, 1);

                mainGrid.Children.Add(label);
                mainGrid.Children.Add(comboBox);
                Height = 25;
            }
        }

        // ==== Label/Peso computed ====
        private void RecomputeLabel()
        {
            // 1) Label final: Label explícita > [InformacaoExibicao] (Header) > PropertyName > string.Empty
            string baseText = Label;

            // Text precedence is an explicit Label, then the InformacaoExibicao Header on Source's
            // property, then PropertyName, then empty. For example, with Label unset, PropertyName
            // "EmpresaId", Header "Empresa", Obrigatorio true and mode Auto, the result is
            // "Empresa:" in Bold.
            if (string.IsNullOrWhiteSpace(baseText) && Source != null && !string.IsNullOrWhiteSpace(PropertyName))
            {
                // Looks up a public instance property by exact name on Source's runtime type; the
                // result is null when there is no such property.
                var prop = Source.GetType().GetProperty(PropertyName);
                if (prop != null)
                {
                    // If the attribute is absent, attr is null: the text falls back to
                    // PropertyName, and Auto yields Normal.
                    var attr = prop.GetCustomAttribute<InformacaoExibicao>();
                    baseText = attr?.Header ?? PropertyName;

                    switch (LabelWeightMode)
                    {
                        case LabelWeightMode.Auto:
                            // In Auto mode, only a required property (Obrigatorio true) is bolded.
                            bool obrigatorio = attr?.Obrigatorio == true;
                            LabelFontWeightComputed = obrigatorio ? FontWeights.Bold : FontWeights.Normal;
                            break;
                        case LabelWeightMode.Normal:
                            LabelFontWeightComputed = FontWeights.Normal;
                            break;
                        case LabelWeightMode.Bold:
                            LabelFontWeightComputed = FontWeights.Bold;
                            break;
                    }
                }
                else
                {
                    // The property was not found on Source, so the raw name is shown and Auto
                    // counts as Normal.
                    baseText = PropertyName;

                    LabelFontWeightComputed = LabelWeightMode switch
                    {
                        LabelWeightMode.Auto or LabelWeightMode.Normal => FontWeights.Normal,
                        LabelWeightMode.Bold => FontWeights.Bold,
                        _ => FontWeights.Normal
                    };
                }
            }
            else if (string.IsNullOrWhiteSpace(baseText))
            {
                // With no text, the suffix is skipped later, so LabelTextComputed becomes empty
                // rather than ":". A Bold mode still sets the weight.
                baseText = string.Empty;

                LabelFontWeightComputed = LabelWeightMode switch
                {
                    LabelWeightMode.Auto or LabelWeightMode.Normal => FontWeights.Normal,
                    LabelWeightMode.Bold => FontWeights.Bold,
                    _ => FontWeights.Normal
                };
            }
            else
            {
                // Label explícita -> respeita somente o override; Auto vira Normal
                LabelFontWeightComputed = LabelWeightMode switch
                {
                    LabelWeightMode.Auto or LabelWeightMode.Normal => FontWeights.Normal,
                    LabelWeightMode.Bold => FontWeights.Bold,
                    _ => FontWeights.Normal
                };
            }

            // 2) Sufixo condicional: só quando houver texto
            LabelTextComputed = (!string.IsNullOrWhiteSpace(baseText) && !string.IsNullOrEmpty(LabelSuffix))
                ? baseText + LabelSuffix
                : (baseText ?? string.Empty);
        }
    }
}
