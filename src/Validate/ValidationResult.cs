using System.Collections.Generic;

namespace SOLLATRA.LibCore.Validate
{
    /// <summary>
    /// Mensagens de uma validação; o FormErro mostra cada uma e o Copiar escreve o ToString() de cada.
    /// </summary>
    public class ValidationResult
    {
        public List<ValidationMessage> Mensagens { get; } = new();

        public void AddMensagem(string mensagem, ValidationMessageType informacao = ValidationMessageType.Erro) =>
            Mensagens.Add(new ValidationMessage(mensagem, informacao));
    }

    public class ValidationMessage
    {
        public ValidationMessage(string mensagem, ValidationMessageType tipo)
        {
            Mensagem = mensagem;
            Tipo = tipo;
        }

        public string Mensagem { get; }

        public ValidationMessageType Tipo { get; }

        // Ex.: "Aviso: Informe o CNPJ"
        public override string ToString() => $"{Tipo}: {Mensagem}";
    }
}
