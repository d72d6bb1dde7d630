/*
 * Checks ListUtility's set operations, the two HTML-to-text converters and AssemblyHelper's
 * attribute readers against fixed inputs.
 */
using System.Collections.Generic;
using Xunit;

namespace Ixmebex.EnterpriseLibrary.Common.Tests
{
    public class ListHtmlAssemblyTests
    {
        [Fact]
        public void SetOperationsKeepFirstSeenOrderWithoutDuplicates()
        {
            List<int> a = new List<int> { 3, 1, 2, 3, 1, 4 };
            List<int> b = new List<int> { 5, 1, 3, 5 };
            // Results keep first-seen order, a before b, without duplicates: from a's distinct 3,
            // 1, 2, 4, the values 3 and 1 are shared, 2 and 4 are only in a, and 5 is appended in
            // the union.
            Assert.Equal(new[] { 3, 1 }, ListUtility.IntersectWith(a, b));
            Assert.Equal(new[] { 3, 1, 2, 4, 5 }, ListUtility.UnionWith(a, b));
            Assert.Equal(new[] { 2, 4 }, ListUtility.ExceptWith(a, b));
        }

        [Fact]
        public void GetTextFromHtml1DropsScriptStyleAndTags()
        {
            string html = "<html><head><style>p{color:red}</style><SCRIPT>var x=\"<b>\";</SCRIPT></head>"
                + "<body><p>Hello</p> <b>世界</b><script>y()</script></body></html>";
            // Script and style contents go even when they hold tag text or capital tag names, and
            // a line break with its indentation becomes one space.
            Assert.Equal("Hello 世界", HtmlUtility.GetTextFromHtml1(html));
            Assert.Equal("Hello world", HtmlUtility.GetTextFromHtml1("<p>Hello\r\n    world</p>"));
        }

        [Fact]
        public void GetTextFromHtml2RemovesEachBlockAndKeepsLayout()
        {
            string html = "<html><head><title>T</title></head><body><p>A</p><script>x</script><p>B&nbsp;&lt;1&gt;</p>"
                + "<style>s</style><p>C</p><STYLE>t</STYLE><ul><li>D<li>E</ul>F<br>G<table><tr><td>1<td>2</table>&copy;&trade;&amp;</body></html>";
            // Unlike GetTextFromHtml1, layout survives: paragraphs open with \r\r, list items and
            // breaks with \r, and cells with \t. The title text is dropped, and entities become
            // characters or (c) and (tm).
            Assert.Equal("\r\rA\r\rB <1>\r\rC\rD\rEF\rG\r\r\t1\t2(c)(tm)", HtmlUtility.GetTextFromHtml2(html));
            Assert.Equal("A\rB\rC", HtmlUtility.GetTextFromHtml2("A<br/>B<br />C"));
        }

        [Fact]
        public void AssemblyHelperReadsAttributesAndFallsBackToFileName()
        {
            AssemblyHelper helper = new AssemblyHelper(typeof(ListHtmlAssemblyTests).Assembly);
            // Expects the test assembly's own attribute values; for System.Uri's assembly, the
            // title is expected to be the file name.
            Assert.Equal("Ixmebex.EnterpriseLibrary.Common.Tests", helper.Title);
            Assert.Equal("1.2.3.0", helper.Version);
            Assert.Equal("测试程序集", helper.Description);
            Assert.Equal("测试产品", helper.Product);
            Assert.Equal("(c) 测试", helper.Copyright);
            Assert.Equal("测试公司", helper.Company);
            Assert.Equal("System.dll", new AssemblyHelper(typeof(System.Uri).Assembly).Title);
        }
    }
}
