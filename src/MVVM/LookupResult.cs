namespace SOLLATRA.LibCore.MVVM
{
    /// <summary>
    /// Um registro de Lookup: chave, descrição e a entidade escolhida.
    /// </summary>
    public class LookupResult
    {
        public int? ID { get; set; }

        public string Descricao { get; set; } = string.Empty;

        public object? Selecionado { get; set; }
    }
}
