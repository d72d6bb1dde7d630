/*
 * Pins the static string, date and number helpers of CommonUtility to exact literal outputs. The
 * random-string test checks properties of the result instead of one fixed string.
 */
using System;
using System.Text;
using Xunit;

namespace Ixmebex.EnterpriseLibrary.Common.Tests
{
    public class CommonUtilityTests
    {
        [Fact]
        public void AgeCountsOneLessBeforeTheBirthday()
        {
            // Only whole years count: ten on the birthday, nine the day before, and nine a month
            // earlier, so the month and the day are compared as well as the year.
            Assert.Equal(10, CommonUtility.Age(new DateTime(2000, 5, 20), new DateTime(2010, 5, 20)));
            Assert.Equal(9, CommonUtility.Age(new DateTime(2000, 5, 20), new DateTime(2010, 5, 19)));
            Assert.Equal(9, CommonUtility.Age(new DateTime(2000, 5, 20), new DateTime(2010, 4, 30)));
        }

        [Fact]
        public void IDCardNumber15To18AddsCenturyAndCheckCharacter()
        {
            // The 15-digit number gains 19 after its six-digit area code (110105 + 19 + 491231 +
            // 002), plus a final check character, here X.
            Assert.Equal("11010519491231002X", CommonUtility.IDCardNumber15To18("110105491231002"));
        }

        [Fact]
        public void ReplaceEscapeBlanksEscapesAndWidensSymbols()
        {
            // Tab and both quote marks become spaces and + becomes -. Semicolon, colon and
            // parentheses take their full-width forms, and #, the pair || and ! each become one
            // full-width comma.
            Assert.Equal("a b c d；e：f-g（h）i，j，k，", CommonUtility.ReplaceEscape("a\tb'c\"d;e:f+g(h)i#j||k!"));
        }

        [Fact]
        public void ToSBCAndToDBCRoundTrip()
        {
            string wide = CommonUtility.ToSBC("a Z9");
            // Letters and digits widen and a space becomes U+3000; ToDBC undoes this. A non-ASCII
            // character passes through both ways unchanged, and tab and newline are not widened.
            Assert.Equal("ａ\u3000Ｚ９", wide);
            Assert.Equal("a Z9", CommonUtility.ToDBC(wide));
            Assert.Equal("中", CommonUtility.ToDBC(CommonUtility.ToSBC("中")));
            Assert.Equal("ａ\tｂ\n", CommonUtility.ToSBC("a\tb\n"));
        }

        [Fact]
        public void GetWeekdayNamesTheDay()
        {
            Assert.Equal("星期一", CommonUtility.GetWeekday(DayOfWeek.Monday));
            Assert.Equal("星期日", CommonUtility.GetWeekday(DayOfWeek.Sunday));
        }

        [Fact]
        public void SubstringCutsOnlyLongerInput()
        {
            Assert.Equal("abc", CommonUtility.Substring("abcdef", 3));
            Assert.Equal("ab", CommonUtility.Substring("ab", 3));
        }

        [Fact]
        public void OmrParseMarksEmptyAndDoubleGroups()
        {
            char[] value = "..X.....X.X".ToCharArray();
            // The groups are 4, 4 and 3 characters long. In '..X.' the mark sits at index 2 and
            // gives the third letter (C by default, c with a, b, c, d passed). '....' gives '.',
            // and 'X.X', with two marks, gives '>'.
            Assert.Equal("C.>", new string(CommonUtility.OmrParse(value, new[] { 4, 4, 3 }, 'X')));
            Assert.Equal("c.>", new string(CommonUtility.OmrParse(value, new[] { 4, 4, 3 }, 'X', 'a', 'b', 'c', 'd')));
        }

        /// <summary>
        /// Runs of zeros collapse to one 零 (100020003.05). A missing 角 before 分 writes 零, no 分 ends
        /// in 整, and 1 followed by 13 zeros gives 溢出 rather than throwing.
        /// </summary>
        [Theory]
        [InlineData("123456789.12", "壹亿贰仟叁佰肆拾伍万陆仟柒佰捌拾玖元壹角贰分")]
        [InlineData("100020003.05", "壹亿零贰万零叁元零伍分")]
        [InlineData("112300000", "壹亿壹仟贰佰叁拾万元整")]
        [InlineData("1203.5", "壹仟贰佰零叁元伍角整")]
        [InlineData("50000", "伍万元整")]
        [InlineData("0", "零元整")]
        [InlineData("10000000000000", "溢出")]
        public void BigFromAmountWritesCapitals(string amount, string expected)
        {
            Assert.Equal(expected, CommonUtility.BigFromAmount(decimal.Parse(amount)));
        }

        /// <summary>
        /// Year digits are read one by one. Months and days below ten get a leading 零, and ten is
        /// written 壹拾, not bare 拾.
        /// </summary>
        [Theory]
        [InlineData(2024, 3, 5, "贰零贰肆年零叁月零伍日")]
        [InlineData(2008, 10, 10, "贰零零捌年壹拾月壹拾日")]
        [InlineData(1999, 12, 20, "壹玖玖玖年壹拾贰月贰拾日")]
        [InlineData(2001, 11, 25, "贰零零壹年壹拾壹月贰拾伍日")]
        [InlineData(2001, 11, 30, "贰零零壹年壹拾壹月叁拾日")]
        [InlineData(2001, 12, 31, "贰零零壹年壹拾贰月叁拾壹日")]
        [InlineData(2001, 1, 17, "贰零零壹年零壹月壹拾柒日")]
        public void BigFromDateFollowsTheMonthAndDayRules(int year, int month, int day, string expected)
        {
            Assert.Equal(expected, CommonUtility.BigFromDate(new DateTime(year, month, day)));
        }

        [Fact]
        public void GetRandomStringDrawsTheWholeLibraryWithoutRepeats()
        {
            // 3000 draws must include Z and 1, and no character may follow itself. With only two
            // letters that forces alternation, so just two results pass.
            string drawn = CommonUtility.GetRandomString(CommonUtility.Library, 3000);
            Assert.Equal(3000, drawn.Length);
            Assert.Contains('Z', drawn);
            Assert.Contains('1', drawn);
            for (int i = 1; i < drawn.Length; i++)
            {
                Assert.NotEqual(drawn[i - 1], drawn[i]);
            }
            string two = CommonUtility.GetRandomString(new[] { 'a', 'b' }, 9);
            Assert.True(two == "ababababa" || two == "babababab", two);
        }

        [Fact]
        public void GetCodePageWritesTwoHexDigitsPerByte()
        {
            // Gives lowercase hex of the encoded bytes: 中 is 2d4e in little-endian UTF-16 and
            // three bytes in UTF-8. It is d6d0 in GB2312 by name or by code page 20936, and a4a4
            // in code page 950.
            Assert.Equal("41002d4e", CommonUtility.GetCodePage(Encoding.Unicode, "A中"));
            Assert.Equal("41e4b8ad", CommonUtility.GetCodePage(Encoding.UTF8, "A中"));
            Assert.Equal("41d6d0", CommonUtility.GetCodePage(Encoding.GetEncoding("gb2312"), "A中"));
            Assert.Equal("41d6d0", CommonUtility.GetCodePage(Encoding.GetEncoding(20936), "A中"));
            Assert.Equal("41a4a4", CommonUtility.GetCodePage(Encoding.GetEncoding(950), "A中"));
            Assert.Equal(Encoding.Default.CodePage, Encoding.GetEncoding(0).CodePage);
        }
    }
}
