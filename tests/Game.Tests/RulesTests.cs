/*
 * Tests of the account-name and password checks in GameUtils, and of how ServerStatusHandle treats
 * a status code.
 */
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Each bad case sits just past one rule: "abc12" has five characters, the underscore name has
    /// seventeen, and the others use an uppercase letter or a hyphen.
    /// </summary>
    [Theory]
    [InlineData("abc123", true)]
    [InlineData("a_b_c_d_e_f_g_h_", true)]
    [InlineData("abc12", false)]
    [InlineData("a_b_c_d_e_f_g_h_i", false)]
    [InlineData("Abc123", false)]
    [InlineData("abc-123", false)]
    public void AnAccountNameIsSixToSixteenLowerLettersDigitsOrUnderscores(string name, bool valid)
    {
        Assert.Equal(valid, GameUtils.validateUserName(name));
    }

    [Theory]
    [InlineData("pa$$w0rd", true)]
    [InlineData("12345", false)]
    [InlineData("has space1", false)]
    [InlineData("密码密码密码", false)]
    public void APasswordIsSixToSixteenVisibleAsciiCharacters(string password, bool valid)
    {
        Assert.Equal(valid, GameUtils.validatePassword(password));
    }

    [Fact]
    public void AStatusAboveOneIsAFailure()
    {
        ServerStatusHandle handle = new ServerStatusHandle();
        Assert.False(handle.Handle(0));
        // Both 0 and 1 return false, while a large code such as 10000001 returns true.
        Assert.False(handle.Handle(1));
        Assert.True(handle.Handle(10000001));
    }
}
