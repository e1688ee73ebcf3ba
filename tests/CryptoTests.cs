using System.Linq;
using System.Text;
using Veltelio.Utils.Crypto;
using Xunit;

namespace Veltelio.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void Scrambled_buffer_comes_back_unscrambled()
        {
            var data = Encoding.ASCII.GetBytes("announce 1.2.3.4");
            var scrambled = Crypt.Scrambler.Scramble(data);
            Assert.False(scrambled.SequenceEqual(data));
            Assert.True(Crypt.Scrambler.UnScramble(scrambled, out var result));
            Assert.Equal(data.Take(14), result.Take(14)); // the last two bytes carry the checksums
        }
    }
}
