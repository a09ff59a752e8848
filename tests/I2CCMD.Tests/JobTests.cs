using Xunit;

namespace I2CCMD.Tests;

[Collection("app")]
public class JobTests {
    readonly App app;

    public JobTests(App app) {
        this.app = app;
    }

    // Reports are handed on in order, so once a later one is entered the first would be too.
    async Task NotEntered(string name, string later) {
        await app.Report(later);
        await app.Entered(later);
        await Task.Delay(1500);
        Assert.Null(await app.Customer(name));
    }

    [Fact]
    public async Task ReportsReachCrm() {
        await app.SignIn();
        await App.Set("#pause", "运行");
        // Names are reported with ASCII brackets and are entered in the CRM with full-width ones.
        await app.Report("某某(北京)科技有限公司");
        await app.Report("另一(深圳)网络有限公司", 4403);
        await app.Entered("某某（北京）科技有限公司");
        await app.Entered("另一（深圳）网络有限公司");
    }

    [Fact]
    public async Task IcpAlerts() {
        await app.Site.GetAsync("icp/logout");
        await App.Shows("#icp", "7icp 未登录；");
        await app.SignIn("标准版", "只支持7icp的旗舰版");
        await app.SignIn();
    }

    [Fact]
    public async Task FiltersAndPause() {
        await app.SignIn();
        await App.Set("#pause", "运行");
        await App.Set("#ignore", "广告, 忽略");
        await app.Report("忽略的科技有限公司");
        // 忽略的科技有限公司 holds 忽略 from the ignore list. Below, 别的科技有限公司 holds neither 只要 nor 唯一.
        await NotEntered("忽略的科技有限公司", "过滤一科技有限公司");
        await App.Set("#ignore", "");
        await App.Set("#only", "只要，唯一");
        await app.Report("别的科技有限公司");
        await NotEntered("别的科技有限公司", "唯一的科技有限公司");
        await App.Set("#only", "");
        await App.Set("#pause", "暂停");
        await app.Report("暂停时科技有限公司");
        // This wait is longer than the 1 s report poll, so the report is read while paused. The
        // later check shows it is not entered after 运行 either.
        await Task.Delay(3000);
        await App.Set("#pause", "运行");
        await NotEntered("暂停时科技有限公司", "过滤三科技有限公司");
    }

    [Fact]
    public async Task EntryRegionAndLog() {
        await app.SignIn();
        await App.Set("#pause", "运行");
        await app.Report("区域(杭州)网络有限公司", 3301);
        await app.Entered("区域（杭州）网络有限公司");
        var customer = await app.Customer("区域（杭州）网络有限公司");
        // City 3301 maps to CRM province 15 and city 1158. The user is the id 7 that SignIn logs
        // in with.
        Assert.Equal(("15", "1158", "7"), (customer["province"], customer["city"], customer["user"]));
        await App.Until(async () => (await App.Text("#log")).Contains("区域（杭州）网络有限公司 录入成功"));
        // HTTPLog("log") writes under the working folder, one file per day.
        Assert.Contains("区域（杭州）网络有限公司 录入成功", File.ReadAllLines("log\\" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt"));
        await app.Report("区域(杭州)网络有限公司", 3301);
        await App.Until(async () => (await App.Text("#log")).Contains("区域（杭州）网络有限公司 已存在"));
    }

    [Fact]
    public async Task CrmAlert() {
        await app.Site.GetAsync("crm/logout");
        await App.Shows("#crm", "ONE CRM 未登录；");
        await app.SignIn();
    }

    [Fact]
    public async Task TestBox() {
        await app.SignIn();
        await App.Set("#test", "");
        await App.Page.TypeAsync("#test", "短名测试");
        await App.Page.Keyboard.PressAsync("Enter");
        await Task.Delay(1000);
        // The short name stays in the box, so the callback did not answer 0, and it is never
        // entered.
        Assert.Equal("短名测试", await App.Text("#test"));
        await App.Set("#test", "");
        await App.Page.TypeAsync("#test", "测试(广州)有限公司");
        await App.Page.Keyboard.PressAsync("Enter");
        await app.Entered("测试（广州）有限公司");
        var customer = await app.Customer("测试（广州）有限公司");
        // The test name is entered with region ids 0, and entering it empties the box.
        Assert.Equal(("0", "0", ""), (customer["province"], customer["city"], await App.Text("#test")));
        Assert.Null(await app.Customer("短名测试"));
    }
}
