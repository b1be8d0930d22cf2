using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.ResourceAccess;
using BRADEZA.SolviMex.Core.Serialisation.Ini;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using XTool.Dialogs;

namespace XTool.Tests.Program
{
    public class StartupTests
    {
        /// <summary>
        /// The splash screen's run of App's task list: each text before its task, the absent update task (null)
        /// left out, and the next task only after the update check's answer has set the wait handle.
        /// </summary>
        [Fact]
        public async Task TasksRunInOrderAndWaitForTheAnswerOfTheWebRequest()
        {
            var log = new List<string>();
            var res = new ManualResetEvent(true);
            bool answered = false;
            var update = new StartupHelper
            {
                Text = "update",
                TaskType = StartupTask.WebRequestTask,
                StartAction = () => new Thread(() => { Thread.Sleep(300); answered = true; res.Set(); }).Start()
            };
            var tasks = new List<StartupHelper>
            {
                new StartupHelper { Text = "settings", StartAction = () => log.Add("settings ran") },
                null,
                update,
                new StartupHelper { Text = "view model", StartAction = () => log.Add("view model ran, answered " + answered) }
            };

            await StartupHelper.RunAll(tasks, text => { log.Add(text); return Task.CompletedTask; }, res);

            Assert.Equal(new[] { "settings", "settings ran", "update", "view model", "view model ran, answered True" }, log);
        }

        /// <summary>
        /// What the start reads from XTool's resources: the text of the update task and the provider list that
        /// CreateProvider deploys, in the form the GPRS page reads (sections named by APN with User and Password).
        /// </summary>
        [Fact]
        public void TheStartFindsItsTextAndTheProviderList()
        {
            Type program = typeof(DeviceChooserViewModel);
            Assert.False(string.IsNullOrEmpty(new ResourceHandler(program, "XTool.Resources", true, "").GetString("App_Start_Update")));
            string file = Path.Combine(Path.GetTempPath(), "xtool-provider-" + Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                using (Stream stream = program.Assembly.GetManifestResourceStream("XTool.Provider.ini"))
                using (FileStream target = File.Create(file))
                {
                    stream.CopyTo(target);
                }
                using var ini = new IniFile(file, false);
                string apn = Assert.Single(ini.GetExistigSection());
                Assert.Equal(apn, ini.ReadIniSection(apn));
                Assert.NotNull(ini.ReadIniKey("User", apn));
                Assert.NotNull(ini.ReadIniKey("Password", apn));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
