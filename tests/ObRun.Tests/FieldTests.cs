using ObRun.ObRTTypes;
using Xunit;

namespace ObRun.Tests
{
    public class FieldTests
    {
        [Fact]
        public void IntegerArithmeticAndComparison()
        {
            ObField sum = new ObIntFld(40).add(new ObIntFld(2));
            Assert.True(sum.isEqual(new ObIntFld(42)));
            Assert.True(sum.isGreaterThan(new ObIntFld(41)));
        }

        [Fact]
        public void EmptyStateIsKeptAndCleared()
        {
            ObIntFld f = new ObIntFld(5);
            Assert.False(f.isEmpty());
            f.setEmpty();
            Assert.True(f.isEmpty());
        }
    }
}
