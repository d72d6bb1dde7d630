using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Ixmebex.EnterpriseLibrary.Common
{
	/// <summary>
	/// 常用操作类
	/// </summary>
	public static class HtmlUtility
    {
		/// <summary>
		/// 从Html代码中筛选文本信息
		/// </summary>
		/// <param name="html">html代码</param>
		/// <returns>文本信息</returns>
        public static string GetTextFromHtml1(string html)
        {
            // 匹配模式
            string[] patterns = new string[]
			{
				"<%=[\\w\\W]*?%>",         //匹配代码中的<%=%>
				"<script[\\w\\W]*?</script>",     //匹配script脚本
				"<style[\\w\\W]*?</style>",       //匹配style样式
				"<[/]?[\\w\\W]*?>",        //匹配html标签
				"([\\r\\n])[\\s]+",   //将换行符及其后的空白替换为一个空格
				"&(nbsp|#160);",      //空格
				"&(iexcl|#161);",
				"&(cent|#162);",
				"&(pound|#163);",
				"&(copy|#169);",
				"&#(\\d+);",
				"-->",      //批量操作标记
				"<!--.*\\n" //批量操作标记
			};

            // 匹配模式所对应的替换对象
            string[] subs = new string[]
			{
				"",   // 匹配代码中的<%=%>
				"",   // 匹配script脚本
				"",   // 匹配style样式
				"",   // 匹配html标签
				" ",  // 将换行符及其后的空白替换为一个空格
				" ",  // 空格
				"",
				"",
				"",
				"",
				"",
				"",   // 批量操作标记
				""    // 批量操作标记
			};

            string text = html;
            for (int i = 0; i < patterns.Length; i++)
            {
                // The patterns run in array order, and each one sees the output of the previous
                // one. Script and style must go before the generic tag pattern, or only their tags
                // would be removed.
                Regex regex = new Regex(patterns[i], RegexOptions.IgnoreCase);
                text = regex.Replace(text, subs[i]);     // 被替换后的结果将用于下一次使用
            }
            // After the whitespace pattern, remaining CRLF pairs and tabs are dropped outright
            // rather than turned into spaces.
            text = text.Replace("\r\n", "");
            text = text.Replace("\t", "");
            return text;
        }

        /// <summary>
        /// 从Html代码中筛选文本信息
        /// </summary>
        /// <param name="html">html代码</param>
        /// <returns>文本信息</returns>
        public static string GetTextFromHtml2(string html)
        {
            // Remove new lines since they are not visible in HTML
            string text = html.Replace("\r", " ");
            // All newlines become spaces first, so the .*? patterns below can span lines.
            text = text.Replace("\n", " ");

            // Remove tab spaces
            text = text.Replace("\t", string.Empty);

            // Remove multiple spaces because they are not visible in HTML
            text = Regex.Replace(text, @"( )+", " ");

            // Remove all the tags

            // Remove head
            text = Regex.Replace(text, @"<( )*head([^>])*>", "<head>", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"(<( )*(/)( )*head( )*>)", "</head>", RegexOptions.IgnoreCase);
            // The lazy match removes each head block on its own.
            text = Regex.Replace(text, @"(<head>).*?(</head>)", string.Empty, RegexOptions.IgnoreCase);

            // Remove script
            text = Regex.Replace(text, @"<( )*script([^>])*>", "<script>", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"(<( )*(/)( )*script( )*>)", "</script>", RegexOptions.IgnoreCase);
            // Each script block is removed on its own; text between separate scripts is kept.
            text = Regex.Replace(text, @"(<script>).*?(</script>)", string.Empty, RegexOptions.IgnoreCase);

            // Remove style
            text = Regex.Replace(text, @"<( )*style([^>])*>", "<style>", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"(<( )*(/)( )*style( )*>)", "</style>", RegexOptions.IgnoreCase);
            // Style blocks are removed by the same lazy rule as script blocks.
            text = Regex.Replace(text, @"(<style>).*?(</style>)", string.Empty, RegexOptions.IgnoreCase);

            // insert tabs in spaces of <td> tags
            text = Regex.Replace(text, @"<( )*td([^>])*>", "\t", RegexOptions.IgnoreCase);

            // insert line breaks in places of <BR> and <LI> tags
            text = Regex.Replace(text, @"<( )*br( )*(/)?( )*>", "\r", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<( )*li( )*>", "\r", RegexOptions.IgnoreCase);

            // insert line paragraphs (double line breaks) in place
            // if <div> <tr> and <p> tags
            text = Regex.Replace(text, @"<( )*div([^>])*>", "\r\r", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<( )*tr([^>])*>", "\r\r", RegexOptions.IgnoreCase);
            // Because this matches any tag starting with p, <pre> and <param> also become
            // paragraph breaks.
            text = Regex.Replace(text, @"<( )*p([^>])*>", "\r\r", RegexOptions.IgnoreCase);

            // Remove remaining tags like <a>, links, images, 
            // comments etc - anything thats enclosed inside < >
            text = Regex.Replace(text, @"<[^>]*>", string.Empty, RegexOptions.IgnoreCase);

            // replace special characters:
            text = Regex.Replace(text, @"&nbsp;", " ", RegexOptions.IgnoreCase);

            // Named entities must be decoded before the generic &..; removal below, or they would
            // be deleted.
            text = Regex.Replace(text, @"&bull;", " * ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"&lsaquo;", "<", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"&rsaquo;", ">", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"&trade;", "(tm)", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"&frasl;", "/", RegexOptions.IgnoreCase);
            // &lt; and &gt; are decoded after all tags are stripped, so the literal '<' and '>'
            // they produce survive.
            text = Regex.Replace(text, @"&lt;", "<", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"&gt;", ">", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"&copy;", "(c)", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"&reg;", "(r)", RegexOptions.IgnoreCase);

            // Remove all others. More can be added, see
            // http://hotwired.lycos.com/webmonkey/reference/special_characters/
            text = Regex.Replace(text, @"&(.{2,6});", string.Empty, RegexOptions.IgnoreCase);

            // make line breaking consistent
            text = text.Replace("\n", "\r");

            // Remove extra line breaks and tabs:
            // replace over 2 breaks with 2 and over 4 tabs with 4. 
            // Prepare first to remove any whitespaces in between 
            // the escaped characters and remove redundant tabs in between line breaks
            text = Regex.Replace(text, @"(\r)( )+(\r)", "\r\r", RegexOptions.IgnoreCase);
            // These collapse whitespace between break and tab characters so the run-collapsing
            // loop can see adjacent runs.
            text = Regex.Replace(text, @"(\t)( )+(\t)", "\t\t", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"(\t)( )+(\r)", "\t\r", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"(\r)( )+(\t)", "\r\t", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"(\r)(\t)+(\r)", "\r\r", RegexOptions.IgnoreCase);
            // Tabs right after a line break collapse to one, so indentation is at most one tab.
            text = Regex.Replace(text, @"(\r)(\t)+", "\r\t", RegexOptions.IgnoreCase);

            // Remove redundant breaks and tabs
            string breaks = "\r\r\r";
            string tabs = "\t\t\t\t\t";
            // Each pass shortens every longer run, until runs are at most 2 breaks and 4 tabs.
            while (text.Contains(breaks) || text.Contains(tabs))
            {
                text = text.Replace(breaks, "\r\r");
                text = text.Replace(tabs, "\t\t\t\t");
            }

            return text;
        }
        
        /// <summary>
        /// 使用指定的编码方式去获取指定Url地址的Html代码
        /// </summary>
        /// <param name="requestUriString">远程url地址</param>
        /// <param name="encoding">编码方式</param>
        /// <returns>HTML代码</returns>
        public static string GetHtmlFromUri(string requestUriString,Encoding encoding)
        {
            WebRequest wreq = WebRequest.Create(requestUriString);
            string html = string.Empty;
            // The reader, stream and response are closed also when the read throws.
            using (WebResponse wresp = wreq.GetResponse())
            using (Stream stream = wresp.GetResponseStream())
            // The caller's encoding is used as given. Any charset in the response headers is
            // ignored.
            using (StreamReader reader = new StreamReader(stream, encoding))
            {
                // The whole body is read into memory.
                html = reader.ReadToEnd();
            }
			// Abort after a completed read only releases the request.
			wreq.Abort(); 
			return html;
        }
    }
}
