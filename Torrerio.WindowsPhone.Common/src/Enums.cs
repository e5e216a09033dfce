/*
 * Names weekdays from Sunday as zero and months both in full and abbreviated, numbered one to
 * twelve to match calendar month numbers.
 */
namespace Torrerio.WindowsPhone.Common
{
    public enum WeekShortEnum
    {
        Sun,
        Mon,
        Tus,
        Wed,
        Thu,
        Fri,
        Sat
    }

    public enum MonthEnum
    {
        January = 1,
        February = 2,
        March =3,
        April = 4,
        May = 5,
        June = 6,
        July = 7,
        August = 8,
        September = 9,
        October = 10,
        November = 11,
        December = 12,
    }

    public enum MonthShortEnum
    {
       /// <summary>
       /// Only Jan is given a value; each following member counts up from it.
       /// </summary>
       Jan=1,Feb,Mar,Apr,May,Jun,Jul,Aug,Sep,Oct,Nov,Dec
    }
}
