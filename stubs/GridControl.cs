// Substituto do GridControl da DevExpress (DevExpress.Xpf.Grid), que nenhum registro serve aqui.
// Uma ListView simples: cada GridColumn visível vira uma coluna de GridView, na ordem de
// VisibleIndex, e as colunas com SortOrder ordenam as linhas na ordem de SortIndex.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Data;

namespace DevExpress.Xpf.Grid
{
    public class GridControl : ListView
    {
        public ObservableCollection<GridColumn> Columns { get; } = new();

        public GridControl()
        {
            Columns.CollectionChanged += (_, __) => MontarColunas();
        }

        private void MontarColunas()
        {
            var view = new GridView();
            foreach (var c in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex))
            {
                var coluna = new GridViewColumn { Header = c.Header, DisplayMemberBinding = c.Binding };
                if (c.Width.HasValue)
                    coluna.Width = c.Width.Value.Value;
                view.Columns.Add(coluna);
            }
            View = view;

            Items.SortDescriptions.Clear();
            foreach (var c in Columns.Where(c => c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex < 0 ? int.MaxValue : c.SortIndex))
                Items.SortDescriptions.Add(new SortDescription(c.FieldName,
                    c.SortOrder == ColumnSortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending));
        }
    }
}
