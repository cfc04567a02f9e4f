// Part of the kiosk host stand-in: a card as the kiosk's card reader hands it to a payment
// gateway plug-in.
using CreditCardLib;

namespace KioskHost
{
    public class k_CreditCardInfo : ICreditCardInfo5
    {
        public string Number { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int CardType { get; set; }
        public string CVCode { get; set; }
    }
}
