/*
 * Wraps one call detail record as display text for a call history row. The model is fixed at
 * construction. Every property except CostRound is worked out from it each time it is read. Hunt
 * group records take the caller's name and number from their external or internal caller fields.
 * Cost text uses a currency symbol found through a .NET culture and a number of decimals set by
 * CostRound. Changing CostRound also raises a notification for the cost text.
 */
using System;
using System.Globalization;
using Common.Models.Cdrs;
using GalaSoft.MvvmLight;

namespace GUI.ViewModel
{
    public class CdrsViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Number of decimal places used for the cost.
        /// </summary>
        private int _costRound;
        #endregion

        #region Constructors

        /// <summary>
        /// CostRound starts at 2; CallsHistoryViewModel replaces it with the value from its
        /// settings.
        /// </summary>
        public CdrsViewModel(CdrsModel model)
        {
            CostRound = 2;
            Model = model;
        }

        #endregion

        #region Properties

        public CdrsModel Model { get; }

        /// <summary>
        /// The "G" format uses the current culture: a short date followed by a long time.
        /// </summary>
        public string StartTime => Model.StartTime.ToString("G");

        public string CallingDisplayName
        {
            get
            {
                // Falls back only when a field is null. An empty display name is returned as it is
                // and does not fall through to the name or the number.
                var result = Model.SNumberDisplay ?? Model.SNumberName ?? Model.SNumber;

                // For hunt groups, takes the first non-empty value from external name, external
                // ID, internal name and internal ID. If all four are empty, the fallback above is
                // kept.
                if(Model.SType == "huntgroup")
                {
                    if (!String.IsNullOrEmpty(Model.CallernameExternal))
                    {
                        result = Model.CallernameExternal;
                    }
                    else if (!String.IsNullOrEmpty(Model.CallerIdExternal))
                    {
                        result = Model.CallerIdExternal;
                    }
                    else if (!String.IsNullOrEmpty(Model.CallerNameInternal))
                    {
                        result = Model.CallerNameInternal;
                    }
                    else if (!String.IsNullOrEmpty(Model.CallerIdInternal))
                    {
                        result = Model.CallerIdInternal;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The number used to call back. Unlike CallingDisplayName, it only checks the ID fields
        /// and never the names.
        /// </summary>
        public string DestMakeCallNumber
        {
            get
            {
                var result = Model.SNumber;
                if (Model.SType == "huntgroup")
                {
                    if (!String.IsNullOrEmpty(Model.CallerIdExternal))
                    {
                        result = Model.CallerIdExternal;
                    }
                    else if (!String.IsNullOrEmpty(Model.CallerIdInternal))
                    {
                        result = Model.CallerIdInternal;
                    }  
                }
                return result;
            }
        }

        /// <summary>
        /// Uses the same null-only fallback as CallingDisplayName, but with no special case for
        /// hunt groups.
        /// </summary>
        public string CalledDisplayName => Model.DNumberDisplay ?? Model.DNumberName ?? Model.DNumber;

        public string Status => CallStatusFormat();

        public string Direction
        {
            get
            {
                // Inbound is checked first, so a record flagged both inbound and outbound shows as
                // Inbound. A record with neither flag shows as Internal.
                if (Model.IsInbound)
                {
                    return "Inbound";
                }
                return Model.IsOutbound ? "Outbound" : "Internal";
            }
        }

        /// <summary>
        /// The "g" format drops a zero day part. For example, 65 seconds shows as "0:01:05".
        /// </summary>
        public string Duration => (Model.EndTime - Model.StartTime).ToString("g");

        public string CostIncludingTax
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Model.CostIncludingTax))
                {
                    // The format is built at run time; with CostRound 2 it becomes "{0}{1:F2}".
                    // The text is parsed with the invariant culture, so a stored "1.5" in USD
                    // gives "$1.50". The output uses the current culture's decimal separator, and
                    // text that is not a number makes decimal.Parse throw.
                    return string.Format("{0}{1:F" + CostRound + "}", GetCurrencySymbol(Model.Currency), decimal.Parse(Model.CostIncludingTax, CultureInfo.InvariantCulture));
                }
                return string.Empty;
            }
        }

