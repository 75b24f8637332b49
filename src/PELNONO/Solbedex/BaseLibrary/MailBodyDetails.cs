namespace PELNONO.Solbedex.BaseLibrary
{
    /// <summary>
    /// The name the business classes use for the mail builder; the work is ConMailBodyDetails'.
    /// </summary>
    public class MailBodyDetails : ConMailBodyDetails
    {
    }
}
