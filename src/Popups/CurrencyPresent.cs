namespace Telretor.Application.Popups
{
    /// <summary>
    /// A gift of gems: the currency promotion popup under its own name.
    /// </summary>
    public class CurrencyPresent : CurrencyPromotion
    {
    }
}
