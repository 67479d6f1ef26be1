using System;

namespace SOLLATRA.LibCore.Annotations
{
    /// <summary>
    /// Texto da label de uma propriedade (Header) e se ela é obrigatória (label em negrito), lido
    /// por LabeledTextBox, LabeledComboBox e Lookup.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class InformacaoExibicao : Attribute
    {
        public string? Header { get; set; }

        public bool Obrigatorio { get; set; }
    }
}
