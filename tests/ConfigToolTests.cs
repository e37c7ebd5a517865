using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using com.cydalix.client;
using com.cydalix.config;
using Xunit;
using static com.cydalix.tests.Ui;

namespace com.cydalix.tests
{
    public class ConfigToolTests
    {
        private static int RunTool(params string[] args)
        {
            return (int)typeof(ConfigForm).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        private static XmlDocument Load(string site)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(site, "web.config"));
            return doc;
        }

        [Fact]
        public void FirstRunNewInstallationMarksTheSettingsInitialized()
        {
            ClearStorage();

            Drive(() => RunTool(),
                On("Startup", form => form.Press("btnNext")),
                Answer("OK"),
                On("ConfigForm", form => form.Close()));

            Assert.True(SwivelSettings.SettingsFromStorage.Initialized);
        }
    }
}
