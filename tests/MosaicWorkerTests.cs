/*
 * Tests the tile grid and its tiles against a throwaway working directory, so that the relative
 * samples folder the code reads is isolated for each test. xUnit builds a new instance for each
 * test, so the constructor creates and enters a fresh temp folder, and Dispose goes back to the
 * old directory and deletes it. Samples come from WriteSample, which writes a bmp and text pair,
 * or from the samples folder beside the test binaries. Tests write them before constructing
 * MosaicWorker or calling ReloadSquares, because loading happens at those points.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

// The tests change the working directory, which the code reads samples\ from.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MosaicGen.Tests
{
    public class MosaicWorkerTests : IDisposable
    {
        /// <summary>
        /// Saved before the constructor changes directory so that Dispose can restore it; otherwise
        /// later tests would run inside a deleted folder.
        /// </summary>
        private readonly string oldDir = Directory.GetCurrentDirectory();
        /// <summary>
        /// A random name under the temp path gives each test its own empty directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string samples;

        public MosaicWorkerTests()
        {
            // The code's own relative path: a folder named samples\ on Linux, samples on Windows.
            samples = Path.Combine(dir, "samples\\");
            Directory.CreateDirectory(samples);
            // CreateDirectory on samples also creates dir as its parent, so dir exists before it
            // becomes the working directory.
            Directory.SetCurrentDirectory(dir);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDir);
            // The recursive delete runs after leaving the folder and removes the samples and
            // anything the code wrote there.
            Directory.Delete(dir, true);
        }

        // as Create Square saves a sample: the picture as bmp, the edges as ToString text
        private void WriteSample(string name, int up, int down, int left, int right)
        {
            // The picture goes through Convert as a created square's would, so the saved bmp has
            // the shape Convert produces.
            Msquare m = new Msquare(Msquare.Convert(new Bitmap(64, 64)), name, up, down, left, right);
            m.Picture.Save(Path.Combine(samples, name + ".bmp"), ImageFormat.Bmp);
            // ToString gives name;up;down;left;right, for example "new;1;2;3;4", which is the text
            // the loader parses back.
            File.WriteAllText(Path.Combine(samples, name + ".txt"), m.ToString());
        }

        private void CopyShippedSamples()
        {
            // The StartLoads test expects exactly four tiles from this shipped folder.
            foreach (string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples")))
                File.Copy(f, Path.Combine(samples, Path.GetFileName(f)));
        }

        private static void AssertFits(Msquare a, Msquare rightNeighbour, Msquare downNeighbour)
        {
            // Fit is checked from both sides, and the failure message prints both tiles' text.
            Assert.True(a.RightFit(rightNeighbour) && rightNeighbour.LefttFit(a), a + " | " + rightNeighbour);
            Assert.True(a.DownFit(downNeighbour) && downNeighbour.UpFit(a), a + " / " + downNeighbour);
        }

        [Fact]
        public void StartLoadsSamplesAndDefaultFillsGridCyclingWithClones()
        {
            CopyShippedSamples();
            // The grid is 14 columns by 10 rows, and construction already fills Available from
            // samples.
            MosaicWorker msW = new MosaicWorker(14, 10);
            Assert.Equal(4, msW.Available.Count);

            msW.StandartLoad();
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 14; j++)
                {
                    // Cells cycle through the samples in row-major order; for example, column 3 of
                    // row 1 is index (14+3)%4 = 1.
                    Msquare sample = msW.Available[(i * 14 + j) % 4];
                    Assert.Equal(sample.ToString(), msW[j, i].ToString());
                    // Each cell must be a clone that holds the sample's values but is not the
                    // shared object.
                    Assert.NotSame(sample, msW[j, i]);
                }
            }
        }

        [Fact]
        public void RotateTurnsClockwiseAndDefaultIsBlank()
        {
            Bitmap b = new Bitmap(50, 50);
            b.SetPixel(0, 0, Color.Red);
            Msquare m = new Msquare(b, "m", 1, 2, 3, 4);
            // One clockwise quarter turn moves the red top-left pixel (0,0) to the top-right
            // (49,0).
            m.Rotate(1);
            // left goes to up, up to right, right to down, down to left
            Assert.Equal(new[] { 3, 1, 4, 2 }, new[] { m.Up, m.Right, m.Down, m.Left });
            Assert.Equal(Color.Red.ToArgb(), m.Picture.GetPixel(49, 0).ToArgb());

            Msquare d = Msquare.GetDefault();
            // The default tile has all edges 0 and a 50-pixel picture.
            Assert.Equal("default;0;0;0;0", d.ToString());
            Assert.Equal(50, d.Picture.Width);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AutogenerGivesFittingNeighbours(bool bounded)
        {
            CopyShippedSamples();
            MosaicWorker msW = new MosaicWorker(7, 6);
            msW.MosaikGenerator(bounded, true);
            int w = msW.GetColumns(), h = msW.GetRows();
            // In bounded mode the last row checks only its right neighbour, the last column only
            // its down neighbour, and the corner cell nothing.
            for (int x = 0; x < w; x++)
            {
                for (int y = 0; y < h; y++)
                {
                    // not bounded, the last column meets the first and the last row the first
                    if (!bounded || (x < w - 1 && y < h - 1))
                        AssertFits(msW[x, y], msW[(x + 1) % w, y], msW[x, (y + 1) % h]);
                    else if (x < w - 1)
                        Assert.True(msW[x, y].RightFit(msW[x + 1, y]));
                    else if (y < h - 1)
                        Assert.True(msW[x, y].DownFit(msW[x, y + 1]));
                }
            }
        }

        [Fact]
        public void AutogenerWithNoSamplesOrEmptyCellsDoesNotThrow()
        {
            // With no samples loaded, the generator leaves default tiles instead of throwing.
            MosaicWorker msW = new MosaicWorker(2, 1);
            msW.MosaikGenerator(true, true);
            Assert.Equal("default", msW[1, 0].Name);

            // the grid was never filled at start, then a sample is created and Try to fill runs
            msW.Resize(2, 1);
            WriteSample("a", 1, 1, 1, 1);
            msW.ReloadSquares();
            // Passing the current grid fills its default cells; "a" has all edges 1, so it fits
            // next to itself.
            msW.MosaikGenerator(true, false, msW.Mosaic);
            Assert.Equal("a", msW[0, 0].Name);
        }

        [Fact]
        public void TryToFillReplacesOnlyDefaultCellsWithFittingSamples()
        {
            WriteSample("seven", 7, 7, 7, 7);
            WriteSample("nine", 9, 9, 9, 9);
            MosaicWorker msW = new MosaicWorker(3, 1);
            msW.StandartLoad();
            // With two samples, both cell 0 and cell 2 (index 2%2 = 0) hold clones of
            // Available[0].
            Msquare[] kept = { msW[0, 0], msW[2, 0] };
            msW[1, 0] = Msquare.GetDefault();

            msW.MosaikGenerator(true, false, msW.Mosaic);
            Assert.Same(kept[0], msW[0, 0]);
            Assert.Same(kept[1], msW[2, 0]);
            // The neighbours have nonzero equal edges, so the only sample that fits between them
            // is that same one.
            Assert.Equal(kept[0].Name, msW[1, 0].Name);
        }

        [Fact]
        public void SizeResizesTheGrid()
        {
            WriteSample("a", 1, 1, 1, 1);
            MosaicWorker msW = new MosaicWorker(14, 10);
            // Resize must come before StandartLoad for the load to fill a 3 by 2 grid.
            msW.Resize(3, 2);
            msW.StandartLoad();
            Assert.Equal(3, msW.GetColumns());
            Assert.Equal(2, msW.GetRows());
            Assert.Equal("a", msW[2, 1].Name);
        }

        [Fact]
        public void CreateSquareSavesASampleThatLoads()
        {
            Assert.Equal(new Size(50, 50), Msquare.Convert(new Bitmap(100, 100)).Size);
            // A non-square picture is rejected.
            Assert.Throws<BadImageFormatException>(() => Msquare.Convert(new Bitmap(100, 80)));

            MosaicWorker msW = new MosaicWorker();
            Assert.Empty(msW.Available);
            WriteSample("new", 1, 2, 3, 4);
            File.Copy(Path.Combine(samples, "new.bmp"), Path.Combine(samples, "bad.bmp"));
            // The malformed edge text makes the loader skip bad, which leaves only new.
            File.WriteAllText(Path.Combine(samples, "bad.txt"), "bad;1;x");
            msW.ReloadSquares();

            Assert.Equal("new;1;2;3;4", Assert.Single(msW.Available).ToString());
            // CanSave refuses a name that is already loaded.
            Assert.False(msW.Loader.CanSave(new Msquare(new Bitmap(50, 50), "new", 0, 0, 0, 0)));
            Assert.True(msW.Loader.CanSave(new Msquare(new Bitmap(50, 50), "other", 0, 0, 0, 0)));
        }

        [Fact]
        public void ManageSquareMovesSamplesAndNewOnesFollowDisband()
        {
            WriteSample("a", 1, 1, 1, 1);
            WriteSample("b", 2, 2, 2, 2);
            MosaicWorker msW = new MosaicWorker();
            Msquare first = msW.Available[0];
            // The index moves that exact object into Disband.
            msW.MoveToDisband(0);
            Assert.Same(first, Assert.Single(msW.Disband));
            Assert.DoesNotContain(first, msW.Available);

            WriteSample("c", 3, 3, 3, 3);
            // On reload, the already present sample stays in Available and the new one c is
            // appended to Disband after first.
            msW.ReloadSquares();
            Assert.Single(msW.Available);
            Assert.Equal("c", msW.Disband[1].Name);

            // MoveToAvailable appends, so first ends up at index 1 after b.
            msW.MoveToAvailable(0);
            Assert.Same(first, msW.Available[1]);
            Assert.Equal("c", Assert.Single(msW.Disband).Name);
        }

        [Fact]
        public void EdgesFitWhereNumbersMatchOrOneIsZero()
        {
            Bitmap b = new Bitmap(50, 50);
            Msquare a = new Msquare(b, "a", 1, 2, 3, 4);
            Msquare match = new Msquare(b, "match", 2, 1, 4, 3);
            Msquare other = new Msquare(b, "other", 5, 5, 5, 5);
            Msquare zero = new Msquare(b, "zero", 0, 0, 0, 0);

            // match mirrors a's edges: a's right 4 meets match's left 4, and a's down 2 meets
            // match's up 2.
            Assert.True(a.RightFit(match) && a.LefttFit(match) && a.DownFit(match) && a.UpFit(match));
            Assert.False(a.RightFit(other) || a.LefttFit(other) || a.DownFit(other) || a.UpFit(other));
            // 0 on either side fits anything
            Assert.True(other.RightFit(zero) && other.LefttFit(zero) && other.DownFit(zero) && other.UpFit(zero));
            Assert.True(zero.RightFit(other) && zero.LefttFit(other) && zero.DownFit(other) && zero.UpFit(other));
        }
    }
}
