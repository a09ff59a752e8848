/*
 * Checks HTTPLog on a temp folder. A blank message is refused with "null value" and writes no
 * file. A message's line breaks and trailing space are dropped on write. GetLines returns a day's
 * lines, or nothing for a day without a file.
 */
using Xunit;

namespace I2CCMD.Tests;

public class HTTPLogTests {
    [Fact]
    public async Task LinesOfADay() {
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        var yesterday = DateTime.Now.AddDays(-1);
        var today = dir + "\\" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
        File.WriteAllLines(dir + "\\" + yesterday.ToString("yyyy-MM-dd") + ".txt", new[] { "昨天" });
        var log = new HTTPLog(dir);

        Assert.Equal("null value", log.inComing(" \r\n"));
        Assert.False(File.Exists(today));
        Assert.Equal("", log.inComing("一\r\n二 "));
        Assert.Equal(new[] { "一二" }, File.ReadAllLines(today));
        Assert.Equal(new[] { "昨天" }, await log.GetLines(yesterday));
        Assert.Empty(await log.GetLines(yesterday.AddDays(-1)));
    }
}
