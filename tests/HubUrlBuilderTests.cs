/*
 * Tests HubUrlBuilder, a fluent builder that takes a product key, a culture, three version parts
 * and a base URL, and merges them into one hub link. App links carry the parameters in the
 * fragment and Backend links in the query. Any malformed value throws, and Build refuses an
 * incomplete set.
 */
using System;
using Xunit;

namespace VegasUtilities.Tests
{
    public class HubUrlBuilderTests
    {
        /// <summary>
        /// Sets all six values, so each theory case varies only the base URL and the link type.
        /// </summary>
        private static HubUrlBuilder Builder(string baseUrl)
        {
            return new HubUrlBuilder().WithProductKey("K").WithCulture("en-US").WithMajor("21").WithMinor("1").WithPatch("300").WithBaseUrl(baseUrl);
        }

        /// <summary>
        /// In the second case the base path gains "/" before "?", and t and a stay first. In the
        /// third, productkey=old is replaced by K while x=1 keeps its place.
        /// </summary>
        [Theory]
        [InlineData("https://localhost/p/", HubUrlBuilder.eUrlType.App,
                    "https://localhost/p/#productkey=K&major=21&minor=1&patch=300&culture=en-US")]
        [InlineData("https://localhost/p?t=YWJjZA==&a=b", HubUrlBuilder.eUrlType.Backend,
                    "https://localhost/p/?t=YWJjZA==&a=b&productkey=K&major=21&minor=1&patch=300&culture=en-US")]
        [InlineData("https://localhost/p#x=1&productkey=old", HubUrlBuilder.eUrlType.App,
                    "https://localhost/p/#x=1&productkey=K&major=21&minor=1&patch=300&culture=en-US")]
        public void BuildMergesTheBaseParametersWithTheProductOnes(string baseUrl, HubUrlBuilder.eUrlType type, string expected)
        {
            Assert.Equal(expected, Builder(baseUrl).Build(type));
        }

        [Fact]
        public void RefusesEmptyOrMalformedInput()
        {
            var builder = new HubUrlBuilder();
            Assert.Throws<ArgumentException>(() => builder.WithProductKey(""));
            Assert.Throws<ArgumentException>(() => builder.WithBaseUrl(null));
            Assert.Throws<ArgumentException>(() => builder.WithMajor(""));
            // Version parts must be digits only, so "21a", "one" and "3.0" are refused.
            Assert.Throws<ArgumentException>(() => builder.WithMajor("21a"));
            Assert.Throws<ArgumentException>(() => builder.WithMinor("one"));
            Assert.Throws<ArgumentException>(() => builder.WithPatch("3.0"));
            Assert.Throws<ArgumentException>(() => builder.WithCulture(""));
            // A three-letter language part, as in eng-US, is refused, while en-US and de-DE pass.
            Assert.Throws<ArgumentException>(() => builder.WithCulture("eng-US"));

            // Five of the six values set: Build refuses.
            builder.WithProductKey("K").WithCulture("en-US").WithMajor("21").WithMinor("1").WithBaseUrl("https://localhost/");
            // Patch was never set, so Build throws InvalidOperationException rather than
            // ArgumentException.
            Assert.Throws<InvalidOperationException>(() => builder.Build(HubUrlBuilder.eUrlType.App));

            // An http base URL passes WithBaseUrl but Build throws, so the scheme is checked at
            // build time.
            Assert.Throws<ArgumentException>(() => Builder("http://localhost/p").Build(HubUrlBuilder.eUrlType.App));
        }
    }
}
