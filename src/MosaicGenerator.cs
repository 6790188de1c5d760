/*
 * Fills a two-dimensional grid with randomly chosen, randomly rotated sample squares so that each
 * placed square agrees with whichever of its four neighbours are already set. Generate picks the
 * pass: type 0 starts from an empty grid of the stored size, and type 1 keeps the filled cells of
 * a supplied grid. Both passes visit cells through Place, which draws candidates from clones of
 * the shared sample list and asks TryFit to test each in four orientations. A cell where nothing
 * fits gets the default square.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MosaicGen
{
    class MosaicGenerator
    {
        private Random ran;
        /// <summary>
        /// When true, border cells have no neighbours past the edge; when false the grid wraps, so
        /// the first and last rows and columns count as adjacent.
        /// </summary>
        private bool edges;
        private Msquare[,] mosaic;
        /// <summary>
        /// Holds the caller's list itself, not a copy, so later changes to it show in later
        /// generations.
        /// </summary>
        private List<Msquare> availablesquare = new List<Msquare>();
        private List<Msquare> toGenerate = new List<Msquare>();
        public MosaicGenerator(Msquare[,] mosaic, List<Msquare> availablesquare,bool edges)
        {
            // Only the dimensions of the passed grid are kept; its contents are not copied.
            this.mosaic = new Msquare[mosaic.GetLength(0), mosaic.GetLength(1)];
            this.availablesquare = availablesquare;
            this.edges = edges;
            ran = new Random();
        }

        /// <summary>
        /// Every cell is placed anew in index order, so each cell meets cells placed earlier, and
        /// with wrapping on the last cells also meet the first ones.
        /// </summary>
        private void GenAlgorythm1()
        {
            for (int x = 0; x < mosaic.GetLength(0); x++)
            {
                for (int y = 0; y < mosaic.GetLength(1); y++)
                {
                    if (!Place(x, y))
                    {
                        this.mosaic[x, y] = Msquare.GetDefault();
                    }
                }
            }
        }

        private void GenAlgorythm2()
        {
            for (int x = 0; x < mosaic.GetLength(0); x++)
            {
                for (int y = 0; y < mosaic.GetLength(1); y++)
                {
                    // Type 1 keeps every cell already filled and only retries cells that are empty
                    // or equal the default square.
                    if (mosaic[x, y] == null || mosaic[x, y].Equals(Msquare.GetDefault()))
                    {
                        if (!Place(x, y))
                        {
                            this.mosaic[x, y] = Msquare.GetDefault();
                        }
                    }
                }
            }
        }

        private bool Place(int x, int y)
        {
            toGenerate.Clear();
            // Clones let Rotate change the candidates without turning the shared samples.
            foreach (Msquare m in availablesquare) { this.toGenerate.Add((Msquare)m.Clone()); }
            // With no samples nothing fits, and the caller puts the default square here.
            if (toGenerate.Count() < 1) { return false; }
            // Next() is never negative, so the remainder is a valid index; with 3 candidates and
            // Next() returning 7, pos is 1.
            int pos = this.ran.Next() % toGenerate.Count();
            while (true)
            {
                Msquare m = toGenerate[pos];

                // A random starting orientation of 0 to 3 Rotate steps, so TryFit's four tests
                // begin at different orientations.
                int rand = ran.Next() % 4;
                m.Rotate(rand);
                if (TryFit(x, y, m))
                {
                    mosaic[x, y] = m;
                    return true;
                }
                else
                {
                    toGenerate.RemoveAt(pos);
                    if (toGenerate.Count() < 1) { break; }
                    pos = this.ran.Next() % toGenerate.Count();
                }
            }
            return false;
        }

        /// <summary>
        /// Tests m against the set neighbours in its current orientation and after each Rotate(1),
        /// four tests in all; on success m keeps the fitting orientation for Place to store. Null
        /// neighbours impose nothing, while a default square counts like any other.
        /// </summary>
        private bool TryFit(int x, int y, Msquare m)
        {
            bool rot;
            for (int i = 0; i < 4; i++)
            {
                rot = true;

                //okraje jako modulo velikosti - beru jako okraje komplet jinak odecitam jednicku a kontroluju je mensi jak 0
                if (!edges)
                {
                    // With width 5 and x = 0 the left neighbour is (0 - 1 + 5) % 5 = 4; adding the
                    // length keeps the operand nonnegative.
                    if (this.mosaic[(x - 1 + mosaic.GetLength(0)) % mosaic.GetLength(0), y] != null) { rot = rot && m.LefttFit(this.mosaic[(x - 1 + mosaic.GetLength(0)) % mosaic.GetLength(0), y]); }

                    if (this.mosaic[x, (y - 1 + mosaic.GetLength(1)) % mosaic.GetLength(1)] != null) { rot = rot && m.UpFit(this.mosaic[x, (y - 1 + mosaic.GetLength(1)) % mosaic.GetLength(1)]); }

                    if (this.mosaic[(x + 1 + mosaic.GetLength(0)) % mosaic.GetLength(0), y] != null) { rot = rot && m.RightFit(this.mosaic[(x + 1 + mosaic.GetLength(0)) % mosaic.GetLength(0), y]); }

                    if (this.mosaic[x, (y + 1 + mosaic.GetLength(1)) % mosaic.GetLength(1)] != null) { rot = rot && m.DownFit(this.mosaic[x, (y + 1 + mosaic.GetLength(1)) % mosaic.GetLength(1)]); }
                }
                else
                {
                    // Border cells skip the missing sides, so a corner cell is checked against two
                    // neighbours at most.
                    if (x > 0)
                    {
                        if (this.mosaic[x - 1, y] != null) { rot = rot && m.LefttFit(this.mosaic[x - 1, y]); }
                    }
                    if (y > 0)
                    {
                        if (this.mosaic[x, y - 1] != null) { rot = rot && m.UpFit(this.mosaic[x, y - 1]); }
                    }
                    if (x < this.mosaic.GetLength(0) - 1)
                    {
                        if (this.mosaic[x + 1, y] != null) { rot = rot && m.RightFit(this.mosaic[x + 1, y]); }
                    }
                    if (y < this.mosaic.GetLength(1) - 1)
                    {
                        if (this.mosaic[x, y + 1] != null) { rot = rot && m.DownFit(this.mosaic[x, y + 1]); }
                    }
                }
                if (rot) { return rot; }
                m.Rotate(1);
            }
            return false;
        }

        /// <summary>
        /// For type 1 the returned grid is the toFill array itself, changed in place; any other
        /// type returns the current grid untouched.
        /// </summary>
        public Msquare[,] Generate(int type, Msquare[,] toFill = null)
        {
            if (type == 0)
            {
                this.mosaic = new Msquare[mosaic.GetLength(0), mosaic.GetLength(1)];
                this.GenAlgorythm1();
            }
            else if (type == 1)
            {
                this.mosaic = toFill;
                this.GenAlgorythm2();
            }
            return mosaic;
        }
    }
}
