/*
 * Drives a GridControl's columns from a bound collection of ColumnDescriptor items through an
 * attached property. Each time the property changes, the grid's columns are rebuilt from the new
 * value. If that value raises collection-change notifications, a single per-grid handler is
 * attached through the weak CollectionChangedEventManager, so every later add, remove or reset
 * rebuilds all columns again. The handler is detached from the previous collection first.
 */
using SOLLATRA.LibCore.MVVM.Griding;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Data;
using DevExpress.Xpf.Grid;

namespace SOLLATRA.LibCore.Toolkit.Helpers
{
    public static class GridControlHelper2
    {
        /// <summary>
        /// Defaults to null. Setting it on anything other than a GridControl has no effect, because
        /// the change callback ignores other elements.
        /// </summary>
        public static readonly DependencyProperty BindableColumnDescriptorsProperty =
            DependencyProperty.RegisterAttached("BindableColumnDescriptors", typeof(IEnumerable),
                typeof(GridControlHelper2),
                new PropertyMetadata(null, OnDescriptorsChanged));

        /// <summary>
        /// One handler per grid is kept weakly so the same delegate can be unsubscribed later
        /// without keeping the grid alive. The list holds it only through the weak event manager.
        /// </summary>
        private static readonly ConditionalWeakTable<GridControl, EventHandler<NotifyCollectionChangedEventArgs>> Handlers = new();

        public static void SetBindableColumnDescriptors(DependencyObject element, IEnumerable value) =>
            element.SetValue(BindableColumnDescriptorsProperty, value);

        public static IEnumerable GetBindableColumnDescriptors(DependencyObject element) =>
            (IEnumerable)element.GetValue(BindableColumnDescriptorsProperty);

        private static void OnDescriptorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not GridControl grid)
                return;

            // GetValue creates the handler once per grid and returns that same delegate on later
            // calls, which is what lets RemoveHandler find it. The handler ignores the event
            // arguments and rebuilds from the sender.
            var handler = Handlers.GetValue(grid, g => (sender, args) => Apply(g, sender as IEnumerable));

            // Without this removal, a change in the old collection would rebuild the grid from
            // that old collection.
            if (e.OldValue is INotifyCollectionChanged oldObs)
                CollectionChangedEventManager.RemoveHandler(oldObs, handler);

            // A null or non-enumerable new value leaves the grid with no columns.
            Apply(grid, e.NewValue as IEnumerable);

            if (e.NewValue is INotifyCollectionChanged newObs)
                CollectionChangedEventManager.AddHandler(newObs, handler);
        }

        private static void Apply(GridControl grid, IEnumerable? descriptors)
        {
            // Every call discards all existing columns, including ones not created from
            // descriptors, along with any state such as user-set widths.
            grid.Columns.Clear();

            if (descriptors is null)
                return;

            foreach (var item in descriptors)
            {
                // Items of any other type are skipped silently.
                if (item is not ColumnDescriptor d)
                    continue;

                var col = new GridColumn
                {
                    FieldName = d.FieldName,
                    Header = string.IsNullOrWhiteSpace(d.Header) ? d.FieldName : d.Header,
                    Visible = d.Visible
                };

                if (d.Width.HasValue)
                    col.Width = new GridColumnWidth(d.Width.Value);

                if (d.VisibleIndex.HasValue)
                    col.VisibleIndex = d.VisibleIndex.Value;

                // Bind to the field name, adding StringFormat only when it is non-blank.
                var binding = new Binding(d.FieldName);
                if (!string.IsNullOrWhiteSpace(d.StringFormat))
                    binding.StringFormat = d.StringFormat;

                col.Binding = binding;

                if (d.IsReadOnly)
                    col.AllowEditing = DevExpress.Utils.DefaultBoolean.False;

                if (d.TextAlignment.HasValue)
                {
                    // Justify, like Left, maps to Left.
                    col.HorizontalHeaderContentAlignment = d.TextAlignment.Value switch
                    {
                        TextAlignment.Right => HorizontalAlignment.Right,
                        TextAlignment.Center => HorizontalAlignment.Center,
                        _ => HorizontalAlignment.Left
                    };
                    // Cell content uses the same alignment through a style built separately for
                    // each column.
                    col.CellStyle = BuildLightweightCellStyleFor(d.TextAlignment.Value);
                }

                if (d.SortOrder != SimpleSortOrder.None)
                {
                    // With SortOrder None, SortIndex is ignored and the column stays unsorted.
                    col.SortOrder = d.SortOrder == SimpleSortOrder.Ascending
                        ? ColumnSortOrder.Ascending
                        : ColumnSortOrder.Descending;

                    if (d.SortIndex.HasValue)
                        col.SortIndex = d.SortIndex.Value;
                }

                grid.Columns.Add(col);
            }
        }

        private static Style BuildLightweightCellStyleFor(TextAlignment alignment)
        {
            // Targets LightweightCellEditor and sets only horizontal content alignment.
            var style = new Style(typeof(LightweightCellEditor));

            var halign = alignment switch
            {
                TextAlignment.Right => HorizontalAlignment.Right,
                TextAlignment.Center => HorizontalAlignment.Center,
                _ => HorizontalAlignment.Left
            };
            style.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, halign));

            return style;
        }
    }
}
