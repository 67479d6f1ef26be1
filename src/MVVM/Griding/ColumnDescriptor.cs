using System.Windows;

namespace SOLLATRA.LibCore.MVVM.Griding
{
    /// <summary>
    /// Descreve uma coluna da grade; GridControlHelper2.BindableColumnDescriptors cria as colunas
    /// a partir destes itens.
    /// </summary>
    public class ColumnDescriptor
    {
        public string FieldName { get; set; } = string.Empty;

        // Sem Header, a coluna mostra o FieldName
        public string? Header { get; set; }

        public bool Visible { get; set; } = true;

        public double? Width { get; set; }

        public int? VisibleIndex { get; set; }

        // Ex.: "N2", "dd/MM/yyyy"
        public string? StringFormat { get; set; }

        public bool IsReadOnly { get; set; }

        public TextAlignment? TextAlignment { get; set; }

        public SimpleSortOrder SortOrder { get; set; } = SimpleSortOrder.None;

        public int? SortIndex { get; set; }
    }
}
