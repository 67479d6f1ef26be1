// Substituto do GridColumn da DevExpress (DevExpress.Xpf.Grid), que nenhum registro serve aqui:
// só os membros que a biblioteca define; o GridControl substituto lê os que sabe mostrar.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Data;
using DevExpress.Utils;

namespace DevExpress.Xpf.Grid
{
    public class GridColumn
    {
        public string FieldName { get; set; } = string.Empty;
        public object? Header { get; set; }
        public bool Visible { get; set; } = true;
        public GridColumnWidth? Width { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public BindingBase? Binding { get; set; }
        public DefaultBoolean AllowEditing { get; set; } = DefaultBoolean.Default;
        public HorizontalAlignment HorizontalHeaderContentAlignment { get; set; }
        public Style? CellStyle { get; set; }
        public ColumnSortOrder SortOrder { get; set; } = ColumnSortOrder.None;
        public int SortIndex { get; set; } = -1;
    }

    /// <summary>Substituto da largura de coluna da DevExpress: uma largura fixa em pixels.</summary>
    public readonly struct GridColumnWidth
    {
        public GridColumnWidth(double value) => Value = value;

        public double Value { get; }
    }

    /// <summary>Substituto do editor de célula leve da DevExpress, alvo dos estilos de célula.</summary>
    public class LightweightCellEditor : Control
    {
    }
}
