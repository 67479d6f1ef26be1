/*
 * Pairs a label with a TextBox named InputBox in a WPF user control. On Loaded it lays out the
 * grid and infers PropertyName from the last segment of the Text binding path. It then sets the
 * label from Label or from the InformacaoExibicao attribute on Source's property, and binds
 * InputBox.Text two-way directly to Source.PropertyName. Label inputs are read only on Loaded;
 * LabelPosition is the only property with a callback that re-renders.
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
    public partial class LabeledTextBox : UserControl
    {
        // =======================
        // PROPRIEDADE TEXT
        // =======================
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                nameof(Text),
                typeof(string),
                typeof(LabeledTextBox),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnTextChanged));

        /// <summary>
        /// Two-way by default. Its binding path is what OnLoaded uses to infer PropertyName.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// PropertyName and Source have no change callbacks, so values set after Loaded are not
        /// applied.
        /// </summary>
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register(nameof(PropertyName), typeof(string), typeof(LabeledTextBox));

        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(object), typeof(LabeledTextBox));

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
        /// <summary>
        /// These are plain CLR properties without change notification. They are written only by
        /// AtualizarInformacaoExibicao, which also pushes them into the label directly.
        /// </summary>
        public string LabelText { get; private set; } = "";
        public FontWeight LabelWeight { get; private set; } = FontWeights.Normal;
        /// <summary>
        /// Although the field is named LabelOverrideProperty, the property is registered as
        /// "Label".
        /// </summary>
        public static readonly DependencyProperty LabelOverrideProperty =
            DependencyProperty.Register(nameof(Label), typeof(string), typeof(LabeledTextBox));

        public static readonly DependencyProperty LabelPositionProperty =
            DependencyProperty.Register(
                nameof(LabelPosition),
                typeof(LabelPosition),
                typeof(LabeledTextBox),
                new PropertyMetadata(LabelPosition.Top, OnLabelPositionChanged));

        public LabelPosition LabelPosition
        {
            get => (LabelPosition)GetValue(LabelPositionProperty);
            set => SetValue(LabelPositionProperty, value);
        }

        public string Label
        {
            get => (string)GetValue(LabelOverrideProperty);
            set => SetValue(LabelOverrideProperty, value);
        }

        private static void OnLabelPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-renders whenever the value changes, including before Loaded.
            if (d is LabeledTextBox ltb)
                ltb.RenderizarLayout();
        }
        public LabeledTextBox()
        {
            InitializeComponent();
            // Label computation and the InputBox binding wait for Loaded, when XAML values and
            // bindings are set.
            Loaded += OnLoaded;

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Não usar em designer para evitar problemas no XAML
                label.Margin = new Thickness(0, 0, 0, 0);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            RenderizarLayout();

            // An explicit PropertyName is kept; otherwise it comes from the Text binding path.
            if (string.IsNullOrWhiteSpace(PropertyName))
            {
                var textBinding = BindingOperations.GetBinding(this, TextProperty);
                if (textBinding != null && textBinding.Path?.Path is not null)
                {
                    // For example, the path "Cliente.Nome" gives PropertyName "Nome".
                    var parts = textBinding.Path.Path.Split('.');
                    if (parts.Length > 0)
                        PropertyName = parts[^1];
                }
            }

            // Runs after inference so the attribute lookup can use the inferred PropertyName.
            AtualizarInformacaoExibicao();

            if (!string.IsNullOrWhiteSpace(PropertyName) && Source != null)
            {
                // PropertyChanged trigger writes every keystroke to Source.PropertyName.
                var binding = new Binding(PropertyName)
                {
                    Source = Source,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                InputBox.SetBinding(TextBox.TextProperty, binding);
            }
        }

        private void RenderizarLayout()
        {
            // Clearing first keeps repeated calls from duplicating rows, columns or children.
            mainGrid.Children.Clear();
            mainGrid.RowDefinitions.Clear();
            mainGrid.ColumnDefinitions.Clear();

            if (LabelPosition == LabelPosition.Top)
            {
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                Grid.SetRow(label, 0);
                Grid.SetRow(InputBox, 1);

                mainGrid.Children.Add(label);
                mainGrid.Children.Add(InputBox);
                // Top layout has a fixed height of 49; the Left layout below uses 25.
                Height = 49;
            }
            else // Left
            {
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // Ajuste para alinhar melhor o texto do label com o TextBox
                label.VerticalAlignment = VerticalAlignment.Center;
                label.Margin = new Thickness(0, 0, 5, 0);
                InputBox.HorizontalAlignment = HorizontalAlignment.Stretch;

                Grid.SetColumn(label, 0);
                Grid.SetColumn(InputBox, 1);

                mainGrid.Children.Add(label);
                mainGrid.Children.Add(InputBox);
                Height = 25;
            }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (LabeledTextBox)d;
            // The check skips the write when InputBox does not exist yet or already holds the
            // value. A null value is written as an empty string.
            if (control.InputBox != null && control.InputBox.Text != (string?)e.NewValue)
                control.InputBox.Text = (string?)e.NewValue ?? string.Empty;
        }

        private void AtualizarInformacaoExibicao()
        {
            // An explicit Label always gets Normal weight and a ":" suffix, so "Nome" shows as
            // "Nome:".
            if (!string.IsNullOrWhiteSpace(Label))
            {
                LabelText = Label;
                LabelWeight = FontWeights.Normal;
                label.Content = LabelText + ":";
                label.FontWeight = LabelWeight;
                return;
            }

            // Without Source or PropertyName, the method returns and the label keeps its XAML
            // content.
            if (Source == null || string.IsNullOrWhiteSpace(PropertyName))
                return;

            var prop = Source.GetType().GetProperty(PropertyName);
            if (prop == null)
                return;

            var info = prop.GetCustomAttribute<InformacaoExibicao>();
            if (info != null)
            {
                // A null Header falls back to PropertyName. Obrigatorio alone decides Bold.
                LabelText = info.Header ?? PropertyName;
                LabelWeight = info.Obrigatorio ? FontWeights.Bold : FontWeights.Normal;
            }
            else
            {
                LabelText = PropertyName;
                LabelWeight = FontWeights.Normal;
            }

            label.Content = LabelText + ":";
            label.FontWeight = LabelWeight;
        }
    }
}
