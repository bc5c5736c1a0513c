/*
 * Checks the saved records and small parsers. The camera configuration and general options records
 * are saved to a temporary file and loaded back. The licence number, HTTP Range header and version
 * number conversions are checked against fixed inputs. Each test that touches disk works in a
 * fresh folder from Dirs.NewTemp, so no test sees another's files.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using BraraVia.WebServices;
using Xunit;

namespace BraraVia.Tests
{
    public class RecordTests
    {
        /// <summary>
        /// Builds a 320×240 camera whose identifier and name are made from its number, with the
        /// given description; the tests tell cameras apart by that description.
        /// </summary>
        private static CameraSettings Cam(ushort number, string description)
        {
            return new CameraSettings(number, "id" + number, "cam" + number, 320, 240, false) { UsersDescription = description };
        }

        [Fact]
        public void ConfigSavedTwiceLoadsTheSecondWithCamerasSortedAndCaptionsKept()
        {
            string file = Path.Combine(Dirs.NewTemp(), "BraraVia.cfg");
            ConfigRecord cfg = new ConfigRecord();
            cfg.SetFilename(file);
            cfg.CameraSettingsList.Add(Cam(1, "yard"));
            // The first save writes only camera 1. The second save below must replace it rather
            // than add to it, for the load to see exactly two cameras.
            Assert.True(cfg.Save());

            CameraSettings door = Cam(0, "door");
            door.CaptionTextColor = Color.Yellow;
            door.CaptionTextBackground = Color.FromArgb(10, 20, 30);
            door.CaptionFontRecord.FamilyName = "DejaVu Serif";
            door.CaptionFontRecord.EmSize = 20;
            door.CaptionFontRecord.Style = FontStyle.Bold;
            cfg.CameraSettingsList.Add(door);
            cfg.Streams = 7;
            Assert.True(cfg.Save());

            // LoadFromFile is static and reads the file afresh, so every value checked below came
            // through the file and not from the cfg object in memory.
            ConfigRecord back = ConfigRecord.LoadFromFile(file);
            Assert.Equal(7, back.Streams);
            // Camera 0 was added after camera 1, so the expected order door, yard shows the loaded
            // list is ordered by camera number, not by insertion.
            Assert.Equal(new[] { "door", "yard" }, back.CameraSettingsList.Select(c => c.UsersDescription));
            CameraSettings d = back.GetCameraConfig(0);
            // Colours are compared through ToArgb because a named Color such as Yellow and the
            // same colour read back as plain ARGB are not equal as Color values.
            Assert.Equal(Color.Yellow.ToArgb(), d.CaptionTextColor.ToArgb());
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), d.CaptionTextBackground.ToArgb());
            Assert.Equal("DejaVu Serif", d.CaptionFontRecord.FamilyName);
            Assert.Equal(20, d.CaptionFontRecord.EmSize);
            Assert.Equal(FontStyle.Bold, d.CaptionFontRecord.Style);
        }

        [Fact]
        public void FailedSaveLeavesTheFileFreeForTheNextSave()
        {
            string file = Path.Combine(Dirs.NewTemp(), "BraraVia.cfg");
            ConfigRecord cfg = new ConfigRecord();
            cfg.SetFilename(file);
            CameraSettings cam = Cam(0, "door");
            // what the options dialog stores from a date combo with nothing selected
            cam.DateStampFormat = (CaptionDateStampFormat)(-1);
            cfg.CameraSettingsList.Add(cam);
            // The out-of-range enum value makes Save return false. A second Save to the same path
            // must then succeed, so the failed attempt may not leave the file held.
            Assert.False(cfg.Save());
            cam.DateStampFormat = CaptionDateStampFormat.NODATESTAMP;
            Assert.True(cfg.Save());
            Assert.Equal("door", ConfigRecord.LoadFromFile(file).GetCameraConfig(0).UsersDescription);
        }

        [Fact]
        public void MissingConfigLoadsAsNull()
        {
            // A path that does not exist loads as null rather than throwing.
            Assert.Null(ConfigRecord.LoadFromFile(Path.Combine(Dirs.NewTemp(), "none.cfg")));
        }

        [Fact]
        public void DeleteCameraRenumbersAndDummyCameraReplacesTheDevice()
        {
            ConfigRecord cfg = new ConfigRecord();
            cfg.CameraSettingsList.AddRange(new[] { Cam(0, "a"), Cam(1, "b"), Cam(2, "c") });
            // Deleting the middle camera renumbers the rest from zero, so camera c moves from
            // number 2 to number 1.
            cfg.DeleteCamera(1);
            Assert.Equal(new ushort[] { 0, 1 }, cfg.CameraSettingsList.Select(c => c.CamNumber));
            Assert.Equal("c", cfg.GetCameraConfig(1).UsersDescription);

            // SetDummyCamera puts a placeholder with a fixed identifier and description in slot 1.
            cfg.SetDummyCamera(1);
            Assert.Equal("1111-1111-1111-1111", cfg.GetCameraConfig(1).UniqueIdentifier);
            Assert.Equal("No Camera Defined", cfg.GetCameraConfig(1).UsersDescription);
        }

        [Fact]
        public void DefaultOptionsSaveAndLoad()
        {
            string file = Path.Combine(Dirs.NewTemp(), "BraraVia.opt");
            // The record from DefaultOptions already carries the file path, so Save needs no
            // separate filename.
            GeneralOptionsRecord opt = GeneralOptionsRecord.DefaultOptions(file);
            Assert.True(opt.Save());
            opt.Server.HttpPort = 8181;
            opt.Other.DaysToKeep = 3;
            Assert.True(opt.Save());

            GeneralOptionsRecord back = GeneralOptionsRecord.LoadFromFile(file);
            Assert.Equal(8181, back.Server.HttpPort);
            Assert.Equal(3, back.Other.DaysToKeep);
            // Values left unchanged keep their defaults through the round trip: port forwarding
            // on, and a web folder path ending in Pages.
            Assert.True(back.Server.UsePortForwarding);
            Assert.EndsWith("Pages", back.Other.WebFolderPath);
        }

        [Fact]
        public void LicenseNumberParsesAndPrints()
        {
            // Trace: the groups 0012, 3005 and 004321 give product code 12, streams 5 and id 4321,
            // with the type Expires soon. Changing the 3 to 7 gives Unknown, and ToString rebuilds
            // the same zero-padded text.
            LIILicenseNumber n = new LIILicenseNumber("0012-3005-004321");
            Assert.True(n.IsValid);
            Assert.Equal(12, n.ProductCode);
            Assert.Equal("Expires soon", n.Type);
            Assert.Equal(5, n.Streams);
            Assert.Equal(4321UL, n.Id);
            Assert.Equal("0012-3005-004321", n.ToString());

            // A last group one digit short, a wrong separator or a non-digit each make the number
            // invalid.
            Assert.False(new LIILicenseNumber("0012-3005-00432").IsValid);
            Assert.False(new LIILicenseNumber("0012+3005-004321").IsValid);
            Assert.False(new LIILicenseNumber("00x2-3005-004321").IsValid);
            Assert.Equal("Unknown", new LIILicenseNumber("0012-7005-004321").Type);
        }

        [Fact]
        public void RangeHeaderForms()
        {
            Range r = new HttpRangeParser("bytes=0-99").RangeSet.Single();
            Assert.Equal(0, r.Low);
            Assert.Equal(99, r.High);

            // The suffix form for the last 500 bytes is held as Low 0 and High -500. The
            // open-ended form 500- is held as High 0.
            r = new HttpRangeParser("bytes=-500").RangeSet.Single();
            Assert.Equal(0, r.Low);
            Assert.Equal(-500, r.High);

            r = new HttpRangeParser("bytes=500-").RangeSet.Single();
            Assert.Equal(500, r.Low);
            Assert.Equal(0, r.High);

            Assert.Equal(new long[] { 0, 200 }, new HttpRangeParser("bytes=0-99,200-299").RangeSet.Select(x => x.Low));

            // A missing equals sign, a third bound or a non-numeric bound leaves RangeSet null
            // instead of throwing.
            Assert.Null(new HttpRangeParser("bytes 0-99").RangeSet);
            Assert.Null(new HttpRangeParser("bytes=0-9-9").RangeSet);
            Assert.Null(new HttpRangeParser("bytes=a-9").RangeSet);
        }

        [Fact]
        public void VersionNumbers()
        {
            // Each digit of the number is one dotted part, so 2009 is 2.0.0.9. Going back, missing
            // parts count as zeros, so 2.1 is 2100, and more than four parts gives 0.
            Assert.Equal("2.0.0.9", Utilities.VersionNumberToString(2009));
            Assert.Equal(2009, Utilities.VersionNumberToInt("2.0.0.9"));
            Assert.Equal(0, Utilities.VersionNumberToInt("1.2.3.4.5"));
            Assert.Equal(2100, Utilities.VersionNumberToInt("2.1"));
        }
    }
}
