/*
 * Checks Global_Func's text formatting against fixed numbers.
 */
using Xunit;

public class Global_FuncTests
{
    [Fact]
    public void NumbersGetThousandsSeparators()
    {
        Assert.Equal("1,234,567", Global_Func.FormatNumber(1234567));
        Assert.Equal("999", Global_Func.FormatNumber(999));
    }

    [Fact]
    public void TimesShowHoursOnlyWhenNeeded()
    {
        // 3725 s is 1 h 2 min 5 s, so hours appear; 65 s has no hours; -3 is expected to give
        // 0:00.
        Assert.Equal("1:02:05", Global_Func.FormatTime(3725));
        Assert.Equal("1:05", Global_Func.FormatTime(65));
        Assert.Equal("0:00", Global_Func.FormatTime(-3));
    }
}
