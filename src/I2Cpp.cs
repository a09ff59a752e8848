using PuppeteerSharp;

namespace I2CCMD;

public class I2Cpp {
    public static IBrowser browser;

    public static void init(string UD) {
        browser = Puppeteer.LaunchAsync(new LaunchOptions() {
            Headless = false,
            UserDataDir = UD,
            ExecutablePath = Environment.GetEnvironmentVariable("CHROME_PATH"),
            Args = new[] { "--no-sandbox" }
        }).Result;
    }

    public static void Close() {
        browser?.CloseAsync().Wait();
    }

    public static async Task CheckjQuery(IPage page) {
        if (!await page.EvaluateExpressionAsync<bool>("typeof jQuery == 'function'").ConfigureAwait(false)) {
            await page.AddScriptTagAsync(new AddTagOptions() { Path = Path.Combine(AppContext.BaseDirectory, "jquery.min.js") }).ConfigureAwait(false);
        }
    }

    // Opens the site named by setting (else url) in page; a failed navigation is only logged.
    protected static IPage Open(IPage page, string setting, string url) {
        url = Environment.GetEnvironmentVariable(setting) ?? url;
        try {
            page.GoToAsync(url).Wait();
        } catch (Exception e) {
            Console.WriteLine("打开" + url + " 错误：" + e.Message);
        }
        return page;
    }

    // Re-reads a site's sign-in every 2 s while loop, and hands the alert text to func each time it changes.
    protected static void MonitorAlert(Func<Task> read, Func<string> alert, Func<string, int> func, bool loop) {
        _ = Task.Run(async () => {
            var last = alert();
            do {
                await Task.Delay(2000);
                await read();
                if (alert() != last) {
                    func(last = alert());
                }
            } while (loop);
        });
    }

    // Calls a site's api inside its tab, where the user's own sign-in counts; throws unless answered 200.
    protected static Task<string> Fetch(IPage page, string url, Dictionary<string, string> form = null) {
        return page.EvaluateFunctionAsync<string>(@"async (url, form) => {
            const r = await fetch(url, form ? { method: 'POST', body: new URLSearchParams(form) } : undefined);
            if (!r.ok) throw new Error(url + ' ' + r.status);
            return r.text();
        }", url, form);
    }
}
