using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;

namespace MosaicGen
{
    /// <summary>
    /// Msquare loader from samples dir
    /// </summary>
    class MSquareLoadSaveSample
    {
        // array to save Msquare
        List<Msquare> squares = new List<Msquare>();

        /// <summary>
        /// default constructor
        /// </summary>
        public MSquareLoadSaveSample()
        {
            getSamples();
        }
        /// <summary>
        /// return samples
        /// </summary>
        /// <returns></returns>
        public List<Msquare> getSamples()
        {
            // The list is cleared first so that reloading never adds the same samples twice.
            squares.Clear();
            LoadSamples();
            return squares;
        }

        /// <summary>
        /// loads samples from samples directory
        /// </summary>
        private void LoadSamples()
        {
            // collects file paths into array
            string[] files = Directory.GetFiles("samples\\", "*.bmp");
            // constructs the sample
            string ms;
            Bitmap bp;
            string[] data;
            Msquare m;
            foreach(string s in files)
            {
                try
                {
                    // Each bitmap needs a text file of the same base name holding
                    // name;up;down;left;right.
                    ms = System.IO.Path.ChangeExtension(s, ".txt");
                    // Msquare copies the picture, so the file is released once it is read.
                    using (bp = new Bitmap(s))
                    {
                        data = File.ReadAllText(ms).Split(';');
                        // The picture is taken from the data before the edges are read, so the order
                        // in the file must stay name, up, down, left, right.
                        m = new Msquare(bp, data[0], Convert.ToInt32(data[1]), Convert.ToInt32(data[2]), Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
                    }
                    squares.Add(m);
                }
                catch (Exception)
                {   
                }
            }
        }

        public override string ToString()
        {
            string result = "";
            foreach (Msquare s in squares)
            { result += "-" + s.ToString(); }
            return result;
        }

        /// <summary>
        /// A tile may be saved only when no loaded sample already has its name and it has a
        /// picture.
        /// </summary>
        public bool CanSave(Msquare msQ)
        {
            foreach (Msquare m in squares)
            {
                if (m.Name.Equals(msQ.Name))
                    return false;
            }
            if (msQ.Picture == null)
                return false;
            return true;
            
        }
    }
}
