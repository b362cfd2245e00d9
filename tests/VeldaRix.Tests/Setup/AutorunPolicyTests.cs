using System.Threading.Tasks;
using VeldaRix.Utils;
using Xunit;

namespace VeldaRix.Tests.Setup
{
    public class AutorunPolicyTests
    {
        [Fact]
        public async Task PolicyIsSetAndRemovedAgain()
        {
            Assert.Null(await AutorunPolicy.GetValue());

            await AutorunPolicy.SetValue(AutorunPolicy.DisableForAllDrivesValue);
            Assert.Equal(0xFFu, await AutorunPolicy.GetValue());

            await AutorunPolicy.SetValue(null);
            Assert.Null(await AutorunPolicy.GetValue());
        }
    }
}
