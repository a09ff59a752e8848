/*
 * Builds and watches the control page in page4cp. init replaces its body with the version, three
 * alert lines, the pause, filter and test controls, and today's log. The monitors then poll those
 * controls and the window size, and hand test names to a callback. The page scripts, apart from
 * the size reads, use jQuery's $.
 */
using PuppeteerSharp;

namespace I2CCMD;

public partial class I2Cpp4cp {
    public static string ver = "1.0.0";
    HTTPLog log = new HTTPLog("log");

    public void checkWindow() {
        while (!ready) {
            Thread.Sleep(100);
        }
        page4cp.Close += (s, e) => Task.Run(exitAct);
        _ = Task.Run(async () => {
            while (true) {
                await Task.Delay(1000);
                try {
                    // Polled each second. A change of the outer size, as when the window is
                    // resized, refits the viewport to the new inner size.
                    var size = await page4cp.EvaluateExpressionAsync<int[]>("[outerWidth, outerHeight]");
                    if (size[0] != outerWidth || size[1] != outerHeight) {
                        outerWidth = size[0];
                        outerHeight = size[1];
                        // Freed from the emulated size, the page takes the window's, and the viewport keeps that.
                        await page4cp.Client.SendAsync("Emulation.clearDeviceMetricsOverride");
                        var inner = await page4cp.EvaluateExpressionAsync<int[]>("[innerWidth, innerHeight]");
                        await page4cp.SetViewportAsync(new ViewPortOptions() { Width = inner[0], Height = inner[1] });
                    }
                } catch (Exception e) {
                    Console.WriteLine("控制页窗口 错误：" + e.Message);
                }
            }
        });
    }

    public void init(string icp, string crm, string msg) {
        // The select starts on 暂停, so MonitorPause sets Pause until 运行 is chosen. Using .text()
        // keeps messages and log lines as plain text, not markup.
        page4cp.EvaluateFunctionAsync(@"(ver, icp, crm, msg, lines) => $('body').empty().append(
            $('<div>').text('当前版本：' + ver),
            $('<div id=icp>').text(icp), $('<div id=crm>').text(crm), $('<div id=msg>').text(msg),
            $('<select id=pause><option selected>暂停</option><option>运行</option></select>'),
            $('<input id=ignore placeholder=忽略关键字，逗号分隔>'),
            $('<input id=only placeholder=只录入含关键字的，逗号分隔>'),
            $('<input id=test placeholder=测试录入名称，回车>'),
            $('<ul id=log>').append(lines.map(l => $('<li>').text(l))))", ver, icp, crm, msg, log.GetLines(DateTime.Now).Result).Wait();
    }

    public void IcpAlert(string msg) {
        page4cp.EvaluateFunctionAsync("m => $('#icp').text(m)", msg).Wait();
    }

    public void CrmAlert(string msg) {
        page4cp.EvaluateFunctionAsync("m => $('#crm').text(m)", msg).Wait();
    }

    public void addlog(string msg) {
        // inComing answers "" once it has stored the line; HTTPLogTests shows it gives "null
        // value" for a blank one. So only stored lines reach the list.
        if (log.inComing(msg) == "") {
            page4cp.EvaluateFunctionAsync("m => $('#log').append($('<li>').text(m))", msg).Wait();
        }
    }

    public void MonitorPause() {
        // Splits on ASCII and full-width commas, trims, and drops empties: "广告, 忽略" gives [广告,
        // 忽略], and "" gives an empty list.
        string[] Keys(string text) => text.Split(new[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        _ = Task.Run(async () => {
            while (true) {
                await Task.Delay(500);
                try {
                    // On a failed read, the previous Pause and key lists stay in force.
                    var v = await page4cp.EvaluateExpressionAsync<string[]>("[$('#pause').val(), $('#ignore').val(), $('#only').val()]");
                    Pause = v[0] != "运行";
                    IgnoreKey = Keys(v[1]);
                    OnlyKey = Keys(v[2]);
                } catch (Exception e) {
                    Console.WriteLine("控制页开关 错误：" + e.Message);
                }
            }
        });
    }

    // The name is handed on when it is entered (Enter, or leaving the box); an answer of 0 empties the box.
    public void MonitorTest(Func<string, int> func) {
        // Must follow init, which rebuilds #test, since the handler binds only to the element
        // present now. The void makes the expression yield undefined rather than the jQuery
        // object.
        page4cp.ExposeFunctionAsync("testName", func).Wait();
        page4cp.EvaluateExpressionAsync("void $('#test').on('change', async function () { if (await testName(this.value) == 0) this.value = ''; })").Wait();
    }
}
