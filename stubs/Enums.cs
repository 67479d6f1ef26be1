// Substitutos das enumerações da DevExpress (DevExpress.Data e DevExpress.Utils), que nenhum
// registro serve aqui: só os valores que a biblioteca usa, mais o valor neutro de cada uma.
namespace DevExpress.Data
{
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }
}
