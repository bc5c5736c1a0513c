/*
 * Tests the main window and its dialogs against real files. One test writes a registered
 * configuration with the first two enumerated cameras where the main window reads it, opens the
 * window, waits until both camera controls appear and checks that default options get written.
 * Other tests check that the options dialog saves a changed caption and a removed camera to disk,
 * that the help file ships as a CHM holding the options topic, and that the UPnP helper leaves a
 * port mapping exactly when an outside host is reachable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using NATUPNPLib;
using Xunit;

namespace BraraVia.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Writes the configuration a registered installation has, with the two local stand-in
        /// cameras, where the main window looks for it.
        /// </summary>
        private static string WriteRegisteredConfig()
        {
            // Application.CommonAppDataPath ends in the product version's folder; its parent is
            // the folder without the version.
            string folder = Path.GetDirectoryName(Application.CommonAppDataPath);
            ConfigRecord cfg = new ConfigRecord { Pcode = 12, LicenseType = 2, Streams = 5, SnNumber = 4321, MaxCams = 4, SnKey = "KEY", RegistrationEmail = "me@example.org" };
            cfg.SetFilename(Path.Combine(folder, "BraraVia.cfg"));
            // At least two capture devices must be enumerated. Their IDs and names become cameras
            // 0 and 1.
            List<WDMCamera> devices = WDMCamera.EnumerateWDMCams().ToList();
            for (ushort i = 0; i < 2; i++)
                cfg.CameraSettingsList.Add(new CameraSettings(i, devices[i].UniqueID, devices[i].FriendlyName, 320, 240, false));
            Assert.True(cfg.Save());
            // The options file is deleted so that the check further down proves the window wrote
            // the defaults itself.
            File.Delete(Path.Combine(folder, "BraraVia.opt"));
            return folder;
        }

        private static IEnumerable<WDMCamControlBase> Cameras(Control c)
        {
            foreach (Control child in c.Controls)
            {
                if (child is WDMCamControlBase)
                    yield return (WDMCamControlBase)child;
                // Child controls are searched too, even inside a camera control, so cameras nested
                // at any depth are found.
                foreach (WDMCamControlBase cam in Cameras(child))
                    yield return cam;
            }
        }

        [Fact]
        public void MainWindowStartsTheConfiguredCamerasLive()
        {
            string folder = WriteRegisteredConfig();
            BraraViaMain main = Ui.Run(() => { BraraViaMain m = new BraraViaMain(); m.Show(); return m; });
            try
            {
                WDMCamControlBase[] cams = null;
                // The window is polled up to 50 × 100 ms for at least two camera controls.
                for (int i = 0; i < 50 && (cams == null || cams.Length < 2); i++)
                {
                    Thread.Sleep(100);
                    cams = Ui.Run(() => Cameras(main).ToArray());
                }
                // The settings numbered 0 and 1 appear as camera numbers 1 and 2.
                Assert.Equal(new[] { 1, 2 }, cams.Select(c => c.CameraNumber).OrderBy(n => n));
                double time;
                using (Bitmap frame = cams[0].CaptureImage(out time))
                    Assert.Equal(320, frame.Width);
                // the defaults are written for the next start
                Assert.True(File.Exists(Path.Combine(folder, "BraraVia.opt")));
            }
            finally
            {
                Ui.Run(() => main.Close());
                Ui.Run(() => Notifier.HandTheLeds(Ui.Host));
            }
            // Close on a form opened with Show disposes it. This is checked after the finally
            // block has run.
            Assert.True(main.IsDisposed);
        }

        private static T Find<T>(Form f, string name) where T : Control
        {
            // Find searches all descendants by Name and takes the first match. It throws when none
            // exists.
            return (T)f.Controls.Find(name, true)[0];
        }

        [Fact]
        public void OptionsDialogEditsCaptionsAndRemovesCameras()
        {
            string folder = Dirs.NewTemp();
            string cfgFile = Path.Combine(folder, "BraraVia.cfg"), optFile = Path.Combine(folder, "BraraVia.opt");
            ConfigRecord cfg = new ConfigRecord { MaxCams = 4 };
            cfg.SetFilename(cfgFile);
            cfg.CameraSettingsList.Add(CameraTests.FrontDoor(0));
            // The second camera turns the trailer loop on, so the copy below can be checked for
            // it.
            cfg.CameraSettingsList.Add(new CameraSettings(1, "y", "yard", 320, 240, false) { CaptionText = "Back yard", EnableTrailerLoop = true });
            Assert.True(cfg.Save());
            Assert.True(GeneralOptionsRecord.DefaultOptions(optFile).Save());

            // camera options edit a copy that keeps every setting
            using (CamOptionsDlg camDlg = new CamOptionsDlg(cfg.CameraSettingsList[1]))
                Assert.True(camDlg.EditedRecord.EnableTrailerLoop);

            Ui.Run(() =>
            {
                using (OptionsDlg dlg = new OptionsDlg(cfgFile, optFile))
                {
                    dlg.Show();
                    // the caption page shows the first camera's caption at its first opening
                    Find<TabControl>(dlg, "ntbOptionPages").SelectedTab = Find<TabPage>(dlg, "tbCaption");
                    TextBox caption = Find<TextBox>(dlg, "tbCaptionText");
                    Assert.Equal("Front door", caption.Text);
                    caption.Text = "Porch";

                    Find<TabControl>(dlg, "ntbOptionPages").SelectedTab = Find<TabPage>(dlg, "tbCameras");
                    ListView list = Find<ListView>(dlg, "lvCamList");
                    // Selecting the second row removes the "Back yard" camera, after which both
                    // Remove and Clear must be disabled.
                    list.Items[1].Selected = true;
                    Button remove = Find<Button>(dlg, "bRemove");
                    remove.PerformClick();
                    Assert.False(remove.Enabled);
                    Assert.False(Find<Button>(dlg, "bClear").Enabled);
                    Find<Button>(dlg, "bSave").PerformClick();
                }
            });
            ConfigRecord back = ConfigRecord.LoadFromFile(cfgFile);
            // The file must hold only the first camera, with the caption changed on the caption
            // page.
            Assert.Equal(new[] { "Porch" }, back.CameraSettingsList.Select(c => c.CaptionText));
        }

        [Fact]
        public void HelpFileShipsBesideTheProgramWithTheOptionsTopic()
        {
            string chm = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help", "BraraVia.chm");
            // With ASCII decoding, the binary file can be searched as text.
            string content = System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(chm));
            // CHM files begin with the signature "ITSF".
            Assert.StartsWith("ITSF", content);
            Assert.Contains("/OptionDialogs.htm", content);
        }

        [Fact]
        public void PortForwardingMapsThePortWhenTheRouteIsKnown()
        {
            Ui.Run(() => { }); // the notifier the helper reports to
            // The helper runs for 2 seconds to map port 8181 and is then stopped.
            upnpSupport upnp = new upnpSupport();
            upnp.SetPortToMap(8181);
            upnp.Run();
            Thread.Sleep(2000);
            upnp.Stop();

            bool reachable;
            try
            {
                // A TCP connection to port 80 of an outside host decides whether a route is known.
                using (TcpClient probe = new TcpClient("www.reachability-check.example", 80))
                    reachable = true;
            }
            catch (SocketException)
            {
                reachable = false;
            }
            IStaticPortMapping mapping = null;
            // Any failure reading the collection leaves mapping null.
            try { mapping = ((StaticPortMappingCollection)new UPnPNAT().StaticPortMappingCollection)[8181, "TCP"]; }
            catch (Exception) { }
            // A mapping for TCP 8181 must exist exactly when the outside host was reachable.
            Assert.Equal(reachable, mapping != null);
        }
    }
}
