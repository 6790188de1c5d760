/*
 * Runs the main mosaic editor window: it draws the worker's grid as a canvas of clickable tiles,
 * keeps the sample list box in step with the worker's available samples, and exports the canvas as
 * a PNG. SquareLoad, the generate button and the size dialog all change the grid in the
 * MosaicWorker first and then call FillMozaik, which rebuilds every tile from it. Clicks on tiles
 * write back into the worker and repaint only that tile. Window resizing is debounced through a
 * one-second timer that re-lays out the existing tiles. The changed flag records edits made since
 * the last save or redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Interop;
using System.Windows.Threading;

namespace MosaicGen
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MosaicGeneratorMainWindow : Window
    {
        /// <summary>
        /// The worker holds the grid as 14 columns by 10 rows, indexed [column, row], and the tile
        /// array below uses the same shape.
        /// </summary>
        MosaicWorker msW = new MosaicWorker(14, 10);
        //canvas stuff
        Rectangle[,] rectangles = new Rectangle[14, 10];
        /// <summary>
        /// Side length of every tile in canvas units, the smaller of width/columns and height/rows
        /// so that the whole grid fits.
        /// </summary>
        double rectSize;
        /// <summary>
        /// Set by tile clicks and cleared by a successful save or a full redraw; New only asks for
        /// confirmation while it is true.
        /// </summary>
        bool changed = false;
        /// <summary>
        /// Starts disabled; Window_SizeChanged restarts it on each size event, so the tick fires
        /// once, one second after resizing stops.
        /// </summary>
        DispatcherTimer resizeTimer = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 1), IsEnabled = false };
        public MosaicGeneratorMainWindow()
        {

            // The list is first built from every loaded sample, then SquareLoad rebuilds it from
            // Available only.
            InitializeComponent();
            List<Msquare> squareType = msW.SquareType;
            //draw squarelistbox
            foreach (Msquare item in squareType)
            {
                Image image = new System.Windows.Controls.Image();
                image.Source = ToBitmapSource(item.Picture);

                SamplesListBox.Items.Add(image);

            }
            SamplesListBox.Focus();
            SamplesListBox.SelectedIndex = 0;
            // Fills and draws the first grid; it shows a warning instead if no sample is
            // available.
            SquareLoad(false);
            resizeTimer.Tick +=new EventHandler(resizeTimer_Tick);
        }

        /// <summary>
        /// Resizes and repositions existing tiles without recreating them. Example: a 746 x 530
        /// canvas with 14 x 10 tiles gives min(53.3, 53) = 53 per side.
        /// </summary>
        private void resizeTimer_Tick(object sender, EventArgs e)
        {
            // Disabling makes this a one-shot tick until the next size change.
            resizeTimer.IsEnabled=false;
            rectSize = Math.Min(SquaresCanvas.Width / rectangles.GetLength(0), SquaresCanvas.Height / rectangles.GetLength(1));
            for (int i = 0; i < rectangles.GetLength(1); i++)
            {
                for (int j = 0; j < rectangles.GetLength(0); j++)
                {
                    // No tiles are drawn until a sample is available.
                    if (rectangles[j, i] == null) { continue; }
                    rectangles[j, i].Width = rectSize;
                    rectangles[j, i].Height = rectSize;
                    Canvas.SetLeft(rectangles[j, i], rectSize * j);
                    Canvas.SetTop(rectangles[j, i], rectSize * i);
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            SquareLoad(false);
        }

        /// <summary>
        /// Resets the grid to the cyclic default layout. start = true paints every tile white
        /// instead of its picture.
        /// </summary>
        private void SquareLoad(bool start)
        {
            // Rebuilt first so that list indices match Available before tiles can be clicked.
            ListBoxUpdate();
            if (msW.Available.Count > 0)
            {
                msW.StandartLoad();
                FillMozaik(start);
            }
            else
            {
                System.Windows.MessageBox.Show("You dont have any mosaic part to work with, use Manage Square in Edit", "Warning", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Outlines the hovered tile; the stroke brush is set to black in FillMozaik and the
        /// thickness is reset on leave.
        /// </summary>
        private void Rect_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ((Rectangle)sender).StrokeThickness = 1;
            ((Rectangle)sender).Focus();
        }

        private void Rect_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ((Rectangle)sender).StrokeThickness = 0;
        }

        /// <summary>
        /// The tile's Tag holds its (column, row) position, which indexes both the worker grid and
        /// the tile array. Ctrl rotates, Alt places the default square and a plain click places a
        /// copy of the selected sample.
        /// </summary>
        private void Rect_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (SamplesListBox.Items.Count > 0)
            {
                Msquare mR;
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    mR = msW[((Tuple<int, int>)((Rectangle)sender).Tag).Item1
                        , ((Tuple<int, int>)((Rectangle)sender).Tag).Item2];
                    // Rotates the square stored in the grid itself, so the worker and the
                    // repainted tile stay in agreement.
                    mR.Rotate(1);
                    RectangleFill((Rectangle)sender, mR.Picture);
                }
                else if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                {
                    // Places the default square, which the Try Fill option of the generator later
                    // replaces.
                    mR = Msquare.GetDefault();

                    msW[((Tuple<int, int>)((Rectangle)sender).Tag).Item1
                        , ((Tuple<int, int>)((Rectangle)sender).Tag).Item2] = mR;

                    RectangleFill(rectangles[((Tuple<int, int>)((Rectangle)sender).Tag).Item1,
                       ((Tuple<int, int>)((Rectangle)sender).Tag).Item2], mR.Picture);

                }
                else
                {
                    // The list box is rebuilt from Available in the same order, so the selected
                    // index indexes Available directly. Ctrl + click in the list unselects; then
                    // the first sample is placed.
                    int pos = Math.Max(SamplesListBox.SelectedIndex, 0);
                    // A clone, as in StandartLoad, so rotating the cell does not turn the sample.
                    mR = (Msquare)msW.Available[pos].Clone();


                    msW[((Tuple<int, int>)((Rectangle)sender).Tag).Item1
                        , ((Tuple<int, int>)((Rectangle)sender).Tag).Item2] = mR;


                    RectangleFill(rectangles[((Tuple<int, int>)((Rectangle)sender).Tag).Item1,
                        ((Tuple<int, int>)((Rectangle)sender).Tag).Item2], mR.Picture);
                }
                // Any of the three edits counts as unsaved.
                changed = true;
            }
            else
            {
                System.Windows.MessageBox.Show("You dont have any mosaic part to work with, use Manage Square in Edit", "Warning", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        /// <summary>
        /// Rebuilds the list in Available order and selects the first entry; this must run after
        /// any change to Available so that click indices stay valid.
        /// </summary>
        private void ListBoxUpdate()
        {
            List<Msquare> squareType = msW.Available;
            //clean listbox
            SamplesListBox.Items.Clear();
            //draw squarelistbox
            foreach (Msquare item in squareType)
            {
                Image image = new System.Windows.Controls.Image();
                image.Source = ToBitmapSource(item.Picture);

                SamplesListBox.Items.Add(image);

            }
            SamplesListBox.SelectedIndex = 0;
        }
        /// <summary>
        /// Each fill makes a fresh WPF copy of the GDI bitmap, so later changes to the bitmap do
        /// not show until the tile is filled again.
        /// </summary>
        private void RectangleFill(Rectangle r, System.Drawing.Bitmap b)
        {
            r.Fill = new ImageBrush(ToBitmapSource(b));
        }

        /// <summary>
        /// Frees the GDI bitmap handle created by GetHbitmap, which the garbage collector does not
        /// release.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Copies the picture into a WPF source; the GDI handle that GetHbitmap creates is deleted
        /// after the copy.
        /// </summary>
        internal static BitmapSource ToBitmapSource(System.Drawing.Bitmap b)
        {
            IntPtr hBitmap = b.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Save();
        }

        /// <summary>
        /// The fixed offsets leave room for the side list box and the menu. Example: a 1000 x 700
        /// window gives a 746 x 530 canvas and a 500-high list box.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CanvasParrent.Width = Width - 184 - 70;
            CanvasParrent.Height = Height - 100 - 70;
            SquaresCanvas.Width = Width - 184 - 70;
            SquaresCanvas.Height = Height - 100 - 70;
            SamplesListBox.Height = Height - 200;
            ListBoxCanvas.Height = Height - 200;
            border.Height = Height - 100 - 70;
            border.Width = Width - 184 - 70;
            // Stop then Start restarts the one-second interval, so a run of size events yields a
            // single re-layout.
            resizeTimer.IsEnabled = true;
            resizeTimer.Stop();
            resizeTimer.Start();
            this.UpdateLayout();
        }

        #region commadns and more solid button part

        private void MyCommandClose(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled=true;
            this.Close();
            

        }
        private void MyCommandSave(object sender, ExecutedRoutedEventArgs e)
        {
            Save();
            e.Handled=true;
           
            
        }
        /// <summary>
        /// Asks for confirmation only when there are unsaved edits, then resets to the default
        /// layout.
        /// </summary>
        private void MyCommandNew(object sender, ExecutedRoutedEventArgs e)
        {

            if (!changed || System.Windows.MessageBox.Show("New mosaic without saving?", "Attention", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                SquareLoad(false);
            }
        }
        /// <summary>
        /// Renders the canvas at 96 dpi into a premultiplied 32-bit bitmap sized to its drawn
        /// bounds and encodes it as PNG before the file dialog opens.
        /// </summary>
        private void Save()
        {
            // Exports the canvas at its drawn bounds; with no tiles drawn there is nothing to save.
            var bounds = VisualTreeHelper.GetDescendantBounds(SquaresCanvas);
            if (bounds.IsEmpty)
            {
                System.Windows.MessageBox.Show("No mosaic to save", "Warning", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // The bounds are truncated to whole pixels.
            var renderTarget = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, 96, 96, PixelFormats.Pbgra32);
            renderTarget.Render(SquaresCanvas);
            BitmapEncoder pngImage = new PngBitmapEncoder();
            pngImage.Frames.Add(BitmapFrame.Create(renderTarget));

            //filedialog
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            dialog.Filter = "Png images| *.png";
            dialog.DefaultExt = ".png";
            dialog.AddExtension = true;




            // ShowDialog returns a nullable bool; cancelling writes nothing and leaves the changed
            // flag as it was.
            bool? result = dialog.ShowDialog();
            if (result == true)
                using (var stream = new System.IO.MemoryStream())
                {
                    pngImage.Save(stream);
                    System.IO.File.WriteAllBytes(dialog.FileName, stream.ToArray());
                    // Cleared only after the bytes have been written.
                    changed = false;
                }

        }


        /// <summary>
        /// The dialog gets the worker itself, so samples it adds go straight into the worker's
        /// lists; the list box is then refreshed.
        /// </summary>
        private void MenuItemCreateSquare_Click(object sender, RoutedEventArgs e)
        {
            Window1 w1 = new Window1(msW);
            w1.ShowDialog();
            ListBoxUpdate();

        }

        /// <summary>
        /// The dialog resizes the worker directly; Resize leaves an empty grid, so SquareLoad fills
        /// and redraws it when the change was applied.
        /// </summary>
        private void MenuItemSize_Click(object sender, RoutedEventArgs e)
        {
            SizeChanged s = new SizeChanged(this.msW, this.msW.GetRows(), this.msW.GetColumns());
            s.ShowDialog();
            if (s.Apply)
            {
                SquareLoad(false);
            }

        }

        private void MyCommandHelp(object sender, ExecutedRoutedEventArgs e)
        {
            HelpWindow helpW = new HelpWindow(" Welcome to my program and its help. /n Basic shortcuts for this window:/n F1 - Help, Ctrl+S - save image/mosaic , Ctrl+Q -quit , Ctrl+N  Default Mosaic./n Attention in every window work quick help by pres F1, and quick close by Ctrl+Q. Keys 1-9 (numpad or standart keyboard, not depends on language) are used for quick change of selected sample in listbox./n If you want work with samples/small images itself (adding new, edit created, manage them then choose edit from top menu./n If you want work with size of you mosaic or enable/disable Bounded mosaic choose settings. When bounded is check it menas that autogenerator dont work wiht Up border and Down border as same (it can have different edges/borders), but when is unchecked then count as one and you can compose bigger mosaic from this one./n In File you find save,new,quit function./n Basic how to:/nLeft click on picture in the midle, you changed specific image to selected image in Listbox, Left click + CTRL rotate specific image, Left click +ALT place default image - used for Try to fill (see bellow)/n Save button-saved, default button 'clean' to default and autogener button creates some mosaik.autogener button + TryFill checkBox if you have some 'Deafult' images, then program tries to replace them, to fit./nMore information in documentation.");
            helpW.Show();
        }

        /// <summary>
        /// With Try Fill checked, the generator receives the current grid and works from it;
        /// otherwise it builds a new grid from scratch. Either way the result replaces the worker's
        /// grid and is redrawn.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            
            if (CheckBoxTryFill.IsChecked.Value)
                msW.MosaikGenerator(MenuItemBorder.IsChecked,false, msW.Mosaic);
            else
                msW.MosaikGenerator(MenuItemBorder.IsChecked, true, null);
            FillMozaik(false);
        }

        /// <summary>
        /// Samples can move between the available and disbanded lists in this dialog, so the list
        /// box is rebuilt afterwards.
        /// </summary>
        private void MenuItemManageSquare_Click(object sender, RoutedEventArgs e)
        {
            AvailableDisband aD=new AvailableDisband(msW);
            aD.ShowDialog();
            ListBoxUpdate();
        }

        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            HelpWindow helpw = new HelpWindow("Autor: Petr Vzorový/nVytvořeno: podzim 2013/n Program vytvořen pro předmět PV097, Ukázková škola", true);
            helpw.ShowDialog();
        }
        #endregion
        /// <summary>
        /// Discards all tiles and builds a new array sized from the worker, so a changed grid size
        /// takes effect here. Each tile gets its (column, row) tag and the three mouse handlers
        /// before it is placed on the canvas.
        /// </summary>
        private void FillMozaik(bool start)
        {
            SquaresCanvas.Children.Clear();
            rectangles = new Rectangle[msW.GetColumns(), msW.GetRows()];
             rectSize = Math.Min( SquaresCanvas.Width / rectangles.GetLength(0), SquaresCanvas.Height / rectangles.GetLength(1));
            for (int i = 0; i < rectangles.GetLength(1); i++)
            {
                for (int j = 0; j < rectangles.GetLength(0); j++)
                {
                    Rectangle r = new Rectangle();
                    // Item1 is the column and Item2 the row, the order the click handler reads
                    // them in.
                    r.Tag = new Tuple<int, int>(j, i);
                    r.Height = rectSize;
                    r.Width = rectSize;
                    

                    if (!start)
                        RectangleFill(r, msW[j, i].Picture);
                    else
                        r.Fill = System.Windows.Media.Brushes.White;

                    r.Stroke = System.Windows.Media.Brushes.Black;
                    r.StrokeThickness = 0;
                    r.MouseEnter +=new MouseEventHandler(Rect_MouseEnter);
                    r.MouseLeave+=new MouseEventHandler(Rect_MouseLeave);
                    r.PreviewMouseLeftButtonDown+=new MouseButtonEventHandler(Rect_PreviewMouseLeftButtonDown);
                    this.rectangles[j, i] = r;
                    this.SquaresCanvas.Children.Add(r);
                    Canvas.SetLeft(r, rectSize * j);
                    Canvas.SetTop(r, rectSize * i);
                }
                changed = false;
                SquaresCanvas.UpdateLayout();
            }
        }

        /// <summary>
        /// Digits 1 to 9, on the main keys or the numpad, select list entries 0 to 8, but only when
        /// that many samples are available; other keys leave the selection as it is.
        /// </summary>
        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.NumPad1 || e.Key == Key.D1)
            {
                if (msW.Available.Count > 0)
                {
                    SamplesListBox.SelectedIndex = 0;
                }
            }
            else if (e.Key == Key.NumPad2 || e.Key == Key.D2)
            {
                if (msW.Available.Count > 1)
                {
                    SamplesListBox.SelectedIndex = 1;
                }
            }
            else if (e.Key == Key.NumPad3 || e.Key == Key.D3)
            {
                if (msW.Available.Count > 2)
                {
                    SamplesListBox.SelectedIndex = 2;
                }
            }
            else if (e.Key == Key.NumPad4 || e.Key == Key.D4)
            {
                if (msW.Available.Count > 3)
                {
                    SamplesListBox.SelectedIndex = 3;
                }
            }
            else if (e.Key == Key.NumPad5 || e.Key == Key.D5)
            {
                if (msW.Available.Count > 4)
                {
                    SamplesListBox.SelectedIndex = 4;
                }
            }
            else if (e.Key == Key.NumPad6 || e.Key == Key.D6)
            {
                if (msW.Available.Count > 5)
                {
                    SamplesListBox.SelectedIndex = 5;
                }
            }
            else if (e.Key == Key.NumPad7 || e.Key == Key.D7)
            {
                if (msW.Available.Count > 6)
                {
                    SamplesListBox.SelectedIndex = 6;
                }
            }
            else if (e.Key == Key.NumPad8 || e.Key == Key.D8)
            {
                if (msW.Available.Count > 7)
                {
                    SamplesListBox.SelectedIndex = 7;
                }
            }
            else if (e.Key == Key.NumPad9 || e.Key == Key.D9)
            {
                if (msW.Available.Count > 8)
                {
                    SamplesListBox.SelectedIndex = 8;
                }
            }
            // Scrolls so that the selected sample can be seen in long lists.
            if (SamplesListBox.SelectedIndex != -1) { SamplesListBox.ScrollIntoView(SamplesListBox.SelectedItem); }
        }



    }
}
