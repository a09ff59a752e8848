/*
 * Opens a control page in the browser on a background task, loads a fixed control-panel address,
 * makes sure jQuery is present and injects a small stylesheet, then marks the instance ready. The
 * action passed to the constructor is kept in exitAct.
 */
using PuppeteerSharp;
using System;

namespace I2CCMD {

    public partial class I2Cpp4cp : I2Cpp {
        public IPage page4cp;
        public IEnumerable<string> IgnoreKey { get; set; } = Enumerable.Empty<string>();
        public IEnumerable<string> OnlyKey { get; set; } = Enumerable.Empty<string>();
        public bool Pause { get; set; } = true;
        /// <summary>
        /// Set only after page creation, the jQuery check and style injection all succeed; a
        /// navigation error alone does not keep it false.
        /// </summary>
        private bool ready = false;
        private Action exitAct;
        int outerWidth = -1;
        int outerHeight = -1;

        public I2Cpp4cp(Action act) {
            Console.WriteLine("打开控制页");
            exitAct = act;
            // The constructor returns before this task runs; callers must wait for ready rather
            // than assume page4cp is set. The task is discarded, so its errors are caught and
            // written to the console.
            _ = Task.Run(async () => {
                try {
                    // .Result blocks the worker thread; on failure the task returns early and
                    // page4cp stays null.
                    page4cp = browser.NewPageAsync().Result;
                } catch (Exception e) {
                    Console.WriteLine("打开控制页 错误：" + e.Message);
                    return;
                }
                try {
                    // The timeout is 100000 ms; a failure here is only logged, so the later steps
                    // still run.
                    await page4cp.GoToAsync("https://www.controlpanel.example/", 100000).ConfigureAwait(false);
                } catch (Exception e) {
                    Console.WriteLine("打开controlpanel.example 错误：" + e.Message);
                }

                try {
                    await CheckjQuery(page4cp);
                    await page4cp.AddStyleTagAsync(new AddTagOptions() { Content = @"
body{background-color:#f6f6f6;line-height:1.5;}
ul{list-style-type: decimal;}
ul li::marker {color:#999;font-size:12px;}
ul li {color:#333;font-size:12px;}
select {font-size: 12px;margin: 5px;padding: 2px 5px;}
", Type = "" }).ConfigureAwait(false);
                    ready = true;
                    Console.WriteLine("打开控制页 OK");
                } catch (Exception x) {
                    Console.WriteLine("加载控制 错误：" + x.Message);
                }
            });
        }
    }
}
