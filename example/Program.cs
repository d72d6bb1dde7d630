/*
 * Command-line demo: it needs exactly two arguments, an amount and a date, and prints the amount
 * and the date in Chinese capitals and then the weekday name. Otherwise it prints a usage line and
 * returns 1.
 */
using System;

namespace Ixmebex.EnterpriseLibrary.Common.Example
{
    /// <summary>
    /// 示例：将命令行给出的金额与日期转换为大写
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("用法: mono Example.exe 金额 日期，如 mono Example.exe 1203.5 2024-03-05");
                return 1;
            }
            DateTime date = DateTime.Parse(args[1]);
            Console.WriteLine(CommonUtility.BigFromAmount(decimal.Parse(args[0])));
            Console.WriteLine(CommonUtility.BigFromDate(date));
            Console.WriteLine(CommonUtility.GetWeekday(date.DayOfWeek));
            return 0;
        }
    }
}
