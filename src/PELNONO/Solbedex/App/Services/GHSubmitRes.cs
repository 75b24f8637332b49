/*
 * Result of a submit call: a success flag and a message.
 */
namespace PELNONO.Solbedex.App.Services
{
    public class GHSubmitRes
    {
        public bool Status { get; set; }
        public string Message { get; set; }

       

    }
}
