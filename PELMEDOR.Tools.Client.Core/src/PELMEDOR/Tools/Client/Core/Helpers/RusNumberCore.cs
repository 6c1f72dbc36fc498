using System;
using System.Collections.Generic;
using System.Text;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Client.Core.Helpers
{
    /// <summary>
    /// Русскоязычное текстовое представление числа
    /// </summary>
    public static class RusNumber
    {
        private static Dictionary<string, RusNumberInfo> numberInfos;

        static RusNumber()
        {
            numberInfos = new Dictionary<string, RusNumberInfo>();

            // Регистрация типов числа
            Register("", true, "", "", "");
            Register("percent", true, "процент", "процента", "процентов");
        }

        /// <summary>
        /// Регистрация типа числа.
        /// </summary>
        /// <param name="key">Тип числа, например "percent". Использовать в методе ToString().</param>
        /// <param name="male">MALE. Мужской.</param>
        /// <param name="one">Один. Первое окончание.</param>
        /// <param name="two">Два. Второе окончание.</param>
        /// <param name="five">Пять. Третье окончание.</param>
        public static void Register(string key, bool male, string one, string two, string five)
        {
            numberInfos.Add(key, new RusNumberInfo { male = male, one = one, two = two, five = five });
        }

        /// <summary>
        /// Перевод числа в строку
        /// </summary>
        /// <param name="val">Число. Конкретный тип необходимо зарегистрировать</param>
        /// <param name="key">Тип числа</param>
        /// <returns>Текстовое представление числа по правилам русского языка</returns>
        public static string ToString(decimal val, string key = "")
        {
            if (!numberInfos.ContainsKey(key)) throw new ArgumentOutOfRangeException("key", string.Format("Тип числа \"{0}\" не зарегистрирован.", key));
            var numberInfo = numberInfos[key];
            return RusNumber.ToString(val, numberInfo.male, numberInfo.one, numberInfo.two, numberInfo.five);
        }

        /// <summary>
        /// Перевод числа в строку
        /// </summary>
        /// <param name="val">Число</param>
        /// <param name="male">MALE. Мужской.</param>
        /// <param name="one">Первое окончание</param>
        /// <param name="two">Второе окончание</param>
        /// <param name="five">Третье окончание</param>
        /// <returns>Текстовое представление числа по правилам русского языка</returns>
        public static string ToString(decimal val, bool male, string one, string two, string five)
        {
            return _ToString(val, false, male, one, two, five);
        }

        public static string _ToString(decimal val, bool isFractional, bool male, string one, string two, string five)
        {
            // запоминаем знак
            bool isNegative = false;
            if (val < 0)
            {
                val = -val;
                isNegative = true;
            }

            // целая часть
            decimal intPart = decimal.Truncate(val);
            // дробная часть
            decimal fractional = val - intPart;

            // Строитель строки
            var sbResult = new StringBuilder();

            // Если целая часть равна нулю - пишем "ноль"
            if (0 == intPart) sbResult.Append("ноль ");

            // младший разряд дробной части
            if (fractional == 0)
            {
                if (intPart % 1000 != 0)
                    sbResult.Append(RusNumberCore.ToString((int) (intPart%1000), male, one, two, five));
                else sbResult.Append(five);
            }
            else
            {
                if (intPart % 1000 != 0)
                    sbResult.Append(RusNumberCore.ToString((int) (intPart%1000), false, "целая", "целые", "целых"));
                else sbResult.Append("целых");
            }
            intPart = intPart / 1000;

            // тысяча
            sbResult.Insert(0, RusNumberCore.ToString((int) (intPart%1000), false, "тысяча", "тысячи", "тысяч"));
            // miллион
            intPart = intPart / 1000;
            sbResult.Insert(0, RusNumberCore.ToString((int) (intPart%1000), true, "миллион", "миллиона", "миллионов"));
            // миллиард
            intPart = intPart / 1000;
            sbResult.Insert(0, RusNumberCore.ToString((int) (intPart%1000), true, "миллиард", "миллиарда", "миллиардов"));
            // триллион
            intPart = intPart / 1000;
            sbResult.Insert(0, RusNumberCore.ToString((int) (intPart%1000), true, "триллион", "триллиона", "триллионов"));
            // квадрилион
            intPart = intPart / 1000;
            sbResult.Insert(0, RusNumberCore.ToString((int) (intPart%1000), true, "квадрилион", "квадрилиона", "квадрилионов"));

            // если меньше нуля - минус
            if (isNegative) sbResult.Insert(0, "минус ");

            if (!isFractional)
            {
                // Дробная часть, если есть
                if (fractional != 0)
                {
                    sbResult.Append(" ");
                    switch (fractional.ToString("0.######").Length - 2)
                    {
                        case 1:
                            sbResult.Append(_ToString(fractional*10, true, false,
                                "десятая",
                                "десятых",
                                "десятых"
                                ));
                            break;
                        case 2:
                            sbResult.Append(_ToString(fractional*100, true, false,
                                "сотая",
                                "сотых",
                                "сотых"
                                ));
                            break;
                        case 3:
                            sbResult.Append(_ToString(fractional*1000, true, false,
                                "тысячная",
                                "тысячных",
                                "тысячных"
                                ));
                            break;
                        case 4:
                            sbResult.Append(_ToString(fractional*10000, true, false,
                                "десятитысячная",
                                "десятитысячных",
                                "десятитысячных"
                                ));
                            break;
                        case 5:
                            sbResult.Append(_ToString(fractional*100000, true, false,
                                "стотысячная",
                                "стотысячных",
                                "стотысячных"
                                ));
                            break;
                        default:
                            sbResult.Append(_ToString(fractional*1000000, true, false,
                                "миллионная",
                                "миллионных",
                                "миллионных"
                                ));
                            break;
                    }
                    sbResult.Append(two);
                }
                sbResult[0] = Char.ToUpper(sbResult[0]);
            }
            return sbResult.ToString();
        }
    }

    /// <summary>
    /// Русскоязычное текстовое представление валюты
    /// </summary>
    public static class RusCurrency
    {
        private static Dictionary<string, RusCurrencyInfo> currencies;

        static RusCurrency()
        {
            currencies = new Dictionary<string, RusCurrencyInfo>();
            Register("RUR", true, "рубль", "рубля", "рублей", "копейка", "копейки", "копеек");
            Register("EUR", true, "евро", "евро", "евро", "евроцент", "евроцента", "евроцентов");
            Register("USD", true, "доллар", "доллара", "долларов", "цент", "цента", "центов");
        }

        /// <summary>
        /// Регистрация типа числа.
        /// </summary>
        /// <param name="currency">Валюта</param>
        /// <param name="male">MALE. Мужской.</param>
        /// <param name="seniorOne">Старшие. Один.</param>
        /// <param name="seniorTwo">Старшие. Два.</param>
        /// <param name="seniorFive">Старшие. Пять.</param>
        /// <param name="juniorOne">Младшие. Один.</param>
        /// <param name="juniorTwo">Младшие. Два.</param>
        /// <param name="juniorFive">Младшие. Пять.</param>
        public static void Register(string currency, bool male,
            string seniorOne, string seniorTwo, string seniorFive,
            string juniorOne, string juniorTwo, string juniorFive)
        {
            RusCurrencyInfo item;
            item.male = male;
            item.seniorOne = seniorOne;
            item.seniorTwo = seniorTwo;
            item.seniorFive = seniorFive;
            item.juniorOne = juniorOne;
            item.juniorTwo = juniorTwo;
            item.juniorFive = juniorFive;
            currencies.Add(currency, item);
        }

        /// <summary>
        /// Перевод числа в строку
        /// </summary>
        /// <param name="val">Число</param>
        /// <param name="currency">Валюта</param>
        /// <returns>Текстовое представление числа по правилам русского языка</returns>
        public static String ToString(decimal val, string currency = "RUR")
        {
            RusCurrencyInfo currencyItem;
            if (!currencies.TryGetValue(currency, out currencyItem))
                throw new ArgumentOutOfRangeException("currency", string.Format("Валюта \"{0}\" не поддерживается", currency));

            return ToString(val, currencyItem.male, currencyItem.seniorOne, currencyItem.seniorTwo, currencyItem.seniorFive, currencyItem.juniorOne, currencyItem.juniorTwo, currencyItem.juniorFive);
        }

        /// <summary>
        /// Перевод числа в строку
        /// </summary>
        /// <param name="val">Число</param>
        /// <param name="male">MALE. Мужской.</param>
        /// <param name="seniorOne">Первое окончание старших</param>
        /// <param name="seniorTwo">Второе окончание старших</param>
        /// <param name="seniorFive">Третье окончание старших</param>
        /// <param name="juniorOne">Первое окончание младших</param>
        /// <param name="juniorTwo">Второе окончание младших</param>
        /// <param name="juniorFive">Третье окончание младших</param>
        /// <returns>Текстовое представление числа по правилам русского языка</returns>
        public static String ToString(decimal val, bool male,
            string seniorOne, string seniorTwo, string seniorFive,
            string juniorOne, string juniorTwo, string juniorFive)
        {
            // запоминаем знак
            bool isNegative = false;
            if (val < 0)
            {
                val = -val;
                isNegative = true;
            }

            // целая часть
            decimal intPart = decimal.Truncate(val);
            // дробная часть
            int fractional = (int)((val - intPart + (decimal)0.005) * 100);

            // Строитель строки
            var sbResult = new StringBuilder();

            // Если целая часть равна нулю - пишем "ноль"
            if (0 == intPart) sbResult.Append("0 ");

            if (intPart % 1000 != 0)
                sbResult.Append(RusNumberCore.ToString((int)(intPart % 1000), male, seniorOne, seniorTwo, seniorFive));
            else sbResult.Append(seniorFive).Append(' ');
            intPart = intPart / 1000;

            // тысяча
            sbResult.Insert(0, RusNumberCore.ToString((int)(intPart % 1000), false, "тысяча", "тысячи", "тысяч"));
            // miллион
            intPart = intPart / 1000;
            sbResult.Insert(0, RusNumberCore.ToString((int)(intPart % 1000), true, "миллион", "миллиона", "миллионов"));
            // миллиард
            intPart = intPart / 1000;
            sbResult.Insert(0, RusNumberCore.ToString((int)(intPart % 1000), true, "миллиард", "миллиарда", "миллиардов"));
            // триллион
            intPart = intPart / 1000;
            sbResult.Insert(0, RusNumberCore.ToString((int)(intPart % 1000), true, "триллион", "триллиона", "триллионов"));
            // квадрилион
            intPart = intPart / 1000;
            sbResult.Insert(0, RusNumberCore.ToString((int)(intPart % 1000), true, "квадрилион", "квадрилиона", "квадрилионов"));

            // если меньше нуля - минус
            if (isNegative) sbResult.Insert(0, "минус ");

            // Копейки
            if (fractional != 0)
            {
                sbResult.Append(fractional.ToString("00 "));
                sbResult.Append(RusNumberCore.Case(fractional, juniorOne, juniorTwo, juniorFive));
            }
            return sbResult.ToString();
        }
    }
}

