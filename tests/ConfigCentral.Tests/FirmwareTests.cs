/*
 * Exercises firmware selection and upload in a Configurador. Choose writes a seeded random file
 * and answers the file dialog with it. The tests then click upload and check the resulting dialog,
 * the panel process's log, the file it received and the progress bar.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class FirmwareTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each one starts with no recorded dialogs,
        /// no handlers and an empty log.
        /// </summary>
        public FirmwareTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        /// <summary>A 3000-byte .rad chosen in the file dialog: three packets.</summary>
        static byte[] Choose(Configurador conf)
        {
            byte[] rad = new byte[3000];
            // The fixed seed gives the same 3000 bytes on every run.
            new Random(7).NextBytes(rad);
            string path = Path.Combine(Path.GetTempPath(), "fw_test.rad");
            File.WriteAllBytes(path, rad);
            // The handler must be registered before the click, since the dialog opens modally
            // inside the click handler.
            Dialogs.ChooseFile(path);
            Ui.Click(conf, "SelectFirmwareButton");
            return rad;
        }

        [Fact]
        public void ChosenFileUploadsWithProgress()
        {
            Configurador conf = Login.Open();
            byte[] rad = Choose(conf);
            Assert.Equal("Arquivo selecionado: fw_test.rad", Ui.Run(() => Ui.Get<Label>(conf, "UpdateTextLabel").Text));
            Ui.Click(conf, "UploadFirmwareButton");
            Assert.NotNull(Dialogs.WaitFor("Firmware enviado com sucesso", 20));
            Assert.NotNull(StandIn.WaitForLine("UPLOAD id 2 size 952 flag 1 crc ok"));
            Assert.Equal(rad, File.ReadAllBytes("/tmp/panel-upload.rad"));
            // The bar is expected to end at 3000, the file's byte count.
            Assert.Equal(3000, Ui.Run(() => Ui.Get<ProgressBar>(conf, "FirmwareProgressBar").Value));
        }

        [Fact]
        public void ErrAnswerReportsFailure()
        {
            Configurador conf = Login.Open("000000");
            Choose(conf);
            Ui.Click(conf, "UploadFirmwareButton");
            Assert.NotNull(Dialogs.WaitFor("Falha ao atualizar o firmware", 20));
            // With the 000000 login, no UPLOAD line may appear within one second.
            Assert.Null(StandIn.WaitForLine("UPLOAD id", 1));
        }

        [Fact]
        public void CancelledChoiceKeepsUploadDisabled()
        {
            Configurador conf = Login.Open();
            Ui.Click(conf, "SelectFirmwareButton");
            // No ChooseFile handler is registered here, so Dialogs closes the file dialog with
            // Cancel.
            Assert.False(Ui.Run(() => Ui.Get<Button>(conf, "UploadFirmwareButton").Enabled));
        }
    }
}
