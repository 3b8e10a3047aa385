/*
 * Tests send a message through the byte encoding and decode it both typed and untyped, checking
 * that the decoded text starts with a type-name header. They then pin the email, name and version
 * rules with fixed inputs.
 */
using Xunit;

// The wire format and the input rules in src's Utils that every networked feature rests on.
public class UtilsTests
{
    [Fact]
    public void WireFormatRoundTripKeepsTypeHeaderAndFields()
    {
        var sent = new GuildDonateNetMsg { Id = 7, AttackDonateCount = 2, AllDefenseDonateDiamonds = 150 };
        byte[] body = Utils.FastEncryptJsonObject(sent);

        var back = Utils.FastDecryptJsonObject<GuildDonateNetMsg>(body);
        Assert.Equal(7, back.Id);
        Assert.Equal(2, back.AttackDonateCount);
        Assert.Equal(150, back.AllDefenseDonateDiamonds);
        // Untyped decoding has to recover the concrete type from the header alone.
        Assert.IsType<GuildDonateNetMsg>(Utils.FastDecryptJsonObject(body));
        // The header is the first 128 characters: the type name padded with null characters.
        Assert.Equal("GuildDonateNetMsg", Utils.FastDecrypt(body).Substring(0, 128).TrimEnd('\0'));
        Assert.IsType<NetSystem.NetRecord>(Utils.FastDecryptJsonObject(Utils.FastEncryptJsonObject(new NetSystem.NetRecord())));   // a type in a namespace
    }

    [Theory]
    [InlineData("someone@mail.example.com", true)]
    [InlineData("a.b-c@x.org", true)]
    [InlineData("no-at-sign.com", false)]
    [InlineData("x@y", false)]
    public void IsEmail(string input, bool expected)
    {
        Assert.Equal(expected, Utils.IsEmail(input));
    }

    [Fact]
    public void IsLegalNameTakesLettersOnly()
    {
        Assert.True(Utils.IsLegalName("Hero"));
        Assert.False(Utils.IsLegalName("Hero1"));
        Assert.False(Utils.IsLegalName("a b"));
    }

    [Fact]
    public void CheckVersionComparesAgainstTwoOneZero()
    {
        Assert.Equal(0, Utils.CheckVersion("2.1.0"));
        // A newer version gives a negative result and an older one a positive result.
        Assert.True(Utils.CheckVersion("2.2.0") < 0);
        Assert.True(Utils.CheckVersion("2.0.9") > 0);
    }
}
