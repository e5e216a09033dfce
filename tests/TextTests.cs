/*
 * Checks the shared text, byte, date, query-string, enum, XML, feed, map, shape and setting
 * helpers by feeding them small literal inputs and asserting the exact outputs, including the edge
 * cases each one handles. Most tests are pure calls. The feed test alone starts a local HTTP
 * listener and waits for an asynchronous completion event, and the settings test reads and writes
 * application settings.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Phone.Controls;
using Torrerio.WindowsPhone.Common;
using Xunit;

namespace Torrerio.Tests
{
    public class TextTests
    {
        /// <summary>
        /// Score exists so XmlHelper.ToXml has a public property to serialize into a Name element.
        /// </summary>
        public class Score
        {
            public string Name { get; set; }
        }

        [Fact]
        public void StringHelperSplitsPicksEscapesAndCuts()
        {
            // A separator inside quotes does not split, and the quotes stay in the field.
            Assert.Equal(new[] { "a", "\"b,c\"", "d" }, StringHelper.SplitString("a,\"b,c\",d", ',', '"'));
            // A trailing separator yields a final empty field.
            Assert.Equal(new[] { "a", "b", "" }, StringHelper.SplitString("a,b,", ',', '"'));
            Assert.Equal("value", StringHelper.PickupSubString("<b>value</b>", "<b>", "</b>"));
            // When the start tag is missing, the text from the beginning up to the end tag is
            // returned.
            Assert.Equal("value", StringHelper.PickupSubString("value</b>", "<b>", "</b>"));
            Assert.Equal("value", StringHelper.PickupSubString("<b>value;", "<b>", ";"));
            // PickupSubString2 matches tags without regard to case but keeps the case of the text
            // between them; with no end tag it returns null.
            Assert.Equal("Value", StringHelper.PickupSubString2("<B>Value</b>", "<b>", "</B>"));
            Assert.Null(StringHelper.PickupSubString2("<b>value", "<b>", "</b>"));
            // Escaping comma then ampersand and undoing them in reverse order returns the input
            // unchanged.
            Assert.Equal("a&b,c", StringHelper.UnescapeComma(StringHelper.UnescapeAmpersand(StringHelper.EscapeAmpersand(StringHelper.EscapeComma("a&b,c")))));
            // SafeRemove keeps the first five characters and returns shorter strings as they are.
            Assert.Equal("User_", "User_abcdef".SafeRemove(5));
            Assert.Equal("abc", "abc".SafeRemove(5));
            // SafePadRandom pads to the given length after the original text.
            Assert.Equal(8, "abc".SafePadRandom(8).Length);
            Assert.StartsWith("abc", "abc".SafePadRandom(8));
            // Text that is not a number converts to 0, and boolean text is read without regard to
            // case.
            Assert.Equal(0, StringHelper.ConvertStringToInt("x"));
            Assert.True(StringHelper.ConvertStringToBoolean("TRUE"));
        }

        [Fact]
        public void Base64AndBytesRoundTrip()
        {
            var encoded = Base64Coder.Encode("héllo");
            // Encode yields the Base64 of the UTF-8 bytes.
            Assert.Equal(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("héllo")), encoded);
            Assert.Equal("héllo", Base64Coder.Decode(encoded));
            Assert.Equal("héllo", Base64Coder.DecodeIfEncoded(encoded));
            // DecodeIfEncoded returns input that is not valid Base64 unchanged.
            Assert.Equal("not base64!", Base64Coder.DecodeIfEncoded("not base64!"));
            Assert.Throws<NotSupportedException>(() => Base64Coder.CreateEncoder("utf-32"));

            // Two bytes from index 1 are read low byte first: 0x34 then 0x12 give 0x1234.
            Assert.Equal(0x1234UL, ByteHelper.PickupFromBytes(new byte[] { 0xFF, 0x34, 0x12 }, 1, 2));
            var bytes = new byte[6];
            // The value is written low byte first from index 1, leaving the outer bytes zero.
            ByteHelper.SetUInt32ToBytes(0xA1B2C3D4, ref bytes, 1);
            Assert.Equal(new byte[] { 0, 0xD4, 0xC3, 0xB2, 0xA1, 0 }, bytes);
            Assert.Equal(0xA1B2C3D4, ByteHelper.PickupUInt32FromBytes(bytes, 1));
            // Only the requested number of low bytes is kept, so one byte of 0x1234 is 0x34.
            Assert.Equal(new byte[] { 0x34 }, ByteHelper.ConvertValueToBytes(0x1234, 1));
        }

        [Fact]
        public void DateTimeHelperBoundsAndStamps()
        {
            var day = new DateTime(2024, 2, 15, 10, 30, 0);
            Assert.Equal(new DateTime(2024, 2, 1), DateTimeHelper.GetMonthFirstDay(day));
            // February of a leap year ends on the 29th.
            Assert.Equal(new DateTime(2024, 2, 29), DateTimeHelper.GetMonthLastDay(day));
            Assert.Equal(new DateTime(2024, 12, 31), DateTimeHelper.GetYearLastDay(day));
            Assert.Equal("20240215T103000Z", DateTimeHelper.ToyyyyMMddTHHmmssZ(day));
            // DateTime equality compares ticks only, so the round trip holds whatever Kind the
            // parsed value has.
            Assert.Equal(day, DateTimeHelper.FromyyyyMMddTHHmmssZ("20240215T103000Z"));
            Assert.True(DateTimeHelper.IsToday(DateTime.Now));
        }

        [Fact]
        public void QueryStringsParseAndEscape()
        {
            var uri = QueryStringHelper.AppendValueToUri(QueryStringHelper.FormNavigationUri("Page.xaml", "function", "a&b"), "empty", "");
            // FormNavigationUri adds the leading slash and replaces & in the value with a marker
            // so it cannot end the pair; an empty value keeps its equals sign.
            Assert.Equal("/Page.xaml?function=a$$ampersand$$b&empty=", uri);
            var query = new QueryStringHelper(uri + "&novalue&=x");
            // GetValue turns the marker back into &.
            Assert.Equal("a&b", query.GetValue("function"));
            Assert.Equal(string.Empty, query.GetValue("empty"));
            // A name with no equals sign yields null, while "empty=" yields an empty string.
            Assert.Null(query.GetValue("novalue"));
        }

        [Fact]
        public void EnumAndXmlHelpers()
        {
            // GetValues returns members in declaration order.
            Assert.Equal(new[] { PageOrientation.None, PageOrientation.Portrait }, EnumHelper.GetValues<PageOrientation>().Take(2));
            Assert.Equal(7, EnumHelper.GetCount(typeof(PageOrientation)));
            // Parsing ignores case, and an unknown name throws ArgumentException.
            Assert.Equal(PageOrientation.LandscapeLeft, "landscapeleft".GetValue<PageOrientation>());
            Assert.Throws<ArgumentException>(() => "sideways".GetValue<PageOrientation>());
            // A type argument that is not an enum is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => EnumHelper.GetValues<int>());

            var element = System.Xml.Linq.XElement.Parse("<item on='1' off='no' day='2024-02-15' empty='' />");
            // "1" reads as true and "no" as false.
            Assert.True(XmlHelper.GetBooleanFromAttribute(element, "on"));
            Assert.False(XmlHelper.GetBooleanFromAttribute(element, "off"));
            Assert.Equal(new DateTime(2024, 2, 15), XmlHelper.GetDateFromAttribute(element, "day"));
            // A missing date attribute yields DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, XmlHelper.GetDateFromAttribute(element, "missing"));
            // An empty attribute returns its empty value, not the default; only a missing one
            // falls back to the default.
            Assert.Equal(string.Empty, XmlHelper.GetValueFromAttribute(element, "empty", "default"));
            Assert.Equal("default", XmlHelper.GetValueFromAttribute(element, "missing", "default"));
            Assert.Contains("<Name>top</Name>", XmlHelper.ToXml(new Score { Name = "top" }));
        }

        [Fact]
        public void ImageFeedsAreReadAtAnyDepth()
        {
            var images = new ImageItemCollection();
            // Image elements are found both inside a group and directly under the root, and absent
            // attributes such as thumb on the second stay null.
            images.ConsumeXml("<feed><group><image url='u1' thumb='t1' caption='c1' reference='r1'/></group><image url='u2'/></feed>");
            var items = images.Cast<CategorizedImageItem>().ToArray();
            Assert.Equal(new[] { "u1", "u2" }, items.Select(item => item.Url));
            Assert.Equal("c1", items[0].Caption);
            Assert.Null(items[1].ThumbUrl);

            var tags = new ImageItemSubCategoryCollection();
            // ImageSubTag elements count at any depth, so the one nested in x is included.
            tags.ConsumeXml("<tags><ImageSubTag name='cats'/><x><ImageSubTag name='dogs'/></x></tags>");
            Assert.Equal(2, tags.Count);
            Assert.Throws<NullReferenceException>(() => new ImageItemSubCategoryCollection().ConsumeXml("<tags><ImageSubTag/></tags>"));

            // A feed server that answers with an error page: the query completes with the error.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (var server = new HttpListener { Prefixes = { prefix } })
            {
                server.Start();
                // The server thread answers the single request with HTML that is not well-formed
                // XML.
                Task.Run(() =>
                {
                    var context = server.GetContext();
                    var page = System.Text.Encoding.UTF8.GetBytes("<html><body>Server Error");
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                });
                var helper = new CategorizedTorrerioItemHelper<ImageItemCategoryCollection, ImageItemSubCategoryCollection, ImageItemCollection>(prefix + "?");
                AsyncResult<CategorizedItemCollection> result = null;
                // The completion event may be raised on another thread, so the test polls the
                // captured result for up to ten seconds.
                helper.QueryItemsCompleted += (sender, e) => result = e;
                helper.QueryItemsAsync(new ItemCategory("cats"), new ItemCategory("kittens"), 0, 10, false);
                Assert.True(SpinWait.SpinUntil(() => result != null, 10000));
                // The parse failure is reported through Error with a null Result instead of being
                // thrown.
                Assert.IsType<System.Xml.XmlException>(result.Error);
                Assert.Null(result.Result);
            }
        }

        [Fact]
        public void MapsAreParsedAndRotated()
        {
            // Maps are separated by a blank line, and both CRLF and LF line ends are accepted;
            // trailing spaces are trimmed, so "#  " becomes "#".
            var maps = MapTextData.ParseMapString("###\r\n# #\r\n\r\nnext\n##\n#  \n");
            Assert.Equal(2, maps.Count);
            Assert.Equal(new[] { "###", "# #" }, maps[0].Lines);
            // The line "next" after the blank separator does not become a row of the second map.
            Assert.Equal(new[] { "##", "#" }, maps[1].Lines);

            var wide = maps[0];
            // PortraitUp turns each column, read top to bottom, into a line: the 3 by 2 map
            // becomes "##", "#", "##", two wide and three high.
            wide.AdjustLayout(PageOrientation.PortraitUp);
            Assert.Equal(new[] { "##", "#", "##" }, wide.Lines);
            Assert.Equal(2, wide.Width);
            // Repeating the same orientation keeps the height at 3 rather than turning the map
            // again.
            wide.AdjustLayout(PageOrientation.PortraitUp);
            Assert.Equal(3, wide.Height);

            var turned = MapTextData.ParseMapString("###\n#")[0];
            // With the flag set, the last column read from the bottom up becomes the first line,
            // so "###" over "#" gives " #", " #", "##"; leading spaces are kept.
            turned.AdjustLayout(PageOrientation.PortraitUp, true);
            Assert.Equal(new[] { " #", " #", "##" }, turned.Lines);
        }

        [Fact]
        public void AreaDistributionCombinesHalves()
        {
            var rect = new Rect(0, 0, 10, 10);
            // A point short of both midlines is Left and Top, and one past both is Right and
            // Bottom.
            Assert.Equal(RectAreaDistribution.Left | RectAreaDistribution.Top, BasicShapeHelper.GetAreaDistribution(new Point(2, 3), rect));
            Assert.Equal(RectAreaDistribution.Right | RectAreaDistribution.Bottom, BasicShapeHelper.GetAreaDistribution(new Point(8, 9), rect));
            // A point on both midlines belongs to every half, so all four flags are set.
            Assert.Equal(RectAreaDistribution.Left | RectAreaDistribution.Right | RectAreaDistribution.Top | RectAreaDistribution.Bottom, BasicShapeHelper.GetAreaDistribution(new Point(5, 5), rect));
            // A point outside the rectangle gives OutScope.
            Assert.Equal(RectAreaDistribution.OutScope, BasicShapeHelper.GetAreaDistribution(new Point(20, 20), rect));
        }

        [Fact]
        public void SettingsKeepTheClientIdAndCheckUserNames()
        {
            // Two reads return the same ClientId.
            Assert.Equal(SettingHelper.ClientId, SettingHelper.ClientId);
            Assert.True(SettingHelper.UserName.IsValidUserName(SettingHelper.UserName.GenerateUserName()));
            // A five-letter name and a thirteen-character name are both rejected, as is null,
            // while a generated name is accepted.
            Assert.False(SettingHelper.UserName.IsValidUserName("short"));
            Assert.False(SettingHelper.UserName.IsValidUserName("much too long"));
            Assert.False(SettingHelper.UserName.IsValidUserName(null));
            SettingHelper.UserName.Value = "player1";
            // Setting the user name stores it under the key "UserName", which SafeGet reads; an
            // unknown key gives null.
            Assert.Equal("player1", SettingHelper.SafeGet("UserName"));
            Assert.Null(SettingHelper.SafeGet("missing"));
        }
    }
}
