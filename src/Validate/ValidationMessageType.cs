/*
 * Severity of a validation message, used as the prefix in ValidationMessage.ToString.
 */
namespace SOLLATRA.LibCore.Validate
{
    public enum ValidationMessageType
    {
        Erro,
        Aviso,
        Info
    }
}
