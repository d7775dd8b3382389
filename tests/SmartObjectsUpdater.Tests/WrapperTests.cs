using System;
using System.Linq;
using PhotoshopWrapper;
using Xunit;

public class WrapperTests
{
    [Fact]
    public void InitLoadsTheFourWrappersFromTheProgramFolder()
    {
        int count = PhotoshopWrapperManager.Init(AppDomain.CurrentDomain.BaseDirectory);

        Assert.Equal(4, count);
        Assert.Equal(new[] { 9, 10, 11, 12 }, PhotoshopWrapperManager.PhotoshopWrappers.Select(w => w.MajorVersion).OrderBy(v => v));
    }
}
