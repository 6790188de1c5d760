/*
 * Holds the mosaic grid and the sample pool for the editor. Samples come from the loader and are
 * split into an available list, which the default layout, tile clicks and the generator use, and a
 * disbanded list. StandartLoad fills the grid with copies of available samples in turn, and
 * MosaikGenerator replaces the grid with the generator's result. The grid is indexed [column,
 * row], and Resize replaces it with an empty one that must be filled before it is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;


namespace MosaicGen
{
    /// <summary>
    /// The window reads and writes grid cells through the indexer and Mosaic, so both classes share
    /// one grid array.
    /// </summary>
    public class MosaicWorker
    {
        MSquareLoadSaveSample loader = new MSquareLoadSaveSample();
        internal MSquareLoadSaveSample Loader
        { get { return loader; } }


        /// load mosaic
        Msquare[,] mosaic = new Msquare[10, 10];
        List<Msquare> squareType = new List<Msquare>();
        /// good stuff

        List<Msquare> available = new List<Msquare>();
        public List<Msquare> Available
        {
            get
            {
                return available;
            }
        }
        // bad stuff
        List<Msquare> disband = new List<Msquare>();
        public List<Msquare> Disband
        {
            get
            {
                return disband;
            }
        }

        #region Puiblic

     
        #region get/set
        internal List<Msquare> SquareType
        {
            get
            {
                return squareType;
            }
        }
        /// <summary>
        /// x is the column and y the row.
        /// </summary>
        public Msquare this[int x, int y]
        {
            get
            {
                return mosaic[x, y];
            }
            set
            {
                mosaic[x, y] = value;
            }
        }
        /// <summary>
        /// Returns the live array rather than a copy; the window passes it back to the generator as
        /// the grid to fill.
        /// </summary>
        public Msquare[,] Mosaic
        {
            get
            {
                return mosaic;

            }
        }
        #endregion

        public MosaicWorker()
        {
            LoadSquares();
        }

        public MosaicWorker(int width, int height)
        {
            Resize(width, height);
            LoadSquares();

        }

        /// <summary>
        /// Discards every placed square; all cells are null until StandartLoad or the generator
        /// fills them.
        /// </summary>
        public void Resize(int width, int height)
        {
            mosaic = new Msquare[width,height];
        }
        public void ReloadSquares()
        {
            LoadSquares();
        }
        #endregion

        #region Private Help function
        /// <summary>
        /// Adds newly loaded samples that are in neither list. When the disbanded list already has
        /// entries, new ones go there; otherwise they go to the available list. Example: the first
        /// load puts everything in available, while a reload after some samples were disbanded puts
        /// new finds in disbanded.
        /// </summary>
        private void LoadSquares()
        {
             bool isDisbandFilled= disband.Count>0;
            squareType = loader.getSamples();
            foreach (Msquare item in squareType)
            {
                if (!available.Contains(item) && !disband.Contains(item))
                {
                    if (isDisbandFilled)
                        disband.Add (item);
                    else
                        available.Add(item);
                }
            }
        }

        private void SetMosaic(int x, int y, int squarePos)
        {
            this[x, y] = squareType[squarePos];
        }
        #endregion

        #region helpmethod
        public int GetRows()
        {
            return mosaic.GetLength(1);
        }

        public int GetColumns()
        {
            return mosaic.GetLength(0);
        }

        /// <summary>
        /// The moved item goes to the end of the other list, so later available indices, and
        /// therefore list box positions, shift down by one.
        /// </summary>
        public void MoveToDisband(int position)
        {
            Msquare move = available[position];
            available.RemoveAt(position);
            disband.Add(move);

        }

        public void MoveToAvailable(int position)
        {
            Msquare move = disband[position];
            disband.RemoveAt(position);
            available.Add(move);
        }

        #endregion
        /// <summary>
        /// Fills the grid row by row, cycling through the available samples. Example: with 3
        /// samples and 14 columns, row 0 gets 0,1,2,0,... and row 1 starts at 14 % 3 = 2. Available
        /// must not be empty, or Available[0] throws.
        /// </summary>
        public void StandartLoad()
        {
            int pos = 0;
            for (int i = 0; i < mosaic.GetLength(1); i++)
            {
                for (int j = 0; j < mosaic.GetLength(0); j++)
                {
                    // Clones, so rotating one cell does not turn the other cells that share the
                    // same sample.
                    mosaic[j, i] = (Msquare)Available[pos].Clone();
                    pos = (pos + 1) % Available.Count;
                }
            }
        }

        /// <summary>
        /// createNew builds from an empty grid of the same size; otherwise toFill is passed as the
        /// starting grid.
        /// </summary>
        public void MosaikGenerator(bool edges,bool createNew ,Msquare[,] toFill = null)
        {
            if (createNew)
            {
                MosaicGenerator generator = new MosaicGenerator(new Msquare[mosaic.GetLength(0), mosaic.GetLength(1)], Available,edges);
                mosaic = generator.Generate(0, null);
            }
            else
            {
                MosaicGenerator generator = new MosaicGenerator(toFill, Available, edges);
                //only create mosaic based on generic mosaic with same borders
                mosaic = generator.Generate(1, toFill);
                
            }
        }
    }
}
