/*
 * Provides static helpers for calendar age, hex dumps of text in five encodings, ID number
 * conversion, random strings, half-width and full-width conversion, Chinese weekday names and
 * uppercase numerals, SMTP mail, HTTP file download, truncation and parsing of optical mark reader
 * data. The methods keep no state between calls; GetCodePage registers the shared
 * Gb20936EncodingProvider instance before it asks for code page 20936. BigFromDate builds on
 * BigFromYear, BigFromMonth and BigFromDay, which spell their digits through BigFromInt. Both
 * public OmrParse overloads cut their input into groups and hand each group to the private
 * OmrParse.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;

namespace Ixmebex.EnterpriseLibrary.Common
{
	/// <summary>
	/// 常用操作类
	/// </summary>
	public static class CommonUtility
	{
        /// <summary>
        /// 计算两个日期start,stop之间的年龄
        /// </summary>
        /// <param name="start">从起始日期开始计算(指定为较小日期)</param>
        /// <param name="stop">到终止日期结束计算(指定为较大日期)</param>
        public static int Age(DateTime start, DateTime stop)        
        {
            // Takes the year difference and reduces it by one when stop's month and day fall
            // before start's. For example, a 20-year gap with start on 5/10 and stop on 5/9 gives
            // 19. When stop is earlier than start, the result is zero or negative.
            int count = stop.Year - start.Year;
            if (stop.Month < start.Month)
            {
                count--;
            }
            else if (stop.Month == start.Month && stop.Day < start.Day)
            {
                count--;
            }
            return count;
        }
		
		/// <summary>
		/// 只提供代码页20936的编码提供程序。CodePagesEncodingProvider在Mono下查询默认代码页时
		/// 调用Windows的kernel32而抛出异常，所以其余代码页仍由框架自己提供
		/// </summary>
		private class Gb20936EncodingProvider : EncodingProvider
		{
			/// <summary>
			/// Answers only for code page 20936 and returns null for every other number, which
			/// leaves those encodings to the framework and any other registered providers.
			/// </summary>
			public override Encoding GetEncoding(int codepage)
			{
				return codepage == 20936 ? CodePagesEncodingProvider.Instance.GetEncoding(codepage) : null;
			}

			/// <summary>
			/// Name lookups are never answered here, so GetEncoding("gbk") in GetCodePage is
			/// resolved elsewhere.
			/// </summary>
			public override Encoding GetEncoding(string name)
			{
				return null;
			}
		}

		/// <summary>
		/// A single shared instance, which GetCodePage registers on every call.
		/// </summary>
		private static readonly EncodingProvider _Gb20936Provider = new Gb20936EncodingProvider();

		/// <summary>
		/// 将字符串以指定的编码格式转化为16进制字符串
		/// </summary>
		/// <param name="input">初始字符串</param>
		/// <param name="encoding">编码格式：Encoding.Unicode,Encoding.UTF8,Encoding.GetEncoding("gb2312"),Encoding.GetEncoding(20936),Encoding.GetEncoding(950)</param>
		public static string GetCodePage(Encoding encoding,string input)
		{
			// Mono 没有代码页20936，由System.Text.Encoding.CodePages提供
			Encoding.RegisterProvider(_Gb20936Provider);
			// All five byte arrays are produced on every call, whatever encoding is asked for, and
			// each conversion starts from the UTF-16 bytes of input.
			Encoding unicode=Encoding.Unicode;
			Encoding utf8=Encoding.UTF8;
			Encoding gb2312=Encoding.GetEncoding("gbk");
			Encoding gb20936=Encoding.GetEncoding(20936);
			Encoding big5=Encoding.GetEncoding(950);
			byte[] unicodeBytes=unicode.GetBytes(input);
			byte[] utf8Bytes=Encoding.Convert(unicode,utf8,unicodeBytes);
			byte[] gb2312Bytes=Encoding.Convert(unicode,gb2312,unicodeBytes);
			byte[] gb20936Bytes=Encoding.Convert(unicode,gb20936,unicodeBytes);
			byte[] big5Bytes=Encoding.Convert(unicode,big5,unicodeBytes);
			string str=string.Empty;
			// The requested encoding is matched with == against the five instances above, and one
			// that matches none of them returns an empty string. Each byte becomes two lowercase
			// hex digits; for example, "A" under Encoding.Unicode gives bytes 41 00 and so "4100".
			if(encoding==unicode)
			{
				foreach (byte b in unicodeBytes)
				{
					str+=b.ToString("x2");
				}
			}
			else if(encoding==utf8)
			{
				foreach (byte b in utf8Bytes)
				{
					str+=b.ToString("x2");
				}
			}
			else if(encoding==gb2312)
			{
				foreach (byte b in gb2312Bytes)
				{
					str+=b.ToString("x2");
				}
			}
			else if(encoding==gb20936)
			{
				foreach (byte b in gb20936Bytes)
				{
					str+=b.ToString("x2");
				}
			}
			else if(encoding==big5)
			{
				foreach (byte b in big5Bytes)
				{
					str+=b.ToString("x2");
				}
			}
			return str;
		}

		/// <summary>
		/// 将15位的身份证号码转化为18位
		/// </summary>
		/// <param name="id15">15位的身份证号码</param>
		/// <returns>18位身份证号码</returns>
		public static string IDCardNumber15To18(string id15)
		{
			// Builds 17 digits: the first six of id15, then "19", then its remaining nine. id15
			// needs at least 15 characters, all digits, or Substring or int.Parse throws.
			string id18=id15.Substring(0,6);
			id18+="19";
			id18+=id15.Substring(6,9);
			int[] W=new int[]{7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2};
			int sum=0;
			// Multiplies each of the 17 digits by the weight at the same position and adds the
			// products.
			for(int i=0;i<W.Length;i++)
			{
				sum+=int.Parse(id18.Substring(i,1))*W[i];
			}
			// The remainder, from 0 to 10, indexes the check string, so 0 gives '1', 2 gives 'X'
			// and 10 gives '2'.
			int sumYU=sum%11;
			string y="10X98765432";
			id18+=y.Substring(sumYU,1);
			return id18;
		}

		/// <summary>
        /// 从字符集中生成相邻字符不重复的随机字符串
		/// </summary>
		/// <param name="library">字符集数组</param>
        /// <param name="length">字符串长度</param>
        /// <returns>随机字符串</returns>
        public static string GetRandomString(char[] library, int length)
		{
			string unique=string.Empty;
			// t holds the previous index. It starts at -1, so the first character is drawn without
			// a repeat check.
			int t=-1;
			Random rnd = new Random();
            for (int i = 0; i < length; i++)
			{
				if(t!=-1)
				{
					// From the second character on, a new Random is seeded from the previous
					// index, the loop index and the truncated tick count.
					rnd=new Random(t*i*((int)DateTime.Now.Ticks));
				}
				int r=rnd.Next(library.Length);
				// Draws again until the index differs from the previous one, so no two
				// neighbouring characters come from the same library position.
				while(t==r)
				{
					r=rnd.Next(library.Length);
				}
                t = r;
				unique+=library[r];
			}
            return unique;
        }

		/// <summary>
		/// 过滤不需要的字符
		/// </summary>
		/// <param name="input">原始字符串</param>
		public static string ReplaceEscape(string input)
		{
			// 将有可能以转义字符的半角替换为空格
			// 将常用的半角符号替换成相应的全角符号
			return input.Replace('\a',' ')
                .Replace('\b',' ')
                .Replace('\f',' ')
                .Replace('\n',' ')
                .Replace('\r',' ')
                .Replace('\t',' ')
                .Replace('\v',' ')
                .Replace('\\',' ')
                .Replace('\'',' ')
                .Replace('\"',' ')
                .Replace('\0',' ')
                .Replace("'", "’")
                .Replace("\"", "”")
                .Replace(";", "；")
                .Replace(":", "：")
                .Replace("+", "-")
                .Replace("(", "（")
                .Replace(")", "）")
                .Replace("#", "，")
                .Replace("*", "，")
                .Replace("$", "，")
                .Replace("%", "，")
                .Replace("^", "，")
                .Replace("&", "，")
                .Replace("||", "，")
                .Replace("!", "，");
        }

        /// <summary>
        /// 半角转全角
        /// </summary>
        /// <param name="input">原始字符串</param>
        public static string ToSBC(string input)
        {
            char[] chars = input.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // A space becomes 12288. Other characters from 33 to 126 are shifted up by 65248;
                // for example, '!' (33) becomes 65281. Control characters and everything above 126
                // are left unchanged.
                if (chars[i] == ' ')
                {
                    chars[i] = (char)12288;
                }
                else if (chars[i] > 32 && chars[i] < 127)
                {
                    chars[i] = (char)(chars[i] + 65248);
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// 全角转半角
        /// </summary>
        /// <param name="input">原始字符串</param>
        public static string ToDBC(string input)
        {
            char[] chars = input.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Undoes ToSBC: 12288 becomes a space, and 65281 to 65374 are shifted down by
                // 65248, so 65281 goes back to '!' (33).
                if (chars[i] == 12288)
                {
                    chars[i] = ' ';
                }
                else if (chars[i] > 65280 && chars[i] < 65375)
                {
                    chars[i] = (char)(chars[i] - 65248);
                }
            }
            return new string(chars);
        }
		
		/// <summary>
		/// 将DateTime的DayOfWeek属性转化为中文显示的格式
		/// </summary>
		/// <param name="dayOfWeek">星期</param>
		/// <returns>中文星期</returns>
		public static string GetWeekday(DayOfWeek dayOfWeek)
		{
            // Stays null for any value outside the seven DayOfWeek members.
            string weekday = null;
			switch (dayOfWeek)
			{
				case DayOfWeek.Friday:
					weekday="星期五";
					break;
				case DayOfWeek.Monday:
					weekday="星期一";
					break;
				case DayOfWeek.Saturday:
					weekday="星期六";
					break;
				case DayOfWeek.Sunday:
					weekday="星期日";
					break;
				case DayOfWeek.Thursday:
					weekday="星期四";
					break;
				case DayOfWeek.Tuesday:
					weekday="星期二";
					break;
				case DayOfWeek.Wednesday:
					weekday="星期三";
					break;
			}
			return weekday;
		}
		
		/// <summary>
		/// 发送邮件
		/// </summary>
		/// <param name="fromAddress">发件人地址，如sender@mail.example</param>
		/// <param name="fromUsername">用于SMTP身份验证的用户名</param>
        /// <param name="fromPassword">用于SMTP身份验证的口令</param>
		/// <param name="toAddress">收件人地址</param>
		/// <param name="subject">邮件标题</param>
		/// <param name="htmlBody">HTML格式的邮件内容</param>
		public static void SendEmail(string fromAddress, string fromUsername, string fromPassword, string toAddress, string subject, string htmlBody)
        {
            // The caller's htmlBody is wrapped in a full html document before the message is
            // built.
            htmlBody = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\"><title>网络邮件</title></head><body>" + htmlBody + "</body></html>";
            MailMessage message = new MailMessage(fromAddress, toAddress, subject, htmlBody);
            message.IsBodyHtml = true;
            message.SubjectEncoding = Encoding.UTF8;
            message.BodyEncoding = Encoding.UTF8;
            message.Priority = MailPriority.Normal;
            SmtpClient smtpClient = new SmtpClient();
	        smtpClient.Credentials = new NetworkCredential(fromUsername, fromPassword);
            smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
            // The server host comes from the sender address, so a fromAddress at mail.example
            // yields smtp.mail.example. MailMessage has already parsed fromAddress at this point,
            // so an invalid address throws before any connection is made.
            smtpClient.Host = "smtp." + message.From.Host;
            // The message and the client are disposed also when Send throws.
            using (message)
            using (smtpClient)
            {
                smtpClient.Send(message);
            }
        }

        /// <summary>
		/// 发送随附带附件的邮件
		/// </summary>
		/// <param name="fromAddress">发件人地址，如sender@mail.example</param>
		/// <param name="fromUsername">用于SMTP身份验证的用户名</param>
        /// <param name="fromPassword">用于SMTP身份验证的口令</param>
		/// <param name="toAddress">收件人地址</param>
		/// <param name="subject">邮件标题</param>
		/// <param name="htmlBody">HTML格式的邮件内容</param>
        /// <param name="attachments">附件</param>
		public static void SendEmail(string fromAddress, string fromUsername, string fromPassword, string toAddress, string subject, string htmlBody, Attachment[] attachments)
        {
            // Applies the same wrapping and message settings as the other SendEmail overload.
            htmlBody = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\"><title>网络邮件</title></head><body>" + htmlBody + "</body></html>";
            MailMessage message = new MailMessage(fromAddress, toAddress, subject, htmlBody);
            message.IsBodyHtml = true;
            message.SubjectEncoding = Encoding.UTF8;
            message.BodyEncoding = Encoding.UTF8;
            message.Priority = MailPriority.Normal;
            // attachments must not be null. An empty array sends the message without attachments.
            if (attachments.Length > 0)
            {
                foreach (Attachment attachment in attachments)
                {
                    // The attachments are added to the message, not copied. The caller's
                    // Attachment objects are used as is, and are disposed with the message.
                    message.Attachments.Add(attachment);
                }
            }
            SmtpClient smtpClient = new SmtpClient();
            smtpClient.Credentials = new NetworkCredential(fromUsername, fromPassword);
            smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
            smtpClient.Host = "smtp." + message.From.Host;
            // The message, its attachments and the client are disposed also when Send throws.
            using (message)
            using (smtpClient)
            {
                smtpClient.Send(message);
            }
        }

        /// <summary>
		/// 通过WebRequest.Create方式下载(用该方法可以获取下载进度，缺点是无法处理cookie)
		/// </summary>
		/// <param name="requestUriString">指向要下载文件的完整路径</param>
		/// <param name="path">下载文件的存储路径（包含文件名）</param>
		/// <param name="completed">返回已下载的文件长度（单位：字节）</param>        
		public static void DownloadWithWebRequest(string requestUriString, string path, out int completed)
        {
			// Set to 0 first, so it counts only the bytes written to path during this call.
			completed=0;
            WebRequest wreq = WebRequest.Create(requestUriString);
            // The response, its stream and the file are closed also when a read or write throws.
            using (WebResponse wresp = wreq.GetResponse())
            using (Stream responseStream = wresp.GetResponseStream())
            using (Stream fileStream = new FileStream(path, FileMode.Create))
            {
                // Reads in 1024-byte chunks. The last read returns 0, writes nothing and ends the
                // loop, so completed ends up equal to the total number of bytes received.
                byte[] buff = new byte[1024];
                int length;
                do
                {
                    length = responseStream.Read(buff, 0, buff.Length);
                    fileStream.Write(buff, 0, length);
                    completed += length;
                } while (length>0);
                fileStream.Flush();
            }
            // Runs only after the using blocks have closed the response, its stream and the file.
            wreq.Abort();
        }
		
		/// <summary>
		/// 截取指定长度的字符串
		/// </summary>
		/// <param name="input">原始字符串</param>
		/// <param name="length">截取长度</param>
		public static string Substring(string input, int length)
		{
			// Returns at most length characters; an input of that length or shorter is returned
			// unchanged.
			if (input.Length > length)
			{
				return input.Substring(0, length);
			}
			else
			{
				return input;
			}
		}

        /// <summary>
        /// Returns '.' when value holds no mark, the library character at the mark's position when
        /// it holds exactly one, and '&gt;' when it holds two or more. For example, "..X." with
        /// library "ABCD" gives 'C'.
        /// </summary>
        static char OmrParse(string value, string library, char filled)
        {
            int firstIndex = value.IndexOf(filled);
            if (firstIndex < 0)
            {
                return '.';
            }
            int lastIndex = value.LastIndexOf(filled);
            if (firstIndex == lastIndex)
            {
                return library[firstIndex];
            }
            return '>';
        }

        /// <summary>
        /// 对从光标标记阅读器读出的数据进行逻辑处理通
        /// </summary>
        /// <param name="value">从光标标记阅读器读出的数据</param>
        /// <param name="length">每组数据的字符个数(长短都不行)</param>
        /// <param name="filled">填涂类项目中的填涂符</param>
        /// <returns>格式化之后的值,不能读入的显示为"."，填涂错误的显示为">"</returns>
        public static char[] OmrParse(char[] value, int[] length, char filled)
        {
            // Splits value into consecutive groups whose sizes come from length and yields one
            // character per group. For example, "X..." followed by ".XX." with lengths {4,4} gives
            // "A>". The letters A to Z are cut to each group's size, so a group larger than 26, or
            // lengths that add up to more than value holds, makes Substring throw.
            string str = new string(value);
            StringBuilder sb = new StringBuilder();
            int index = 0;
            for (int i = 0; i < length.Length; i++)
            {
                sb.Append(OmrParse(str.Substring(index, length[i]), "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(0, length[i]), filled));
                index += length[i];
            }
            return sb.ToString().ToCharArray();
        }

        /// <summary>
        /// 对从光标标记阅读器读出的数据进行逻辑处理
        /// </summary>
        /// <param name="value">从光标标记阅读器读出的数据</param>
        /// <param name="length">每组数据的字符个数(长短都不行)</param>
        /// <param name="filled">填涂类项目中的填涂符</param>
        /// <param name="library">设置所有可能填涂符的字符集</param>
        /// <returns>格式化之后的值,不能读入的显示为"."，填涂错误的显示为">"</returns>
        public static char[] OmrParse(char[] value, int[] length, char filled, params char[] library)
        {
            // Groups the input the same way, but each group's letters are the first length[i]
            // characters of library, so library must be at least as long as the largest group.
            string libraryText = new string(library);
            string str = new string(value);
            StringBuilder sb = new StringBuilder();
            int index = 0;
            for (int i = 0; i < length.Length; i++)
            {
                sb.Append(OmrParse(str.Substring(index, length[i]), libraryText.Substring(0, length[i]), filled));
                index += length[i];
            }
            return sb.ToString().ToCharArray();
        }
		
		/// <summary>
		/// 将金额(阿拉伯数字表示)
		/// </summary>
		/// <param name="input">初始数据</param>
		/// <returns>转化后的数据</returns>
		public static string BigFromAmount(decimal input)
		{
			// 将阿拉伯数字控制在指定的长度范围内
			string digt="零壹贰叁肆伍陆柒捌玖";
			// Holds the units for up to 15 digits of the amount in fen, from 万 at the top down to
			// 元, 角 and 分. They are right-aligned to the digits below.
			string inword="万仟佰拾亿仟佰拾万仟佰拾元角分";
			string digit="";
			string rs="";
			string str="";
			int i,j;
			string resultstr="";
			string smallstr="";
			int zeroCount=0;
			// Drops the sign and rounds to two places, then writes the amount as whole fen. A
			// result longer than 15 digits returns "溢出".
			input=Math.Round(Math.Abs(input),2);
			str=((long)(input*100)).ToString();
			j=str.Length;
			if (j>inword.Length)
			{
				return "溢出";
			}
			// Keeps the last j units so that digit i pairs with unit i; for example, 100.50
			// becomes "10050" with units 佰拾元角分.
			inword=inword.Substring(inword.Length-j);
			for (i = 0; i < j; i++)
			{
				digit = str.Substring(i, 1);
				int x=Convert.ToInt32(digit);
				// j-3, j-7, j-11 and j-15 are the 元, 万, 亿 and top 万 positions. At any other
				// position a zero writes nothing and is counted, and the next nonzero digit is
				// written with one leading 零 and its unit.
				if(i != (j - 3) && i != (j - 7) && i != (j - 11) && i != (j - 15))
				{
					if(digit == "0")
					{
						rs = "";
						smallstr = "";
						// zeroCount counts consecutive zeros, so a later nonzero digit is prefixed with
						// a single "零".
						zeroCount++;
					}
					else if((digit != "0") && (zeroCount != 0))
					{
						rs = "零" + digt.Substring(x,1);
						smallstr = inword.Substring(i, 1);
						zeroCount=0;
					}
					else
					{
						rs = digt.Substring(x,1);
						smallstr = inword.Substring(i, 1);
						zeroCount=0;
					}
				}
				else
				{
					// At a section position the unit is written even for a zero, unless three or
					// more zeros come right before it, so a 万 group of all zeros drops its 万.
					if((digit != "0")&&(zeroCount != 0))
					{
						rs="零" + digt.Substring(x,1);
						smallstr = inword.Substring(i, 1);
						zeroCount = 0;
					}
					else if((digit != "0")&&(zeroCount==0))
					{
						rs = digt.Substring(x,1);
						smallstr = inword.Substring(i, 1);
						zeroCount = 0;
					}
					else if((digit == "0")&&(zeroCount>=3))
					{
						rs = "";
						smallstr = "";
						zeroCount++;
					}
					else
					{
						rs = "";
						smallstr = inword.Substring(i, 1);
						zeroCount++;
					}
				}

				// 亿 and 元 are always written, even after a long run of zeros.
				if(i == (j-11) || i == (j-3))
				{
					smallstr = inword.Substring(i, 1);
				}
				// A trace for 100.50: 壹佰 is written, two zeros are counted, 元 is forced, then 零伍角
				// follows and the last zero adds 整, giving 壹佰元零伍角整.
				resultstr += rs + smallstr;
				if(i == j - 1 && digit == "0")
				{
					resultstr += '整';
				}
			}
			// For a zero amount, 零元整 replaces whatever the loop built.
			if(input==0) 
			{
				resultstr="零元整";
			}
			return resultstr;
		}
		
		/// <summary>
		/// 将整数(阿拉伯数字表示)
		/// </summary>
		/// <param name="input">初始数据</param>
		/// <returns>转化后的数据</returns>
		public static string BigFromInt(int input)
		{
			// Maps each decimal digit to its character, with no units; for example, 305 gives 叁零伍.
			string result = string.Empty;
			string da = "零壹贰叁肆伍陆柒捌玖";
			string inputString=input.ToString();
			for(int i=0;i<inputString.Length;i++)
			{
				char s =inputString[i];
				result += da[int.Parse(s.ToString())];
			}
			return result;
		}

		/// <summary>
		/// 将年份转化为大写
		/// </summary>
		/// <param name="year">年份</param>
		/// <returns>大写年份</returns>
		public static string BigFromYear(int year)
		{
			return BigFromInt(year);
		}

		/// <summary>
		/// 将月份转化为大写
		/// </summary>
		/// <param name="month">月份</param>
		/// <returns>大写月份</returns>
        public static string BigFromMonth(int month)
        {
            string result = string.Empty;
            // Values below 10 get two characters with a leading 零, so 3 gives 零叁. 10 gives 壹拾, and
            // 11 or 12 gives 壹拾 followed by the ones digit, so 12 gives 壹拾贰.
            if (month < 10)
            {
                result = "零" + BigFromInt(month);
            }
            else if (month == 10)
            {
                result = "壹拾";
            }
            else
            {
                result = "壹拾" + BigFromInt(month - 10);
            }
            return result;
        }

		/// <summary>
		/// 将日期转化为大写
		/// </summary>
		/// <param name="day">日期</param>
		/// <returns>大写日期</returns>
		public static string BigFromDay(int day)
		{
			string result = string.Empty;
			// Uses the same scheme as BigFromMonth, extended to the tens 贰拾 and 叁拾; for example,
			// 25 gives 贰拾伍 and 31 gives 叁拾壹.
			if (day < 10)
			{
				result = "零" + BigFromInt(day);
			}
			else if (day == 10)
			{
				result = "壹拾";
			}
			else if (day < 20)
			{
				result = "壹拾" + BigFromInt(day - 10);
			}
			else if (day == 20)
			{
				result = "贰拾";
			}
			else if (day < 30)
			{
				result = "贰拾" + BigFromInt(day - 20);
			}
			else if (day == 30)
			{
				result = "叁拾";
			}
			else if (day > 30)
			{
				result = "叁拾" + BigFromInt(day - 30);
			}
			return result;
		}

		/// <summary>
		/// 将日期转化为大写
		/// </summary>
		/// <param name="date">日期</param>
		/// <returns>大写日期</returns>
		public static string BigFromDate(DateTime date)
		{
			// The year's digits are spelled one by one and the month and day with tens, then the
			// three are joined with 年, 月 and 日.
			string year = BigFromYear(date.Year);
			string month = BigFromMonth(date.Month);
			string day = BigFromDay(date.Day);
			
			return string.Format("{0}年{1}月{2}日",year,month,day);
		}

		/// <summary>
		/// 字符库
		/// </summary>
		public static char[] Library = new char[] {'1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z'};
	}
}
