using Xunit;

public class RulesTests
{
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
    public void TheStoredPasswordDecodesWithTheKeyBothReadersUse()
    {
        string stored = TClassEx.ToEncString("secret99");
        Assert.NotEqual("secret99", stored);
        Assert.Equal("secret99", TClassEx.ToEncString(stored, -2));
        Estring kept = "secret99";
        Assert.Equal("secret99", (string)kept);
    }

    [Fact]
    public void AStatusAboveOneIsAFailureOnlyNineThreeCodesAreWarnings()
    {
        ServerStatusHandle handle = new ServerStatusHandle();
        Assert.False(handle.Handle(0));
        Assert.False(handle.Handle(1));
        System.Reflection.MethodInfo isError = typeof(ServerStatusHandle).GetMethod("IsError", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        Assert.False((bool)isError.Invoke(handle, new object[] { ServerStatusCode.LOGIN_WARN_ZHANG_HAO_MI_MA_FEI_FA }));
        Assert.True((bool)isError.Invoke(handle, new object[] { 10000001 }));
    }

    [Fact]
    public void EncodedIntsCompareAndPrintAsTheirValues()
    {
        Eint a = 42;
        Eint b = 42;
        Assert.True(a == b);
        Assert.True(a != 41);
        Assert.Equal("42", a.ToString());
    }
}
