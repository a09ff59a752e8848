/*
 * xUnit fixture shared by the "app" collection. All its tests use one browser, one control page
 * and the same in-memory sites, so sign-in and entered customers carry from test to test. The
 * helpers post to the sites, read the CRM's customer list, and read or set control-page elements,
 * with Until polling for results.
 */
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using PuppeteerSharp;
using Xunit;

namespace I2CCMD.Tests;

// Starts the stand-in sites on a free loopback port, then the program against them as Program does, once.
public class App : IDisposable {
    public readonly HttpClient Site = new HttpClient();

    public App() {
        // Port 0 lets the system pick a free port. The listener is then stopped so the sites can
        // bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        listener.Stop();
        // Main blocks in app.Run, so it runs on a background thread that does not keep the test
        // process alive.
        new Thread(() => Sites.Program.Main(new[] { "--urls", url })) { IsBackground = true }.Start();
        Site.BaseAddress = new Uri(url);
        Until(async () => (await Site.GetAsync("icp/")).IsSuccessStatusCode).Wait();
        // These are set before Start, since Open reads them when the tabs are created.
        Environment.SetEnvironmentVariable("ICP_URL", url + "icp/");
        Environment.SetEnvironmentVariable("CRM_URL", url + "crm/");
        I2Ccmd.Start(Directory.CreateTempSubdirectory("UD").FullName, () => { });
    }

    public void Dispose() {
        I2Ccmd.Stop();
    }

    public static IPage Page => I2Ccmd.i2Cpp4cp.page4cp;

    public static async Task Until(Func<Task<bool>> done) {
        // Makes up to 100 tries 200 ms apart, about 20 s in all. A refused connection while the
        // sites start counts as not done.
        for (var i = 0; i < 100; i++) {
            try {
                if (await done()) {
                    return;
                }
            } catch (HttpRequestException) {
            }
            await Task.Delay(200);
        }
        Assert.Fail("timed out");
    }

    public Task Post(string path, params string[] form) {
        // Arguments pair up as key, value: ("name", "x", "city", "1101") gives name=x&city=1101.
        // An odd count leaves a lone key, and f[1] throws.
        return Site.PostAsync(path, new FormUrlEncodedContent(form.Chunk(2).ToDictionary(f => f[0], f => f[1])));
    }

    public Task Report(string name, int city = 1101) {
        return Post("icp/api/report", "name", name, "city", city.ToString());
    }

    public async Task<Dictionary<string, string>> Customer(string name) {
        var all = JsonSerializer.Deserialize<List<Dictionary<string, string>>>(await Site.GetStringAsync("crm/api/customers"));
        return all.Find(c => c["name"] == name);
    }

    public Task Entered(string name) {
        return Until(async () => await Customer(name) != null);
    }

    // The control page's text of an element, or the value of a box.
    public static Task<string> Text(string selector) {
        // An input's val() wins. For a div, val() is empty, so its text is used.
        return Page.EvaluateFunctionAsync<string>("s => $(s).val() || $(s).text()", selector);
    }

    public static Task Shows(string selector, string text) {
        return Until(async () => await Text(selector) == text);
    }

    public async Task SignIn(string edition = "旗舰版", string icpAlert = "") {
        await Post("icp/login", "id", "7", "edition", edition, "city", "1101");
        await Post("crm/login", "user", "张三");
        await Shows("#icp", icpAlert);
        await Shows("#crm", "");
    }

    // Sets a control of the control page, and gives MonitorPause the time to read it.
    public static async Task Set(string selector, string value) {
        await Page.EvaluateFunctionAsync("(s, v) => $(s).val(v)", selector, value);
        await Task.Delay(1500);
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<App> {
}
