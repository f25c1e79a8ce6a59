using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using testinstall.Installations;
using testinstall.Usefull;

namespace testinstall.Tests
{
    /// <summary>
    /// How a run treats the result of an item: the codes it lets pass, the ones that end it, and
    /// the .NET 3.5 setup whose failure is passed over.
    /// </summary>
    public class MainInstallatorTests
    {
        private class ItemWithResult : Item
        {
            public int Code;
            public bool Ran;

            public override int Install()
            {
                Ran = true;
                if (Code == -1)
                    throw new InvalidOperationException("broken setup");
                return Code;
            }

            public override bool Remove()
            {
                return true;
            }

            public override bool FileExist()
            {
                return true;
            }
        }

        [Theory]
        [InlineData(1638, "", DialogResult.No, "Kod 1638 - Nowsza wersja", true)]
        [InlineData(3010, "", DialogResult.No, "WYMAGANY RESTART KOMPUTERA", true)]
        [InlineData(23, "", DialogResult.No, "KB2999266", true)]
        [InlineData(5, "", DialogResult.Yes, "NIEPOWODZENIE, proces zwrócił kod: 5", true)]
        [InlineData(5, "", DialogResult.No, "NIEPOWODZENIE, proces zwrócił kod: 5", false)]
        [InlineData(-1, "", DialogResult.No, "USZKODZONY PLIK INSTALACYJNY", false)]
        [InlineData(1, "dotNetFx35setup.exe", DialogResult.No, "Instalacja: ", true)]
        public void ResultOfAnItemDecidesWhetherTheRunGoesOn(int code, string fileName, DialogResult answer, string logged, bool goesOn)
        {
            var item = new ItemWithResult { Code = code, FileName = fileName };
            var next = new ItemWithResult();
            var package = new Package("Pakiet", "", 0);
            package.Items.Add(item);
            package.Items.Add(next);
            var log = new RichTextBox();
            var installator = new MainInstallator(new Logger(log, new ProgressBar()), null);
            installator.Packages.Add(package);
            using (Helpers.AnswerMessageBoxes(answer))
            {
                var worker = new Thread(() => installator.Install());
                worker.SetApartmentState(ApartmentState.STA);
                worker.Start();
                while (!worker.Join(20))
                    Application.DoEvents();
            }

            Assert.Contains(logged, log.Text);
            Assert.Equal(goesOn, next.Ran);
            Assert.Equal(goesOn, ITM_INSTALL.INSTALLATION_SUCCESSFUL);
            if (fileName == ITM_INSTALL.NET35_NAME)
                Assert.DoesNotContain("NIEPOWODZENIE", log.Text);
        }
    }
}
