/*
 * Exercises MainForm's livery handling for the FS9 RJ70 package: installing a .qwf zip package,
 * refusing bad packages, showing thumbnails, enabling Remove, and removing a livery with
 * renumbering of the aircraft.cfg sections. Package builds a real zip and Install calls the
 * private InstallLiveryPackage. The tests call LoadLiveries themselves before reading the list.
 * Values are checked in aircraft.cfg through IniFile, and each test's Sim is disposed together
 * with its files.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IniFiles;
using Xunit;

namespace RALROTIX.Tests
{
    public class LiveryTests : System.IDisposable
    {
        readonly Sim sim = new Sim();
        readonly string rj70;
        MainForm form;

        public LiveryTests()
        {
            // Sim gives this package two sections, fltsim.0 (FSLABS, texture House) and fltsim.1
            // (Demo Air, texture DemoAir).
            rj70 = Path.Combine(sim.Fs9, "QW_Dispatch_RJ70");
        }

        public void Dispose() => sim.Dispose();

        string Cfg => Path.Combine(rj70, "aircraft.cfg");

        /// <summary>A livery package: Registration.ini, a 20x10 thumbnail.jpg and any extra entry.</summary>
        string Package(string texture, string destination = "QW_Dispatch_RJ70", string extraEntry = null)
        {
            // The slash is replaced so that a texture such as "../Escape" still yields a file
            // directly under Root: ".._Escape.qwf".
            string path = Path.Combine(sim.Root, texture.Replace('/', '_') + ".qwf");
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // Every key in [general] is one the Add test expects to find copied into the new
                // fltsim section; destination names the model folder the package is meant for.
                Write(zip, "Registration.ini", Encoding.UTF8.GetBytes(
                    $"[general]\r\ntitle=Test Air {texture}\r\ntexture={texture}\r\ndestination={destination}\r\n" +
                    "atc_id=G-TEST\r\natc_airline=TESTAIR\r\natc_parking_types=GATE_SMALL\r\natc_parking_codes=TST\r\nui_variation=Test Air\r\n"));
                // The thumbnail's 20x10 size lets the selection test tell it apart from the
                // PictureBox's initial image.
                using (var thumbnail = new MemoryStream())
                using (var bitmap = new Bitmap(20, 10))
                {
                    bitmap.Save(thumbnail, ImageFormat.Jpeg);
                    Write(zip, "thumbnail.jpg", thumbnail.ToArray());
                }
                // The extra entry lets a test add a name such as "../evil.txt", which points
                // outside the texture folder.
                if (extraEntry != null)
                    Write(zip, extraEntry, new byte[] { 1 });
            }
            return path;
        }

        static void Write(ZipArchive zip, string name, byte[] data)
        {
            using (Stream s = zip.CreateEntry(name).Open())
                s.Write(data, 0, data.Length);
        }

        /// <summary>
        /// UI.Call rethrows the inner exception, so a failure inside the install surfaces as
        /// itself.
        /// </summary>
        bool Install(string package) => (bool)form.Call("InstallLiveryPackage", package);

        string[] Liveries => form.Get<ListBox>("listBoxLiveries").Items.Cast<string>().ToArray();

        void Select(string title) => form.Get<ListBox>("listBoxLiveries").SelectedItem = title;

        /// <summary>
        /// Returns null when the section or the key is missing, because null is passed as the
        /// default.
        /// </summary>
        string Value(int index, string key) => new IniFile(Cfg).GetStringValue("fltsim." + index, key, null);

        [Fact]
        public void AddExtractsThePackageAndWritesItsSectionAtTheLowestFreeIndex()
        {
            // Appending fltsim.3 leaves a gap at 2, so the new livery must take index 2 rather
            // than 4.
            File.AppendAllText(Cfg, "\r\n[fltsim.3]\r\ntitle=Gap Test\r\ntexture=Gap\r\n");
            form = UI.Open();

            Assert.True(Install(Package("NewTex")));
            form.Call("LoadLiveries");

            Assert.True(File.Exists(Path.Combine(rj70, "NewTex", "thumbnail.jpg")));
            Assert.True(File.Exists(Path.Combine(rj70, "NewTex", "Registration.ini")));
            Assert.Equal("Test Air NewTex", Value(2, "title"));
            Assert.Equal("NewTex", Value(2, "texture"));
            Assert.Equal("G-TEST", Value(2, "atc_id"));
            Assert.Equal("TESTAIR", Value(2, "atc_airline"));
            Assert.Equal("GATE_SMALL", Value(2, "atc_parking_types"));
            Assert.Equal("TST", Value(2, "atc_parking_codes"));
            Assert.Equal("Test Air", Value(2, "ui_variation"));
            // The FS9 install's scasim.cfg chooses Forward, and the RJ70 takes a single flag.
            Assert.Equal("True", Value(2, "reversable_thrust"));
            // The existing fltsim.3 must be left in place.
            Assert.Equal("Gap Test", Value(3, "title"));
            Assert.Contains("Test Air NewTex", Liveries);
        }

        [Fact]
        public void AddRefusesABadPackageAndWritesNothing()
        {
            // This folder makes the package whose texture is DemoAir collide with an existing
            // folder.
            Directory.CreateDirectory(Path.Combine(rj70, "DemoAir"));
            form = UI.Open();
            string cfg = File.ReadAllText(Cfg);
            // This snapshot of every folder is compared after each refusal to show that nothing
            // was extracted.
            string[] folders = Directory.GetDirectories(sim.Fs9, "*", SearchOption.AllDirectories);

            foreach (var (package, message) in new[] {
                (Package("OtherModel", "QW_Dispatch_RJ85"), "Livery Package Error: Incorrect livery package model.\nExpecting QW_Dispatch_RJ70."),
                (Package("../Escape"), "Livery Package Error: Invalid livery folder ../Escape."),
                (Package("BadEntry", extraEntry: "../evil.txt"), "Livery Package Error: Invalid file name ../evil.txt in livery package."),
                (Package("DemoAir"), "Livery Package Error: Livery folder DemoAir already exists.") })
            {
                bool installed = true;
                // Each refusal is expected to raise exactly one message box, answered with OK;
                // seen records it as "caption: text".
                var seen = UI.Answering(DialogResult.OK, () => installed = Install(package));

                Assert.False(installed);
                // The expected text uses \n, which is swapped for the platform newline the box
                // actually holds.
                Assert.Equal(new[] { message.Replace("\n", System.Environment.NewLine) }, seen);
                Assert.Equal(cfg, File.ReadAllText(Cfg));
                Assert.Equal(folders, Directory.GetDirectories(sim.Fs9, "*", SearchOption.AllDirectories));
            }
        }

        [Fact]
        public void SelectingALiveryShowsItsThumbnailAndAllowsRemoveUnlessItIsFslabs()
        {
            form = UI.Open();
            PictureBox thumbnail = form.Get<PictureBox>("pictureBoxThumbnail");
            Button remove = form.Get<Button>("buttonRemove");

            // The FSLABS livery cannot be removed, and since no thumbnail.jpg exists for it, the
            // PictureBox keeps its InitialImage.
            Select("FSLABS FS9 QW_Dispatch_RJ70");
            Assert.False(remove.Enabled);
            Assert.Same(thumbnail.InitialImage, thumbnail.Image);

            Install(Package("NewTex"));
            form.Call("LoadLiveries");
            Select("Test Air NewTex");
            Assert.True(remove.Enabled);
            Assert.Equal(new Size(20, 10), thumbnail.Image.Size);

            // Demo Air also has no thumbnail, but unlike FSLABS it can be removed.
            Select("FS9 Demo Air QW_Dispatch_RJ70");
            Assert.True(remove.Enabled);
            Assert.Same(thumbnail.InitialImage, thumbnail.Image);
        }

        [Fact]
        public void RemoveDeletesTheTextureFolderAndSectionAndRenumbers()
        {
            // The folder exists so that Remove has a DemoAir texture folder to delete.
            Directory.CreateDirectory(Path.Combine(rj70, "DemoAir"));
            form = UI.Open();
            string package = Package("NewTex");
            Install(package);
            form.Call("LoadLiveries");
            // A 300-character value checks that long entries survive being moved from fltsim.2
            // down to fltsim.1.
            string description = new string('d', 300);
            new IniFile(Cfg).SetValue("fltsim.2", "description", description);

            Select("FS9 Demo Air QW_Dispatch_RJ70");
            // Yes answers the confirmation; Assert.Single shows that only one box appeared.
            var seen = UI.Answering(DialogResult.Yes, () => form.Call("buttonRemove_Click"));

            Assert.Single(seen);
            Assert.False(Directory.Exists(Path.Combine(rj70, "DemoAir")));
            Assert.Equal("FSLABS FS9 QW_Dispatch_RJ70", Value(0, "title"));
            Assert.Equal("Test Air NewTex", Value(1, "title"));
            Assert.Equal("NewTex", Value(1, "texture"));
            Assert.Equal(description, Value(1, "description"));
            // After fltsim.1 is removed, section 2 moves down to 1 and no fltsim.2 remains.
            Assert.False(new IniFile(Cfg).SectionExists("fltsim.2", null));
            Assert.Equal(new[] { "FSLABS FS9 QW_Dispatch_RJ70", "Test Air NewTex" }, Liveries);

            // The installed livery goes with its files, so the same package installs again.
            Select("Test Air NewTex");
            UI.Answering(DialogResult.Yes, () => form.Call("buttonRemove_Click"));
            Assert.False(Directory.Exists(Path.Combine(rj70, "NewTex")));
            Assert.Equal(new[] { "FSLABS FS9 QW_Dispatch_RJ70" }, Liveries);
            Assert.True(Install(package));
        }

        [Fact]
        public void RemoveAnsweredNoChangesNothing()
        {
            Directory.CreateDirectory(Path.Combine(rj70, "DemoAir"));
            form = UI.Open();
            string cfg = File.ReadAllText(Cfg);

            Select("FS9 Demo Air QW_Dispatch_RJ70");
            // Answering No must leave the cfg text, the folder and both list entries as they were.
            UI.Answering(DialogResult.No, () => form.Call("buttonRemove_Click"));

            Assert.Equal(cfg, File.ReadAllText(Cfg));
            Assert.True(Directory.Exists(Path.Combine(rj70, "DemoAir")));
            Assert.Equal(2, Liveries.Length);
        }
    }
}
