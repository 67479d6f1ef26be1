using System.Threading;

namespace SOLLATRA.LibCore.Diagnostics
{
    /// <summary>
    /// CorrelationId da operação corrente. O chamador o define no início da operação; ele segue o
    /// fluxo assíncrono (AsyncLocal) e o FormErro o usa quando não recebe um correlationId.
    /// </summary>
    public static class Correlation
    {
        private static readonly AsyncLocal<string?> _current = new();

        public static string? Current
        {
            get => _current.Value;
            set => _current.Value = value;
        }
    }
}
