/*
 * Turns decimal amounts into English words. EngNumber splits the integer part into three-digit
 * groups, starting from the lowest. It words each group from the name tables, adds a scale word,
 * and can append the fraction as a count over a power of ten. EngCurrency looks up unit names
 * registered by currency code, uses EngNumber for the integer part, and adds the minor units as
 * two digits with a singular or plural name.
 */
using System;
using System.Collections.Generic;
using PELMEDOR.Tools.Common.Core.Helpers;
using System.Text;

namespace PELMEDOR.Tools.Client.Core.Helpers
{
    /// <summary>
    /// Англоязычное текстовое представление числа
    /// </summary>
    public static class EngNumber
    {
        /// <summary>
        /// Indexed by place, the count of three-digit groups already consumed. A long has at most
        /// seven groups, so index 6 is the highest that can be reached.
        /// </summary>
        private static string[] majorNames = {
            "",
            " thousand",
            " million",
            " billion",
            " trillion",
            " quadrillion",
            " quintillion"
        };

        private static string[] tensNames = {
            "",
            " ten",
            " twenty",
            " thirty",
            " fourty",
            " fifty",
            " sixty",
            " seventy",
            " eighty",
            " ninety"
        };

        /// <summary>
        /// Every entry starts with a space, so joined words come out space-separated; the final
        /// Trim removes the leading one.
        /// </summary>
        private static string[] numNames = {
            "",
            " one",
            " two",
            " three",
            " four",
            " five",
            " six",
            " seven",
            " eight",
            " nine",
            " ten",
            " eleven",
            " twelve",
            " thirteen",
            " fourteen",
            " fifteen",
            " sixteen",
            " seventeen",
            " eighteen",
            " nineteen"
        };

        /// <summary>
        /// Works on one group of 0-999. Example: 365 gives " five", then " sixty five", then the
        /// hundreds digit 3 gives " three hundred sixty five".
        /// </summary>
        private static string convertLessThanOneThousand(long number)
        {
            string soFar;

            // Remainders under 20 have a single word, so they skip the tens table.
            if (number % 100 < 20)
            {
                soFar = numNames[number % 100];
                number /= 100;
            }
            else
            {
                soFar = numNames[number % 10];
                number /= 10;

                soFar = tensNames[number % 10] + soFar;
                number /= 10;
            }
            // With no hundreds digit left, only the last two digits are worded, e.g. 15 gives "
            // fifteen".
            if (number == 0) return soFar;
            return String.Format("{0} hundred{1}", numNames[number], soFar);
        }

        /// <summary>
        /// Преобразует число в англоязычные термины. Например, 100 преобразуется в "one hundred".
        /// </summary>
        /// <param name="number">Число, которое нужно преобразовать.</param>
        /// <returns></returns>
        public static string ToString(decimal number, int fractionalDigits)
        {
            if (number == 0) return "zero";

            String posNegString = "";
            if (number < 0)
            {
                number = -number;
                posNegString = "negative";
            }

            string _out = "";
            int place = 0;
            // fractionalDigits 0 gives 1, which turns off the fraction suffix at the end.
            int fractional = (int)Math.Pow(10, fractionalDigits);
            int fract = (int)Utils.Round((number - Utils.Floor(number)) * fractional, 0);

            // The explicit decimal-to-long conversion throws OverflowException for integer parts
            // beyond the long range.
            long intNum = (long)decimal.Floor(number);
            // Runs at least once. Example: 1234 words 234 at place 0, then prepends " one
            // thousand" at place 1. Zero groups are skipped, so 1000000 gives just " one million".
            do
            {
                long threeDigits = intNum % 1000;
                if (threeDigits != 0)
                {
                    _out = convertLessThanOneThousand(threeDigits) + majorNames[place] + _out;
                }

                place++;
                intNum /= 1000;
            } while (intNum > 0);

            // The fraction is appended whenever digits were requested, even when it is zero. For
            // example, 5 with two digits gives "five 00/100".
            if (fractional > 1) return String.Format("{0}{1} {2:00}/{3}", posNegString, _out, fract, fractional).Trim();
            return (posNegString + _out).Trim();
        }
    }

    /// <summary>
    /// Англоязычное текстовое представление валюты
    /// </summary>
    public static class EngCurrency
    {
        static EngCurrency()
        {
            currencies = new Dictionary<string, EngCurrencyInfo>();
            Register("RUR", "rouble", "roubles", "kopeck", "kopecks");
            Register("EUR", "euro", "euro", "eurocent", "eurocents");
            Register("USD", "US dollar", "US dollars", "cent", "cents");
        }

        /// <summary>
        /// Filled by the static constructor. Register uses Dictionary.Add, so registering a code
        /// twice throws.
        /// </summary>
        static Dictionary<string, EngCurrencyInfo> currencies;

        /// <summary>
        /// Регистрация типа числа.
        /// </summary>
        /// <param name="currency">Валюта.</param>
        /// <param name="seniorOne">Старшие. Один.</param>
        /// <param name="seniorOther">Старшие. Ряд.</param>
        /// <param name="juniorOne">Младшие. Один.</param>
        /// <param name="juniorOther">Младшие. Ряд.</param>
        public static void Register(string currency, string seniorOne, string seniorOther, string juniorOne, string juniorOther)
        {
            // The fields are set on an unassigned local, so every field must be assigned before
            // the value can be added.
            EngCurrencyInfo item;
            item.seniorOne = seniorOne;
            item.seniorOther = seniorOther;
            item.juniorOne = juniorOne;
            item.juniorOther = juniorOther;
            currencies.Add(currency, item);
        }

        /// <summary>
        /// Преобразование числа в английскую сумму прописью
        /// </summary>
        /// <param name="val">Сумма в виде числа</param>
        /// <returns>Текстовое представление суммы</returns>
        public static string ToString(decimal val, string currency = "USD")
        {
            EngCurrencyInfo currencyItem;
            if (!currencies.TryGetValue(currency, out currencyItem))
                throw new ArgumentOutOfRangeException("currency", string.Format("Валюта \"{0}\" не поддерживается", currency));

            var value = new StringBuilder(EngNumber.ToString(val, 0));
            value.Append(" ");
            // The singular is used only when the integer part is exactly 1; 21 still takes the
            // plural.
            value.Append(decimal.Floor(val) != 1 ? currencyItem.seniorOther : currencyItem.seniorOne);
            // Minor units are always written as two digits between spaces. Example: 12.05 USD
            // gives "twelve US dollars 05 cents".
            value.Append(((int)Utils.Round((val - Utils.Floor(val)) * 100, 0)).ToString(" 00 "));
            value.Append((int)Utils.Round((val - Utils.Floor(val)) * 100, 0) != 1 ? currencyItem.juniorOther : currencyItem.juniorOne);
            return value.ToString();
        }
    }
}
