/*
 * Result of a gate pass action: a success flag and a message.
 */
namespace PELNONO.Solbedex.App.Services
{
    public class GatePassActionRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }
}
