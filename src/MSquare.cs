using System;
using System.Drawing;


namespace MosaicGen
{
    /// <summary>
    /// MSquare represents the single part of whole image mosaic 
    /// </summary>
    // represents one signle square of image
    public class Msquare : ICloneable
    {
        private Bitmap picture;
        private int rotation;
        private int up, down, left, right;
        private string name;        

        public Bitmap Picture { get { return picture; } }
        public int Rotation { get { return rotation; } }
        public int Right { get { return right; } }
        public int Down { get { return down; } }
        public int Left { get { return left; } }
        public int Up { get { return up; } }
        public String Name { get { return name; } }

        /// <summary>
        /// default MSquare constructor
        /// </summary>
        /// <param name="picture"></param>
        /// <param name="name"></param>
        /// <param name="up"></param>
        /// <param name="down"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public Msquare(Bitmap picture, String name,int up, int down, int left, int right)
        {
            // The bitmap is copied, so later changes to the caller's image never reach this
            // square.
            this.picture = new Bitmap(picture);
            this.name = name;
            this.up = up;
            this.down = down;
            this.left = left;
            this.right = right;
        }

        /// <summary>
        /// make image rotation upon Msquare array
        /// </summary>
        /// <param name="rotation"></param>
        public void Rotate(int rotation)
        {
            // Only rotation % 4 is kept, so 5 acts as 1; a negative value gives a negative
            // remainder, which matches no case and leaves the tile unchanged.
            this.rotation = rotation % 4;
            switch (this.rotation)
            {
                case 0:
                    break;
                case 1:
                    // Each call turns the already turned picture again, while Rotation keeps only
                    // the last argument, not the running total.
                    picture.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    EdgeRotation(this.rotation);
                    break;
                case 2:
                    picture.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    EdgeRotation(this.rotation);
                    break;
                case 3:
                    picture.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    EdgeRotation(this.rotation);
                    break;
            }
        }

        /// <summary>
        /// special edge rotation in case of image rotation
        /// </summary>
        /// <param name="rotation"></param>
        private void EdgeRotation(int rotation)
        {
            int save;
            if (rotation == 1)
            {
                // A quarter turn clockwise: the old down edge moves to the left, right to down, up
                // to right, left to up.
                save = left;
                left = down;
                down = right;
                right = up;
                up = save;
            }
            else if (rotation == 2)
            {
                // A half turn swaps the opposite edges, left with right and up with down.
                save = left;
                left = right;
                right = save;
                save = up;
                up = down;
                down = save;
            }
            else if (rotation == 3)
            {
                // Three quarter turns move each edge one place the other way: right to up, down to
                // right, left to down, up to left.
                save = up;
                up = right;
                right = down;
                down = left;
                left = save;
            }
        }

        /// <summary>
        /// chekc if one image is fit to another
        /// </summary>
        /// <param name="square">input image</param>
        /// <returns>true or false</returns>
        public Boolean RightFit(Msquare square)
        {
            // An edge code of 0 on either side fits any code, so blank edges act as wildcards.
            return Right == square.Left || square.Left == 0 || Right == 0 ;
        }

        /// <summary>
        /// chekc if one image is fit to another
        /// </summary>
        /// <param name="square">input image</param>
        /// <returns>true or false</returns>
        public Boolean LefttFit(Msquare square)
        {
            return Left == square.Right || Left == 0 || square.Right == 0;
        }

        /// <summary>
        /// chekc if one image is fit to another
        /// </summary>
        /// <param name="square">input image</param>
        /// <returns>true or false</returns>
        public Boolean DownFit(Msquare square)
        {
            return Down == square.Up || Down == 0 || square.Up == 0;
        }

        /// <summary>
        /// chekc if one image is fit to another
        /// </summary>
        /// <param name="square">input image</param>
        /// <returns>true or false</returns>
        public Boolean UpFit(Msquare square)
        {
            return Up == square.Down || square.Down == 0 || Up == 0;
        }

        public override string ToString()
        {
            // This is the same name;up;down;left;right layout that the loader splits on ';'.
            return Name + ";" + Up + ";" + Down + ";" + Left + ";" + Right; 
        }

        public static Bitmap Convert(Image image)
        {
            Bitmap bmp = new Bitmap(image);
            // Only square images are accepted; they are scaled to 50x50, so 100x100 becomes 50x50
            // and 100x80 throws.
            if (bmp.Width == bmp.Height)
                bmp = new Bitmap(bmp, new Size(50, 50));
            else
                throw new System.BadImageFormatException("not square");
            return bmp;
        }

        public object Clone()
        {
            // The constructor copies the picture, so a clone can be rotated without touching the
            // source tile.
            return new Msquare(Picture,Name,Up,Down,Left,Right);
        }

        /// <summary>
        /// Equality and the hash code use only Name, matching the rule that a saved tile's name
        /// must be unique.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Msquare ms = obj as Msquare;
            if (ms == null)
                return false;
            return Name.Equals(ms.Name);            
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public static Msquare GetDefault()
        {
            // All four edges are 0, so the default tile fits next to any tile.
            return new Msquare(Properties.Resources.defaultMsquare, "default", 0, 0, 0, 0);
        }

    }
}
