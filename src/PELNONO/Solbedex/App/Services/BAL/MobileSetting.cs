/*
 * Declares a public class that has no fields, methods or constructors.
 */
namespace PELNONO.Solbedex.App.Services.BAL
{
    public class MobileSetting
    {
       
    }
}
