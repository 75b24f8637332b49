/*
 * Result of a save call: a success flag and a message.
 */
namespace PELNONO.Solbedex.App.Services
{
    public class LCSaveRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }
    }
}