namespace PELMEDOR.Tools.Client.Core.Helpers
{
    /// <summary>
    /// Пропись числа от 0 до 999 с формой слова, согласованной с числом.
    /// </summary>
    public static class RusNumberCore
    {
        private static readonly string[] _hundreds =
        {
            "", "сто", "двести", "триста", "четыреста", "пятьсот", "шестьсот", "семьсот", "восемьсот", "девятьсот"
        };

        private static readonly string[] _tens =
        {
            "", "десять", "двадцать", "тридцать", "сорок", "пятьдесят", "шестьдесят", "семьдесят", "восемьдесят", "девяносто"
        };

        private static readonly string[] _units =
        {
            "", "один", "два", "три", "четыре", "пять", "шесть", "семь", "восемь", "девять", "десять",
            "одиннадцать", "двенадцать", "тринадцать", "четырнадцать", "пятнадцать", "шестнадцать",
            "семнадцать", "восемнадцать", "девятнадцать"
        };

        /// <summary>
        /// Пропись числа (берутся три младших разряда) и форма слова; каждое слово с пробелом в конце,
        /// для нуля - пустая строка.
        /// </summary>
        /// <param name="val">Число</param>
        /// <param name="male">Мужской род ("один", "два"), иначе женский ("одна", "две")</param>
        /// <param name="one">Форма для 1, 21, ...</param>
        /// <param name="two">Форма для 2-4, 22-24, ...</param>
        /// <param name="five">Форма для 0, 5-20, 25-30, ...</param>
        public static string ToString(int val, bool male, string one, string two, string five)
        {
            int num = Math.Abs(val) % 1000;
            if (num == 0)
                return string.Empty;

            var sb = new StringBuilder();
            _Append(sb, _hundreds[num / 100]);
            int rest = num % 100;
            if (rest < 20)
                _Append(sb, _Unit(rest, male));
            else
            {
                _Append(sb, _tens[rest / 10]);
                _Append(sb, _Unit(rest % 10, male));
            }
            _Append(sb, Case(num, one, two, five));
            return sb.ToString();
        }

        /// <summary>
        /// Форма слова, согласованная с числом: 1 файл, 2 файла, 5 файлов, 11 файлов, 21 файл.
        /// </summary>
        public static string Case(int val, string one, string two, string five)
        {
            int rest = Math.Abs(val) % 100;
            if (rest >= 11 && rest <= 19)
                return five;
            switch (rest % 10)
            {
                case 1:
                    return one;
                case 2:
                case 3:
                case 4:
                    return two;
                default:
                    return five;
            }
        }

        private static string _Unit(int unit, bool male)
        {
            if (!male && unit == 1) return "одна";
            if (!male && unit == 2) return "две";
            return _units[unit];
        }

        private static void _Append(StringBuilder sb, string word)
        {
            if (!string.IsNullOrEmpty(word))
                sb.Append(word).Append(' ');
        }
    }
}
