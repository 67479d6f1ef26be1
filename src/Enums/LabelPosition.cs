namespace SOLLATRA.LibCore.Toolkit.Enums
{
    /// <summary>
    /// Lookup lays out any value other than Top as Left.
    /// </summary>
    public enum LabelPosition
    {
        Top,  // Grid com 2 linhas (Label em cima)
        Left  // Grid com 2 colunas (Label à esquerda)
    }
}