        public int CostRound
        {
            get => _costRound;
            set
            {
                _costRound = value;
                RaisePropertyChanged(nameof(CostRound));
                // CostIncludingTax depends on this value, so the view is told to read it again.
                RaisePropertyChanged(nameof(CostIncludingTax));
            }
        }
        #endregion

        #region Methods

        protected virtual string CallStatusFormat()
        {
            // The match is case-sensitive. Both "cancel" and "noanswer" show as "No answer", and
            // both "error" and "invalidargs" show as "Error".
            switch (Model.Status)
            {
                case "answer":
                    return "Answer";
                case "busy":
                    return "Busy";
                case "cancel":
                    return "No answer";
                case "chanunavail":
                    return "Unavailable";
                case "congestion":
                    return "Congestion";
                case "error":
                    return "Error";
                case "failed":
                    return "Failed";
                case "invalidargs":
                    return "Error";
                case "noanswer":
                    return "No answer";
                case "unknown":
                    return "Unknown";
            }
            // Any other status, including null, gives an empty string.
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Finds each currency's symbol through a culture that uses it. AUD, CAD, NZD, SGD and USD
        /// all share the en-US dollar sign, and NAD and ZAR both use af-ZA. Any other code,
        /// including null, falls back to the current culture's symbol.
        /// </summary>
        protected virtual string GetCurrencySymbol(string currency)
        {
            string enCurrencySymbol = CultureInfo.CreateSpecificCulture("en-US").NumberFormat.CurrencySymbol;

            switch (currency)
            {
                case "AUD": return enCurrencySymbol;
                case "BWP": return CultureInfo.CreateSpecificCulture("tn-BW").NumberFormat.CurrencySymbol;
                case "CAD": return enCurrencySymbol;
                case "CHF": return CultureInfo.CreateSpecificCulture("fr-CH").NumberFormat.CurrencySymbol;
                case "CNY": return CultureInfo.CreateSpecificCulture("zh-CN").NumberFormat.CurrencySymbol;
                case "CZK": return CultureInfo.CreateSpecificCulture("cs-CZ").NumberFormat.CurrencySymbol;
                case "DKK": return CultureInfo.CreateSpecificCulture("da-DK").NumberFormat.CurrencySymbol;
                case "DZD": return CultureInfo.CreateSpecificCulture("ar-DZ").NumberFormat.CurrencySymbol;
                case "EUR": return CultureInfo.CreateSpecificCulture("de-DE").NumberFormat.CurrencySymbol;
                case "GBP": return CultureInfo.CreateSpecificCulture("en-GB").NumberFormat.CurrencySymbol;
                case "HUF": return CultureInfo.CreateSpecificCulture("hu-HU").NumberFormat.CurrencySymbol;
                case "ILS": return CultureInfo.CreateSpecificCulture("he-IL").NumberFormat.CurrencySymbol;
                case "INR": return CultureInfo.CreateSpecificCulture("hi-IN").NumberFormat.CurrencySymbol;
                case "JPY": return CultureInfo.CreateSpecificCulture("ja-JP").NumberFormat.CurrencySymbol;
                case "KES": return CultureInfo.CreateSpecificCulture("sw-KE").NumberFormat.CurrencySymbol;
                case "MXN": return CultureInfo.CreateSpecificCulture("es-MX").NumberFormat.CurrencySymbol;
                case "NAD": return CultureInfo.CreateSpecificCulture("af-ZA").NumberFormat.CurrencySymbol;
                case "NOK": return CultureInfo.CreateSpecificCulture("nb-NO").NumberFormat.CurrencySymbol;
                case "NZD": return enCurrencySymbol;
                case "RUB": return CultureInfo.CreateSpecificCulture("ru-RU").NumberFormat.CurrencySymbol;
                case "SEK": return CultureInfo.CreateSpecificCulture("sv-SE").NumberFormat.CurrencySymbol;
                case "SGD": return enCurrencySymbol;
                case "TRY": return CultureInfo.CreateSpecificCulture("tr-TR").NumberFormat.CurrencySymbol;
                case "USD": return enCurrencySymbol;
                case "ZAR": return CultureInfo.CreateSpecificCulture("af-ZA").NumberFormat.CurrencySymbol;
                default: return NumberFormatInfo.CurrentInfo.CurrencySymbol;
            }
        }
    }
}
