/*
 * Checks the Median and Mode extension methods on arrays of ushort and double.
 */
using Xunit;

namespace RALLETO.Tests
{
    public class LinqExtensionsTests
    {
        [Fact]
        public void Median_takes_the_middle_or_the_mean_of_the_two_middles()
        {
            Assert.Equal((ushort)5, new ushort[] { 9, 1, 5 }.Median());
            // For ushort, the mean of the two middles is truncated: (2 + 5) / 2 = 3, while double
            // keeps 3.5.
            Assert.Equal((ushort)3, new ushort[] { 5, 2 }.Median());
            Assert.Equal(2.0, new[] { 3.0, 1.0, 2.0 }.Median());
            Assert.Equal(3.5, new[] { 5.0, 2.0 }.Median());
        }

        [Fact]
        public void Mode_takes_the_most_frequent_value_the_first_on_a_tie_and_zero_when_empty()
        {
            Assert.Equal(2.0, new[] { 1.0, 2.0, 2.0, 3.0 }.Mode());
            // 3 and 1 each occur twice, and 3 wins because it comes first.
            Assert.Equal(3.0, new[] { 3.0, 1.0, 1.0, 3.0 }.Mode());
            Assert.Equal(0.0, new double[0].Mode());
        }
    }
}
